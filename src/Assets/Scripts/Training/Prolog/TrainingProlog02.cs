/*
 * Reuses TrainingProlog01's playback with a different conversation. Only OnInit and AddInfos are
 * overridden, so OnDo, OnUpdate, GetInfos and the hand-over to the versus window all come from the
 * base class. The table has keys 1 to 9, so the base's index <= infos.Count check ends the speech
 * after step 9 and then shows the versus window.
 */
using System.Collections.Generic;

/// <summary>
/// トレーニング開始演出02
/// </summary>
public class TrainingProlog02 : TrainingProlog01 {
    #region 変数

    /// <summary>
    /// sub状態
    /// </summary>
    private enum SubState {
        None,                               /// ありえない
        ProcessWaitSpeechEnd,               /// 会話の終了待ち
        ProcessDirecting,                   /// 演出完了
    }
    #endregion

    #region 初期化
    /// <summary>
    /// 初期化された時
    /// </summary>
    protected override void OnInit() {
        // AddInfos is virtual, so this call fills the table with the override below, just as the
        // base OnInit would.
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
        // Keys run from 1 to 9 with no gaps, which the base's playback needs because it stops once
        // index exceeds infos.Count.
        infos[1].Add(new TrainingProlog.TextInfo(string.Empty, string.Empty, TrainingProlog.DirectionSpeecher.None, TextType.None, TextType.None, TrainingProlog.Directing.FadeIn));

        // チュートリアル演出
        infos.Add(2, new List<TrainingProlog.TextInfo>());
        infos[2].Add(new TrainingProlog.TextInfo("UIZenon", string.Empty, TrainingProlog.DirectionSpeecher.Left, TextType.TrainingProlog01_AddInfos11, TextType.TrainingProlog02_AddInfos01, TrainingProlog.Directing.None));

        // チュートリアル演出
        infos.Add(3, new List<TrainingProlog.TextInfo>());
        infos[3].Add(new TrainingProlog.TextInfo("UIZenon", "UIRobin", TrainingProlog.DirectionSpeecher.Right, TextType.TrainingProlog01_AddInfos10, TextType.TrainingProlog02_AddInfos02, TrainingProlog.Directing.None));

        // チュートリアル演出
        infos.Add(4, new List<TrainingProlog.TextInfo>());
        infos[4].Add(new TrainingProlog.TextInfo("UIQuestNPC", "UIRobin", TrainingProlog.DirectionSpeecher.Left, TextType.GameTrainingLabelUpdater_InitUILabelSetter01, TextType.TrainingProlog02_AddInfos03, TrainingProlog.Directing.None));

        // チュートリアル演出
        infos.Add(5, new List<TrainingProlog.TextInfo>());
        infos[5].Add(new TrainingProlog.TextInfo("UIQuestNPC", "UIRobin", TrainingProlog.DirectionSpeecher.Right, TextType.TrainingProlog01_AddInfos10, TextType.TrainingProlog02_AddInfos04, TrainingProlog.Directing.None));

        // チュートリアル演出
        infos.Add(6, new List<TrainingProlog.TextInfo>());
        infos[6].Add(new TrainingProlog.TextInfo("UIZenon", "UIRobin", TrainingProlog.DirectionSpeecher.Left, TextType.TrainingProlog01_AddInfos11, TextType.TrainingProlog02_AddInfos05, TrainingProlog.Directing.None));
        // Step 6 closes with a FadeOut, which ends the first scene of this talk.
        infos[6].Add(new TrainingProlog.TextInfo("UIZenon", "UIRobin", TrainingProlog.DirectionSpeecher.None, TextType.None, TextType.None, TrainingProlog.Directing.FadeOut));

        // チュートリアル演出
        infos.Add(7, new List<TrainingProlog.TextInfo>());
        // Step 7 puts a FadeIn and a speech line in one list. Both go to ShowSpeech together, so
        // the new scene opens with speech straight away instead of a separate FadeIn step.
        infos[7].Add(new TrainingProlog.TextInfo("UIZenon", "UIRobin", TrainingProlog.DirectionSpeecher.None, TextType.None, TextType.None, TrainingProlog.Directing.FadeIn));
        infos[7].Add(new TrainingProlog.TextInfo("UIZenon", "UIRobin", TrainingProlog.DirectionSpeecher.Right, TextType.TrainingProlog01_AddInfos10, TextType.TrainingProlog02_AddInfos06, TrainingProlog.Directing.None));

        // チュートリアル演出
        infos.Add(8, new List<TrainingProlog.TextInfo>());
        infos[8].Add(new TrainingProlog.TextInfo("UIZenon", "UIRobin", TrainingProlog.DirectionSpeecher.Left, TextType.TrainingProlog01_AddInfos11, TextType.TrainingProlog02_AddInfos07, TrainingProlog.Directing.None));

        // チュートリアル演出
        infos.Add(9, new List<TrainingProlog.TextInfo>());
        infos[9].Add(new TrainingProlog.TextInfo("UIZenon", "UIQuestNPC", TrainingProlog.DirectionSpeecher.Right, TextType.GameTrainingLabelUpdater_InitUILabelSetter01, TextType.TrainingProlog02_AddInfos08, TrainingProlog.Directing.None));
        // The last step ends in a FadeOut, after which the base class shows the versus window.
        infos[9].Add(new TrainingProlog.TextInfo("UIZenon", "UIQuestNPC", TrainingProlog.DirectionSpeecher.None, TextType.None, TextType.None, TrainingProlog.Directing.FadeOut));
    }
    #endregion
}
