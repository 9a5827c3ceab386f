using System.Collections;
using System.Collections.Generic;

//***********************************************************
// RangeSkill
// 스킬 범위 (MarkSkill). 유닛 위치 기준으로 스킬 좌표를 표시한다.
// 기본: 공격 받을 수 있는 상대 유닛만 고를 수 있다. 대상이 다른 스킬은 CheckInactive 를 바꾼다.
// 확정(두 번 클릭)은 RangeSkillExplosion 이 한다.
//***********************************************************
public class RangeSkill : Range
{
    protected override int GetTargetMapIndex()
    {
        return GetPlayerMapIndex();
    }

    protected override IList<Coordinate> GetCoordinates()
    {
        return ability.GetSkillCoordinates();
    }

    protected override Identifier.Type GetActiveMark(int mapIndex)
    {
        return Identifier.Type.MarkSkill;
    }

    protected override Identifier.Type GetInactiveMark(int mapIndex)
    {
        return Identifier.Type.MarkSkillOff;
    }

    protected override InactiveType CheckInactive(int mapIndex)
    {
        Identifier theIdentifier = unitManager.MapIndex.Find(mapIndex);
        if (theIdentifier == null)
            return InactiveType.NotUnit;

        if (IsMyTeam(theIdentifier))
            return InactiveType.MyTeam;

        if (buffManager.IsCanAttacked(theIdentifier.Id, SelectType.Target) == false)
            return InactiveType.CannotAttacked;

        return InactiveType.Not;
    }
}
