/*
 * School bully skill: plays an effect on the target from argument 1, then adds BuffSchoolBully to
 * the caster itself, not the target, and ends. It depends on the inherited buffManager as well as
 * the EffectManager cached in OnInit. If either is missing, OnFire logs and returns without
 * ending.
 */
using UnityEngine;

//***********************************************************
// SkillSchoolBully
// 학교 짱: 대상을 위협하고 자신의 공격력을 올린다 (BuffSchoolBully).
//***********************************************************
public class SkillSchoolBully : Skill
{
	private Identifier identifierTarget;
	private EffectManager effectManager;

	public SkillSchoolBully()
		: base()
	{
	}

	protected override void SetType()
	{
		type = Skill.Type.SchoolBully;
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
		return TextType.SkillSchoolBully_GetNameTexType;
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
		if (effectManager == null || buffManager == null || identifier == null || identifierTarget == null)
		{
			MonoSingleton<CLog>.Instance.ErrorLog();
			return;
		}

		effectManager.Create(Effect.Type.SchoolBully, identifierTarget.transform, null, true, true);

		// 자신에게 버프
		buffManager.Add<BuffSchoolBully>(identifier, gameObject, true);

		state = Skill.State.End;
	}
}
