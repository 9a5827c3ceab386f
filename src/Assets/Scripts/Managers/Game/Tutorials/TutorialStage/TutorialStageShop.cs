/*
 * Tutorial stage that opens the LobbyTutorialIndicate page of the lobby tutorial window. It is
 * eligible only when the account's free shop state is Free.Type.Accept and the account owns at
 * least 39 card entries.
 */
using UnityEngine;

public class TutorialStageShop : TutorialStage
{
	//======================================================================
	// 생성자
	//======================================================================

	public TutorialStageShop()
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

		Wnd findWnd = lobbyWnd.FindChild(WndType.LobbyTutorial);

		if (findWnd == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog();
            return;
        }
			
		findWnd.Show();
		findWnd.ShowChild(WndType.LobbyTutorialIndicate);
	}

	//======================================================================
	// 조건문
	//======================================================================

	public override bool CheckCondition()
	{
	    if(userManager == null)
        {
            return false;
        }

		// Any free-shop state other than Accept blocks the stage without logging.
		if(userManager.Free.Shop(userManager.MyAccount) != Free.Type.Accept)
	    {
	        return false;
	    }

	    var datas = userManager.Card.GetDatas(userManager.MyAccount);

	    if (datas == null)
	    {
	        MonoSingleton<CLog>.Instance.ErrorLog(1);
	        return false;
	    }

		// Fewer than 39 card entries logs error 2: for example, 38 cards fails and 39 passes.
		if(datas.Count < 39)
		{
			MonoSingleton<CLog>.Instance.ErrorLog(2);
			return false;
		}

	    return true;
	}
}
