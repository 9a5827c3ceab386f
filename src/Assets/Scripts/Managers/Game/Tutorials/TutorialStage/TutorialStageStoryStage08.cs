/*
 * Repeating tutorial stage that moves a player whose training level is at least 11 from the lobby
 * to the training screen and shows the training NPC window. OnInitWnd finds that window under
 * TopWnd. Because CheckCondition always passes, the level test in Do is the only gate.
 */
using UnityEngine;

public class TutorialStageStoryStage08 : TutorialStage
{
	private TrainingNPCWnd trainingNPCWnd;

	//======================================================================
	// 생성자
	//======================================================================

	public TutorialStageStoryStage08()
	{

	}

	//======================================================================
	// OnInitWnd
	//======================================================================

	protected override void OnInitWnd()
	{
		var topWnd = MonoSingleton<UtilManager>.Instance.FindComponent<TopWnd>("TopWnd");

		if(topWnd == null)
		{
			MonoSingleton<CLog>.Instance.ErrorLog(1);
			return;
		}

		trainingNPCWnd = topWnd.Find(WndType.TrainingNPC) as TrainingNPCWnd;

		if(trainingNPCWnd == null)
		{
			MonoSingleton<CLog>.Instance.ErrorLog(2);
			return;
		}
	}

	//======================================================================
	// 실행되고 나서 튜토리얼 모드로 바뀐다.
	//======================================================================

	public override void Do()
	{
		if(lobbyWnd == null || trainingNPCWnd == null || userManager == null)
		{
			return;
		}

		// Below level 11 nothing happens: for example, level 10 returns here and level 11
		// continues.
		if(userManager.Player.GetTrainingLevel(userManager.MyAccount) < 11)
		{
			return;
		}

		// Switches screens only when the lobby is visible; the NPC window is shown either way.
		if(lobbyWnd.IsShow() == true)
		{
			lobbyWnd.Change(WndType.Lobby, WndType.Training);
		}

		if(trainingNPCWnd.IsShow() == false)
		{
			trainingNPCWnd.Show();	
		}
	}

	//======================================================================
	// 조건문
	//======================================================================

	public override bool CheckCondition()
	{
		return true;
	}

	//======================================================================
	// 반복하는 튜토리얼이다.
	//======================================================================

	public override bool IsRepeat()
	{
		return true;
	}
}
