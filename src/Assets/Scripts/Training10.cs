/// <summary>
/// Runs training level 10 as a frame-driven sequence. OnPlay sets the mission label and starts the
/// prolog, which is updated until it ends. The single turn script is then updated each frame until
/// IsGameResult reports a result. After that it waits for the result window click, hides that
/// window, and plays the ending until it finishes and the state becomes None.
/// </summary>
public class Training10 : Training
{
	private enum State
	{
		None,
		ProcessPrologEnd,
		ProcessTurn,
		ProcessWaitResult,
		ProcessEnding,
	}
	
	TrainingProlog07 prolog = new TrainingProlog07();
	TrainingEnding07 ending = new TrainingEnding07();
	
	State state;


	public Training10()
	{
	}


	protected override void SetType()
	{
		trainingLevel = 10;
	}


	protected override void AddTurns()
	{
		turns.Clear();
		turns.Add(1, new Training10Turn());
	}


	protected override void OnInit()
	{
		prolog.Init();
		ending.Init();
	}


	protected override void OnPlay()
	{
		if (gameWnd == null)
		{
			return;
		}

		gameWnd.TheGameTrainingTutorialWnd.SetLabelMission(MonoSingleton<TextManager>.Instance.GetValue(TextType.Training01_OnPlay));
		prolog.Do();	
		state = State.ProcessPrologEnd;
	}


	protected override void OnUpdate(int turn)
	{
		if (state == State.ProcessPrologEnd)
		{
			OnProcessPrologEnd();
		}
		else if (state == State.ProcessTurn)
		{
			OnProcessTurn();
		}
		else if (state == State.ProcessWaitResult)
		{
			OnProcessWaitResult();
		}
		else if (state == State.ProcessEnding)
		{
			OnProcessEnding();
		}
	}


	private void OnProcessPrologEnd()
	{
		if(!prolog.IsEnd())
		{
			prolog.Update();
			return;
		}
		
		state = State.ProcessTurn;
	}
	
	
	private void OnProcessTurn()
	{
		if (IsGameResult())
		{
			state = State.ProcessWaitResult;
			return;
		}

		// Only the script stored under key 1 by AddTurns is driven, whatever turn number OnUpdate
		// receives.
		if (!turns.ContainsKey(1))
		{
			return;
		}

		turns[1].Update();
	}


	private void OnProcessWaitResult()
	{
		if (gameWnd == null)
		{
			return;
		}

		if (!gameWnd.TheResultWnd.ResultWndEvnet.IsClickFirstAfter())
		{
			return;
		}

		gameWnd.TheResultWnd.gameObject.SetActive(false);
		ending.Do();
		state = State.ProcessEnding;
	}
	
	
	private void OnProcessEnding()
	{
		if (!ending.IsEnd())
		{
			ending.Update();
			return;
		}
		
		state = State.None;
	}
}
