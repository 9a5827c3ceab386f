/*
 * Supplies the prolog dialogue table while keeping TrainingProlog01's playback. Init rebuilds six
 * numbered steps: a fade-in only, four single speech lines with various portrait pairs and sides,
 * and a last step that shows a speech line on both sides and then fades out. Playback runs through
 * the keys in numeric order, so they are added consecutively from 1.
 */
using System.Collections.Generic;

using UnityEngine;

public class TrainingProlog03 : TrainingProlog01
{
    private enum SubState
    {
        None,
        ProcessWaitSpeechEnd,
        ProcessDirecting
    }

    protected override void OnInit()
    {
        AddInfos();
    }

    protected override void AddInfos()
    {
        // Emptying the table first lets Init run again without duplicate keys.
        Clear();

        infos.Add(1, new List<TextInfo>());
        // No portraits and no text; this step only fades in.
        infos[1].Add(new TextInfo(string.Empty, string.Empty, DirectionSpeecher.None, TextType.None, TextType.None, Directing.FadeIn));
        infos.Add(2, new List<TextInfo>());
        infos[2].Add(new TextInfo("UIZenon", string.Empty, DirectionSpeecher.Left, TextType.TrainingProlog01_AddInfos11, TextType.TrainingProlog03_AddInfos01, Directing.None));
        infos.Add(3, new List<TextInfo>());
        infos[3].Add(new TextInfo("UIZenon", "UIRobin", DirectionSpeecher.Right, TextType.TrainingProlog01_AddInfos10, TextType.TrainingProlog03_AddInfos01, Directing.None));
        infos.Add(4, new List<TextInfo>());
        infos[4].Add(new TextInfo("UIZenon", "UIQuestNPC", DirectionSpeecher.Left, TextType.TrainingProlog01_AddInfos11, TextType.TrainingProlog03_AddInfos02, Directing.None));
        infos.Add(5, new List<TextInfo>());
        infos[5].Add(new TextInfo("UIZenon", "UIQuestNPC", DirectionSpeecher.Right, TextType.GameTrainingLabelUpdater_InitUILabelSetter01, TextType.TrainingProlog03_AddInfos03, Directing.None));

        // FadeOut에 대한 처리만 추가
        infos.Add(6, new List<TextInfo>());
        // Both-sided speech line; the step's second entry then adds the fade-out.
        infos[6].Add(new TextInfo("UIZenon", "UIRobin", DirectionSpeecher.Both, TextType.TrainingProlog03_AddInfos05, TextType.TrainingProlog03_AddInfos04, Directing.None));
        // This entry carries only the fade-out directing.
        infos[6].Add(new TextInfo("UIZenon", "UIRobin", DirectionSpeecher.None, TextType.None, TextType.None, Directing.FadeOut));
    }
}
