/*
 * Runs training level 1 as a small state machine driven by Training.Update. OnPlay shows the
 * mission text and the versus window, then enters ProcessTurn, where the TrainingTurn for the
 * current turn number is updated each frame. Once the game result appears, it waits for the result
 * window's first click, sends ClientLeave and goes idle.
 */
using UnityEngine;

//***********************************************************
// Training01
// 첫 번째 연습: 유닛을 소환하고 (1 턴), 상대가 움직이고 (2 턴), 적을 물리친다 (3 턴).
//***********************************************************
public class Training01 : Training
{
	private enum State
	{
		None = 0,
		ProcessTurn,
		ProcessWaitResult,
	}

	/// <summary>
	/// None both before OnPlay and after leaving; OnUpdate ignores it.
	/// </summary>
	private State state = State.None;

	private SendActionManager sendActionManager = null;

	public Training01()
	{
	}

	protected override void SetType()
	{
		trainingLevel = 1;
	}

	protected override void AddTurns()
	{
		turns.Clear();

		turns.Add(1, new Training01Turn01());
		turns.Add(2, new Training01Turn02());
		turns.Add(3, new Training01Turn03());
	}

	protected override void OnInit()
	{
		sendActionManager = MonoSingleton<UtilManager>.Instance.FindComponent<SendActionManager>("SendActionManager");
		if (sendActionManager == null) { MonoSingleton<CLog>.Instance.ErrorLog(); return; }
	}

	protected override void OnPlay()
	{
		if (gameWnd == null) { return; }

		gameWnd.TheGameTrainingTutorialWnd.SetLabelMission(MonoSingleton<TextManager>.Instance.GetValue(TextType.Training01_OnPlay));

		// versus wnd
		gameWnd.TheVersusWnd.Show();

		// selected indicator wnd
		gameWnd.TheSelectedIndicatorWnd.Hide();

		state = State.ProcessTurn;
	}

	protected override void OnUpdate(int turn)
	{
		if (state == State.ProcessTurn)
		{
			OnProcessTurn(turn);
		}
		else if (state == State.ProcessWaitResult)
		{
			OnProcessWaitResult();
		}
	}

	private void OnProcessTurn(int turn)
	{
		// game is result
		if (IsGameResult() == true)
		{
			// The result check comes before the turn lookup, so a result ends turn processing even
			// on a turn with no TrainingTurn.
			state = State.ProcessWaitResult;
			return;
		}

		// Only turns 1, 2 and 3 have entries; any other turn does nothing here.
		if (turns.ContainsKey(turn) == false)
		{
			return;
		}

		turns[turn].Update();
	}

	private void OnProcessWaitResult()
	{
		if (gameWnd == null) { return; }

		if (gameWnd.TheResultWnd.ResultWndEvnet.IsClickFirstAfter() == false) { return; }

		// send leave
		SendLeave();
		// Moving to None stops OnUpdate from acting again, so ClientLeave is sent once.
		state = State.None;
	}

	private void SendLeave()
	{
		if (sendActionManager == null) { return; }

		sendActionManager.Do(ClientPacketID.ClientLeave);
	}
}
