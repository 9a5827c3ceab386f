using UnityEngine;

/// <summary>
/// Area-selected skill that hits its target at once with Skill01. Between uses, it re-shows its
/// shell child when energy comes back near full.
/// </summary>
public class SkillCatapult : Skill
{
    // game object name
    private const string GameObjectNameWeaponCatapult = "Object/WeaponCatapult";

    // Cash.
    private Transform transformShell;

    // Target.
    private Identifier identifierTarget;

    // Reference to the nacessary components.
    private WeaponManager weaponManager;
    private PlayLogger playLogger;

    protected override void SetType()
    {
        // Set my skill type.
        type = Skill.Type.Catapult;
    }

    protected override void OnInit()
    {
        // Reference to a WeaponManager.
        weaponManager = MonoSingleton<UtilManager>.Instance.FindComponent<WeaponManager>("WeaponManager");
        if (weaponManager == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(1);
            return;
        }
        // Reference to a PlayLogger.
        playLogger = MonoSingleton<UtilManager>.Instance.FindComponent<PlayLogger>("PlayLogger");
        if (playLogger == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(2);
            return;
        }

        // Find and cache child items.
        transformShell = transform.FindChild(GameObjectNameWeaponCatapult);
        // Cached for OnActionTurn. Without this child, OnActionTurn does nothing.
        if (transformShell == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(3);
            return;
        }

		//Area type
		selectType = global::SelectType.Area;
    }

    // Get name.
    public override TextType GetNameTexType()
    {
        return TextType.SkillCatapult_GetNameTexType;
    }

    // Set argument.
    protected override void SetArguments()
    {
        // 0: SkillTarget
        // 1: Attacker / target : Defender.
        identifierTarget = (Identifier)GetArgument(1);
        if (identifierTarget == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog();
            return;
        }
    }

    // The main process of the skill is located here.
    // The press of the skill button that triggers this call is invoked.
    protected override void OnFire()
    {
        if (weaponManager == null || identifier == null || identifierTarget == null || playLogger == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog();
            return;
        }
        // Immediate attack.
        WeaponManager.ReturnValue ret = weaponManager.Fire(identifier, identifierTarget, Weapon.Kind.Skill01, int.MaxValue, null, WeaponManager.FireState.Immediate);

        // Report to PlayLoger.
        playLogger.LogAttack(identifier, ret.damage);

        // Skill is done.
        state = Skill.State.End;
    }


    /// <summary>
    /// Checked on every action turn. The shell is re-shown only while it is hidden and energy is
    /// exactly one short of MaxEnergy, e.g. MaxEnergy 3 with energy 2.
    /// </summary>
    protected override void OnActionTurn()
    {
        if (transformShell == null)
        {
            return;
        }

        if (transformShell.gameObject.activeInHierarchy)
        {
            return;
        }

        if (MaxEnergy - energy != 1)
        {
            return;
        }

        transformShell.gameObject.SetActive(true);
    }
}
