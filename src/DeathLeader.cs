using UnityEngine;

//---------------------------------------------------------------------
// 리더의 죽음
// 리더 사망 연출(카메라, UIGameLeaderDead)은 DamageActionAttackedState 와 DieActionDeathState 가 하고,
// 게임 결과는 서버(ServerResult)가 알려준다. 여기서는 따로 할 일이 없다.
//---------------------------------------------------------------------
public class DeathLeader : Death
{
    //---------------------------------------------------------------------
    protected override void SetType()
    {
        this.type = Death.Type.Leader;
    }

    //---------------------------------------------------------------------
    protected override void OnInit()
    {

    }

    //---------------------------------------------------------------------
    protected override void SetArguments()
    {

    }

    //---------------------------------------------------------------------
    protected override void OnFire()
    {
        this.state = Death.State.End;
    }
}
