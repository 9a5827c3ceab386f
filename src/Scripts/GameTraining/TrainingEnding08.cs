/*
 * Plays a scripted dialogue as 22 numbered steps and then sends the leave action. AddInfos fills
 * infos with keys 1 to 22, each a list of TextInfo entries. Each entry is made of two name
 * strings, a DirectionSpeecher side, two TextType values and a Directing effect. OnDo sets index
 * to 1 and shows step 1. Each later OnUpdate waits for IsEndSpeech and shows the next key, calling
 * ShowDark just before step 16. Once index passes infos.Count, SendLeave is called and the base
 * state is set to End, so OnInit and then OnDo must come first.
 */
using UnityEngine;

public class TrainingEnding08 : TrainingEnding {

    /// <summary>
    /// ProcessWaitSpeechEnd is the only substate OnUpdate acts on. None holds before OnDo and after
    /// the last step, when updates do nothing.
    /// </summary>
    private enum SubState {
        None,
        ProcessWaitSpeechEnd
    }

    /// <summary>
    /// Current substate; it stays None until OnDo sets it.
    /// </summary>
    private TrainingEnding08.SubState subState;

    public TrainingEnding08() {
    }

    protected override void OnInit() {
        AddInfos();
    }

    /// <summary>
    /// Keys are added in ascending order from 1 with no gaps, because stepping compares index with
    /// infos.Count; a missing key would make GetInfos log and return null. Clearing first means a
    /// second call rebuilds the same keys instead of adding to the old ones.
    /// </summary>
    protected override void AddInfos() {
        infos.Clear();

        infos.Add(1, new System.Collections.Generic.List<TrainingProlog.TextInfo>());
        // Step 1 holds two entries: a FadeIn with no names or text, then a message with no names
        // and no speaker side.
        infos[1].Add(new TrainingProlog.TextInfo(string.Empty,
                                                 string.Empty,
                                                 TrainingProlog.DirectionSpeecher.None,
                                                 TextType.None,
                                                 TextType.None,
                                                 TrainingProlog.Directing.FadeIn));
        // This second entry of step 1 shows the first message, TrainingEnding08_AddInfos02, before
        // any name appears.
        infos[1].Add(new TrainingProlog.TextInfo(string.Empty,
                                                 string.Empty,
                                                 TrainingProlog.DirectionSpeecher.None,
                                                 TextType.None,
                                                 TextType.TrainingEnding08_AddInfos02,
                                                 TrainingProlog.Directing.None));
        infos.Add(2, new System.Collections.Generic.List<TrainingProlog.TextInfo>());
        // While UIRouletteNPC is the first name (steps 2 and 4 to 11), Left entries use
        // TrainingProlog08_AddInfos01 as the first TextType. Right entries use
        // TrainingProlog01_AddInfos11 or AddInfos10.
        infos[2].Add(new TrainingProlog.TextInfo("UIRouletteNPC",
                                                 string.Empty,
                                                 TrainingProlog.DirectionSpeecher.Left,
                                                 TextType.TrainingProlog08_AddInfos01,
                                                 TextType.TrainingEnding08_AddInfos03,
                                                 TrainingProlog.Directing.None));
        infos.Add(3, new System.Collections.Generic.List<TrainingProlog.TextInfo>());
        // Step 3 is the only step that uses DirectionSpeecher.Both, with
        // TrainingEnding08_AddInfos01 as its first TextType.
        infos[3].Add(new TrainingProlog.TextInfo("UIQuestNPC",
                                                 "UIRobin",
                                                 TrainingProlog.DirectionSpeecher.Both,
                                                 TextType.TrainingEnding08_AddInfos01,
                                                 TextType.TrainingEnding08_AddInfos04,
                                                 TrainingProlog.Directing.None));
        infos.Add(4, new System.Collections.Generic.List<TrainingProlog.TextInfo>());
        infos[4].Add(new TrainingProlog.TextInfo("UIRouletteNPC",
                                                 string.Empty,
                                                 TrainingProlog.DirectionSpeecher.Left,
                                                 TextType.TrainingProlog08_AddInfos01,
                                                 TextType.TrainingEnding08_AddInfos05,
                                                 TrainingProlog.Directing.None));
        infos.Add(5, new System.Collections.Generic.List<TrainingProlog.TextInfo>());
        // Steps 5 to 10 keep UIZenon as the second name string, and step 11 swaps it for UIRobin.
        infos[5].Add(new TrainingProlog.TextInfo("UIRouletteNPC",
                                                 "UIZenon",
                                                 TrainingProlog.DirectionSpeecher.Right,
                                                 TextType.TrainingProlog01_AddInfos11,
                                                 TextType.TrainingEnding08_AddInfos06,
                                                 TrainingProlog.Directing.None));
        infos.Add(6, new System.Collections.Generic.List<TrainingProlog.TextInfo>());
        infos[6].Add(new TrainingProlog.TextInfo("UIRouletteNPC",
                                                 "UIZenon",
                                                 TrainingProlog.DirectionSpeecher.Left,
                                                 TextType.TrainingProlog08_AddInfos01,
                                                 TextType.TrainingEnding08_AddInfos07,
                                                 TrainingProlog.Directing.None));
        infos.Add(7, new System.Collections.Generic.List<TrainingProlog.TextInfo>());
        // Steps 6 to 8 repeat the same names, side and first TextType, so only the message
        // TextType changes between them.
        infos[7].Add(new TrainingProlog.TextInfo("UIRouletteNPC",
                                                 "UIZenon",
                                                 TrainingProlog.DirectionSpeecher.Left,
                                                 TextType.TrainingProlog08_AddInfos01,
                                                 TextType.TrainingEnding08_AddInfos08,
                                                 TrainingProlog.Directing.None));
        infos.Add(8, new System.Collections.Generic.List<TrainingProlog.TextInfo>());
        infos[8].Add(new TrainingProlog.TextInfo("UIRouletteNPC",
                                                 "UIZenon",
                                                 TrainingProlog.DirectionSpeecher.Left,
                                                 TextType.TrainingProlog08_AddInfos01,
                                                 TextType.TrainingEnding08_AddInfos09,
                                                 TrainingProlog.Directing.None));
        infos.Add(9, new System.Collections.Generic.List<TrainingProlog.TextInfo>());
        infos[9].Add(new TrainingProlog.TextInfo("UIRouletteNPC",
                                                 "UIZenon",
                                                 TrainingProlog.DirectionSpeecher.Right,
                                                 TextType.TrainingProlog01_AddInfos11,
                                                 TextType.TrainingEnding08_AddInfos10,
                                                 TrainingProlog.Directing.None));
        infos.Add(10, new System.Collections.Generic.List<TrainingProlog.TextInfo>());
        infos[10].Add(new TrainingProlog.TextInfo("UIRouletteNPC",
                                                  "UIZenon",
                                                  TrainingProlog.DirectionSpeecher.Left,
                                                  TextType.TrainingProlog08_AddInfos01,
                                                  TextType.TrainingEnding08_AddInfos11,
                                                  TrainingProlog.Directing.None));
        infos.Add(11, new System.Collections.Generic.List<TrainingProlog.TextInfo>());
        // Step 11 is the last step with UIRouletteNPC, and its Right entry uses
        // TrainingProlog01_AddInfos10 like the Right steps that follow.
        infos[11].Add(new TrainingProlog.TextInfo("UIRouletteNPC",
                                                  "UIRobin",
                                                  TrainingProlog.DirectionSpeecher.Right,
                                                  TextType.TrainingProlog01_AddInfos10,
                                                  TextType.TrainingEnding08_AddInfos12,
                                                  TrainingProlog.Directing.None));
        infos.Add(12, new System.Collections.Generic.List<TrainingProlog.TextInfo>());
        // Steps 12 to 15 use UIQuestNPC and UIRobin and alternate sides. Left uses
        // GameTrainingLabelUpdater_InitUILabelSetter01 and Right uses TrainingProlog01_AddInfos10.
        infos[12].Add(new TrainingProlog.TextInfo("UIQuestNPC",
                                                  "UIRobin",
                                                  TrainingProlog.DirectionSpeecher.Left,
                                                  TextType.GameTrainingLabelUpdater_InitUILabelSetter01,
                                                  TextType.TrainingEnding08_AddInfos13,
                                                  TrainingProlog.Directing.None));
        infos.Add(13, new System.Collections.Generic.List<TrainingProlog.TextInfo>());
        infos[13].Add(new TrainingProlog.TextInfo("UIQuestNPC",
                                                  "UIRobin",
                                                  TrainingProlog.DirectionSpeecher.Right,
                                                  TextType.TrainingProlog01_AddInfos10,
                                                  TextType.TrainingEnding08_AddInfos14,
                                                  TrainingProlog.Directing.None));
        infos.Add(14, new System.Collections.Generic.List<TrainingProlog.TextInfo>());
        infos[14].Add(new TrainingProlog.TextInfo("UIQuestNPC",
                                                  "UIRobin",
                                                  TrainingProlog.DirectionSpeecher.Left,
                                                  TextType.GameTrainingLabelUpdater_InitUILabelSetter01,
                                                  TextType.TrainingEnding08_AddInfos15,
                                                  TrainingProlog.Directing.None));
        infos.Add(15, new System.Collections.Generic.List<TrainingProlog.TextInfo>());
        infos[15].Add(new TrainingProlog.TextInfo("UIQuestNPC",
                                                  "UIRobin",
                                                  TrainingProlog.DirectionSpeecher.Right,
                                                  TextType.TrainingProlog01_AddInfos10,
                                                  TextType.TrainingEnding08_AddInfos16,
                                                  TrainingProlog.Directing.None));
        // Step 15 ends with a FadeOut entry after its text, closing this part before the ShowDark
        // call and the FadeIn of step 16.
        infos[15].Add(new TrainingProlog.TextInfo("UIQuestNPC",
                                                  "UIRobin",
                                                  TrainingProlog.DirectionSpeecher.None,
                                                  TextType.None,
                                                  TextType.None,
                                                  TrainingProlog.Directing.FadeOut));
        infos.Add(16, new System.Collections.Generic.List<TrainingProlog.TextInfo>());
        // OnProcessWaitSpeechEnd calls ShowDark right before showing this step, keyed by index ==
        // 16. Adding or removing any of steps 1 to 16 means updating that check.
        infos[16].Add(new TrainingProlog.TextInfo(string.Empty,
                                                  string.Empty,
                                                  TrainingProlog.DirectionSpeecher.None,
                                                  TextType.None,
                                                  TextType.None,
                                                  TrainingProlog.Directing.FadeIn));
        infos.Add(17, new System.Collections.Generic.List<TrainingProlog.TextInfo>());
        // Steps 17 to 22 use empty name strings and alternate sides. Left uses
        // TrainingEnding08_AddInfos23 and Right uses TrainingEnding05_AddInfos01 as the first
        // TextType.
        infos[17].Add(new TrainingProlog.TextInfo(string.Empty,
                                                  string.Empty,
                                                  TrainingProlog.DirectionSpeecher.Left,
                                                  TextType.TrainingEnding08_AddInfos23,
                                                  TextType.TrainingEnding08_AddInfos17,
                                                  TrainingProlog.Directing.None));
        infos.Add(18, new System.Collections.Generic.List<TrainingProlog.TextInfo>());
        infos[18].Add(new TrainingProlog.TextInfo(string.Empty,
                                                  string.Empty,
                                                  TrainingProlog.DirectionSpeecher.Right,
                                                  TextType.TrainingEnding05_AddInfos01,
                                                  TextType.TrainingEnding08_AddInfos18,
                                                  TrainingProlog.Directing.None));
        infos.Add(19, new System.Collections.Generic.List<TrainingProlog.TextInfo>());
        infos[19].Add(new TrainingProlog.TextInfo(string.Empty,
                                                  string.Empty,
                                                  TrainingProlog.DirectionSpeecher.Left,
                                                  TextType.TrainingEnding08_AddInfos23,
                                                  TextType.TrainingEnding08_AddInfos19,
                                                  TrainingProlog.Directing.None));
        infos.Add(20, new System.Collections.Generic.List<TrainingProlog.TextInfo>());
        infos[20].Add(new TrainingProlog.TextInfo(string.Empty,
                                                  string.Empty,
                                                  TrainingProlog.DirectionSpeecher.Right,
                                                  TextType.TrainingEnding05_AddInfos01,
                                                  TextType.TrainingEnding08_AddInfos20,
                                                  TrainingProlog.Directing.None));
        infos.Add(21, new System.Collections.Generic.List<TrainingProlog.TextInfo>());
        infos[21].Add(new TrainingProlog.TextInfo(string.Empty,
                                                  string.Empty,
                                                  TrainingProlog.DirectionSpeecher.Left,
                                                  TextType.TrainingEnding08_AddInfos23,
                                                  TextType.TrainingEnding08_AddInfos21,
                                                  TrainingProlog.Directing.None));
        infos.Add(22, new System.Collections.Generic.List<TrainingProlog.TextInfo>());
        // Step 22 holds two entries: its last message and then the closing FadeOut.
        infos[22].Add(new TrainingProlog.TextInfo(string.Empty,
                                                  string.Empty,
                                                  TrainingProlog.DirectionSpeecher.Right,
                                                  TextType.TrainingEnding05_AddInfos01,
                                                  TextType.TrainingEnding08_AddInfos22,
                                                  TrainingProlog.Directing.None));
        // After this final FadeOut ends, index is 23, which exceeds the 22 keys, so SendLeave
        // follows.
        infos[22].Add(new TrainingProlog.TextInfo(string.Empty,
                                                  string.Empty,
                                                  TrainingProlog.DirectionSpeecher.None,
                                                  TextType.None,
                                                  TextType.None,
                                                  TrainingProlog.Directing.FadeOut));
    }

