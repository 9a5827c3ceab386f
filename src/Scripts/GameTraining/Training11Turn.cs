/*
 * Scripts the opponent side of training level 11 as a polled state machine that repeats once per
 * opponent turn. During the opponent's turn it waits for the turn notice to appear and close, and
 * shows a speech box the first time. It then summons the next scripted opponent card onto the
 * first empty entrance, or lets the AI at level 4 play when none is free. On the player's turn the
 * AI is switched off, and a warning shows once each when the opponent leader's health reaches 10
 * and then 5. OnReset must run first: it clears the flags and counter and rebuilds the entrance
 * list.
 */
using System.Collections.Generic;

using UnityEngine;

public class Training11Turn : TrainingTurn {
    private enum State {
        None,
        ProcessWaitStartTurnNotice,
        ProcessWaitEndTurnNotice,
        ProcessSendSummon,
        ProcessWaitMyTurn,
        ProcessCheckLeaderHealth
    }

    /// <summary>
    /// Opponent entrance map indexes without the leader's cell, kept in the order
    /// GetEntranceIndexes gave them; ComputeMapIndexTarget takes the first empty one in that order.
    /// </summary>
    private List<int> entrances = new List<int>();
    /// <summary>
    /// Send reads this value and then increments it, so after OnReset the scripted summons ask
    /// GetOpponentCardId for 0, then 1, then 2 and so on.
    /// </summary>
    private int idCount;
    /// <summary>
    /// Each flag lets its speech box show once per reset; isShowSpeechBoxHealth20 is set after the
    /// turn notice closes, without any health test.
    /// </summary>
    private bool isShowSpeechBoxHealth20;
    private bool isShowSpeechBoxHealth10;
    private bool isShowSpeechBoxHealth05;
    private State state;
    private TurnManager turnManager;

    public Training11Turn() {
    }

    protected override void OnInit() {
        turnManager = MonoSingleton<UtilManager>.Instance.FindComponent<TurnManager>("TurnManager");
        if (turnManager == null) {
            MonoSingleton<CLog>.Instance.ErrorLog();
            return;
        }
    }

    protected override void OnReset() {
        if (aiEntityManager == null) {
            return;
        }

        idCount = 0;
        isShowSpeechBoxHealth20 = false;
        isShowSpeechBoxHealth10 = false;
        isShowSpeechBoxHealth05 = false;

        // The AI is active only while Init runs and is switched off right after, so it stays idle
        // until OnProcessSendSummon enables it.
        aiEntityManager.Active = true;

        aiEntityManager.Init();

        aiEntityManager.Active = false;

        SetEntrances();

        state = State.ProcessWaitStartTurnNotice;
    }

    private void SetEntrances() {
        if (mapManager == null) {
            return;
        }

        // On a null result the entrances list is not cleared, so it keeps the indexes from an
        // earlier reset.
        IList<int> es = this.mapManager.TheEnteranceComputer.GetEntranceIndexes(Identifier.Team.Opponent);
        if (es == null) {
            MonoSingleton<CLog>.Instance.ErrorLog();
            return;
        }

        this.entrances.Clear();

        int leaderMapIndex = MapManager.GetLeaderMapIndex(Identifier.Team.Opponent);
        foreach (int i in es) {
            if (i == leaderMapIndex) {
                continue;
            }

            this.entrances.Add(i);
        }
    }

    protected override void OnUpdate() {
        if (state == State.ProcessWaitStartTurnNotice) {
            OnProcessWaitStartTurnNotice();
        }
        else if (state == State.ProcessWaitEndTurnNotice) {
            OnProcessWaitEndTurnNotice();
        }
        else if (state == State.ProcessSendSummon) {
            OnProcessSendSummon();
        }
        else if (state == State.ProcessWaitMyTurn) {
            OnProcessWaitMyTurn();
        }
        else if (state == State.ProcessCheckLeaderHealth) {
            OnProcessCheckLeaderHealth();
        }
    }

    private void OnProcessWaitStartTurnNotice() {
        if (turnManager == null || gameWnd == null || gameWnd.TheTurnNoticeWnd == null) {
            return;
        }

        // The notice only counts while the opponent is the active team, so the player's own turn
        // notice is ignored.
        if (turnManager.ActiveTeam != Identifier.Team.Opponent) {
            return;
        }

        if (!gameWnd.TheTurnNoticeWnd.IsShow()) {
            return;
        }

        state = State.ProcessWaitEndTurnNotice;
    }

