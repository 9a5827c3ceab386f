/*
 * Plays the fixed ending dialogue that Training08 starts after the result window is clicked, and
 * then leaves. AddInfos builds a script keyed 1 to 11, where each key holds a list of TextInfo
 * entries made of two image names, a speaker side, two text types and a directing effect. OnDo
 * shows key 1, and each time IsEndSpeech reports the current speech finished, the next key is
 * shown. When no key is left the code calls SendLeave and marks the ending End.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// 튜토리얼 9 엔딩 2.
/// </summary>
public class TrainingEnding05 : TrainingEnding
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
    /// Initializes a new instance of the <see cref="TrainingEnding05"/> class.
    /// </summary>
    public TrainingEnding05()
    {
    }

    /// <summary>
    /// Training Ending05 첫 초기화 작업를 수행합니다.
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
			"UIRobin",
			string.Empty,
			TrainingProlog.DirectionSpeecher.Left,
			TextType.TrainingProlog01_AddInfos10,
			TextType.TrainingEnding05_AddInfos02,
			TrainingProlog.Directing.None));

		infos.Add(3, new List<TrainingProlog.TextInfo>());
        infos[3].Add(new TrainingProlog.TextInfo(
            "UIZenon",
            string.Empty,
            TrainingProlog.DirectionSpeecher.Left,
            TextType.TrainingProlog01_AddInfos11,
			TextType.TrainingEnding05_AddInfos03,
            TrainingProlog.Directing.None));

		infos.Add(4, new List<TrainingProlog.TextInfo>());
		// From key 4 on both image slots are filled, and the speaker side alternates between Left
		// and Right as the two characters exchange lines.
		infos[4].Add(new TrainingProlog.TextInfo(
			"UIZenon",
			"UIWalter",
			TrainingProlog.DirectionSpeecher.Right,
			TextType.TrainingEnding05_AddInfos01,
			TextType.TrainingEnding05_AddInfos04,
			TrainingProlog.Directing.None));

		infos.Add(5, new List<TrainingProlog.TextInfo>());
		// Keys 5 and 6 use the Shake directing; the other lines use None.
		infos[5].Add(new TrainingProlog.TextInfo(
			"UIZenon",
			"UIWalter",
			TrainingProlog.DirectionSpeecher.Left,
			TextType.TrainingProlog01_AddInfos11,
			TextType.TrainingEnding05_AddInfos05,
			TrainingProlog.Directing.Shake));

		infos.Add(6, new List<TrainingProlog.TextInfo>());
		infos[6].Add(new TrainingProlog.TextInfo(
			"UIZenon",
			"UIWalter",
			TrainingProlog.DirectionSpeecher.Right,
			TextType.TrainingEnding05_AddInfos01,
			TextType.TrainingEnding05_AddInfos06,
			TrainingProlog.Directing.Shake));

		infos.Add(7, new List<TrainingProlog.TextInfo>());
		infos[7].Add(new TrainingProlog.TextInfo(
			"UIZenon",
			"UIWalter",
			TrainingProlog.DirectionSpeecher.Left,
			TextType.TrainingProlog01_AddInfos11,
			TextType.TrainingEnding05_AddInfos07,
			TrainingProlog.Directing.None));

		infos.Add(8, new List<TrainingProlog.TextInfo>());
		infos[8].Add(new TrainingProlog.TextInfo(
			"UIZenon",
			"UIWalter",
			TrainingProlog.DirectionSpeecher.Right,
			TextType.TrainingEnding05_AddInfos01,
			TextType.TrainingEnding05_AddInfos08,
			TrainingProlog.Directing.None));

		infos.Add(9, new List<TrainingProlog.TextInfo>());
		infos[9].Add(new TrainingProlog.TextInfo(
			"TrainingAllianceSoldier",
			"UIWalter",
			TrainingProlog.DirectionSpeecher.Left,
			TextType.TrainingProlog01_AddInfos12,
			TextType.TrainingEnding05_AddInfos09,
            TrainingProlog.Directing.None));

		infos.Add(10, new List<TrainingProlog.TextInfo>());
		infos[10].Add(new TrainingProlog.TextInfo(
			"TrainingAllianceSoldier",
			"UIWalter",
			TrainingProlog.DirectionSpeecher.Right,
			TextType.TrainingEnding05_AddInfos01,
			TextType.TrainingEnding05_AddInfos10,
			TrainingProlog.Directing.None));

		infos.Add(11, new List<TrainingProlog.TextInfo>());
		infos[11].Add(new TrainingProlog.TextInfo(
			"UIZenon",
			"UIWalter",
			TrainingProlog.DirectionSpeecher.Left,
			TextType.TrainingProlog01_AddInfos11,
			TextType.TrainingEnding05_AddInfos11,
			TrainingProlog.Directing.None));

		// The second entry of key 11 repeats the same line with a fade-out, so the dialogue closes
		// on that line.
		infos[11].Add(new TrainingProlog.TextInfo(
			"UIZenon",
			"UIWalter",
			TrainingProlog.DirectionSpeecher.Left,
			TextType.TrainingProlog01_AddInfos11,
			TextType.TrainingEnding05_AddInfos11,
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

        // Keys must run from 1 without gaps, because index is compared to the key count. With 11
        // keys, index becomes 12 after key 11 is shown, and the next finished speech leads to
        // leaving.
        if (index <= infos.Count)
        {
            ShowSpeech(GetInfos(index++));
            return;
        }

        // The leave request is sent before the state becomes End, the value Training08 polls
        // through IsEnd.
        SendLeave();
        subState = SubState.None;
        state = TrainingEnding.State.End;
    }
}
