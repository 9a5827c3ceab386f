/*
 * Shadow ninja skill: creates an ItemShadowNinja on the chosen tile for the caster's team, turns
 * it toward the caster, and hides the mark meant for the other team. It then adds BuffShadowNinja
 * to the caster with the tile's map index, and gives that buff to the item through SetCheckBuff.
 * Missing dependencies log and return without ending, but a failed item or buff creation ends the
 * skill.
 */
using UnityEngine;

//***********************************************************
// SkillShadowNinja
// 그림자 닌자: 빈 타일에 그림자(ItemShadowNinja)를 남긴다.
// 공격을 받으면 그림자 자리로 옮겨간다 (BuffShadowNinja).
//***********************************************************
public class SkillShadowNinja : Skill
{
	private Identifier identifierTarget;
	private EffectManager effectManager;

	public SkillShadowNinja()
		: base()
	{
	}

	protected override void SetType()
	{
		type = Skill.Type.ShadowNinja;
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
		return TextType.SkillShadowNinja_GetNameTexType;
	}

	protected override void SetArguments()
	{
		// 0: 대상 맵 인덱스, 1: 대상 타일.
		identifierTarget = (Identifier)GetArgument(1);
		if (identifierTarget == null)
		{
			MonoSingleton<CLog>.Instance.ErrorLog();
			return;
		}
	}

	protected override void OnFire()
	{
		if (effectManager == null || itemManager == null || buffManager == null || identifier == null || identifierTarget == null)
		{
			MonoSingleton<CLog>.Instance.ErrorLog(1);
			return;
		}

		effectManager.Create(Effect.Type.ShadowNinjaSkill01, transform, null, true, true);

		// 그림자를 놓는다.
		ItemShadowNinja itemShadowNinja = itemManager.Create(Identifier.Type.ItemShadowNinja, identifierTarget.MapIndex, identifier.TheTeam, identifier.Id) as ItemShadowNinja;
		if (itemShadowNinja == null)
		{
			MonoSingleton<CLog>.Instance.ErrorLog(2);
			state = Skill.State.End;
			return;
		}

		itemShadowNinja.LookAt(transform.position);
		Skill.SetInactiveOppositeItemTeamMark(itemShadowNinja.gameObject, identifier.TheTeam);

		// 그림자 자리로 옮겨갈 버프
		BuffShadowNinja buff = buffManager.Add<BuffShadowNinja>(identifier, gameObject, true);
		if (buff == null)
		{
			MonoSingleton<CLog>.Instance.ErrorLog(3);
			state = Skill.State.End;
			return;
		}

		// The buff stores the same map index used for the item, so both refer to one tile.
		buff.TargetMapIndex = identifierTarget.MapIndex;
		itemShadowNinja.SetCheckBuff(buff);

		state = Skill.State.End;
	}
}
