/*
 * Wizard skill that spawns two effects and then fires a Skill01 weapon at a single target after a
 * fixed delay. OnInit looks up the effect, weapon and logger managers, and SetArguments reads the
 * target from the skill's arguments. OnFire spawns one effect at the target and one at the caster
 * and stores the start time. OnUpdate waits until WeaponFireTime has passed since then. It then
 * fires the weapon immediately with int.MaxValue as an argument, logs the resulting damage and
 * sets state to End.
 */
using UnityEngine;

// 마법사.
public class SkillWizard : Skill
{
	// 무기 발사 시간.
	private const float WeaponFireTime = 0.4f;

    /// <summary>
    /// Time.time recorded in OnFire. If OnFire runs at 10.0 s, the weapon fires on the first update
    /// at or after 10.4 s.
    /// </summary>
    private float lapse;                                    // 시간차.
    private Identifier identifierTarget;                    // 타겟 아이덴티파이어.
    private EffectManager effectManager;                    // 이펙트 매니져.
    private WeaponManager weaponManager;                    // 무기 매니져.
    private PlayLogger playLogger;                          // 재생 로거.

    // 타입을 설정한다.
    protected override void SetType()
    {
        type = Type.Wizard;
    }

    // 초기화 한다.
    protected override void OnInit()
    {
        // 이펙트 매니져를 얻는다.
        effectManager = UtilManager.Instance.FindComponent<EffectManager>(GameDefine.ObjectName.EffectManager);
        if (effectManager == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(1);
            return;
        }

        // 무기 매니져를 얻는다.
        weaponManager = UtilManager.Instance.FindComponent<WeaponManager>(GameDefine.ObjectName.WeaponManager);
        if (weaponManager == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(2);
            return;
        }

        // 로거.
        playLogger = UtilManager.Instance.FindComponent<PlayLogger>(GameDefine.ObjectName.PlayLogger);
        if (playLogger == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(3);
            return;
        }
    }

    // 이름 텍스트 타입을 얻는다.
    public override TextType GetNameTexType()
    {
        return TextType.SkillWizard_GetNameTexType;
    }

    // 인자들을 설정한다.
    protected override void SetArguments()
    {
        identifierTarget = (Identifier)GetArgument((int)ArgumentIndex.Target);
        // Without a target, OnFire and OnUpdate both stop at their null checks.
        if (identifierTarget == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog();
            return;
        }
    }

    // 발사한다.
    protected override void OnFire()
    {
        // 확인.
        if (effectManager == null || identifierTarget == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog();
            // Without a target or effect manager, no effects are spawned and lapse is not updated.
            return;
        }

        // The first effect is created at the target's transform and the second at the caster's.
        effectManager.Create(Effect.Type.WizardSkill01, identifierTarget.transform, null, true, true);
        effectManager.Create(Effect.Type.WizardSkill02, transform, null, true, true);

        // 시간.
        lapse = Time.time;
    }

    // 업데이트.
    protected override void OnUpdate()
    {
        // null 체크.
        if (weaponManager == null || identifier == null || identifierTarget == null || playLogger == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog();
            // A missing reference stops the update before the delay check, so the weapon is not
            // fired and state stays unchanged.
            return;
        }

        // 무기 발사 시간을 기다린다.
        if (Time.time - lapse < WeaponFireTime)
            return;
        
        // 무기 가져다가 쏘기.
        WeaponManager.ReturnValue result = weaponManager.Fire(identifier, identifierTarget, Weapon.Kind.Skill01, int.MaxValue, null, WeaponManager.FireState.Immediate);

        // 재생 로그.
        playLogger.LogAttack(identifier, result.damage);

        // 종료 상태.
        state = State.End;
    }
}
