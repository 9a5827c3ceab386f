/*
 * Turns a skill press into one immediate Skill01 attack from this unit on its target, then ends
 * the skill within the same OnFire call. OnInit caches the effect manager, weapon manager and play
 * logger, and SetArguments takes the target from argument slot 1. OnFire needs these before
 * firing. The RelocationMapIndex property set from outside decides only whether the BikerSkill
 * effect plays.
 */
using UnityEngine;

public class SkillBiker : Skill
{
    // Selection by argument from outside.
    protected Identifier identifierTarget;

    // Reference to the nacessary components.
    private EffectManager effectManager;
    protected WeaponManager weaponManager;
    protected PlayLogger playLogger;
    /// <summary>
    /// A value of -1 means no relocation; any other value makes OnFire spawn the BikerSkill effect.
    /// </summary>
    int relocationMapIndex = -1;

    public int RelocationMapIndex
    {
        set { relocationMapIndex = value; }
        get { return relocationMapIndex; }
    }

    protected override void SetType()
    {
        type = Skill.Type.Biker;
    }

    protected override void OnInit()
    {
        // Get components.
        effectManager = MonoSingleton<UtilManager>.Instance.FindComponent<EffectManager>("EffectManager");
        // Each failed lookup returns at once, so the managers after it also stay null; OnFire's
        // guard then stops the skill.
        if (effectManager == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(1);
            return;
        }
        weaponManager = MonoSingleton<UtilManager>.Instance.FindComponent<WeaponManager>("WeaponManager");
        if (weaponManager == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(2);
            return;
        }
        playLogger = MonoSingleton<UtilManager>.Instance.FindComponent<PlayLogger>("PlayLogger");
        if (playLogger == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(3);
            return;
        }
    }

    // Get name.
    public override TextType GetNameTexType()
    {
        return TextType.SkillBiker_GetNameTexType;
    }

    // Set argument.
    protected override void SetArguments()
    {
        // 0: SkillTarget.
        // 1: Attacker / target : Defender.
        identifierTarget = (Identifier)GetArgument(1);
        // A missing target is only logged here; OnFire's null check is what keeps the attack from
        // firing.
        if (identifierTarget == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog();
            return;
        }
    }

    // You can invoke the effect when the skill button press.
    protected override void OnFire()
    {
        // On failure the method returns without setting state to End.
        if (effectManager == null || weaponManager == null || identifier == null || identifierTarget == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog();
            return;
        }

        // Biker skill special effects.
        // Condition: Only when a skill can relocate position.
        if (relocationMapIndex != -1)
        {
			// The returned effect is not kept, so nothing waits for it and the attack below runs
			// in the same frame.
			effectManager.Create(Effect.Type.BikerSkill, transform, null, true, true);
		}
        //전방에 공격
        WeaponManager.ReturnValue ret = weaponManager.Fire(identifier, identifierTarget, Weapon.Kind.Skill01, int.MaxValue, null, WeaponManager.FireState.Immediate);
        // The damage from the Fire result is what gets logged.
        playLogger.LogAttack(identifier, ret.damage);

        // Skill is done.
        state = Skill.State.End;
    }
}
