using UnityEngine;

// 유닛 공통 정의
public class BaseUnit
{
    // 유닛 Animator 의 레이어 (기본 동작 / 이펙트 동작)
    public enum AnimatorLayer
    {
        BaseLayer = 0,
        EffectLayer = 2,
    }
}
