/*
 * Supplies the dialogue script for the prolog that Training08 plays before its turn starts,
 * leaving playback to the inherited TrainingProlog01 logic. AddInfos fills keys 1 to 6. Key 1 only
 * fades in, the middle keys pair two image names with a speaker side and text types, and key 6
 * ends with a fade-out entry.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// 튜토리얼 9 프롤로그2.
/// </summary>
public class TrainingProlog05 : TrainingProlog01
{
    private enum SubState
    {
        None,
        ProcessWaitSpeechEnd,   // 모드창 - 문구 진행
        ProcessDirecting        // 캐릭터 이미지 - 연출
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="TrainingProlog05"/> class.
    /// </summary>
    public TrainingProlog05()
    {
    }

    /// <summary>
    /// prolog 첫 초기화 작업를 수행합니다.
    /// </summary>
    protected override void OnInit()
    {
        // OnInit only rebuilds the script; everything else at start-up is left to inherited code.
        AddInfos();
    }

    /// <summary>
    /// prolog 텍스트를 추가합니다.
    /// </summary>
    protected override void AddInfos()
    {
        // The inherited Clear runs before any key is added, so a second initialisation does not
        // add duplicate keys to the dictionary.
        Clear();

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
			TextType.TrainingProlog05_AddInfos01,
            TrainingProlog.Directing.None));

		infos.Add(3, new List<TrainingProlog.TextInfo>());
		// Keys 2 and 3 show one image on the left with the same speaker label, so a single
		// character speaks twice.
		infos[3].Add(new TrainingProlog.TextInfo(
			"UIRobin",
			string.Empty,
			TrainingProlog.DirectionSpeecher.Left,
			TextType.TrainingProlog01_AddInfos10,
			TextType.TrainingProlog05_AddInfos02,
			TrainingProlog.Directing.None));

		infos.Add(4, new List<TrainingProlog.TextInfo>());
		// Key 4 adds the second image and switches the speaker side to Right.
		infos[4].Add(new TrainingProlog.TextInfo(
            "UIRobin",
            "UIZenon",
            TrainingProlog.DirectionSpeecher.Right,
            TextType.TrainingProlog01_AddInfos11,
            TextType.TrainingProlog05_AddInfos03,
            TrainingProlog.Directing.None));

		infos.Add(5, new List<TrainingProlog.TextInfo>());
        infos[5].Add(new TrainingProlog.TextInfo(
			"UIRobin",
            "UIZenon",
            TrainingProlog.DirectionSpeecher.Left,
            TextType.TrainingProlog01_AddInfos10,
            TextType.TrainingProlog05_AddInfos04,
            TrainingProlog.Directing.None));

		infos.Add(6, new List<TrainingProlog.TextInfo>());
		infos[6].Add(new TrainingProlog.TextInfo(
			"UIRobin",
			"UIZenon",
			TrainingProlog.DirectionSpeecher.Left,
			TextType.TrainingProlog01_AddInfos10,
			TextType.TrainingProlog05_AddInfos05,
			TrainingProlog.Directing.None));

		// Key 6 follows its last line with a fade-out entry that has no text.
		infos[6].Add(new TrainingProlog.TextInfo(
			"UIRobin",
			"UIZenon",
			TrainingProlog.DirectionSpeecher.None,
			TextType.None,
			TextType.None,
			TrainingProlog.Directing.FadeOut));
    }
}
