/*
 * Drives the opponent side of a scripted training match frame by frame. At the start of each
 * opponent turn it surrenders if the opponent has no qualifying unit on the field. Otherwise it
 * waits for the turn notice to appear and close, then summons a scripted card at the first free
 * entrance or hands the turn to the AI. Once the player's turn returns, it checks the opposing
 * leader's health. OnReset must run first to clear counters and flags, rebuild the entrances and
 * set the starting state. A summon is attempted on every opponent turn, and there is no turn
 * limit.
 */
using System.Collections.Generic;
using UnityEngine;

public class Training10Turn : TrainingTurn
{
	private enum State
	{
		None,
		ProcessWaitStartTurnNotice,
		ProcessWaitEndTurnNotice,
		ProcessSendSummon,
		ProcessWaitMyTurn,
		ProcessCheckLeaderHealth,
	}


	private int idCount;
	private List<int> entrances = new List<int>();
	/// <summary>
	/// Guards the one-time speech box shown when the first opponent turn notice closes; no health
	/// check reads it.
	/// </summary>
	private bool isShowSpeechBoxHealth20;
	/// <summary>
	/// These two flags make each leader-health speech box appear at most once per reset.
	/// </summary>
	private bool isShowSpeechBoxHealth10;
	private bool isShowSpeechBoxHealth05;
	private State state;
	private TurnManager turnManager;


	public Training10Turn()
	{
	}


	protected override void OnInit()
	{
		turnManager = MonoSingleton<UtilManager>.Instance.FindComponent<TurnManager>("TurnManager");
		if (turnManager == null)
		{
			MonoSingleton<CLog>.Instance.ErrorLog();
			return;
		}
	}


	protected override void OnReset()
	{
		if (aiEntityManager == null)
		{
			return;
		}

		idCount = 0;
		isShowSpeechBoxHealth20 = false;
		isShowSpeechBoxHealth10 = false;
		isShowSpeechBoxHealth05 = false;
		// Init runs while Active is true. Active is then set false so the AI stays idle until
		// OnProcessSendSummon.
		aiEntityManager.Active = true;
		aiEntityManager.Init();
		aiEntityManager.Active = false;
		SetEntrances();
		
		// There is no opening speech step: the first state already waits for the opponent's turn.
		state = State.ProcessWaitStartTurnNotice;
	}


	private void SetEntrances()
	{
		if (mapManager == null)
		{
			return;
		}

		var enteranceIndexes = mapManager.TheEnteranceComputer.GetEntranceIndexes(Identifier.Team.Opponent);
		if (enteranceIndexes == null)
		{
			MonoSingleton<CLog>.Instance.ErrorLog();
			return;
		}

		// Cleared only after the null checks, so a failed lookup keeps the previous list and
		// repeated resets never duplicate entries.
		entrances.Clear();

		int leaderMapIndex = MapManager.GetLeaderMapIndex(Identifier.Team.Opponent);
		foreach (int index in enteranceIndexes)
		{
			// The leader's tile is excluded from summon targets.
			if (index == leaderMapIndex)
			{
				continue;
			}

			entrances.Add(index);
		}
	}


	protected override void OnUpdate()
	{
		if (state == State.ProcessWaitStartTurnNotice)
		{
			OnProcessWaitStartTurnNotice();
		}
		else if (state == State.ProcessWaitEndTurnNotice)
		{
			OnProcessWaitEndTurnNotice();
		}
		else if (state == State.ProcessSendSummon)
		{
			OnProcessSendSummon();
		}
		else if (state == State.ProcessWaitMyTurn)
		{
			OnProcessWaitMyTurn();
		}
		else if (state == State.ProcessCheckLeaderHealth)
		{
			OnProcessCheckLeaderHealth();
		}
	}


	private void OnProcessWaitStartTurnNotice()
	{
		if (turnManager == null || gameWnd == null || gameWnd.TheTurnNoticeWnd == null)
		{
			return;
		}

		if (turnManager.ActiveTeam != Identifier.Team.Opponent)
		{
			return;
		}

		// Checked on every frame of the opponent's turn until the notice appears. With no
		// qualifying unit, or a null unitManager, the opponent surrenders and the machine stops in
		// None.
		if (!IsExistUnitInField())
		{
			SendSurrender();
			state = State.None;
			return;
		}

		if (!gameWnd.TheTurnNoticeWnd.IsShow())
		{
			return;
		}

		state = State.ProcessWaitEndTurnNotice;
	}


	private bool IsExistUnitInField()
	{
		if (unitManager == null)
		{
			return false;
		}

		// Walks all identifiers and returns true on the first non-null one that is on the field,
		// of kind Unit, with a type value of at most 143, and on the opponent team.
		var enumerator = unitManager.Id.GetIdentifiers();
		while (enumerator.MoveNext())
		{
			var current = enumerator.Current.Value;
			if (current == null)
			{
				continue;
			}
			if (current.TheState != Identifier.State.Field)
			{
				continue;
			}
			if (current.TheKind != Identifier.Kind.Unit)
			{
				continue;
			}
			if ((int)current.TheType > 143)
			{
				continue;
			}
			if (current.TheTeam != Identifier.Team.Opponent)
			{
				continue;
			}

			return true;
		}

		return false;
	}


