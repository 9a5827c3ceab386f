/*
 * Applies an ice-queen buff to enemy units in an area around a chosen cell. SetArguments resolves
 * the chosen cell to whatever identifier now stands there. OnFire walks the explosion offsets from
 * Ability around that cell and keeps only cells that are in the map, occupied, enemy, not a
 * leader, and passing CheckDirection. CheckDirection limits hits to a three-cell line through the
 * target, and the axis depends on whether the caster shares the target's X or Y. OnInit must
 * succeed first, since OnFire needs the Ability and UnitManager it caches.
 */
using System.Collections.Generic;
using UnityEngine;

public class SkillIceQueen : Skill
{
	private Ability         ability            = null; // Init 때 Get.
	private Identifier      identifierTarget   = null; // FetArgument에서 Get.

	private UnitManager     unitManager        = null; // Init에서 Set.
	private MapManager      mapManager         = null; // Init에서 Set.

	public SkillIceQueen()
	{
	}

	protected override void SetType()
	{
		type = global::Skill.Type.IceQueen;
	}

	protected override void OnInit()
	{
		ability = identifier.GetComponent<Ability>();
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

		mapManager = MonoSingleton<UtilManager>.Instance.FindComponent<MapManager>("MapManager");
		if (mapManager == null)
		{
			MonoSingleton<CLog>.Instance.ErrorLog(3);
			return;
		}
		
		// Reached only when all three lookups succeed; any failure returns before the selection
		// type is set.
		selectType = global::SelectType.Area;
	}

	public override TextType GetNameTexType()
	{
		return TextType.SkillIceQueen_GetNameTexType;
	}

	protected override void SetArguments()
	{
		if (mapManager == null)
		{
			return; // 로그는 호출쪽에서.
		}

		Identifier argIdentifier = (Identifier)GetArgument(1);
		if (argIdentifier == null)
		{
			MonoSingleton<CLog>.Instance.ErrorLog(1);
			return;
		}

		// Looks the target up again by its map index, so the identifier used later is the one on
		// that cell at this moment, not the argument object itself.
		identifierTarget = mapManager.FindIdentifier(argIdentifier.MapIndex);
		if (identifierTarget == null)
		{
			MonoSingleton<CLog>.Instance.ErrorLog(2);
			return;
		}
	}

	protected override void OnFire()
	{
		if (ability == null ||
			identifier == null ||
			identifierTarget == null ||
			unitManager == null ||
			buffManager == null)
		{
			MonoSingleton<CLog>.Instance.ErrorLog(1);
			return;
		}
		
		IList<Coordinate> coordinates = ability.GetSkillExplosionCoordinates();
		if (coordinates == null)
		{
			MonoSingleton<CLog>.Instance.ErrorLog(2);
			return;
		}

		Coordinate targetCoordinate = new Coordinate();
		targetCoordinate.SetCoordinate(identifierTarget.MapIndex);

		foreach (Coordinate coordinate in coordinates)
		{
			// The index is the target's index plus the offset, while the out-of-map test below
			// checks the summed X and Y separately.
			int mapIndex = coordinate.PlusMapIndex(targetCoordinate);
			if (MapManager.IsOutMap(coordinate.PlusX(targetCoordinate.X), coordinate.PlusY(targetCoordinate.Y)))
			{
				continue; // 유효 체크.
			}

			Identifier checkIdentifier = unitManager.MapIndex.Find(mapIndex);
			if (checkIdentifier == null)
			{
				continue; // 식별자 체크.
			}
			
			if (checkIdentifier.TheTeam == identifier.TheTeam)
			{
				continue; // 우리팀은 패스.
			}
			
			// 체크:리더
			if (checkIdentifier.IsLeader())
			{
				continue; // 리더면 패스.
			}

			if (!CheckDirection(mapIndex))
			{
				continue; // 가로 또는 세로 체크.
			}

			// Reached only by enemy non-leader units that pass the direction check; state is set
			// to End afterwards even when no cell matched.
			buffManager.Add<BuffIceQueen>(identifier, checkIdentifier.gameObject, true);
		}

		state = global::Skill.State.End;
	}
	
	// 가로 세로 범위를 체크한다.
	private bool CheckDirection(int mapIndex) // 3개.
	{
		if (identifier == null || identifierTarget == null)
			return false;

		// If the caster and target share both X and Y, only this first branch is tried; when they
		// share neither, no cell passes and nothing is buffed.
		if (MapManager.GetX(identifierTarget.MapIndex) == MapManager.GetX(identifier.MapIndex))
		{
			// (-1, 0), (0, 0), (1, 0)은 패스한다.
			if (IsInRange(mapIndex, -1, +1))
			{
				return true;
			}
		}
		else if (MapManager.GetY(identifierTarget.MapIndex) == MapManager.GetY(identifier.MapIndex))
		{
			// (0, -6), (0, 0), (0, 6)은 패스한다.
			if (IsInRange(mapIndex, -6, +6))
			{
				return true;
			}
		}

		return false;
	}

	private bool IsInRange(int mapIndex, int min, int max)
	{
		if (identifierTarget == null)
			return false;

		// Passes the target index and the two indices at offsets min and max; e.g. target 14 with
		// -6 and +6 accepts 8, 14 and 20 only.
		if (mapIndex == identifierTarget.MapIndex)
		{
			return true;
		}

		if (mapIndex == identifierTarget.MapIndex + min)
		{
			return true;
		}

		if (mapIndex == identifierTarget.MapIndex + max)
		{
			return true;
		}

		return false;
	}
}
