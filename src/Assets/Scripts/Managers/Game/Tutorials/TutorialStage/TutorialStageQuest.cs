/*
 * Tutorial stage that points the player at the quest NPC page of the lobby tutorial window.
 * CheckCondition passes only when the free shop check returns 0 and the account holds a quest
 * whose give-entry type is 14 and whose state is 3. Do then shows the lobby, its LobbyTutorial
 * child and the LobbyTutorialQuestNPC page.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class TutorialStageQuest : TutorialStage
{
	//======================================================================
	// 생성자
	//======================================================================

	public TutorialStageQuest()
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

		// The LobbyTutorial window is shown before its child page is opened inside it.
		Wnd findWnd = lobbyWnd.FindChild(WndType.LobbyTutorial);

		if (findWnd == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog();
            return;
        }
			
		findWnd.Show();
		findWnd.ShowChild(WndType.LobbyTutorialQuestNPC);
	}

	//======================================================================
	// 조건문
	//======================================================================

	public override bool CheckCondition()
	{
		if(userManager == null || questGiveManager == null)
        {
            return false;
        }

		// A non-zero free-shop result logs an error and blocks this stage.
		if(CheckShop() == false)
        {
            return false;
        }

		IList<QuestData> datas = userManager.Quest.GetDatas(userManager.MyAccount);

		if(datas == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog();
            return false;
        }

		// Quests with no give-entry are skipped, and the first full match returns true. An empty
		// list falls through to false.
		foreach(QuestData questData in datas)
        {
            XmlQuestGive.QuestGive qg = questGiveManager.Get(questData.Type, questData.SubType);

            if(qg == null)
            {
                continue;
            }

			if(qg.type != 14)
            {
                continue;
            }

            if(questData.State != 3)
            {
                continue;
            }

			return true;
        }

		return false;
	}

	private bool CheckShop()
	{
        if(userManager == null)
        {
            return false;
        }

        if(userManager.Free.Shop(userManager.MyAccount) != 0)
        {
            MonoSingleton<CLog>.Instance.ErrorLog();
            return false;
        }
            
        return true;
	}
}
