/*
 * Plays a scripted dialogue as numbered steps and then sends the leave action. AddInfos fills
 * infos with keys 1 to 10, each a list of TextInfo entries. Each entry is made of two name
 * strings, a DirectionSpeecher side, two TextType values and a Directing effect. OnDo sets index
 * to 1 and shows step 1. Each later OnUpdate waits for IsEndSpeech and shows the next key. When
 * index passes infos.Count, SendLeave is called, subState goes to None and the base state is set
 * to End.
 */
using UnityEngine;

public class TrainingEnding07 : TrainingEnding {

    /// <summary>
    /// None makes OnUpdate do nothing, which is the case before OnDo and after the last step;
    /// ProcessWaitSpeechEnd drives all stepping.
    /// </summary>
    private enum SubState {
        None,
        ProcessWaitSpeechEnd
    }

    private TrainingEnding07.SubState subState;
    
    public TrainingEnding07() {
    }

    protected override void OnInit() {
        AddInfos();
    }

    /// <summary>
    /// Keys must run from 1 with no gaps, because stepping compares index with infos.Count. A gap
    /// would make GetInfos log an error and pass null to ShowSpeech.
    /// </summary>
    protected override void AddInfos() {
        infos.Clear();

        infos.Add(1, new System.Collections.Generic.List<TrainingProlog.TextInfo>());
        // Step 1 has no names or text, only the FadeIn effect.
        infos[1].Add(new TrainingProlog.TextInfo(string.Empty,
                                                 string.Empty,
                                                 TrainingProlog.DirectionSpeecher.None,
                                                 TextType.None,
                                                 TextType.None,
                                                 TrainingProlog.Directing.FadeIn));
        infos.Add(2, new System.Collections.Generic.List<TrainingProlog.TextInfo>());
        // Steps 2 to 5 alternate sides. Left is paired with TrainingProlog01_AddInfos11 or
        // AddInfos10 as the first TextType, and Right with
        // GameTrainingLabelUpdater_InitUILabelSetter01.
        infos[2].Add(new TrainingProlog.TextInfo("UIZenon",
                                                 string.Empty,
                                                 TrainingProlog.DirectionSpeecher.Left,
                                                 TextType.TrainingProlog01_AddInfos11,
                                                 TextType.TrainingEnding07_AddInfos01,
                                                 TrainingProlog.Directing.None));
        infos.Add(3, new System.Collections.Generic.List<TrainingProlog.TextInfo>());
        // Step 3 is the first with a second name string, UIQuestNPC, which stays for steps 3 to 5
        // and returns for steps 9 and 10.
        infos[3].Add(new TrainingProlog.TextInfo("UIZenon",
                                                 "UIQuestNPC",
                                                 TrainingProlog.DirectionSpeecher.Right,
                                                 TextType.GameTrainingLabelUpdater_InitUILabelSetter01,
                                                 TextType.TrainingEnding07_AddInfos02,
                                                 TrainingProlog.Directing.None));
        infos.Add(4, new System.Collections.Generic.List<TrainingProlog.TextInfo>());
        infos[4].Add(new TrainingProlog.TextInfo("UIRobin",
                                                 "UIQuestNPC",
                                                 TrainingProlog.DirectionSpeecher.Left,
                                                 TextType.TrainingProlog01_AddInfos10,
                                                 TextType.TrainingEnding07_AddInfos03,
                                                 TrainingProlog.Directing.None));
        infos.Add(5, new System.Collections.Generic.List<TrainingProlog.TextInfo>());
        infos[5].Add(new TrainingProlog.TextInfo("UIRobin",
                                                 "UIQuestNPC",
                                                 TrainingProlog.DirectionSpeecher.Right,
                                                 TextType.GameTrainingLabelUpdater_InitUILabelSetter01,
                                                 TextType.TrainingEnding07_AddInfos04,
                                                 TrainingProlog.Directing.None));
        // A key can hold several entries: step 5 follows its text with a FadeOut, and step 6 fades
        // back in.
        infos[5].Add(new TrainingProlog.TextInfo("UIRobin",
                                                 "UIQuestNPC",
                                                 TrainingProlog.DirectionSpeecher.None,
                                                 TextType.None,
                                                 TextType.None,
                                                 TrainingProlog.Directing.FadeOut));
        infos.Add(6, new System.Collections.Generic.List<TrainingProlog.TextInfo>());
        infos[6].Add(new TrainingProlog.TextInfo(string.Empty,
                                                 string.Empty,
                                                 TrainingProlog.DirectionSpeecher.None,
                                                 TextType.None,
                                                 TextType.None,
                                                 TrainingProlog.Directing.FadeIn));
        infos.Add(7, new System.Collections.Generic.List<TrainingProlog.TextInfo>());
        // Step 7 carries only a message TextType, with no names, no side and the Shake effect.
        infos[7].Add(new TrainingProlog.TextInfo(string.Empty,
                                                 string.Empty,
                                                 TrainingProlog.DirectionSpeecher.None,
                                                 TextType.None,
                                                 TextType.TrainingEnding07_AddInfos05,
                                                 TrainingProlog.Directing.Shake));
        infos.Add(8, new System.Collections.Generic.List<TrainingProlog.TextInfo>());
        // Step 8 resumes speech with only the first name string, before the second name returns in
        // step 9.
        infos[8].Add(new TrainingProlog.TextInfo("UIZenon",
                                                 string.Empty,
                                                 TrainingProlog.DirectionSpeecher.Left,
                                                 TextType.TrainingProlog01_AddInfos11,
                                                 TextType.TrainingEnding07_AddInfos06,
                                                 TrainingProlog.Directing.None));
        infos.Add(9, new System.Collections.Generic.List<TrainingProlog.TextInfo>());
        infos[9].Add(new TrainingProlog.TextInfo("UIZenon",
                                                 "UIQuestNPC",
                                                 TrainingProlog.DirectionSpeecher.Right,
                                                 TextType.GameTrainingLabelUpdater_InitUILabelSetter01,
                                                 TextType.TrainingEnding07_AddInfos07,
                                                 TrainingProlog.Directing.None));
        infos.Add(10, new System.Collections.Generic.List<TrainingProlog.TextInfo>());
        infos[10].Add(new TrainingProlog.TextInfo("UIZenon",
                                                  "UIQuestNPC",
                                                  TrainingProlog.DirectionSpeecher.Left,
                                                  TextType.TrainingProlog01_AddInfos11,
                                                  TextType.TrainingEnding07_AddInfos08,
                                                  TrainingProlog.Directing.None));
        // This final FadeOut entry is the last thing shown before SendLeave.
        infos[10].Add(new TrainingProlog.TextInfo("UIZenon",
                                                  "UIQuestNPC",
                                                  TrainingProlog.DirectionSpeecher.None,
                                                  TextType.None,
                                                  TextType.None,
                                                  TrainingProlog.Directing.FadeOut));

    }

