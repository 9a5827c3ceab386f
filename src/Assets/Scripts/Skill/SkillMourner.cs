/*
 * Passive mourner: OnFire and SetArguments do nothing, and the skill reacts only through
 * OnActionDie, which plays an effect on the mourner when another unit of its own team dies. OnInit
 * marks the skill passive after caching EffectManager, and the book UI init does the same.
 */
using UnityEngine;

//***********************************************************
// SkillMourner
// 조문객: 패시브. 아군 유닛이 죽으면 슬퍼하며 힘을 얻는다.
// 오른 능력치는 서버가 맞춘다 (ServerSyncUnit).
//***********************************************************
public class SkillMourner : Skill
{
	private EffectManager effectManager;

	public SkillMourner()
		: base()
	{
	}

	protected override void SetType()
	{
		type = Skill.Type.Mourner;
	}

	protected override void OnInit()
	{
		effectManager = MonoSingleton<UtilManager>.Instance.FindComponent<EffectManager>("EffectManager");
		if (effectManager == null)
		{
			MonoSingleton<CLog>.Instance.ErrorLog(1);
			return;
		}

		SetPassive();
	}

	protected override void OnInitBookUI(Ability theAbility)
	{
		SetPassive();
	}

	public override TextType GetNameTexType()
	{
		return TextType.SkillMourner_GetNameTexType;
	}

	protected override void SetArguments()
	{
	}

	protected override void OnFire()
	{
	}

	public override void OnActionDie(Identifier theIdentifier)
	{
		// The filters run in order: missing data, the mourner itself, another team, then any kind
		// other than Unit. Only the death of a teammate unit reaches the effect, and every filter
		// returns silently.
		if (effectManager == null || identifier == null || theIdentifier == null)
		{
			return;
		}

		if (theIdentifier.Id == identifier.Id)
		{
			return;
		}

		if (theIdentifier.TheTeam != identifier.TheTeam)
		{
			return;
		}

		if (theIdentifier.TheKind != Identifier.Kind.Unit)
		{
			return;
		}

		effectManager.Create(Effect.Type.WerewolfSkill, transform, null, true, true);
	}
}
