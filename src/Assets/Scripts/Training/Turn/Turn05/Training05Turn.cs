/*
 * Scripts the opponent's side of training 5's only turn as a state machine advanced by OnUpdate.
 * It waits for the player's turn to show an opening speech box. On each opponent turn it waits for
 * the turn notice to appear and then disappear, acts for the opponent, then waits for the player's
 * turn again. During the player's turn it checks the opposing leader's health for one-off warning
 * boxes. Opponent actions alternate between letting the AI entity manager act at level 4 and
 * sending a magic packet with the next opponent card id. From turn 10 on, it sends a surrender
 * instead and stops. OnReset has to run before updating starts, since it sets the first state.
 */
using UnityEngine;

/// <summary>
/// トレーニング05のターン
/// </summary>
public class Training05Turn : TrainingTurn {
    #region 変数
    /// <summary>
    /// 状態
    /// </summary>
    private State state = new State();

    /// <summary>
    /// 敵のカードID追加カウント
    /// </summary>
    private int idCount;

    /// <summary>
    /// ターンマネージャ
    /// </summary>
    private TurnManager turnManager;

    /// <summary>
    /// クールタイム判定
    /// </summary>
    private bool coolTime = true;

    /// <summary>
    /// 10戦力の表示可能判定
    /// </summary>
    private bool isShowSpeechBoxHealth10;

    /// <summary>
    /// 5戦力の表示可能判定
    /// </summary>
    private bool isShowSpeechBoxHealth05;

    /// <summary>
    /// 状態
    /// </summary>
    private enum State {
        None,                               /// ありえない

        ProcessShowSpeechBox,               /// 吹き出しの表示
        ProcessWaitStartTurnNotice,         /// 敵ターン通知開始待ち
        ProcessWaitEndTurnNotice,           /// 敵ターン通知終了待ち
        ProcessSendMagic,                   /// 魔法送信
        ProcessWaitMyTurn,                  /// 味方ターン待ち
        ProcessCheckLeaderHealth,           /// 指揮官の戦力確認
    }
    #endregion

    #region 初期化
    /// <summary>
    /// 初期化された時
    /// </summary>
    protected override void OnInit() {
        // If the lookup fails, turnManager stays null after logging. Every handler that needs it
        // then returns early, so the turn never advances.
        turnManager = MonoSingleton<UtilManager>.Instance.FindComponent<TurnManager>("TurnManager");
        if (turnManager == null) {
            MonoSingleton<CLog>.Instance.ErrorLog();
            return;
        }
    }

    /// <summary>
    /// リセットされた時
    /// </summary>
    protected override void OnReset() {
        // Without aiEntityManager the whole reset is skipped, leaving state at None so the turn
        // never starts.
        if (aiEntityManager == null) {
            return;
        }
        // 初期化を行う
        idCount = 0;
        coolTime = true;
        isShowSpeechBoxHealth10 = false;
        isShowSpeechBoxHealth05 = false;
        // Active is switched on only around Init, so the AI does not act until OnProcessSendMagic
        // enables it.
        aiEntityManager.Active = true;
        aiEntityManager.Init();
        aiEntityManager.Active = false;

        state = State.ProcessShowSpeechBox;
    }
    #endregion

    /// <summary>
    /// 更新時
    /// </summary>
    protected override void OnUpdate() {
        if (state == State.ProcessShowSpeechBox) {
            OnProcessShowSpeechBox();
        }
        else if (state == State.ProcessWaitStartTurnNotice) {
            OnProcessWaitStartTurnNotice();
        }
        else if (state == State.ProcessWaitEndTurnNotice) {
            OnProcessWaitEndTurnNotice();
        }
        else if (state == State.ProcessSendMagic) {
            OnProcessSendMagic();
        }
        else if (state == State.ProcessWaitMyTurn) {
            OnProcessWaitMyTurn();
        }
        else if (state == State.ProcessCheckLeaderHealth) {
            OnProcessCheckLeaderHealth();
        }
    }

    /// <summary>
    /// 吹き出しを表示する
    /// </summary>
    private void OnProcessShowSpeechBox() {
        if (turnManager == null || gameWnd == null || gameWnd.TheTurnNoticeWnd == null) {
            return;
        }
        // 味方のターンでなかったら
        if (turnManager.ActiveTeam != Identifier.Team.My) {
            return;
        }
        // ターンの通知が表示中だったら
        if (gameWnd.TheTurnNoticeWnd.IsShow()) {
            return;
        }
        CreateSpeechBox(TextType.Training05Turn_OnProcessShowSpeechBox);
        state = State.ProcessWaitStartTurnNotice;
    }

    /// <summary>
    /// 吹き出しを作成
    /// </summary>
    /// <param name="theTextType">吹き出しタイプ</param>
    private void CreateSpeechBox(TextType theTextType) {
        if (gameWnd == null || gameWnd.TheGameTrainingTutorialWnd == null) {
            return;
        }
        // Existing panel children are destroyed first, so each new box replaces the previous one.
        gameWnd.TheGameTrainingTutorialWnd.DestroyPanelChildren();

        GameObject obj = gameWnd.TheGameTrainingTutorialWnd.CreateByType(GameTrainingTutorialWnd.PrefabType.SpeechBox);
        if (obj == null) {
            return;
        }
        // The box is placed at a fixed local position of (400, 220) inside the tutorial window.
        obj.transform.localPosition = new Vector3(400.0f, 220.0f);

        DestroyTweenEnd(obj);

        UILabel label = obj.GetComponentInChildren<UILabel>();
        if (label == null) {
            return;
        }
        label.text = MonoSingleton<TextManager>.Instance.GetValue(theTextType);
    }

