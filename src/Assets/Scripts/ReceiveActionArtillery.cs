/*
 * Passes a damage value from the server to the Artillery skill of a unit looked up by id. The
 * packet holds the unit id, then the damage.
 */
using UnityEngine;

public class ReceiveActionArtillery : ReceiveAction
{
    protected UnitManager unitManager = null;

    public override void Init()
    {
        unitManager = MonoSingleton<UtilManager>.Instance.FindComponent<UnitManager>("UnitManager");
        if (unitManager == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog();
            return;
        }
    }

    public override void Do(SP2Packet respond)
    {
        if (unitManager == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog();
            return;
        }

        int id1 = respond.PopInt();
        int damage = respond.PopInt();

        Identifier identifier1 = unitManager.Id.Find(id1);
        if (identifier1 == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(1);
            return;
        }

        // A unit without SkillArtillery is logged and ignored, and no damage is stored.
        SkillArtillery skillArtillery = identifier1.GetComponent<SkillArtillery>();
        if (skillArtillery == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(2);
            return;
        }

        // This only stores the value; nothing here applies the damage.
        skillArtillery.SetSkillAttackDamage(damage);
    }
}
