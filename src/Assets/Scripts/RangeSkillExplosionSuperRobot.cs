using System;
using UnityEngine;

// 슈퍼 로봇: 창병과 같은 방향 범위 (SkillSpearman).
public class RangeSkillExplosionSuperRobot : RangeSkillExplosionSpearman
{
}
