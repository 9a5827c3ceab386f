/*
 * Plays the healer effect on the ally in argument slot 1 and ends the skill; no weapon is fired
 * and no heal call is made here.
 */
using UnityEngine;

//***********************************************************
// SkillHealer
// 힐러: 아군 유닛을 치료한다. 회복한 체력은 서버가 맞춘다 (ServerSyncUnit).
//***********************************************************
public class SkillHealer : Skill
{
	private Identifier identifierTarget;
	private EffectManager effectManager;

	public SkillHealer()
		: base()
	{
	}

	protected override void SetType()
	{
		type = Skill.Type.Healer;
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
		return TextType.SkillHealer_GetNameTexType;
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
		// If the effect manager, caster or target is missing, the skill returns before End.
		if (effectManager == null || identifier == null || identifierTarget == null)
		{
			MonoSingleton<CLog>.Instance.ErrorLog();
			return;
		}

		// The effect is created at the target's transform rather than the healer's.
		effectManager.Create(Effect.Type.HealerSkill, identifierTarget.transform, null, true, true);

		state = Skill.State.End;
	}
}
