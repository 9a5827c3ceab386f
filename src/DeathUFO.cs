using UnityEngine;

//---------------------------------------------------------------------
// 유에프오의 죽음
// 태우고 있던 유닛을 유에프오가 있던 자리에 내려놓는다 (SkillUFO 의 내리기 과정을 돌린다).
// DieActionDeathAfterState 는 스킬이 끝날 때까지 기다린다.
//---------------------------------------------------------------------
public class DeathUFO : Death
{
    //---------------------------------------------------------------------
    private Identifier identifier;
    private SkillUFO skill;

    //---------------------------------------------------------------------
    protected override void SetType()
    {
        this.type = Death.Type.UFO;
    }

    //---------------------------------------------------------------------
    protected override void OnInit()
    {
        this.identifier = this.GetComponent<Identifier>();
        if (null == this.identifier)
        {
            // 식별 정보 - 컴포넌트를 찾을 수 없습니다.
            MonoSingleton<CLog>.Instance.ErrorLog(1);
            return;
        }

        this.skill = this.GetComponent<SkillUFO>();
        if (null == this.skill)
        {
            // 유에프오 스킬 - 컴포넌트를 찾을 수 없습니다.
            MonoSingleton<CLog>.Instance.ErrorLog(2);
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
        this.state = Death.State.End;

        if (null == this.identifier || null == this.skill)
        {
            MonoSingleton<CLog>.Instance.ErrorLog();
            return;
        }

        // 태운 유닛이 없다.
        if (-1 == this.skill.GetTargetId()) return;

        // 태우는 중이면 그대로 둔다.
        if (this.skill.IsFiring()) return;

        // 유에프오 자리에 내린다.
        this.skill.MapIndex = this.identifier.MapIndex;
        this.skill.SetState(SkillUFO.SubState.ActionReActing, Skill.State.Firing);
    }
}
