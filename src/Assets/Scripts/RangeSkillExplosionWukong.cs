using System;
using UnityEngine;

// 손오공: 창병과 같은 방향 범위 (SkillSpearman).
public class RangeSkillExplosionWukong : RangeSkillExplosionSpearman
{
}