    protected override void OnDo() {
        // index holds the next key to show, so after step 1 is shown it is 2.
        index = 1;

        ShowSpeech(GetInfos(index++));

        this.subState = TrainingEnding07.SubState.ProcessWaitSpeechEnd;
    }

    /// <summary>
    /// Returns the entries for key, or logs an error and returns null when the key is missing.
    /// </summary>
    private System.Collections.Generic.List<TrainingProlog.TextInfo> GetInfos(int key) {
        if (!infos.ContainsKey(key)) {
            MonoSingleton<CLog>.Instance.ErrorLog();
            return null;
        }

        return infos[key];
    }

    protected override void OnUpdate() {
        if (subState == TrainingEnding07.SubState.ProcessWaitSpeechEnd) {
            OnProcessWaitSpeechEnd();
        }
    }

    private void OnProcessWaitSpeechEnd() {
        if (!IsEndSpeech()) {
            return;
        }

        // Example: with 10 keys, the call that shows step 10 leaves index at 11. The next finished
        // speech fails 11 <= 10 and ends the sequence.
        if (index <= infos.Count) {
            ShowSpeech(GetInfos(index++));
            return;
        }

        // SendLeave runs once, because subState is set to None right after and OnUpdate then skips
        // this method.
        SendLeave();

        this.subState = TrainingEnding07.SubState.None;

        state = TrainingEnding.State.End;
    }
}
