/*
 * AngryMan skill: a one-shot attack that reads its target from argument index 1, plays its effect
 * on the unit, fires the Skill01 weapon at the target, logs the damage and ends within the same
 * Fire call. OnInit only looks up the effect, weapon and logging managers.
 */
using UnityEngine;

public class SkillAngryMan : Skill
{
    protected Identifier identifierTarget;
    protected EffectManager effectManager;
    protected WeaponManager weaponManager;
    protected PlayLogger playLogger;

    public SkillAngryMan()
        : base()
    {
    }

    protected override void SetType()
    {
        this.type = Skill.Type.AngryMan;
    }

    protected override void OnInit()
    {
        this.effectManager = MonoSingleton<UtilManager>.Instance.FindComponent<EffectManager>("EffectManager");
        if (this.effectManager == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(1);
            return;
        }

        this.weaponManager = MonoSingleton<UtilManager>.Instance.FindComponent<WeaponManager>("WeaponManager");
        if (this.weaponManager == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(2);
            return;
        }

        this.playLogger = MonoSingleton<UtilManager>.Instance.FindComponent<PlayLogger>("PlayLogger");
        if (this.playLogger == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(3);
            return;
        }
    }

    public override TextType GetNameTexType()
    {
        return TextType.SkillAngryMan_GetNameTexType;
    }

    protected override void SetArguments()
    {
        // A missing target logs an error and leaves identifierTarget null for OnFire.
        this.identifierTarget = (Identifier)GetArgument(1);
        if (identifierTarget == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog();
            return;
        }
    }

    protected override void OnFire()
    {
        this.effectManager.Create(Effect.Type.AngryManSkill, this.transform, null, true, true);

        WeaponManager.ReturnValue ret = this.weaponManager.Fire(identifier, identifierTarget, Weapon.Kind.Skill01, int.MaxValue, null, WeaponManager.FireState.Immediate);
        this.playLogger.LogAttack(identifier, ret.damage);
        // Set within the same Fire call that set Firing, so FixedUpdate never runs OnUpdate for
        // this skill.
        this.state = Skill.State.End;
    }
}
