/// <summary>
/// Fires a poison attack at a chosen target. OnInit finds the weapon manager and play logger, and
/// SetArguments reads the target from argument 1. OnFire fires the Skill01 weapon from this unit at
/// that target, logs the damage and ends.
/// </summary>
public class SkillPoisoner : Skill
{
    Identifier identifierTarget;

    WeaponManager weaponManager;
    PlayLogger playLogger;

    public SkillPoisoner()
    {
    }
    
    protected override void SetType()
    {
        type = Type.Poisoner;
    }

    protected override void OnInit()
    {
        weaponManager = MonoSingleton<UtilManager>.Instance.FindComponent<WeaponManager>("WeaponManager");

        if (weaponManager == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(1);

            return;
        }

        playLogger = MonoSingleton<UtilManager>.Instance.FindComponent<PlayLogger>("PlayLogger");

        if (playLogger == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(2);

            return;
        }
    }
    
    public override TextType GetNameTexType()
    {
        return TextType.SkillPoisoner_GetNameTexType;
    }

    protected override void SetArguments()
    {
        identifierTarget = (Identifier)GetArgument(1);

        if (identifierTarget == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog();

            return;
        }
    }

    protected override void OnFire()
    {
        // Any missing reference logs an error and leaves the skill unfired.
        if (weaponManager == null || identifier == null || identifierTarget == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog();

            return;
        }

        WeaponManager.ReturnValue returnValue = weaponManager.Fire(identifier, identifierTarget, Weapon.Kind.Skill01, int.MaxValue);

        playLogger.LogAttack(identifier, returnValue.damage);

        // The skill ends in the same call that fires it, with no waiting state.
        state = State.End;
    }
}
