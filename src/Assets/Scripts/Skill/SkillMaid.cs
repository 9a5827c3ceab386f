/*
 * Maid skill: plays the maid effect on a chosen friendly unit and refills that unit's skill energy
 * through the unit's own Skill component. OnInit caches the EffectManager, SetArguments caches the
 * target from argument 1, and OnFire uses both.
 */
using UnityEngine;

//***********************************************************
// SkillMaid
// 메이드: 아군 유닛의 스킬 에너지를 가득 채운다.
//***********************************************************
public class SkillMaid : Skill
{
	private Identifier identifierTarget;
	private EffectManager effectManager;

	public SkillMaid()
		: base()
	{
	}

	protected override void SetType()
	{
		type = Skill.Type.Maid;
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
		return TextType.SkillMaid_GetNameTexType;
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

		effectManager.Create(Effect.Type.MaidSkill, identifierTarget.transform, null, true, true);

		// 대상 스킬 에너지를 채운다.
		Skill skillTarget = identifierTarget.GetComponent<Skill>();
		if (skillTarget != null)
		{
			skillTarget.StartEnergy();
		}

		state = Skill.State.End;
	}
}
