/*
 * Plays the conversation for the end of the second training as numbered speech steps, keys 1 to 8.
 * OnInit builds the table and OnDo shows step 1, with no music call, then enters the wait
 * sub-state. OnUpdate shows the next key each time IsEndSpeech reports true. Once index passes
 * infos.Count it sends leave, clears the sub-state and sets the inherited state to End. Inside the
 * table, steps 3 and 4 fade out and back in, which splits the talk into two scenes.
 */
using System.Collections.Generic;

/// <summary>
/// トレーニング終了演出02
/// </summary>
public class TrainingEnding02 : TrainingEnding {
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
        /// As the zero value, None is what new SubState() gives. It keeps OnUpdate idle before OnDo
        /// and after the final step.
        /// </summary>
        None,                               /// ありえない
        ProcessWaitSpeechEnd,               /// 会話の終了待ち
    }
    #endregion

    /// <summary>
    /// 初期化された時
    /// </summary>
    protected override void OnInit() {
        // AddInfos starts with infos.Clear, so this can run more than once without duplicate keys.
        AddInfos();
    }

    /// <summary>
    /// 会話情報を追加
    /// </summary>
    protected override void AddInfos() {
        // コマンド終了演出
        infos.Clear();

        // チュートリアル演出
        infos.Add(1, new List<TrainingProlog.TextInfo>());
        // Keys must stay contiguous from 1, because playback walks index upward and stops at
        // infos.Count. A gap would make GetInfos log an error and return null.
        infos[1].Add(new TrainingProlog.TextInfo(string.Empty, string.Empty, TrainingProlog.DirectionSpeecher.None, TextType.None, TextType.None, TrainingProlog.Directing.FadeIn));

        // チュートリアル演出
        infos.Add(2, new List<TrainingProlog.TextInfo>());
        infos[2].Add(new TrainingProlog.TextInfo("UIQuestNPC", string.Empty, TrainingProlog.DirectionSpeecher.Left, TextType.GameTrainingLabelUpdater_InitUILabelSetter01, TextType.TrainingEnding02_AddInfos02, TrainingProlog.Directing.None));

        // チュートリアル演出
        infos.Add(3, new List<TrainingProlog.TextInfo>());
        infos[3].Add(new TrainingProlog.TextInfo("UIQuestNPC", "TrainingAllianceTacticalLeader", TrainingProlog.DirectionSpeecher.Right, TextType.TrainingEnding02_AddInfos01, TextType.TrainingEnding02_AddInfos03, TrainingProlog.Directing.None));
        // This FadeOut shares step 3 with the line that names TrainingAllianceTacticalLeader, and
        // step 4 is a lone FadeIn. The scene is faded out and in again before the UIZenon lines
        // begin.
        infos[3].Add(new TrainingProlog.TextInfo("UIQuestNPC", "TrainingAllianceTacticalLeader", TrainingProlog.DirectionSpeecher.None, TextType.None, TextType.None, TrainingProlog.Directing.FadeOut));

        // チュートリアル演出
        infos.Add(4, new List<TrainingProlog.TextInfo>());
        infos[4].Add(new TrainingProlog.TextInfo("UIQuestNPC", "UIZenon", TrainingProlog.DirectionSpeecher.None, TextType.None, TextType.None, TrainingProlog.Directing.FadeIn));

        // チュートリアル演出
        infos.Add(5, new List<TrainingProlog.TextInfo>());
        infos[5].Add(new TrainingProlog.TextInfo("UIQuestNPC", "UIZenon", TrainingProlog.DirectionSpeecher.Left, TextType.GameTrainingLabelUpdater_InitUILabelSetter01, TextType.TrainingEnding02_AddInfos04, TrainingProlog.Directing.None));

        // チュートリアル演出
        infos.Add(6, new List<TrainingProlog.TextInfo>());
        infos[6].Add(new TrainingProlog.TextInfo("UIQuestNPC", "UIZenon", TrainingProlog.DirectionSpeecher.Right, TextType.TrainingProlog01_AddInfos11, TextType.TrainingEnding02_AddInfos05, TrainingProlog.Directing.None));

        // チュートリアル演出
        infos.Add(7, new List<TrainingProlog.TextInfo>());
        infos[7].Add(new TrainingProlog.TextInfo("UIQuestNPC", "UIZenon", TrainingProlog.DirectionSpeecher.Left, TextType.GameTrainingLabelUpdater_InitUILabelSetter01, TextType.TrainingEnding02_AddInfos06, TrainingProlog.Directing.None));

        // チュートリアル演出
        infos.Add(8, new List<TrainingProlog.TextInfo>());
        infos[8].Add(new TrainingProlog.TextInfo("UIQuestNPC", "UIZenon", TrainingProlog.DirectionSpeecher.Left, TextType.GameTrainingLabelUpdater_InitUILabelSetter01, TextType.TrainingEnding02_AddInfos07, TrainingProlog.Directing.None));
        // The last step pairs its speech line with a FadeOut, so the fade happens before leave is
        // sent.
        infos[8].Add(new TrainingProlog.TextInfo("UIQuestNPC", "UIZenon", TrainingProlog.DirectionSpeecher.None, TextType.None, TextType.None, TrainingProlog.Directing.FadeOut));
    }

    /// <summary>
    /// 実行された時
    /// </summary>
    protected override void OnDo() {
        // After this call index is 2 because of the post-increment, ready for the next step.
        index = 1;
        ShowSpeech(GetInfos(index++));
        subState = SubState.ProcessWaitSpeechEnd;
    }

    /// <summary>
    /// 会話情報を取得
    /// </summary>
    /// <returns>会話情報</returns>
    private List<TrainingProlog.TextInfo> GetInfos(int key) {
        // A missing key logs through CLog and returns null rather than throwing.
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
    }

    /// <summary>
    /// 会話の終了待ち
    /// </summary>
    private void OnProcessWaitSpeechEnd() {
        if (!IsEndSpeech()) {
            return;
        }
        // まだ残りがあったら
        if (index <= infos.Count) {
            ShowSpeech(GetInfos(index++));
            return;
        }
        // 離脱送信
        SendLeave();
        // Clearing subState right after SendLeave stops OnUpdate from calling this method again,
        // so leave is sent once.
        subState = SubState.None;
        state = State.End;
    }
    #endregion
}