	private void SendSurrender()
	{
		if (sendActionManager == null)
		{
			return;
		}

		// Arguments are queued in order, then Do sends ClientSurrender.
		sendActionManager.AddArgument(SendActionSurrender.SurrenderType.Skip);
		sendActionManager.AddArgument(true);
		sendActionManager.Do(ClientPacketID.ClientSurrender);
	}


	private void OnProcessWaitEndTurnNotice()
	{
		if (gameWnd == null || gameWnd.TheTurnNoticeWnd == null)
		{
			return;
		}

		if (gameWnd.TheTurnNoticeWnd.IsShow())
		{
			return;
		}

		// Shown only after the first opponent turn notice closes; later turns go straight to the
		// summon.
		if (!isShowSpeechBoxHealth20)
		{
			isShowSpeechBoxHealth20 = true;
			CreateSpeechBox(TextType.Training10Turn_OnProcessWaitEndTurnNotice);
		}

		state = State.ProcessSendSummon;
	}


	private void CreateSpeechBox(TextType theTextType)
	{
		if (gameWnd == null || gameWnd.TheGameTrainingTutorialWnd == null)
		{
			return;
		}

		// DestroyPanelChildren runs first, so a new box replaces any earlier one.
		gameWnd.TheGameTrainingTutorialWnd.DestroyPanelChildren();

		var parent = gameWnd.TheGameTrainingTutorialWnd.CreateByType(GameTrainingTutorialWnd.PrefabType.SpeechBox);
		if (parent == null)
		{
			return;
		}

		parent.transform.localPosition = new Vector3(400, 220);
		DestroyTweenEnd(parent);

		var label = parent.GetComponentInChildren<UILabel>();
		if (label == null)
		{
			return;
		}

		label.text = MonoSingleton<TextManager>.Instance.GetValue(theTextType);
	}


	private void OnProcessSendSummon()
	{
		if (gameWnd == null || aiEntityManager == null)
		{
			return;
		}
		// The summon waits until the tutorial window reports no UI.
		if (gameWnd.TheGameTrainingTutorialWnd.IsExistUI())
		{
			return;
		}

		aiEntityManager.Active = true;
		aiEntityManager.Level = 4;

		// Every opponent turn tries a scripted summon; the AI takes the turn only when no entrance
		// is free.
		int mapIndex = ComputeMapIndexTarget();
		if (mapIndex == -1)
		{
			aiEntityManager.Change(AIEntityManager.State.Start);
		}
		else
		{
			Send(mapIndex);
		}

		state = State.ProcessWaitMyTurn;
	}


	private int ComputeMapIndexTarget()
	{
		if (entrances.Count == 0 || unitManager == null)
		{
			MonoSingleton<CLog>.Instance.ErrorLog();
			return -1;
		}

		// Returns the first empty entrance in list order. For example, if the first of three is
		// occupied and the second is free, the second is used. Returns -1 if all are occupied.
		foreach (int entrance in entrances)
		{
			if (!unitManager.MapIndex.IsEmpty(entrance))
			{
				continue;
			}

			return entrance;
		}

		return -1;
	}


	private void Send(int theMapIndex)
	{
		if (sendActionManager == null || trainingManager == null)
		{
			return;
		}

		// idCount is post-incremented, so summons request ids 0, 1, 2 in order until the next
		// reset.
		sendActionManager.AddArgument(trainingManager.GetOpponentCardId(idCount++));
		sendActionManager.AddArgument(theMapIndex);
		sendActionManager.Do(ClientPacketID.ClientSummon);
	}


	private void OnProcessWaitMyTurn()
	{
		if (turnManager == null || aiEntityManager == null)
		{
			return;
		}
		if (turnManager.ActiveTeam != Identifier.Team.My)
		{
			return;
		}

		// The AI is switched off for the player's turn and re-enabled by OnProcessSendSummon.
		aiEntityManager.Active = false;
		state = State.ProcessCheckLeaderHealth;
	}


	private void OnProcessCheckLeaderHealth()
	{
		if (turnManager == null)
		{
			return;
		}
		// Runs each frame of the player's turn. When the opponent becomes active, the cycle
		// returns to the turn-start check.
		if (turnManager.ActiveTeam != Identifier.Team.My)
		{
			state = State.ProcessWaitStartTurnNotice;
			return;
		}

		// Thresholds are inclusive: health 8 triggers only the first box, and 5 or below triggers
		// the second. If both fire in one frame, the second replaces the first.
		if (!isShowSpeechBoxHealth10 && IsLessHealth(10))
		{
			isShowSpeechBoxHealth10 = true;
			CreateSpeechBox(TextType.Training10Turn_OnProcessCheckLeaderHealth01);
		}

		if (!isShowSpeechBoxHealth05 && IsLessHealth(5))
		{
			isShowSpeechBoxHealth05 = true;
			CreateSpeechBox(TextType.Training10Turn_OnProcessCheckLeaderHealth02);
		}
	}


	private bool IsLessHealth(int health)
	{
		if (unitManager == null || mapManager == null)
		{
			return false;
		}

		// A missing leader unit or ability is treated as not low.
		var leader = unitManager.MapIndex.Find(MapManager.GetLeaderMapIndex(Identifier.Team.Opponent));
		if (leader == null)
		{
			return false;
		}

		var ability = unitManager.FindAbility(leader.Id);
		if (ability == null)
		{
			return false;
		}

		// True when CurrentHealth is at most the threshold, e.g. 10 passes IsLessHealth(10).
		if (ability.CurrentHealth > health)
		{
			return false;
		}

		return true;
	}
}
