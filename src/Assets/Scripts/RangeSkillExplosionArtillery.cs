/*
 * IsSkip drops every tile except the selected one, so the explosion lands only there.
 */
using System;
using UnityEngine;

public class RangeSkillExplosionArtillery : RangeSkillExplosion
{
    // 포격: 고른 대상 하나만 맞는다.
    public override bool IsSkip(int selectMapIndex, int mapIndex)
    {
        if (mapIndex != selectMapIndex)
        {
            return true;
        }

        return false;
    }
}