    private void OnProcessWaitEndTurnNotice() {
        if (gameWnd == null || gameWnd.TheTurnNoticeWnd == null) {
            return;
        }

        if (gameWnd.TheTurnNoticeWnd.IsShow()) {
            return;
        }

        if (!isShowSpeechBoxHealth20) {
            isShowSpeechBoxHealth20 = true;
            CreateSpeechBox(TextType.Training11Turn_OnProcessWaitEndTurnNotice);
        }

        state = State.ProcessSendSummon;
    }

    private void CreateSpeechBox(TextType theTextType) {
        if (gameWnd == null || gameWnd.TheGameTrainingTutorialWnd == null) {
            return;
        }

        gameWnd.TheGameTrainingTutorialWnd.DestroyPanelChildren();

        GameObject go = gameWnd.TheGameTrainingTutorialWnd.CreateByType(GameTrainingTutorialWnd.PrefabType.SpeechBox);
        if (go == null) {
            return;
        }

        go.transform.localPosition = new Vector3(400.0f, 220.0f);
        DestroyTweenEnd(go);

        UILabel message = go.GetComponentInChildren<UILabel>();
        if (message == null) {
            return;
        }

        message.text = MonoSingleton<TextManager>.Instance.GetValue(theTextType);
    }

    private void OnProcessSendSummon() {
        if (gameWnd == null || aiEntityManager == null) {
            return;
        }

        // Waits while IsExistUI reports tutorial UI, such as the speech box just created, so the
        // summon comes after it.
        if (gameWnd.TheGameTrainingTutorialWnd.IsExistUI()) {
            return;
        }

        aiEntityManager.Active = true;
        aiEntityManager.Level = 4;

        int mapIndexTarget = ComputeMapIndexTarget();
        // -1 means no free entrance or missing data; the AI is then moved to Start to take the
        // turn. Otherwise exactly one scripted summon is sent.
        if (mapIndexTarget == -1) {
            aiEntityManager.Change(AIEntityManager.State.Start);
        }
        else {
            Send(mapIndexTarget);
        }
        
        state = State.ProcessWaitMyTurn;
    }

    private int ComputeMapIndexTarget() {
        if (this.entrances.Count == 0 || unitManager == null) {
            MonoSingleton<CLog>.Instance.ErrorLog();
            return -1;
        }

        // Example: entrances [3, 7] with a unit on cell 3 returns 7; with both cells occupied the
        // loop falls through to -1.
        foreach (int i in this.entrances) {
            if (!unitManager.MapIndex.IsEmpty(i)) {
                continue;
            }

            return i;
        }

        return -1;
    }

    private void Send(int theMapIndex) {
        if (sendActionManager == null || trainingManager == null) {
            return;
        }

        // The card id is queued before the map index, and then ClientSummon is sent with both
        // arguments.
        sendActionManager.AddArgument(trainingManager.GetOpponentCardId(this.idCount++));
        sendActionManager.AddArgument(theMapIndex);
        sendActionManager.Do(ClientPacketID.ClientSummon);
    }

    private void OnProcessWaitMyTurn() {
        if (turnManager == null || aiEntityManager == null) {
            return;
        }

        if (turnManager.ActiveTeam != Identifier.Team.My) {
            return;
        }

        aiEntityManager.Active = false;
        
        state = State.ProcessCheckLeaderHealth;
    }

    private void OnProcessCheckLeaderHealth() {
        if (turnManager == null) {
            return;
        }

        // Once the player is no longer the active team, the cycle restarts and waits for the next
        // opponent turn notice.
        if (turnManager.ActiveTeam != Identifier.Team.My) {
            state = State.ProcessWaitStartTurnNotice;
            return;
        }

        // Both checks run on every call. If health is first seen at 5 or below, both boxes are
        // requested in the same call, with the 5 one last.
        if (!isShowSpeechBoxHealth10 && IsLessHealth(10)) {
            isShowSpeechBoxHealth10 = true;
            CreateSpeechBox(TextType.Training11Turn_OnProcessCheckLeaderHealth01);
        }

        if (!isShowSpeechBoxHealth05 && IsLessHealth(5)) {
            isShowSpeechBoxHealth05 = true;
            CreateSpeechBox(TextType.Training11Turn_OnProcessCheckLeaderHealth02);
        }
    }

    private bool IsLessHealth(int health) {
        if (unitManager == null || mapManager == null) {
            return false;
        }

        int leaderMapIndex = MapManager.GetLeaderMapIndex(Identifier.Team.Opponent);

        Identifier id = unitManager.MapIndex.Find(leaderMapIndex);
        if (id == null) {
            return false;
        }

        Ability ability = unitManager.FindAbility(id.Id);
        if (ability == null) {
            return false;
        }

        // Health equal to the threshold counts: a health of 10 gives true for IsLessHealth(10) and
        // false for IsLessHealth(5).
        if (ability.CurrentHealth > health) {
            return false;
        }

        return true;
    }
}
