/*
 * Supplies the dialogue script for a prolog and leaves its playback to the inherited
 * TrainingProlog01 logic. Initialisation only rebuilds the script, and AddInfos fills keys 1 to
 * 11. Each key holds a list of TextInfo entries made of two image names, a speaker side, two text
 * types and a directing effect. Key 1 only fades in and the last key ends with a fade-out entry,
 * so the scene opens and closes on a fade.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// 튜토리얼 9 프롤로그1.
/// </summary>
public class TrainingProlog04 : TrainingProlog01
{
    private enum SubState
    {
        None,
        ProcessWaitSpeechEnd,   // 모드창 - 문구 진행
        ProcessDirecting        // 캐릭터 이미지 - 연출
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="TrainingProlog04"/> class.
    /// </summary>
    public TrainingProlog04()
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
			"UIQuestNPC",
			string.Empty,
			TrainingProlog.DirectionSpeecher.Left,
			TextType.GameTrainingLabelUpdater_InitUILabelSetter01,
			TextType.TrainingProlog04_AddInfos01,
			TrainingProlog.Directing.None));

		infos.Add(3, new List<TrainingProlog.TextInfo>());
        // From key 3 on both image slots are filled, and changing one name swaps who appears on
        // that side while the speaker side picks who talks.
        infos[3].Add(new TrainingProlog.TextInfo(
            "UIQuestNPC",
            "UIRobin",
            TrainingProlog.DirectionSpeecher.Right,
            TextType.TrainingProlog01_AddInfos10,
            TextType.TrainingProlog04_AddInfos02,
            TrainingProlog.Directing.None));

		infos.Add(4, new List<TrainingProlog.TextInfo>());
        infos[4].Add(new TrainingProlog.TextInfo(
            "UIZenon",
            "UIRobin",
            TrainingProlog.DirectionSpeecher.Left,
            TextType.TrainingProlog01_AddInfos11,
            TextType.TrainingProlog04_AddInfos03,
            TrainingProlog.Directing.None));

		infos.Add(5, new List<TrainingProlog.TextInfo>());
		infos[5].Add(new TrainingProlog.TextInfo(
			"UIZenon",
			"UIQuestNPC",
			TrainingProlog.DirectionSpeecher.Right,
			TextType.GameTrainingLabelUpdater_InitUILabelSetter01,
			TextType.TrainingProlog04_AddInfos04,
			TrainingProlog.Directing.None));

		infos.Add(6, new List<TrainingProlog.TextInfo>());
		infos[6].Add(new TrainingProlog.TextInfo(
			"UIZenon",
			"UIQuestNPC",
			TrainingProlog.DirectionSpeecher.Left,
			TextType.TrainingProlog01_AddInfos11,
			TextType.TrainingProlog04_AddInfos05,
			TrainingProlog.Directing.None));

		infos.Add(7, new List<TrainingProlog.TextInfo>());
		infos[7].Add(new TrainingProlog.TextInfo(
			"UIZenon",
			"UIQuestNPC",
			TrainingProlog.DirectionSpeecher.Right,
			TextType.GameTrainingLabelUpdater_InitUILabelSetter01,
			TextType.TrainingProlog04_AddInfos06,
			TrainingProlog.Directing.None));

		infos.Add(8, new List<TrainingProlog.TextInfo>());
        infos[8].Add(new TrainingProlog.TextInfo(
            "UIRobin",
            "UIQuestNPC",
            TrainingProlog.DirectionSpeecher.Left,
            TextType.TrainingProlog01_AddInfos10,
            TextType.TrainingProlog04_AddInfos07,
            TrainingProlog.Directing.None));

        infos.Add(9, new List<TrainingProlog.TextInfo>());
        infos[9].Add(new TrainingProlog.TextInfo(
            "UIRobin",
            "UIQuestNPC",
            TrainingProlog.DirectionSpeecher.Right,
            TextType.GameTrainingLabelUpdater_InitUILabelSetter01,
            TextType.TrainingProlog04_AddInfos08,
            TrainingProlog.Directing.None));

		infos.Add(10, new List<TrainingProlog.TextInfo>());
		// Key 10 keeps the same images and speaker side as key 9, so the same character speaks two
		// lines in a row.
		infos[10].Add(new TrainingProlog.TextInfo(
			"UIRobin",
			"UIQuestNPC",
			TrainingProlog.DirectionSpeecher.Right,
			TextType.GameTrainingLabelUpdater_InitUILabelSetter01,
			TextType.TrainingProlog04_AddInfos09,
			TrainingProlog.Directing.None));

		infos.Add(11, new List<TrainingProlog.TextInfo>());
		// Key 11 uses the Both speaker side for its line, and its second entry fades out with no
		// text.
		infos[11].Add(new TrainingProlog.TextInfo(
			"UIRobin",
			"UIZenon",
			TrainingProlog.DirectionSpeecher.Both,
			TextType.TrainingProlog03_AddInfos05,
			TextType.TrainingProlog04_AddInfos10,
			TrainingProlog.Directing.None));

		infos[11].Add(new TrainingProlog.TextInfo(
			"UIRobin",
			"UIZenon",
			TrainingProlog.DirectionSpeecher.None,
			TextType.None,
			TextType.None,
			TrainingProlog.Directing.FadeOut));
    }
}
