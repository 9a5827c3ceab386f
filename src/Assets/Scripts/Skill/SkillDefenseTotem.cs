/*
 * Defense version of the offense totem: it swaps in its own type, name text and effect, and
 * replaces AddBuff. AddBuff treats the ability's explosion coordinates as offsets from the totem's
 * own tile and puts a BuffDefenseTotem, with an effect, on each enemy field unit there that passes
 * the filters. Buffs made are collected in the inherited buffs list.
 */
using System.Collections.Generic;
using UnityEngine;

//***********************************************************
// SkillDefenseTotem
// 방어 토템: 주변(스킬 폭발 좌표)의 상대 유닛 공격력을 낮춘다 (BuffDefenseTotem).
// 토템의 나머지(파괴 턴, 이동, 주인 스킬 대기)는 공격 토템과 같다.
//***********************************************************
public class SkillDefenseTotem : SkillOffenseTotem
{
	protected override void SetType()
	{
		type = Type.DefenseTotem;
	}

	public override TextType GetNameTexType()
	{
		return TextType.SkillDefenseTotem_GetNameTexType;
	}

	protected override Effect.Type GetEffectType()
	{
		return Effect.Type.DefenseTotemSkill01;
	}

	protected override void AddBuff()
	{
		if (ability == null || identifier == null || unitManager == null || buffManager == null || effectManager == null)
		{
			return;
		}

		IList<Coordinate> coordinates = ability.GetSkillExplosionCoordinates();
		if (coordinates == null)
		{
			MonoSingleton<CLog>.Instance.ErrorLog();
			return;
		}

		// Drops null entries first, including any left by a failed buffManager.Add in an earlier
		// pass.
		buffs.RemoveAll(x => x == null);

		// Offsets are added to the totem's own tile: offset (1, -1) around tile (3, 4) checks tile
		// (4, 3).
		Coordinate center = new Coordinate();
		center.SetCoordinate(identifier.MapIndex);

		foreach (Coordinate coordinate in coordinates)
		{
			if (MapManager.IsOutMap(coordinate.PlusX(center.X), coordinate.PlusY(center.Y)))
			{
				continue;
			}

			Identifier target = unitManager.MapIndex.Find(coordinate.PlusMapIndex(center));
			if (target == null)
			{
				continue;
			}

			// 상대 유닛만
			if (target.TheTeam == identifier.TheTeam)
			{
				continue;
			}

			if (target.TheState != Identifier.State.Field)
			{
				continue;
			}

			if (target.TheKind != Identifier.Kind.Unit)
			{
				continue;
			}

			if (target.gameObject.activeInHierarchy == false)
			{
				continue;
			}

			// A target already carrying an IceQueen or DefenseTotem buff is skipped, so a unit
			// under a defense totem buff does not get a second one here.
			if (buffManager.IsHaveType(target, Buff.Type.IceQueen))
			{
				continue;
			}

			if (buffManager.IsHaveType(target, Buff.Type.DefenseTotem))
			{
				continue;
			}

			// Units in the middle of a Move or Rotate action are left out of this pass.
			if (IsAction(target, ActionType.Move))
			{
				continue;
			}

			if (IsAction(target, ActionType.Rotate))
			{
				continue;
			}

			effectManager.Create(Effect.Type.DefenseTotemSkill02, target.transform);

			buffs.Add(buffManager.Add<BuffDefenseTotem>(identifier, target.gameObject));
		}
	}
}
