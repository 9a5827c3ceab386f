/*
 * Scripts the opponent's play for this training level as a per-tick state machine that OnReset
 * starts. It first waits for the player's turn notice to hide and shows an intro speech box. On
 * each opponent turn, once the notice and all tutorial UI are gone, it enables the AI at level 4.
 * It then either summons the next scripted card onto the first empty cell in the opponent entrance
 * list or lets the AI start. When the player's turn returns, it disables the AI and shows the
 * leader-health warnings, each once per reset. From opponent turn 10 onward it surrenders and
 * stops.
 */
using System.Collections;
using System.Collections.Generic;

using UnityEngine;

public class Training07Turn : TrainingTurn
{
    private enum State
    {
        None,
        ProcessShowSpeechBox,
        ProcessWaitStartTurnNotice,
        ProcessWaitEndTurnNotice,
        ProcessWaitMyTurn,
        ProcessCheckLeaderHealth
    }

    /// <summary>
    /// Index of the next scripted opponent card. Each summon advances it, and OnReset resets it to
    /// 0.
    /// </summary>
    private int idCount = 0;

    /// <summary>
    /// Opponent entrance cells with the opponent leader's cell removed, stored unchanged and
    /// searched in order.
    /// </summary>
    private List<int> entrances = new List<int>();

    /// <summary>
    /// Once-per-reset flags for the two leader-health warnings.
    /// </summary>
    private bool isShowSpeechBoxHealth10;
    private bool isShowSpeechBoxHealth05;

    /// <summary>
    /// Stays at None until OnReset, and returns to None after a surrender.
    /// </summary>
    private State state;

    private TurnManager turnManager;

    protected override void OnInit()
    {
        // If the lookup fails, turnManager stays null and every state that needs it returns early.
        turnManager = MonoSingleton<UtilManager>.Instance.FindComponent<TurnManager>("TurnManager");

        if (turnManager == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog();

            return;
        }
    }

    protected override void OnReset()
    {
        // With no AI manager nothing is reset, including the state.
        if (aiEntityManager == null) return;

        idCount = 0;

        isShowSpeechBoxHealth10 = false;
        isShowSpeechBoxHealth05 = false;

        // Active is true only around Init; it is turned on again only when an opponent turn is
        // played.
        aiEntityManager.Active = true;
        aiEntityManager.Init();
        aiEntityManager.Active = false;

        SetEntrances();

        // The first step is the intro speech box rather than waiting for the opponent.
        state = State.ProcessShowSpeechBox;
    }

    private void SetEntrances()
    {
        // Without a map manager the list keeps its old contents, which is empty at first, so
        // ComputeMapIndexTarget returns -1.
        if (mapManager == null) return;

        IList<int> theEntrances = mapManager.TheEnteranceComputer.GetEntranceIndexes(Identifier.Team.Opponent);

        if (theEntrances == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog();

            return;
        }

        entrances.Clear();

        int leaderMapIndex = MapManager.GetLeaderMapIndex(Identifier.Team.Opponent);
        foreach (int entrance in theEntrances)
        {
            if (entrance == leaderMapIndex) continue;

            entrances.Add(entrance);
        }
    }

