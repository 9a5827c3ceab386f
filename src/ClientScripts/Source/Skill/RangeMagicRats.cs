using System.Collections.Generic;

// 쥐떼: 빈 타일에 쥐 토큰이 나온다.
public class RangeMagicRats : RangeMagic
{
    protected override InactiveType CheckInactive(int mapIndex)
    {
        if (unitManager.MapIndex.IsEmpty(mapIndex) == false)
            return InactiveType.Unit;

        return InactiveType.Not;
    }
}
