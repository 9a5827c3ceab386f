/// <summary>
/// Defines the dialogue script for a training prolog on top of TrainingProlog01, which it extends.
/// OnInit calls AddInfos, which calls the inherited Clear and then fills infos with keys 1 to 9.
/// Each key holds a list of TextInfo entries made of two name strings, a DirectionSpeecher side,
/// two TextType values and a Directing effect. Keys run from 1 upward without gaps, and only step 9
/// holds more than one entry. Playing the steps is left to the inherited code; this class only
/// supplies the data.
/// </summary>
public class TrainingProlog07 : TrainingProlog01 {

    private enum SubState {
        None,
        ProcessWaitSpeechEnd,
        ProcessDirecting
    }

    public TrainingProlog07() {
    }

    /// <summary>
    /// OnInit does nothing but rebuild the script data through AddInfos.
    /// </summary>
    protected override void OnInit() {
        AddInfos();
    }

    protected override void AddInfos() {
        // Keys 1 to 9 are added fresh below, so anything already stored under them must be gone
        // first; Clear is called before any Add for that reason.
        Clear();

        infos.Add(1, new System.Collections.Generic.List<TrainingProlog.TextInfo>());
        // Step 1 has no names or text, only the FadeIn effect.
        infos[1].Add(new TrainingProlog.TextInfo(string.Empty,
                                                 string.Empty,
                                                 TrainingProlog.DirectionSpeecher.None,
                                                 TextType.None,
                                                 TextType.None,
                                                 TrainingProlog.Directing.FadeIn));
        infos.Add(2, new System.Collections.Generic.List<TrainingProlog.TextInfo>());
        // Step 2 shows the first message with no names and no speaker side.
        infos[2].Add(new TrainingProlog.TextInfo(string.Empty,
                                                 string.Empty,
                                                 TrainingProlog.DirectionSpeecher.None,
                                                 TextType.None,
                                                 TextType.TrainingProlog07_AddInfos02,
                                                 TrainingProlog.Directing.None));
        infos.Add(3, new System.Collections.Generic.List<TrainingProlog.TextInfo>());
        // Step 3 introduces the first name string UIQuestNPC, which stays for every later step. It
        // is paired with Left and GameTrainingLabelUpdater_InitUILabelSetter01.
        infos[3].Add(new TrainingProlog.TextInfo("UIQuestNPC",
                                                 string.Empty,
                                                 TrainingProlog.DirectionSpeecher.Left,
                                                 TextType.GameTrainingLabelUpdater_InitUILabelSetter01,
                                                 TextType.TrainingProlog07_AddInfos03,
                                                 TrainingProlog.Directing.None));
        infos.Add(4, new System.Collections.Generic.List<TrainingProlog.TextInfo>());
        // Steps 4 to 6 add UIZenon as the second name and alternate sides: Left with
        // GameTrainingLabelUpdater_InitUILabelSetter01, and Right with
        // TrainingProlog01_AddInfos11.
        infos[4].Add(new TrainingProlog.TextInfo("UIQuestNPC",
                                                 "UIZenon",
                                                 TrainingProlog.DirectionSpeecher.Left,
                                                 TextType.GameTrainingLabelUpdater_InitUILabelSetter01,
                                                 TextType.TrainingProlog07_AddInfos04,
                                                 TrainingProlog.Directing.None));
        infos.Add(5, new System.Collections.Generic.List<TrainingProlog.TextInfo>());
        infos[5].Add(new TrainingProlog.TextInfo("UIQuestNPC",
                                                 "UIZenon",
                                                 TrainingProlog.DirectionSpeecher.Right,
                                                 TextType.TrainingProlog01_AddInfos11,
                                                 TextType.TrainingProlog07_AddInfos05,
                                                 TrainingProlog.Directing.None));
        infos.Add(6, new System.Collections.Generic.List<TrainingProlog.TextInfo>());
        infos[6].Add(new TrainingProlog.TextInfo("UIQuestNPC",
                                                 "UIZenon",
                                                 TrainingProlog.DirectionSpeecher.Left,
                                                 TextType.GameTrainingLabelUpdater_InitUILabelSetter01,
                                                 TextType.TrainingProlog07_AddInfos06,
                                                 TrainingProlog.Directing.None));
        infos.Add(7, new System.Collections.Generic.List<TrainingProlog.TextInfo>());
        // Step 7 drops the second name, uses TrainingProlog07_AddInfos01 as its first TextType and
        // applies the Shake effect.
        infos[7].Add(new TrainingProlog.TextInfo("UIQuestNPC",
                                                 string.Empty,
                                                 TrainingProlog.DirectionSpeecher.Right,
                                                 TextType.TrainingProlog07_AddInfos01,
                                                 TextType.TrainingProlog07_AddInfos07,
                                                 TrainingProlog.Directing.Shake));
        infos.Add(8, new System.Collections.Generic.List<TrainingProlog.TextInfo>());
        // Steps 8 and 9 bring in UIRobin as the second name, with the Right entry using
        // TrainingProlog01_AddInfos10.
        infos[8].Add(new TrainingProlog.TextInfo("UIQuestNPC",
                                                 "UIRobin",
                                                 TrainingProlog.DirectionSpeecher.Right,
                                                 TextType.TrainingProlog01_AddInfos10,
                                                 TextType.TrainingProlog07_AddInfos08,
                                                 TrainingProlog.Directing.None));
        infos.Add(9, new System.Collections.Generic.List<TrainingProlog.TextInfo>());
        infos[9].Add(new TrainingProlog.TextInfo("UIQuestNPC",
                                                 "UIRobin",
                                                 TrainingProlog.DirectionSpeecher.Left,
                                                 TextType.GameTrainingLabelUpdater_InitUILabelSetter01,
                                                 TextType.TrainingProlog07_AddInfos09,
                                                 TrainingProlog.Directing.None));
        // Step 9 ends with a FadeOut entry after its text, and this is the last entry in the
        // sequence.
        infos[9].Add(new TrainingProlog.TextInfo("UIQuestNPC",
                                                 "UIRobin",
                                                 TrainingProlog.DirectionSpeecher.None,
                                                 TextType.None,
                                                 TextType.None,
                                                 TrainingProlog.Directing.FadeOut));
    }
}
