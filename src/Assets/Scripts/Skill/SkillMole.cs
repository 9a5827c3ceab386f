/*
 * Mole skill: takes a target from argument 1 and, when fired, plays the mole effect on the
 * caster's own transform and ends. The target is not used for any positioning here. It is required
 * only so that OnFire refuses to run without one, logging and leaving the state unchanged.
 */
using UnityEngine;

//***********************************************************
// SkillMole
// 두더지: 땅을 파고 고른 자리로 나온다. 위치와 피해는 서버가 맞춘다 (ServerSyncUnit).
//***********************************************************
public class SkillMole : Skill
{
	private Identifier identifierTarget;
	private EffectManager effectManager;

	public SkillMole()
		: base()
	{
	}

	protected override void SetType()
	{
		type = Skill.Type.Mole;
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
		return TextType.SkillMole_GetNameTexType;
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
		if (effectManager == null || identifier == null || identifierTarget == null)
		{
			MonoSingleton<CLog>.Instance.ErrorLog();
			return;
		}

		// The effect is placed at the caster, not at the target tile.
		effectManager.Create(Effect.Type.MoleSkill, transform, null, true, true);

		state = Skill.State.End;
	}
}
