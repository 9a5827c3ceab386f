/*
 * Plays the ending dialogue as a table of six numbered steps. Step 1 is only a fade-in, steps 2 to
 * 5 are single speech lines, and step 6 is a speech line followed by a fade-out. OnDo shows step
 * 1. Each update after that waits for the current speech to end and shows the next key, counting
 * up from the current index, until every key has been shown. It then sends a leave request and
 * sets the state to End, which its owner detects through IsEnd. Keys must run consecutively from 1
 * because index stops at infos.Count.
 */
using System.Collections.Generic;

using UnityEngine;

public class TrainingEnding03 : TrainingEnding
{
    private enum SubState
    {
        None,
        ProcessWaitSpeechEnd
    }

    /// <summary>
    /// Stays at None until OnDo, so OnUpdate does nothing before the dialogue starts.
    /// </summary>
    private SubState subState;

    protected override void OnInit()
    {
        AddInfos();
    }

    protected override void AddInfos()
    {
        // Clearing first lets the table be rebuilt without its keys already being present.
        infos.Clear();

        infos.Add(1, new List<TrainingProlog.TextInfo>());
        // No portraits and no text; this step only applies the fade-in.
        infos[1].Add(new TrainingProlog.TextInfo(string.Empty, string.Empty, TrainingProlog.DirectionSpeecher.None, TextType.None, TextType.None, TrainingProlog.Directing.FadeIn));

        infos.Add(2, new List<TrainingProlog.TextInfo>());
        infos[2].Add(new TrainingProlog.TextInfo("UIZenon", string.Empty, TrainingProlog.DirectionSpeecher.Left, TextType.TrainingProlog01_AddInfos11, TextType.TrainingEnding03_AddInfos01, TrainingProlog.Directing.None));

        infos.Add(3, new List<TrainingProlog.TextInfo>());
        infos[3].Add(new TrainingProlog.TextInfo("UIZenon", "UIRobin", TrainingProlog.DirectionSpeecher.Right, TextType.TrainingProlog01_AddInfos10, TextType.TrainingEnding03_AddInfos02, TrainingProlog.Directing.None));

        infos.Add(4, new List<TrainingProlog.TextInfo>());
        infos[4].Add(new TrainingProlog.TextInfo("UIQuestNPC", "UIRobin", TrainingProlog.DirectionSpeecher.Left, TextType.GameTrainingLabelUpdater_InitUILabelSetter01, TextType.TrainingEnding03_AddInfos03, TrainingProlog.Directing.None));

        infos.Add(5, new List<TrainingProlog.TextInfo>());
        infos[5].Add(new TrainingProlog.TextInfo("UIQuestNPC", "UIRobin", TrainingProlog.DirectionSpeecher.Right, TextType.TrainingProlog01_AddInfos10, TextType.TrainingEnding03_AddInfos04, TrainingProlog.Directing.None));

        // FadeOut에 대한 처리만 추가
        infos.Add(6, new List<TrainingProlog.TextInfo>());
        // Both entries of step 6 are handed to ShowSpeech together in one call.
        infos[6].Add(new TrainingProlog.TextInfo("UIQuestNPC", "UIRobin", TrainingProlog.DirectionSpeecher.Left, TextType.GameTrainingLabelUpdater_InitUILabelSetter01, TextType.TrainingEnding03_AddInfos05, TrainingProlog.Directing.None));
        // This entry carries only the fade-out directing.
        infos[6].Add(new TrainingProlog.TextInfo("UIQuestNPC", "UIRobin", TrainingProlog.DirectionSpeecher.None, TextType.None, TextType.None, TrainingProlog.Directing.FadeOut));
    }

    protected override void OnDo()
    {
        // Restarting at 1 lets the ending be played again after a second Do.
        index = 1;

        // The post-increment shows step 1 and leaves index at 2.
        ShowSpeech(GetInfos(index++));

        subState = SubState.ProcessWaitSpeechEnd;
    }

    private List<TrainingProlog.TextInfo> GetInfos(int key)
    {
        if (infos.ContainsKey(key) == false)
        {
            // A missing key is logged, and null is passed on to ShowSpeech.
            MonoSingleton<CLog>.Instance.ErrorLog();

            return null;
        }

        return infos[key];
    }

    protected override void OnUpdate()
    {
        if (subState == SubState.ProcessWaitSpeechEnd)
        {
            OnProcessWaitSpeechEnd();
        }
    }

    private void OnProcessWaitSpeechEnd()
    {
        if (IsEndSpeech() == false) return;

        // With six steps, index reaches 7 after step 6 is shown; 7 <= 6 fails, so the next
        // finished speech leads to the leave request.
        if (index <= infos.Count)
        {
            ShowSpeech(GetInfos(index++));

            return;
        }

        // The leave request is sent before the state is set to End.
        SendLeave();
        subState = SubState.None;
        state = State.End;
    }
}
