/*
 * Training tutorial stage with no precondition that keeps the training screen and its NPC window
 * on display. OnInitWnd looks up TopWnd, the Training window under it and that window's
 * TrainingNPC child in turn, logging error 1, 2 or 3 and stopping at the first failure. Do needs
 * the lobby and both windows.
 */
using UnityEngine;

public class TutorialStageTraining03 : TutorialStage
{
	private TrainingWnd trainingWnd;
	private TrainingNPCWnd trainingNPCWnd;

	//======================================================================
	// 생성자
	//======================================================================

	public TutorialStageTraining03()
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

		trainingWnd = topWnd.Find(WndType.Training) as TrainingWnd;

		if(trainingWnd == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(2);
            return;
        }

		// Looked up under the training window, so it depends on the lookup above having succeeded.
		trainingNPCWnd = trainingWnd.FindChild(WndType.TrainingNPC) as TrainingNPCWnd;

		if(trainingNPCWnd == null)
		{
			MonoSingleton<CLog>.Instance.ErrorLog(3);
			return;
		}
	}

	//======================================================================
	// 실행되고 나서 튜토리얼 모드로 바뀐다.
	//======================================================================

	public override void Do()
	{
		if(lobbyWnd == null || trainingWnd == null || trainingNPCWnd == null)
		{
			return;
		}

		// Visibility of the training window, not of the lobby, decides whether the screen change
		// is requested.
		if(trainingWnd.IsShow() == false)
		{
			lobbyWnd.Change(WndType.Lobby, WndType.Training);
		}

		// Ordered after the switch since this window is a child of the training window.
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
}
