/*
 * Pump spawn for the Birth base: OnInit caches the AnimatorRobotCar component, and OnFire finishes
 * the birth at once, turning the toggle layer on and starting Idle. Nothing waits on later
 * updates.
 */
using UnityEngine;

//---------------------------------------------------------------------
// 펌프 등장
// 두 레이어 애니메이터를 기본 레이어의 대기 동작으로 맞춘다 (SkillPump 가 턴마다 레이어를 바꾼다).
//---------------------------------------------------------------------
public class BirthPump : Birth
{
    //---------------------------------------------------------------------
    private AnimatorRobotCar animatorRobotCar;

    //---------------------------------------------------------------------
    protected override void SetType()
    {
        this.type = Birth.Type.Pump;
    }

    //---------------------------------------------------------------------
    protected override void OnInit()
    {
        this.animatorRobotCar = this.GetComponent<AnimatorRobotCar>();
        if (null == this.animatorRobotCar)
        {
            // 펌프 애니메이터 컴포넌트를 찾을 수 없습니다.
            MonoSingleton<CLog>.Instance.ErrorLog(1);
            // A null field here makes OnFire skip the animation calls while still ending the
            // birth.
            return;
        }
    }

    //---------------------------------------------------------------------
    protected override void SetArguments()
    {

    }

    //---------------------------------------------------------------------
    protected override void OnFire()
    {
        // End is set before the null check, so the birth finishes even when no animator was found.
        this.state = Birth.State.End;

        if (null == this.animatorRobotCar) return;

        this.animatorRobotCar.SetToggleLayer(true);
        this.animatorRobotCar.PlayAnimation(AnimatorUnit.State.Idle);
    }
}
