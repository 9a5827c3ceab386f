/*
 * Runs the opening conversation of a training as numbered speech steps, then hands over to the
 * versus window. OnInit builds keys 1 to 11 through the virtual AddInfos, and OnDo shows step 1
 * and enters the speech wait. OnUpdate moves through two sub-states. While speeches remain, it
 * shows the next key each time IsEndSpeech reports true. After the last key it shows
 * gameWnd.TheVersusWnd and waits for that window's IsDirecting before setting the inherited state
 * to End. Both waits pause while gameWnd is null.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// トレーニング開始演出01
/// </summary>
public class TrainingProlog01 : TrainingProlog {
    #region 変数

    /// <summary>
    /// sub状態
    /// </summary>
    private SubState subState = new SubState();

    /// <summary>
    /// sub状態
    /// </summary>
    private enum SubState {
        /// <summary>
        /// None is the default from new SubState(). OnUpdate ignores it, both before OnDo and after
        /// completion.
        /// </summary>
        None,                               /// ありえない
        ProcessWaitSpeechEnd,               /// 会話の終了待ち
        /// <summary>
        /// This state is entered only after the last speech step, once TheVersusWnd.Show has been
        /// called.
        /// </summary>
        ProcessDirecting,                   /// 演出完了
    }
    #endregion

    /// <summary>
    /// 初期化された時
    /// </summary>
    protected override void OnInit() {
        // AddInfos is virtual, so a derived class that overrides it gets its own table from this
        // same call.
        AddInfos();
    }

    /// <summary>
    /// 会話情報を追加
    /// </summary>
    protected override void AddInfos() {
        // クリアする
        Clear();

        // チュートリアル演出
        infos.Add(1, new List<TrainingProlog.TextInfo>());
        // Keys must be contiguous from 1, because playback stops once index exceeds infos.Count. A
        // gap would make GetInfos log an error and return null.
        infos[1].Add(new TrainingProlog.TextInfo(string.Empty, string.Empty, TrainingProlog.DirectionSpeecher.None, TextType.None, TextType.None, TrainingProlog.Directing.FadeIn));

        // チュートリアル演出
        infos.Add(2, new List<TrainingProlog.TextInfo>());
        infos[2].Add(new TrainingProlog.TextInfo("UIRobin", string.Empty, TrainingProlog.DirectionSpeecher.Left, TextType.TrainingProlog01_AddInfos10, TextType.TrainingProlog01_AddInfos01, TrainingProlog.Directing.None));

        // チュートリアル演出
        infos.Add(3, new List<TrainingProlog.TextInfo>());
        infos[3].Add(new TrainingProlog.TextInfo("UIRobin", "UIZenon", TrainingProlog.DirectionSpeecher.Right, TextType.TrainingProlog01_AddInfos11, TextType.TrainingProlog01_AddInfos02, TrainingProlog.Directing.None));

        // チュートリアル演出
        infos.Add(4, new List<TrainingProlog.TextInfo>());
        infos[4].Add(new TrainingProlog.TextInfo("UIRobin", "UIQuestNPC", TrainingProlog.DirectionSpeecher.Right, TextType.GameTrainingLabelUpdater_InitUILabelSetter01, TextType.TrainingProlog01_AddInfos03, TrainingProlog.Directing.None));

        // チュートリアル演出
        infos.Add(5, new List<TrainingProlog.TextInfo>());
        infos[5].Add(new TrainingProlog.TextInfo("UIRobin", "UIQuestNPC", TrainingProlog.DirectionSpeecher.Left, TextType.TrainingProlog01_AddInfos10, TextType.TrainingProlog01_AddInfos04, TrainingProlog.Directing.None));
        // Step 5 ends with a FadeOut and step 6 is a FadeIn naming TrainingAllianceSoldier, which
        // gives a scene change partway through the talk.
        infos[5].Add(new TrainingProlog.TextInfo(string.Empty, string.Empty, TrainingProlog.DirectionSpeecher.None, TextType.None, TextType.None, TrainingProlog.Directing.FadeOut));

        // チュートリアル演出
        infos.Add(6, new List<TrainingProlog.TextInfo>());
        infos[6].Add(new TrainingProlog.TextInfo("TrainingAllianceSoldier", string.Empty, TrainingProlog.DirectionSpeecher.None, TextType.None, TextType.None, TrainingProlog.Directing.FadeIn));

        // チュートリアル演出
        infos.Add(7, new List<TrainingProlog.TextInfo>());
        infos[7].Add(new TrainingProlog.TextInfo("TrainingAllianceSoldier", string.Empty, TrainingProlog.DirectionSpeecher.Left, TextType.TrainingProlog01_AddInfos12, TextType.TrainingProlog01_AddInfos05, TrainingProlog.Directing.None));

        // チュートリアル演出
        infos.Add(8, new List<TrainingProlog.TextInfo>());
        infos[8].Add(new TrainingProlog.TextInfo("TrainingAllianceSoldier", "UIZenon", TrainingProlog.DirectionSpeecher.Right, TextType.TrainingProlog01_AddInfos11, TextType.TrainingProlog01_AddInfos06, TrainingProlog.Directing.None));

        // チュートリアル演出
        infos.Add(9, new List<TrainingProlog.TextInfo>());
        infos[9].Add(new TrainingProlog.TextInfo("UIRobin", "UIZenon", TrainingProlog.DirectionSpeecher.Left, TextType.TrainingProlog01_AddInfos10, TextType.TrainingProlog01_AddInfos07, TrainingProlog.Directing.None));

        // チュートリアル演出
        infos.Add(10, new List<TrainingProlog.TextInfo>());
        infos[10].Add(new TrainingProlog.TextInfo("TrainingAllianceSoldier", "UIZenon", TrainingProlog.DirectionSpeecher.Left, TextType.TrainingProlog01_AddInfos12, TextType.TrainingProlog01_AddInfos08, TrainingProlog.Directing.None));

        // チュートリアル演出
        infos.Add(11, new List<TrainingProlog.TextInfo>());
        infos[11].Add(new TrainingProlog.TextInfo("TrainingAllianceSoldier", "UIQuestNPC", TrainingProlog.DirectionSpeecher.Right, TextType.GameTrainingLabelUpdater_InitUILabelSetter01, TextType.TrainingProlog01_AddInfos09, TrainingProlog.Directing.None));
        // The final step ends in a FadeOut, after which the versus window is shown.
        infos[11].Add(new TrainingProlog.TextInfo(string.Empty, string.Empty, TrainingProlog.DirectionSpeecher.None, TextType.None, TextType.None, TrainingProlog.Directing.FadeOut));
    }

    /// <summary>
    /// 実行された時
    /// </summary>
    protected override void OnDo() {
        // The post-increment leaves index at 2, the next step to show.
        index = 1;
        ShowSpeech(GetInfos(index++));
        subState = SubState.ProcessWaitSpeechEnd;
    }

    /// <summary>
    /// 会話情報を取得
    /// </summary>
    /// <param name="key">キー</param>
    /// <returns>会話情報</returns>
    private List<TextInfo> GetInfos(int key) {
        // A missing key logs through CLog and yields null instead of throwing.
        if (!infos.ContainsKey(key)) {
            MonoSingleton<CLog>.Instance.ErrorLog();
            return null;
        }
        return infos[key];
    }

    #region 更新
    /// <summary>
    /// 更新時
    /// </summary>
    protected override void OnUpdate() {
        if (subState == SubState.ProcessWaitSpeechEnd) {
            OnProcessWaitSpeechEnd();
        }
        else if (subState == SubState.ProcessDirecting) {
            OnProcessDirecting();
        }
    }

    /// <summary>
    /// 会話の終了待ち
    /// </summary>
    private void OnProcessWaitSpeechEnd() {
        // gameWnd is checked first because the final branch uses gameWnd.TheVersusWnd. While it is
        // null, the sequence simply pauses.
        if (gameWnd == null) {
            return;
        }
        if (!IsEndSpeech()) {
            return;
        }
        // まだ残りがあったら
        if (index <= infos.Count) {
            ShowSpeech(GetInfos(index++));
            return;
        }
        // Show runs only on the call where the last speech has ended, because subState leaves the
        // wait state in that same call.
        gameWnd.TheVersusWnd.Show();
        subState = SubState.ProcessDirecting;
    }

    /// <summary>
    /// 演出完了
    /// </summary>
    private void OnProcessDirecting() {
        if (gameWnd == null) {
            return;
        }
        // Completion is taken from IsDirecting returning true. Until then the method returns each
        // frame and state stays unchanged.
        if (!gameWnd.TheVersusWnd.IsDirecting()) {
            return;
        }
        subState = SubState.None;
        state = State.End;
    }
    #endregion
}
