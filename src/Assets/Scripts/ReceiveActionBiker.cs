/*
 * Records where a Biker unit should be relocated, using the unit id and a map index from the
 * packet.
 */
using UnityEngine;

public class ReceiveActionBiker : ReceiveAction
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

        int id = respond.PopInt();
        // The index goes through MapIndexChanger.FakeMapIndex before use. It is read before the
        // unit lookup, so the packet is fully read even if the lookup fails.
        int tempMapIndex = MonoSingleton<MapIndexChanger>.Instance.FakeMapIndex(respond.PopInt());

        Identifier bikerIdentifier = unitManager.Id.Find(id);
        if (bikerIdentifier == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(1);
            return;
        }

        SkillBiker bikerSkill = bikerIdentifier.GetComponent<SkillBiker>();
        if (bikerSkill == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(2);
            return;
        }

        // This only stores the index on SkillBiker.
        bikerSkill.RelocationMapIndex = tempMapIndex;
    }
}
