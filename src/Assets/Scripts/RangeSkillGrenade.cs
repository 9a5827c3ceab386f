using System;
using UnityEngine;

public class RangeSkillGrenade : RangeSkill
{
    // 스킬 범위 안의 어느 타일이든 고를 수 있다 (대상은 폭발 범위가 정한다).
    protected override Range.InactiveType CheckInactive(int mapIndex)
    {
        return Range.InactiveType.Not;
    }
}
