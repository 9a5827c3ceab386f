/*
 * Tutorial stage with no precondition. Do makes sure the lobby is shown, then shows its
 * LobbyTutorial child and opens the LobbyTutorialReward page inside it.
 */
using UnityEngine;

public class TutorialStageReward : TutorialStage
{
	//======================================================================
	// 생성자
	//======================================================================

	public TutorialStageReward()
	{

	}

	//======================================================================
	// 실행되고 나서 튜토리얼 모드로 바뀐다.
	//======================================================================

	public override void Do()
	{
		if(lobbyWnd == null)
		{
			return;
		}

		if(lobbyWnd.IsShow() == false)
		{
			lobbyWnd.Show();
		}

		// If the lobby has no LobbyTutorial child, an error is logged and nothing more opens, but
		// the lobby stays shown.
		Wnd findWnd = lobbyWnd.FindChild(WndType.LobbyTutorial);

		if (findWnd == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog();
            return;
        }
			
		findWnd.Show();
        findWnd.ShowChild(WndType.LobbyTutorialReward);
	}

	//======================================================================
	// 조건문
	//======================================================================

	public override bool CheckCondition()
	{
		return true;
	}
}
