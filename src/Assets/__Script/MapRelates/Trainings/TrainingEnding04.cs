/*
 * Plays a fixed ending dialogue and then leaves. AddInfos builds a script keyed 1 to 6, where each
 * key holds a list of TextInfo entries made of two image names, a speaker side, two text types and
 * a directing effect. OnDo shows key 1, and each time IsEndSpeech reports the current speech
 * finished, the next key is shown. When no key is left the code calls SendLeave and marks the
 * ending End.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// 튜토리얼 9 엔딩 1.
/// </summary>
public class TrainingEnding04 : TrainingEnding
{
    private enum SubState
    {
        None,
        ProcessWaitSpeechEnd    // 모드창 - 문구 진행
    }

    /// <summary>
    /// Set only by OnDo; until then OnUpdate does nothing.
    /// </summary>
    private SubState subState = SubState.None;

    /// <summary>
    /// Initializes a new instance of the <see cref="TrainingEnding04"/> class.
    /// </summary>
    public TrainingEnding04()
    {
    }

    /// <summary>
    /// prolog 첫 초기화 작업를 수행합니다.
    /// </summary>
    protected override void OnInit()
    {
        AddInfos();
    }

    /// <summary>
    /// prolog 텍스트를 추가합니다.
    /// </summary>
    protected override void AddInfos()
    {
        // Clearing first keeps repeated initialisation from adding duplicate keys, which
        // Dictionary.Add would reject with an exception.
        infos.Clear();

		// 대사 전혀 없음.
		infos.Add(1, new List<TrainingProlog.TextInfo>());
		// Key 1 carries no text or images and only fades in.
		infos[1].Add(new TrainingProlog.TextInfo(
			string.Empty,
			string.Empty,
			TrainingProlog.DirectionSpeecher.None,
			TextType.None,
			TextType.None,
			TrainingProlog.Directing.FadeIn));

		infos.Add(2, new List<TrainingProlog.TextInfo>());
        infos[2].Add(new TrainingProlog.TextInfo(
			string.Empty,
            string.Empty,
            TrainingProlog.DirectionSpeecher.None,
            TextType.None,
			TextType.TrainingEnding04_AddInfos01,
            TrainingProlog.Directing.None));

		infos.Add(3, new List<TrainingProlog.TextInfo>());
		infos[3].Add(new TrainingProlog.TextInfo(
			"UIQuestNPC",
			string.Empty,
			TrainingProlog.DirectionSpeecher.Left,
			TextType.GameTrainingLabelUpdater_InitUILabelSetter01,
			TextType.TrainingEnding04_AddInfos02,
			TrainingProlog.Directing.None));

		infos.Add(4, new List<TrainingProlog.TextInfo>());
		infos[4].Add(new TrainingProlog.TextInfo(
			"UIQuestNPC",
			string.Empty,
			TrainingProlog.DirectionSpeecher.Left,
			TextType.GameTrainingLabelUpdater_InitUILabelSetter01,
			TextType.TrainingEnding04_AddInfos03,
			TrainingProlog.Directing.None));

        infos.Add(5, new List<TrainingProlog.TextInfo>());
        infos[5].Add(new TrainingProlog.TextInfo(
			"UIQuestNPC",
            "UIZenon",
            TrainingProlog.DirectionSpeecher.Right,
            TextType.TrainingProlog01_AddInfos11,
			TextType.TrainingEnding04_AddInfos04,
            TrainingProlog.Directing.None));

		infos.Add(6, new List<TrainingProlog.TextInfo>());
		infos[6].Add(new TrainingProlog.TextInfo(
			"UIQuestNPC",
			"UIZenon",
			TrainingProlog.DirectionSpeecher.Left,
			TextType.GameTrainingLabelUpdater_InitUILabelSetter01,
			TextType.TrainingEnding04_AddInfos05,
			TrainingProlog.Directing.None));

		// Key 6 holds a final line followed by a fade-out entry, both passed in one ShowSpeech
		// call.
		infos[6].Add(new TrainingProlog.TextInfo(
			"UIQuestNPC",
			"UIZenon",
			TrainingProlog.DirectionSpeecher.None,
			TextType.None,
			TextType.None,
			TrainingProlog.Directing.FadeOut));
    }

    /// <summary>
    /// 대사 이벤트를 수행합니다.
    /// </summary>
    protected override void OnDo()
    {
        // Resetting index lets Do replay the ending; the post-increment leaves index at 2 after
        // key 1 is shown.
        index = 1;
        ShowSpeech(GetInfos(index++));
        subState = SubState.ProcessWaitSpeechEnd;
    }

    private List<TrainingProlog.TextInfo> GetInfos(int key)
    {
        // A missing key logs an error and returns null, which is then passed on to ShowSpeech.
        if (false == infos.ContainsKey(key))
        {
            MonoSingleton<CLog>.Instance.ErrorLog();
            return null;
        }

        return infos[key];
    }

    /// <summary>
    /// 갱신 작업을 수행합니다.
    /// </summary>
    protected override void OnUpdate()
    {
        if (subState == SubState.ProcessWaitSpeechEnd)
        {
            OnProcessWaitSpeechEnd();
        }
    }

    private void OnProcessWaitSpeechEnd()
    {
        if (false == IsEndSpeech())
        {
            return;
        }

        // Keys must run from 1 without gaps, because index is compared to the key count. With 6
        // keys, index becomes 7 after key 6 is shown, and the next finished speech leads to
        // leaving.
        if (index <= infos.Count)
        {
            ShowSpeech(GetInfos(index++));
            return;
        }

        // The leave request is sent before the state becomes End, the value Training08 and
        // Training09 poll through IsEnd.
        SendLeave();
        subState = SubState.None;
        state = TrainingEnding.State.End;
    }
}