    protected override void OnUpdate()
    {
        if (state == State.ProcessShowSpeechBox)
        {
            OnProcessShowSpeechBox();
        }
        else if (state == State.ProcessWaitStartTurnNotice)
        {
            OnProcessWaitStartTurnNotice();
        }
        else if (state == State.ProcessWaitEndTurnNotice)
        {
            OnProcessWaitEndTurnNotice();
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

    private void OnProcessShowSpeechBox()
    {
        if (turnManager == null || gameWnd == null || gameWnd.TheTurnNoticeWnd == null) return;

        // The intro box waits for the player's turn with its notice already hidden.
        if (turnManager.ActiveTeam != Identifier.Team.My) return;

        if (gameWnd.TheTurnNoticeWnd.IsShow() == true) return;

        CreateSpeechBox(TextType.Training07Turn_OnProcessShowSpeechBox);

        state = State.ProcessWaitStartTurnNotice;
    }

    private void CreateSpeechBox(TextType theTextType)
    {
        if (gameWnd == null || gameWnd.TheGameTrainingTutorialWnd == null) return;

        gameWnd.TheGameTrainingTutorialWnd.DestroyPanelChildren();

        GameObject speechBoxObject = gameWnd.TheGameTrainingTutorialWnd.CreateByType(GameTrainingTutorialWnd.PrefabType.SpeechBox);

        if (speechBoxObject == null) return;

        speechBoxObject.transform.localPosition = new Vector3(400.0f, 220.0f);

        DestroyTweenEnd(speechBoxObject);

        UILabel label = speechBoxObject.GetComponentInChildren<UILabel>();

        if (label == null) return;

        label.text = MonoSingleton<TextManager>.Instance.GetValue(theTextType);
    }

    private void OnProcessWaitStartTurnNotice()
    {
        if (turnManager == null || gameWnd == null || gameWnd.TheTurnNoticeWnd == null) return;

        if (turnManager.ActiveTeam != Identifier.Team.Opponent) return;

        // Opponent05Turn8까지는 공포를 쓰지 않는다.
        if (turnManager.TheTurn > 9)
        {
            // This check runs before the notice check, so the first opponent turn whose TheTurn is
            // 10 or more surrenders at once, while 9 proceeds normally. State None then stops this
            // script for good.
            SendSurrender();

            state = State.None;

            return;
        }

        if (gameWnd.TheTurnNoticeWnd.IsShow() == false) return;

        state = State.ProcessWaitEndTurnNotice;
    }

    private void SendSurrender()
    {
        if (sendActionManager == null) return;

        // Queued as surrender type Normal and false, then sent as one surrender packet. If
        // sendActionManager is missing nothing is sent, but state still becomes None.
        sendActionManager.AddArgument(SendActionSurrender.SurrenderType.Normal);
        sendActionManager.AddArgument(false);
        sendActionManager.Do(ClientPacketID.ClientSurrender);
    }

    private void OnProcessWaitEndTurnNotice()
    {
        // All four objects are needed here; if any is missing, the state waits.
        if (gameWnd == null || gameWnd.TheTurnNoticeWnd == null || gameWnd.TheGameTrainingTutorialWnd == null || aiEntityManager == null) return;

        if (gameWnd.TheTurnNoticeWnd.IsShow() == true) return;

        // Any tutorial UI, such as the intro box, must be gone before the opponent acts.
        if (gameWnd.TheGameTrainingTutorialWnd.IsExistUI() == true) return;

        // The AI is enabled at level 4 on both branches below and switched off when the player's
        // turn returns.
        aiEntityManager.Active = true;
        aiEntityManager.Level = 4;

        int mapIndexTarget = ComputeMapIndexTarget();

        // -1 means no empty entrance cell, so the AI plays this turn.
        if (mapIndexTarget == -1)
        {
            aiEntityManager.Change(AIEntityManager.State.Start);
        }
        else
        {
            SendSummon(mapIndexTarget);
        }

        // The state advances even if SendSummon returned without sending.
        state = State.ProcessWaitMyTurn;
    }

    private int ComputeMapIndexTarget()
    {
        if (entrances.Count == 0 || unitManager == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog();

            return -1;
        }

        // The first empty cell in list order is chosen, and occupied cells are skipped.
        foreach (int mapIndex in entrances)
        {
            if (unitManager.MapIndex.IsEmpty(mapIndex) == false) continue;

            return mapIndex;
        }

        return -1;
    }

    private void SendSummon(int theMapIndex)
    {
        if (sendActionManager == null || trainingManager == null) return;

        // Arguments are card id and then target cell, sent as one summon packet; the
        // post-increment makes the first summon use card 0.
        sendActionManager.AddArgument(trainingManager.GetOpponentCardId(idCount++));   // 순서대로 보낸다.
        sendActionManager.AddArgument(theMapIndex);
        sendActionManager.Do(ClientPacketID.ClientSummon);
    }

    private void OnProcessWaitMyTurn()
    {
        if (turnManager == null || aiEntityManager == null) return;

        // The AI stays active through the whole opponent turn.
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
            // A change of active team means a new opponent turn, so the loop restarts.
            state = State.ProcessWaitStartTurnNotice;

            return;
        }

        // 내 리더 체력이 10이면 안내
        // 내 리더 체력이 5면 안내
        if (isShowSpeechBoxHealth10 == false && IsLessHealth(10) == true)
        {
            isShowSpeechBoxHealth10 = true;

            CreateSpeechBox(TextType.Training07Turn_OnProcessCheckLeaderHealth01);
        }

        // Both warnings can fire on the same tick, for example when health drops from 12 to 4. The
        // second box then replaces the first, and both flags end up set.
        if (isShowSpeechBoxHealth05 == false && IsLessHealth(5) == true)
        {
            isShowSpeechBoxHealth05 = true;

            CreateSpeechBox(TextType.Training07Turn_OnProcessCheckLeaderHealth02);
        }
    }

    /// <summary>
    /// Looks up the player's leader at its fixed cell and returns true when current health is at
    /// most the threshold, so 5 against 5 gives true and 6 gives false. Any failed lookup gives
    /// false.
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
