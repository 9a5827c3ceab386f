/*
 * On a leader's death, asks the result window to show itself through ShowByClient and then marks
 * the death as finished. OnInit resolves the game window through TopWnd. If either lookup fails,
 * it logs and gameWnd stays null. OnFire then skips the result window but still sets End.
 */
using UnityEngine;

//---------------------------------------------------------------------
// 리더의 죽음
// 리더 사망 연출(카메라, UIGameLeaderDead)은 DamageActionAttackedState 와 DieActionDeathState 가 하고,
// 게임 결과는 서버(ServerResult)가 알려준다. 연출이 끝났으니 결과 창을 보일 수 있다. (ResultWnd.ShowByClient)
//---------------------------------------------------------------------
public class DeathLeader : Death
{
    private GameWnd gameWnd = null;

    //---------------------------------------------------------------------
    protected override void SetType()
    {
        this.type = Death.Type.Leader;
    }

    //---------------------------------------------------------------------
    protected override void OnInit()
    {
        TopWnd topWnd = MonoSingleton<UtilManager>.Instance.FindComponent<TopWnd>("TopWnd");
        if (topWnd == null) { MonoSingleton<CLog>.Instance.ErrorLog(1); return; }

        this.gameWnd = topWnd.FindChild(WndType.Game) as GameWnd;
        if (this.gameWnd == null) { MonoSingleton<CLog>.Instance.ErrorLog(2); return; }
    }

    //---------------------------------------------------------------------
    protected override void SetArguments()
    {

    }

    //---------------------------------------------------------------------
    protected override void OnFire()
    {
        // End is set whether or not gameWnd was found, so IsFiring becomes false right after this
        // call in either case.
        if (this.gameWnd != null) { this.gameWnd.TheResultWnd.ShowByClient(); }

        this.state = Death.State.End;
    }
}
