/*
 * Magnet skill's client side: OnInit caches the shared EffectManager, SetArguments takes the
 * target unit from argument 1, and OnFire plays the magnet effect on the caster and ends the
 * skill. No unit is moved here. The target is held only so that OnFire refuses to run without one.
 */
using UnityEngine;

//***********************************************************
// SkillMagnet
// 자석: 상대 유닛을 옆으로 끌어온다. 옮겨진 위치는 서버가 맞춘다 (ServerSyncUnit).
//***********************************************************
public class SkillMagnet : Skill
{
	private Identifier identifierTarget;
	private EffectManager effectManager;

	public SkillMagnet()
		: base()
	{
	}

	protected override void SetType()
	{
		type = Skill.Type.Magnet;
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
		return TextType.SkillMagnet_GetNameTexType;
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
		// If any dependency is missing, OnFire logs and returns without setting End, so the skill
		// keeps whatever state it had.
		if (effectManager == null || identifier == null || identifierTarget == null)
		{
			MonoSingleton<CLog>.Instance.ErrorLog();
			return;
		}

		effectManager.Create(Effect.Type.MagnetSkill, transform, null, true, true);

		state = Skill.State.End;
	}
}
