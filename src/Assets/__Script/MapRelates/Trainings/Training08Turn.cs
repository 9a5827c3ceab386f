/*
 * Scripts the opponent side of training 8 as a state machine driven by OnUpdate. OnReset prepares
 * the AI in an inactive state, collects the opponent entrances other than the leader's, and then
 * waits for the opponent's turn notice to appear and disappear. On each opponent turn the code
 * either casts the next opponent card as magic onto the first empty entrance, or hands play to the
 * AI entity manager at level 4. It takes the AI path when no entrance is free or when the player
 * has no qualifying unit on the field. When the player's turn comes the AI is switched off and the
 * opponent leader's health is watched for one-time speech boxes until the turn passes back.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Training 08 Turn.
/// </summary>
public class Training08Turn : TrainingTurn
{
    private enum State
    {
        None,
        ProcessWaitStartTurnNotice,
        ProcessWaitEndTurnNotice,
        ProcessSendMagic,
        ProcessWaitMyTurn,
        ProcessCheckLeaderHealth
    }

    /// <summary>
    /// Index handed to trainingManager.GetOpponentCardId; Send post-increments it, so the first
    /// cast uses card 0, the next card 1, and OnReset sets it back to 0.
    /// </summary>
    private int idCount = 0;
    /// <summary>
    /// Each flag lets its speech box appear once per reset; this one is set by the turn-notice
    /// step, not by a health check.
    /// </summary>
    private bool isShowSpeechBoxHealth20 = false;
    private bool isShowSpeechBoxHealth10 = false;
    private bool isShowSpeechBoxHealth05 = false;

    /// <summary>
    /// Opponent entrance map indexes without the leader's index, rebuilt by SetEntrances on each
    /// reset and read in order by ComputeMapIndexTarget.
    /// </summary>
    private List<int> entrances = new List<int>();
    private State state = State.None;
    private TurnManager turnManager = null;

    protected override void OnInit()
    {
        // If the lookup fails an error is logged, and every state that needs turnManager returns
        // early on each update.
        turnManager = MonoSingleton<UtilManager>.Instance.FindComponent<TurnManager>("TurnManager");
        if (null == turnManager)
        {
            MonoSingleton<CLog>.Instance.ErrorLog();
            return;
        }
    }

    protected override void OnReset()
    {
        if (null == aiEntityManager)
        {
            return;
        }

        // The reset clears the card counter and all three speech-box flags, so a replayed turn
        // starts over from the first card and the first box.
        idCount = 0;
        isShowSpeechBoxHealth20 = false;
        isShowSpeechBoxHealth10 = false;
        isShowSpeechBoxHealth05 = false;

        // Active is switched on only for Init and then off again, so the AI is initialised but
        // does not act until OnProcessSendMagic turns it on.
        aiEntityManager.Active = true;
        aiEntityManager.Init();
        aiEntityManager.Active = false;

        SetEntrances();

        // This is reached only with an AI entity manager; when it is null the method returns early
        // and state keeps its earlier value.
        state = State.ProcessWaitStartTurnNotice;
    }

    private void SetEntrances()
    {
        if (null == mapManager)
        {
            return;
        }
        
        IList<int> indexes =
            mapManager.TheEnteranceComputer.GetEntranceIndexes(Identifier.Team.Opponent);
        // A null result logs an error and returns before Clear, so entrances keeps whatever it
        // held before.
        if (null == indexes)
        {
            MonoSingleton<CLog>.Instance.ErrorLog();
            return;
        }

        entrances.Clear();

        // The leader's own map index is skipped; for example, entrance indexes 3, 7 and 12 with
        // the leader on 7 leave entrances as 3 and 12.
        int indexLeader = MapManager.GetLeaderMapIndex(Identifier.Team.Opponent);
        foreach (int index in indexes)
        {
            if (index == indexLeader)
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
        else if (state == State.ProcessSendMagic)
        {
            OnProcessSendMagic();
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
        if (null == turnManager || null == gameWnd || null == gameWnd.TheTurnNoticeWnd)
        {
            return;
        }

        // The notice must first be seen showing during the opponent's turn, so that the next state
        // can detect the moment it closes.
        if (turnManager.ActiveTeam != Identifier.Team.Opponent)
        {
            return;
        }

        if (false == gameWnd.TheTurnNoticeWnd.IsShow())
        {
            return;
        }

        state = State.ProcessWaitEndTurnNotice;
    }

    private void OnProcessWaitEndTurnNotice()
    {
        if (null == gameWnd || null == gameWnd.TheTurnNoticeWnd)
        {
            return;
        }

        if (gameWnd.TheTurnNoticeWnd.IsShow())
        {
            return;
        }

        // The first opponent turn after a reset shows this speech box; later turns skip straight
        // to casting.
        if (false == isShowSpeechBoxHealth20)
        {
            isShowSpeechBoxHealth20 = true;

            CreateSpeechBox(TextType.Training08Turn_OnProcessWaitEndTurnNotice);
        }

        state = State.ProcessSendMagic;
    }

    private void CreateSpeechBox(TextType theTextType)
    {
        if (null == gameWnd ||
            null == gameWnd.TheGameTrainingTutorialWnd)
        {
            return;
        }

        // Old panel children are destroyed first, so a new speech box replaces any earlier one.
        gameWnd.TheGameTrainingTutorialWnd.DestroyPanelChildren();
        GameObject panelTutorial = gameWnd.TheGameTrainingTutorialWnd.CreateByType(
            GameTrainingTutorialWnd.PrefabType.SpeechBox);
        if (null == panelTutorial)
        {
            return;
        }

        // The speech box is placed at the fixed local position (400, 220).
        panelTutorial.transform.localPosition =
            new Vector3(400.0f, 220.0f);

        DestroyTweenEnd(panelTutorial);

        UILabel theUILabel = panelTutorial.GetComponentInChildren<UILabel>();
        if (null == theUILabel)
        {
            return;
        }

        theUILabel.text = MonoSingleton<TextManager>.Instance.GetValue(theTextType);
    }

    private void OnProcessSendMagic()
    {
        if (null == gameWnd || null == aiEntityManager)
        {
            return;
        }

        // 튜토 창이 가려 스킵이 불가능 하므로, 떠있는 동안 ai는 잠시 멈춘다.
        if (true == gameWnd.TheGameTrainingTutorialWnd.IsExistUI())
        {
            return;
        }
        
        // The AI is activated at level 4 on every opponent turn, whichever branch follows.
        aiEntityManager.Active = true;
        aiEntityManager.Level = 4;

        // The AI Start state is used when ComputeMapIndexTarget finds no empty entrance (-1) or
        // the player has no qualifying unit on the field; otherwise a magic card is sent to the
        // chosen entrance.
        int indexTarget = ComputeMapIndexTarget();
        if (-1 == indexTarget)
        {
            aiEntityManager.Change(AIEntityManager.State.Start);
        }
        else if (false == IsExistUnitInField())
        {
            aiEntityManager.Change(AIEntityManager.State.Start);
        }
        else
        {
            Send(indexTarget);
        }

        // The state advances after either branch, so each opponent turn produces at most one Send.
        state = State.ProcessWaitMyTurn;
    }

    private bool IsExistUnitInField()
    {
        if (null == unitManager)
        {
            return false;
        }

        // Returns true at the first identifier that passes every filter: state Field, kind Unit,
        // type no later than SummonSoldier in the enum order, team My, and not a token.
        Dictionary<int, Identifier>.Enumerator e = unitManager.Id.GetIdentifiers();
        while (e.MoveNext())
        {
            Identifier unit = e.Current.Value;

            if (null == unit)
            {
                continue;
            }

            if (Identifier.State.Field != unit.TheState)
            {
                continue;
            }

            if (Identifier.Kind.Unit != unit.TheKind)
            {
                continue;
            }

            if (unit.TheType > Identifier.Type.SummonSoldier)
            {
                continue;
            }

            if (unit.TheTeam != Identifier.Team.My)
            {
                continue;
            }

            if (true == unit.IsToken())
            {
                continue;
            }

            return true;
        }
        
        return false;
    }

    private int ComputeMapIndexTarget()
    {
        // An empty entrance list or a null unitManager logs an error and yields -1, which the
        // caller treats like having no free entrance.
        if (0 == entrances.Count || null == unitManager)
        {
            MonoSingleton<CLog>.Instance.ErrorLog();
            return -1;
        }

        // Entrances are checked in stored order and the first empty one is chosen; with entrances
        // 3 and 12 and 3 occupied, the result is 12.
        foreach (int index in entrances)
        {
            if (false == unitManager.MapIndex.IsEmpty(index))
            {
                continue;
            }

            return index;
        }

        return -1;
    }

    private void Send(int theMapIndex)
    {
        if ((null == sendActionManager) || (null == trainingManager))
        {
            return;
        }

        // The arguments are added in a fixed order (card id, map index, then -1) before the
        // ClientMagic packet is sent.
        sendActionManager.AddArgument(trainingManager.GetOpponentCardId(idCount++));
        sendActionManager.AddArgument(theMapIndex);
        sendActionManager.AddArgument(-1);
        sendActionManager.Do(ClientPacketID.ClientMagic);
    }

    private void OnProcessWaitMyTurn()
    {
        if (null == turnManager || null == aiEntityManager)
        {
            return;
        }

        // The AI stays active for the whole opponent turn and is switched off only once the
        // player's turn has started.
        if (turnManager.ActiveTeam != Identifier.Team.My)
        {
            return;
        }

        aiEntityManager.Active = false;

        state = State.ProcessCheckLeaderHealth;
    }

    private void OnProcessCheckLeaderHealth()
    {
        if (null == turnManager)
        {
            return;
        }

        // When the player's turn ends the cycle restarts by waiting for the next opponent turn
        // notice; until then the health checks repeat on every update.
        if (turnManager.ActiveTeam != Identifier.Team.My)
        {
            state = State.ProcessWaitStartTurnNotice;
            return;
        }

        // Both checks can fire in one update: if the leader drops from 12 to 4 health, the 10 box
        // and then the 5 box are created, and only the 5 box remains because each creation
        // destroys the previous one.
        if (false == isShowSpeechBoxHealth10)
        {
            if (true == IsLessHealth(10))
            {
                isShowSpeechBoxHealth10 = true;

                CreateSpeechBox(TextType.Training08Turn_OnProcessCheckLeaderHealth01);
            }
        }

        if (false == isShowSpeechBoxHealth05)
        {
            if (true == IsLessHealth(5))
            {
                isShowSpeechBoxHealth05 = true;

                CreateSpeechBox(TextType.Training08Turn_OnProcessCheckLeaderHealth02);
            }
        }
    }

    /// <summary>
    /// Returns true when the opponent leader's current health is at or below the given value, so 10
    /// against a limit of 10 counts. It returns false if the leader or its ability cannot be found.
    /// </summary>
    private bool IsLessHealth(int health)
    {
        if (null == unitManager || null == mapManager)
        {
            return false;
        }

        Identifier unit = unitManager.MapIndex.Find(
            MapManager.GetLeaderMapIndex(Identifier.Team.Opponent));
        if (null == unit)
        {
            return false;
        }

        Ability ability = unitManager.FindAbility(unit.Id);
        if (null == ability)
        {
            return false;
        }

        if (ability.CurrentHealth > health)
        {
            return false;
        }

        return true;
    }
}
