/*
 * Only plays the energy sword effect on the target from argument slot 1 and ends the skill; no
 * weapon is fired and nothing is logged here.
 */
using UnityEngine;

//***********************************************************
// SkillEnergySword
// 에너지 검: 고른 자리에 에너지 베기를 한다. 피해와 위치는 서버가 맞춘다 (ServerSyncUnit).
//***********************************************************
public class SkillEnergySword : Skill
{
	private Identifier identifierTarget;
	private EffectManager effectManager;

	public SkillEnergySword()
		: base()
	{
	}

	protected override void SetType()
	{
		type = Skill.Type.EnergySword;
	}

	protected override void OnInit()
	{
		effectManager = MonoSingleton<UtilManager>.Instance.FindComponent<EffectManager>("EffectManager");
		if (effectManager == null)
		{
			MonoSingleton<CLog>.Instance.ErrorLog(1);
			return;
		}
	}

	public override TextType GetNameTexType()
	{
		return TextType.SkillEnergySword_GetNameTexType;
	}

	protected override void SetArguments()
	{
		// 0: 대상 맵 인덱스, 1: 대상.
		identifierTarget = (Identifier)GetArgument(1);
		if (identifierTarget == null)
		{
			MonoSingleton<CLog>.Instance.ErrorLog();
			return;
		}
	}

	protected override void OnFire()
	{
		// Without the effect manager, caster or target, the skill returns without reaching End.
		if (effectManager == null || identifier == null || identifierTarget == null)
		{
			MonoSingleton<CLog>.Instance.ErrorLog();
			return;
		}

		// The effect is created at the target's transform rather than this unit's.
		effectManager.Create(Effect.Type.EnergySwordSkill, identifierTarget.transform, null, true, true);

		state = Skill.State.End;
	}
}