    /// <summary>
    /// 敵ターン通知開始待ち
    /// </summary>
    private void OnProcessWaitStartTurnNotice() {
        if (turnManager == null || gameWnd == null || gameWnd.TheTurnNoticeWnd == null) {
            return;
        }
        // 敵のターンでなかったら
        if (turnManager.ActiveTeam != Identifier.Team.Opponent) {
            return;
        }
        // ターンの通知が表示中でなかったら
        if (!gameWnd.TheTurnNoticeWnd.IsShow()) {
            return;
        }
        state = State.ProcessWaitEndTurnNotice;
    }

    /// <summary>
    /// 敵ターン通知終了待ち
    /// </summary>
    private void OnProcessWaitEndTurnNotice() {
        if (gameWnd == null || gameWnd.TheTurnNoticeWnd == null  || turnManager == null) {
            return;
        }
        // ターンの通知が表示中だったら
        if (gameWnd.TheTurnNoticeWnd.IsShow()) {
            return;
        }
        // ターン10以上なら
        if (turnManager.TheTurn > 9) {
            Send();
            state = State.None;
            return;
        }
        state = State.ProcessSendMagic;
    }

    /// <summary>
    /// 送信
    /// </summary>
    private void Send() {
        if (sendActionManager == null) {
            return;
        }
        sendActionManager.AddArgument(SendActionSurrender.SurrenderType.Normal);
        sendActionManager.AddArgument(false);
        sendActionManager.Do(ClientPacketID.ClientSurrender);
    }

    /// <summary>
    /// 魔法送信
    /// </summary>
    private void OnProcessSendMagic() {
        if (gameWnd == null || aiEntityManager == null) {
            return;
        }
        // 吹き出し又はペナルティスライダー表示中なら
        if (gameWnd.TheGameTrainingTutorialWnd.IsExistUI()) {
            return;
        }
        aiEntityManager.Active = true;
        aiEntityManager.Level = 4;

        // coolTime starts true. The first opponent turn therefore starts the AI and sets coolTime
        // to false, the second sends magic and sets it back to true, and the turns keep
        // alternating in that order.
        if (!coolTime) {
            coolTime = true;
            SendMagic();
        }
        else {
            coolTime = false;
            aiEntityManager.Change(AIEntityManager.State.Start);
        }
        state = State.ProcessWaitMyTurn;
    }

    /// <summary>
    /// 魔法を送信する
    /// </summary>
    private void SendMagic() {
        if (sendActionManager == null || trainingManager == null) {
            return;
        }
        // idCount is post-incremented, so the first magic sent uses index 0 and the next uses 1.
        sendActionManager.AddArgument(trainingManager.GetOpponentCardId(idCount++));
        sendActionManager.AddArgument(-1);
        sendActionManager.AddArgument(-1);
        sendActionManager.Do(ClientPacketID.ClientMagic);
    }

    /// <summary>
    /// 味方ターン待ち
    /// </summary>
    private void OnProcessWaitMyTurn() {
        if (turnManager == null || aiEntityManager == null) {
            return;
        }
        // 味方のターンでなかったら
        if (turnManager.ActiveTeam != Identifier.Team.My) {
            return;
        }
        // The AI is switched off as soon as the player's turn begins, so it only acts during the
        // opponent's turn.
        aiEntityManager.Active = false;
        state = State.ProcessCheckLeaderHealth;
    }

    /// <summary>
    /// 指揮官の戦力確認
    /// </summary>
    private void OnProcessCheckLeaderHealth() {
        if (turnManager == null) {
            return;
        }
        // 味方ターンでないなら
        if (turnManager.ActiveTeam != Identifier.Team.My) {
            state = State.ProcessWaitStartTurnNotice;
            return;
        }
        // 戦力10以下かつ吹き出しをまだ出していないなら
        if (!isShowSpeechBoxHealth10 && IsLessHealth(10)) {
            isShowSpeechBoxHealth10 = true;
            CreateSpeechBox(TextType.Training05Turn_OnProcessCheckLeaderHealth01);
        }
        // 戦力5以下かつ吹き出しをまだ出していないなら
        if (!isShowSpeechBoxHealth05 && IsLessHealth(5)) {
            isShowSpeechBoxHealth05 = true;
            CreateSpeechBox(TextType.Training05Turn_OnProcessCheckLeaderHealth02);
        }
    }

    /// <summary>
    /// HPが渡した値以下かどうか
    /// </summary>
    /// <param name="health">体力</param>
    /// <returns>true:HPが渡した値以下/false:HPが渡した値より上</returns>
    private bool IsLessHealth(int health) {
        if (unitManager == null) {
            return false;
        }
        // 指揮官のIdentifierを探す
        Identifier identifier = unitManager.MapIndex.Find(MapManager.GetLeaderMapIndex(Identifier.Team.Opponent));
        if (identifier == null) {
            return false;
        }
        // 指揮官の能力を探す
        Ability ability = unitManager.FindAbility(identifier.Id);
        if (ability == null) {
            return false;
        }
        // Equal health counts as true: a CurrentHealth of 10 with a threshold of 10 returns true.
        if (ability.CurrentHealth > health) {
            return false;
        }
        return true;
    }
}
