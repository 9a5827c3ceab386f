/*
 * Judges the RobotCar skill by the caster alone and ignores mapIndex, so having moved or being
 * unpushable disables every cell.
 */
using System;
using UnityEngine;

public class RangeSkillRobotCar : RangeSkill
{
	protected override Range.InactiveType CheckInactive(int mapIndex)
	{
		// 이동했는지
		if (identifier.Moved())
		{
			return Range.InactiveType.Moved;
		}

		// 밀쳐질 수 있는 상태인지
		if (!buffManager.IsCanPush(identifier.Id))
		{
			return Range.InactiveType.BuffNotPush;
		}

		return Range.InactiveType.Not;
	}
}
