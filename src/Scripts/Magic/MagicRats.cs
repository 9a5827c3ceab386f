/*
 * Spawns token units as CreateToken is called and ends once the last token arrives or a time limit
 * passes. OnFire starts the timer; each CreateToken creates the unit, plays a summon effect and
 * sets up its field labels; OnUpdate calls End when lastToken is set or more than 10 seconds have
 * passed since OnFire.
 */
using UnityEngine;

public class MagicRats : Magic
{
    private bool lastToken;
    private float lapse;
    private GameWnd gameWnd;
    private EffectManager effectManager;

    // -------------------------------------------------- constructor and destructor

    public MagicRats()
    { }

    // -------------------------------------------------- Magic

    protected override void SetType()
    {
        type = Magic.Type.Rats;
    }

    protected override void OnInit()
    {
        TopWnd topWnd = MonoSingleton<UtilManager>.Instance.FindComponent<TopWnd>(nameof(TopWnd));
        if(topWnd == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(1);
            return;
        }

        gameWnd = topWnd.FindChild(WndType.Game) as GameWnd;
        if(gameWnd == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(2);
            return;
        }

        effectManager = MonoSingleton<UtilManager>.Instance.FindComponent<EffectManager>(nameof(EffectManager));
        if(effectManager == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(3);
            return;
        }

        selectType = SelectType.Area;
    }

    protected override void SetArguments()
    {
    }

    protected override void OnFire()
    {
        lapse = Time.time;
    }

    protected override void OnUpdate()
    {
        if(lastToken == true)
        {
            End();
        }
        else if(Time.time - lapse > 10.0f)
        {
            End();
        }
    }

    // mine
    public override void CreateToken(
        int theAccount,
        int theId,
        Identifier.Type theType,
        int mapIndex,
        bool theLastToken
    )
    {
        if(unitManager == null || effectManager == null || gameWnd == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(1);
            return;
        }

        // Stored before the unit is created, so the spell still ends after the last call even if
        // that unit fails to appear.
        lastToken = theLastToken;

        // This local is the new unit and hides the inherited identifier field for the rest of the
        // method.
        Identifier identifier = unitManager.CreateUnit(theType, theAccount, mapIndex, theId);
        if(identifier == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(2);
            return;
        }

        effectManager.Create(Effect.Type.Summon, identifier.transform, null, true, true);

        Ability ability = identifier.GetComponent<Ability>();
        if(ability == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(3);
            return;
        }

        // The label is created first; the attack sprite, values and position are then set on it by
        // the unit's id.
        gameWnd.TheFieldUnitWnd.CreateLabel(identifier.Id, ability);
        gameWnd.TheFieldUnitWnd.SetAttackSprite(identifier.Id, ability.AttackRange);
        gameWnd.TheFieldUnitWnd.SetLabel(identifier.Id, ability.CurrentAttack, ability.CurrentHealth);
        gameWnd.TheFieldUnitWnd.SetPosition(identifier.Id, identifier.transform.position);
    }
}
