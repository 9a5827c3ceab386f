/*
 * Drives training level 5 through its stages in order: prolog, a single scripted turn, the result
 * screen, then the ending. OnPlay starts TrainingProlog02, and each OnUpdate advances whichever of
 * four states is active. This class updates the prolog and ending objects only while their state
 * is active. The turn stored under key 1 runs until IsGameResult reports a result.
 */
using UnityEngine;

/// <summary>
/// トレーニング5
/// </summary>
public class Training05 : Training {
    #region 変数

    /// <summary>
    /// 状態
    /// </summary>
    private State state = new State();

    /// <summary>
    /// プロローグ
    /// </summary>
    private TrainingProlog02 prolog = new TrainingProlog02();

    /// <summary>
    /// エンディング演出02
    /// </summary>
    private TrainingEnding02 ending = new TrainingEnding02();

    /// <summary>
    /// 状態
    /// </summary>
    private enum State {
        /// <summary>
        /// None is the default from new State(), so OnUpdate does nothing before OnPlay or after
        /// the ending finishes.
        /// </summary>
        None,                               /// ありえない

        ProcessPrologEnd,                   /// プロローグ終了処理
        ProcessTurn,                        /// ターン処理
        ProcessWaitResult,                  /// リザルトの表示待ち
        ProcessEnding,                      /// エンディング
    }
    #endregion

    #region 初期化
    /// <summary>
    /// タイプをセット
    /// </summary>
    protected override void SetType() {
        trainingLevel = 5;
    }

    /// <summary>
    /// ターンを追加
    /// </summary>
    protected override void AddTurns() {
        turns.Clear();
        // The single turn is stored under key 1, which is the key OnProcessTurn looks up.
        turns.Add(1, new Training05Turn());
    }

    /// <summary>
    /// 初期化された時
    /// </summary>
    protected override void OnInit() {
        // Both helpers build their speech tables here, so prolog.Do and ending.Do find them filled
        // later.
        prolog.Init();
        ending.Init();
    }
    #endregion

    /// <summary>
    /// プレイされた時
    /// </summary>
    protected override void OnPlay() {
        // Without gameWnd the prolog never starts and state stays None, so OnUpdate stays idle.
        if (gameWnd == null) {
            return;
        }
        gameWnd.TheGameTrainingTutorialWnd.SetLabelMission(MonoSingleton<TextManager>.Instance.GetValue(TextType.Training05_OnPlay));

        prolog.Do();
        state = State.ProcessPrologEnd;
    }

    /// <summary>
    /// 更新
    /// </summary>
    /// <param name="turn">ターン</param>
    protected override void OnUpdate(int turn) {
        if (state == State.ProcessPrologEnd) {
            OnProcessPrologEnd();
        }
        else if (state == State.ProcessTurn) {
            OnProcessTurn();
        } 
        else if (state == State.ProcessWaitResult) {
            OnProcessWaitResult();
        } 
        else if (state == State.ProcessEnding) {
            OnProcessEnding();
        }
    }

    /// <summary>
    /// プロローグの終わり待ち
    /// </summary>
    private void OnProcessPrologEnd() {
        // The prolog advances only through this Update call, once per frame until IsEnd reports
        // true.
        if (!prolog.IsEnd()) {
            prolog.Update();
            return;
        }
        state = State.ProcessTurn;
    }

    /// <summary>
    /// ターンを処理する
    /// </summary>
    private void OnProcessTurn() {
        // The result is checked before the turn update, so the turn stops being updated on the
        // frame a result appears.
        if (IsGameResult()) {
            state = State.ProcessWaitResult;
            return;
        }
        if (!turns.ContainsKey(1)) {
            return;
        }
        turns[1].Update();
    }

    /// <summary>
    /// 演出完了
    /// </summary>
    private void OnProcessWaitResult() {
        if (gameWnd == null) {
            return;
        }
        // The ending waits for the first click on the result window.
        if (!gameWnd.TheResultWnd.ResultWndEvnet.IsClickFirstAfter()) {
            return;
        }
        gameWnd.TheResultWnd.gameObject.SetActive(false);

        // The ending sends leave when its speech finishes.
        ending.Do();
        state = State.ProcessEnding;
    }

    /// <summary>
    /// エンディング
    /// </summary>
    private void OnProcessEnding() {
        if (!ending.IsEnd()) {
            ending.Update();
            return;
        }
        // Once the ending is over, state drops to None and nothing further runs.
        state = State.None;
    }
}