    /// <summary>
    /// Restarts the sequence at step 1; after step 1 is shown, index holds 2, the next key.
    /// </summary>
    protected override void OnDo() {
        index = 1;

        ShowSpeech(GetInfos(index++));

        this.subState = TrainingEnding08.SubState.ProcessWaitSpeechEnd;
    }

    /// <summary>
    /// Returns the entries for key, or logs an error and returns null when the key is absent; the
    /// result goes to ShowSpeech without a check.
    /// </summary>
    private System.Collections.Generic.List<TrainingProlog.TextInfo> GetInfos(int key) {
        if (!infos.ContainsKey(key)) {
            MonoSingleton<CLog>.Instance.ErrorLog();
            return null;
        }

        return infos[key];
    }

    /// <summary>
    /// Calling OnUpdate before OnDo does nothing, since subState is still None.
    /// </summary>
    protected override void OnUpdate() {
        if (subState == TrainingEnding08.SubState.ProcessWaitSpeechEnd) {
            OnProcessWaitSpeechEnd();
        }
    }

    /// <summary>
    /// Nothing happens until the current speech reports its end, so each call advances at most one
    /// step.
    /// </summary>
    private void OnProcessWaitSpeechEnd() {
        if (!IsEndSpeech()) {
            return;
        }

        // Example: after step 22 is shown, index is 23 and 23 <= 22 fails, so the next finished
        // speech leads to SendLeave instead of GetInfos(23).
        if (index <= infos.Count) {
            // The darkening is applied once per OnDo, when index is 16 here, just before step 16's
            // FadeIn is shown.
            if (index == 16) {
                ShowDark();
            }

            ShowSpeech(GetInfos(index++));

            return;
        }

        // SendLeave is reached once per OnDo, since subState becomes None right after and OnUpdate
        // stops calling this method.
        SendLeave();
        
        this.subState = TrainingEnding08.SubState.None;

        // state is the base TrainingEnding field; End marks this sequence as finished.
        state = TrainingEnding.State.End;
    }

    /// <summary>
    /// Does nothing without a game window; otherwise it calls ShowDark on
    /// ThePrologAndEndingSpeechWnd.
    /// </summary>
    private void ShowDark() {
        if (gameWnd == null) {
            return;
        }

        this.gameWnd.ThePrologAndEndingSpeechWnd.ShowDark();
    }
}
