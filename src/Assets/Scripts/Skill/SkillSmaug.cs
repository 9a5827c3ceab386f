/*
 * Smaug skill: area attack around a chosen center. OnInit caches the caster's Ability and four
 * managers, and switches selectType to Area only after all of them are found; a failed lookup
 * returns first and leaves the select type as it was. OnFire plays effects on the caster and the
 * center, takes the explosion coordinates from Ability, and fires the skill weapon once at each
 * enemy standing on an in-map tile among them, logging each hit.
 */
using System.Collections.Generic;
using UnityEngine;

//***********************************************************
// SkillSmaug
// 스마우그: 고른 자리의 폭발 범위에 있는 상대 유닛에게 불(Skill01)을 뿜는다.
//***********************************************************
public class SkillSmaug : Skill
{
	private Identifier identifierTarget;
	private Ability ability;
	private UnitManager unitManager;
	private EffectManager effectManager;
	private WeaponManager weaponManager;
	private PlayLogger playLogger;

	public SkillSmaug()
		: base()
	{
	}

	protected override void SetType()
	{
		type = Skill.Type.Smaug;
	}

	protected override void OnInit()
	{
		ability = GetComponent<Ability>();
		if (ability == null)
		{
			MonoSingleton<CLog>.Instance.ErrorLog(1);
			return;
		}

		unitManager = MonoSingleton<UtilManager>.Instance.FindComponent<UnitManager>("UnitManager");
		if (unitManager == null)
		{
			MonoSingleton<CLog>.Instance.ErrorLog(2);
			return;
		}

		effectManager = MonoSingleton<UtilManager>.Instance.FindComponent<EffectManager>("EffectManager");
		if (effectManager == null)
		{
			MonoSingleton<CLog>.Instance.ErrorLog(3);
			return;
		}

		weaponManager = MonoSingleton<UtilManager>.Instance.FindComponent<WeaponManager>("WeaponManager");
		if (weaponManager == null)
		{
			MonoSingleton<CLog>.Instance.ErrorLog(4);
			return;
		}

		playLogger = MonoSingleton<UtilManager>.Instance.FindComponent<PlayLogger>("PlayLogger");
		if (playLogger == null)
		{
			MonoSingleton<CLog>.Instance.ErrorLog(5);
			return;
		}

		// 범위 공격
		selectType = global::SelectType.Area;
	}

	public override TextType GetNameTexType()
	{
		return TextType.SkillSmaug_GetNameTexType;
	}

	protected override void SetArguments()
	{
		// 0: 대상 맵 인덱스, 1: 대상 (유닛 또는 타일).
		identifierTarget = (Identifier)GetArgument(1);
		if (identifierTarget == null)
		{
			MonoSingleton<CLog>.Instance.ErrorLog();
			return;
		}
	}

	protected override void OnFire()
	{
		if (ability == null || unitManager == null || effectManager == null || weaponManager == null ||
			playLogger == null || identifier == null || identifierTarget == null)
		{
			MonoSingleton<CLog>.Instance.ErrorLog(1);
			return;
		}

		effectManager.Create(Effect.Type.SmaugSkill01, transform, null, true, true);
		effectManager.Create(Effect.Type.SmaugSkill02, identifierTarget.transform, null, true, true);

		// 폭발 범위 안의 상대 유닛을 공격한다.
		IList<Coordinate> coordinates = ability.GetSkillExplosionCoordinates();
		if (coordinates == null)
		{
			MonoSingleton<CLog>.Instance.ErrorLog(2);
			state = Skill.State.End;
			return;
		}

		// The center comes from the target's map index, so a unit and an empty tile work the same
		// way. Each coordinate is then combined with the center to give the tile that is checked.
		Coordinate center = new Coordinate();
		center.SetCoordinate(identifierTarget.MapIndex);

		foreach (Coordinate coordinate in coordinates)
		{
			// Tiles that fall outside the map are skipped before the unit lookup.
			if (MapManager.IsOutMap(coordinate.PlusX(center.X), coordinate.PlusY(center.Y)))
			{
				continue;
			}

			Identifier identifierAttacked = unitManager.MapIndex.Find(coordinate.PlusMapIndex(center));
			if (identifierAttacked == null)
			{
				continue;
			}

			// Skipping the caster's team also skips the caster itself if it stands inside the
			// area.
			if (identifierAttacked.TheTeam == identifier.TheTeam)
			{
				continue;
			}

			WeaponManager.ReturnValue ret = weaponManager.Fire(identifier, identifierAttacked, Weapon.Kind.Skill01, int.MaxValue, null, WeaponManager.FireState.Immediate);
			playLogger.LogAttack(identifier, ret.damage);
		}

		state = Skill.State.End;
	}
}
