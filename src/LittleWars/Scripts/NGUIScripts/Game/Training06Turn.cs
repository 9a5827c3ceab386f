/*
 * Scripts the opponent's play for this training level as a state machine that OnUpdate advances
 * each tick; OnReset must run first to set the starting state and the target cells. During each
 * opponent turn it waits for the turn notice to appear and then hide, and shows an intro speech
 * box the first time. It then enables the AI at level 4. On alternating opponent turns it either
 * casts the next scripted magic card at the first empty cell in a precomputed list or lets the AI
 * start. When the player's turn returns, it disables the AI and shows the leader-health warnings,
 * each once per reset.
 */
using System.Collections;
using System.Collections.Generic;

using UnityEngine;

public class Training06Turn : TrainingTurn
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
    /// Index of the next scripted opponent card. Send advances it after each cast, and OnReset sets
    /// it back to 0.
    /// </summary>
    private int idCount = 0;

    /// <summary>
    /// Opponent entrance cells with the opponent leader's cell removed and each shifted by -1;
    /// ComputeMapIndexTarget searches them in order.
    /// </summary>
    private List<int> entrances = new List<int>();

    /// <summary>
    /// Flips on every opponent turn that reaches OnProcessSendMagic: false means cast the scripted
    /// magic now, true means let the AI start this turn.
    /// </summary>
    private bool coolTime;

    /// <summary>
    /// Once-per-reset flags. isShowSpeechBoxHealth20 guards the intro speech box shown after the
    /// opponent's turn notice hides; the other two guard the health warnings.
    /// </summary>
    private bool isShowSpeechBoxHealth20;
    private bool isShowSpeechBoxHealth10;
    private bool isShowSpeechBoxHealth05;

    /// <summary>
    /// Stays at None until OnReset sets ProcessWaitStartTurnNotice.
    /// </summary>
    private State state;

    private TurnManager turnManager;

    protected override void OnInit()
    {
        // If the lookup fails, turnManager stays null and every turn-dependent state returns early
        // from then on.
        turnManager = MonoSingleton<UtilManager>.Instance.FindComponent<TurnManager>("TurnManager");

        if (turnManager == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog();

            return;
        }
    }

    protected override void OnReset()
    {
        // With no AI manager nothing is reset, including the state and the entrance list.
        if (aiEntityManager == null) return;

        idCount = 0;

        coolTime = false;

        isShowSpeechBoxHealth20 = false;
        isShowSpeechBoxHealth10 = false;
        isShowSpeechBoxHealth05 = false;

        // Active is true only for the Init call; only OnProcessSendMagic sets it true again, and
        // OnProcessWaitMyTurn turns it back off.
        aiEntityManager.Active = true;
        aiEntityManager.Init();
        aiEntityManager.Active = false;

        SetEntrances();

        state = State.ProcessWaitStartTurnNotice;
    }

    private void SetEntrances()
    {
        // Without a map manager the list keeps its old contents, which is empty on the first
        // reset; ComputeMapIndexTarget then logs an error and returns -1.
        if (mapManager == null) return;

        IList<int> theEntrances = mapManager.TheEnteranceComputer.GetEntranceIndexes(Identifier.Team.Opponent);

        if (theEntrances == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog();

            return;
        }

        entrances.Clear();

        // Example with made-up cells: entrances 12, 20, 28 with the leader at 20 give the list 11,
        // 27.
        int leaderMapIndex = MapManager.GetLeaderMapIndex(Identifier.Team.Opponent);
        foreach (int entrance in theEntrances)
        {
            if (entrance == leaderMapIndex) continue;

            entrances.Add(entrance - 1);    // mapIndex는 리더 맞은편이 항상 +1이고, 상대 기준에서는 -1이 항상 리더와 맞은편이다.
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

    /// <summary>
    /// 상대 턴이 시작되는 턴 알림을 기다린다.
    /// </summary>
    private void OnProcessWaitStartTurnNotice()
    {
        if (turnManager == null || gameWnd == null || gameWnd.TheTurnNoticeWnd == null) return;

        // Both the opponent being active and the visible turn notice are needed before moving on.
        if (turnManager.ActiveTeam != Identifier.Team.Opponent) return;

        if (gameWnd.TheTurnNoticeWnd.IsShow() == false) return;

        state = State.ProcessWaitEndTurnNotice;
    }

    private void OnProcessWaitEndTurnNotice()
    {
        if (gameWnd == null || gameWnd.TheTurnNoticeWnd == null) return;

        // Waits for the notice to disappear so that the speech box and the cast come after it.
        if (gameWnd.TheTurnNoticeWnd.IsShow() == true) return;

        // True only on the first opponent turn after a reset.
        if (isShowSpeechBoxHealth20 == false)
        {
            isShowSpeechBoxHealth20 = true;

            CreateSpeechBox(TextType.Training06Turn_OnProcessWaitEndTurnNotice);
        }

        state = State.ProcessSendMagic;
    }

    private void CreateSpeechBox(TextType theTextType)
    {
        if (gameWnd == null || gameWnd.TheGameTrainingTutorialWnd == null) return;

        // Removing the existing panel children keeps a single speech box on screen, so each new
        // box replaces the previous one.
        gameWnd.TheGameTrainingTutorialWnd.DestroyPanelChildren();

        GameObject speechBoxObject = gameWnd.TheGameTrainingTutorialWnd.CreateByType(GameTrainingTutorialWnd.PrefabType.SpeechBox);

        if (speechBoxObject == null) return;

        // Fixed local position inside the tutorial panel.
        speechBoxObject.transform.localPosition = new Vector3(400.0f, 220.0f);

        DestroyTweenEnd(speechBoxObject);

        UILabel label = speechBoxObject.GetComponentInChildren<UILabel>();

        if (label == null) return;

        label.text = MonoSingleton<TextManager>.Instance.GetValue(theTextType);
    }

    private void OnProcessSendMagic()
    {
        if (gameWnd == null || aiEntityManager == null) return;

        // Magnet을 보낼때는, PopupWnd만 체크해야 한다.
        // SpeechBox는 보내고 다시 위치를 체크할 것이기 때문에 체크할 필요는 없다.
        // 보내고 다시 위치를 확인해주는 이유는, Magnet을 보내면서 대상을 잡을 수 없다면, Training06TurnOpponent04(완전 운)을 보내고
        // 그렇다면 내가 실패하기 때문에 다시 위치를 잡아줘야 한다. 그렇지만 PopupWnd가 열려있는 상황에서는 그럴 수 없다.
        if (gameWnd.TheGameTrainingTutorialWnd.IsExistUI() == true) return;

        // The AI is enabled at level 4 on every branch below and stays on until the player's turn
        // returns.
        aiEntityManager.Active = true;
        aiEntityManager.Level = 4;

        // 운 좋게 타겟을 잡을 수 있다. 내 Leader 체력이 10이면 15 잡고 5면 10을 잡는다.
        // 11이면 15를 잡지 못한다. 그러면 나는 games surrender됨
        // 보급품 정리를 앞에서 하기 때문에 5x5에서 보급품을 잡는다음 10 데미지를 준다고 해서 잡을 수는 없다.
        if (coolTime == false)
        {
            coolTime = true;

            int mapIndexTarget = ComputeMapIndexTarget();

            // -1 means the list was empty or every cell in it was occupied, so the AI plays this
            // turn instead.
            if (mapIndexTarget == -1)
            {
                aiEntityManager.Change(AIEntityManager.State.Start);
            }
            else
            {
                Send(mapIndexTarget);
            }
        }
        else
        {
            // Traced from a reset: the first opponent turn casts, the second lets the AI start,
            // the third casts again, and so on.
            coolTime = false;

            aiEntityManager.Change(AIEntityManager.State.Start);
        }

        // The state moves on even if Send returned early without sending anything.
        state = State.ProcessWaitMyTurn;
    }

    private void Send(int theMapIndex)
    {
        if (sendActionManager == null || trainingManager == null) return;

        // Arguments are queued as card id, target cell, -1 and then sent as one magic packet;
        // because of the post-increment the first cast uses card 0.
        sendActionManager.AddArgument(trainingManager.GetOpponentCardId(idCount++));   // 순서대로 보낸다.
        sendActionManager.AddArgument(theMapIndex);
        sendActionManager.AddArgument(-1);
        sendActionManager.Do(ClientPacketID.ClientMagic);
    }

    private int ComputeMapIndexTarget()
    {
        // An empty list and a missing unit manager are both logged as errors.
        if (entrances.Count == 0 || unitManager == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog();

            return -1;
        }

        // The first empty cell in list order wins, and occupied cells are skipped.
        foreach (int mapIndex in entrances)
        {
            if (unitManager.MapIndex.IsEmpty(mapIndex) == false) continue;

            return mapIndex;
        }

        return -1;
    }

    private void OnProcessWaitMyTurn()
    {
        if (turnManager == null || aiEntityManager == null) return;

        // The AI stays active for the whole opponent turn and is switched off only once the active
        // team is the player's.
        if (turnManager.ActiveTeam != Identifier.Team.My) return;

        aiEntityManager.Active = false;

        state = State.ProcessCheckLeaderHealth;
    }

    private void OnProcessCheckLeaderHealth()
    {
        // 내 턴으로 완전히 넘어올때까지 기다린다.
        if (turnManager == null) return;

        if (turnManager.ActiveTeam != Identifier.Team.My)
        {
            // A change of active team means the next opponent turn has begun, so the loop restarts
            // from the turn-notice wait.
            state = State.ProcessWaitStartTurnNotice;

            return;
        }

        // 내 리더 체력이 10이면 안내
        // 내 리더 체력이 5면 안내
        if (isShowSpeechBoxHealth10 == false && IsLessHealth(10) == true)
        {
            isShowSpeechBoxHealth10 = true;

            CreateSpeechBox(TextType.Training06Turn_OnProcessCheckLeaderHealth01);
        }

        // Both checks can pass on the same tick, for example when leader health drops from 12 to 4
        // in one opponent turn. Both flags are then set, and the second box replaces the first, so
        // only the 5 warning stays on screen.
        if (isShowSpeechBoxHealth05 == false && IsLessHealth(5) == true)
        {
            isShowSpeechBoxHealth05 = true;

            CreateSpeechBox(TextType.Training06Turn_OnProcessCheckLeaderHealth02);
        }
    }

    /// <summary>
    /// Finds the player's leader at its fixed leader cell and compares its current health with the
    /// threshold. Health 10 with threshold 10 gives true, and 11 gives false. Any failed lookup
    /// returns false, so no warning is shown.
    /// </summary>
    private bool IsLessHealth(int health)
    {
        if (unitManager == null || mapManager == null) return false;

        Identifier leaderIdentifier = unitManager.MapIndex.Find(MapManager.GetLeaderMapIndex(Identifier.Team.My));

        if (leaderIdentifier == null) return false;

        Ability leaderAbility = unitManager.FindAbility(leaderIdentifier.Id);

        if (leaderAbility == null) return false;

        if (leaderAbility.CurrentHealth > health) return false;

        return true;
    }
}
