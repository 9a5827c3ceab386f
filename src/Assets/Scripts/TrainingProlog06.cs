/*
 * Supplies the seven-step prolog script for this training level on top of TrainingProlog01. OnInit
 * only calls AddInfos to rebuild the script, and playing it is left to the inherited members. The
 * steps open with a fade-in, run a dialogue that alternates speaker sides, and end with a step
 * holding the final line plus a fade-out.
 */
using System.Collections.Generic;
using UnityEngine;


public class TrainingProlog06 : TrainingProlog01
{
	private enum SubState
	{
		None,
		ProcessWaitSpeechEnd,
		ProcessDirecting,
	}


	public TrainingProlog06()
	{
	}


	protected override void OnInit()
	{
		AddInfos();
	}


	protected override void AddInfos()
	{
		// Calls the inherited Clear before keys 1 to 7 are added.
		Clear();

		infos.Add(1, new List<TrainingProlog.TextInfo>());
		// Step 1 has no names or text; it only carries the fade-in.
		infos[1].Add(new TrainingProlog.TextInfo(string.Empty, string.Empty, TrainingProlog.DirectionSpeecher.None, TextType.None, TextType.None, TrainingProlog.Directing.FadeIn));

		infos.Add(2, new List<TrainingProlog.TextInfo>());
		infos[2].Add(new TrainingProlog.TextInfo("UIWalter", string.Empty, TrainingProlog.DirectionSpeecher.Left, TextType.TrainingEnding05_AddInfos01, TextType.TrainingProlog06_AddInfos02, TrainingProlog.Directing.None));

		infos.Add(3, new List<TrainingProlog.TextInfo>());
		infos[3].Add(new TrainingProlog.TextInfo("UIWalter", "UIZenon", TrainingProlog.DirectionSpeecher.Right, TextType.TrainingProlog01_AddInfos11, TextType.TrainingProlog06_AddInfos03, TrainingProlog.Directing.None));

		infos.Add(4, new List<TrainingProlog.TextInfo>());
		infos[4].Add(new TrainingProlog.TextInfo("TrainingAdjutant", "UIZenon", TrainingProlog.DirectionSpeecher.Left, TextType.TrainingProlog06_AddInfos01, TextType.TrainingProlog06_AddInfos04, TrainingProlog.Directing.None));

		infos.Add(5, new List<TrainingProlog.TextInfo>());
		infos[5].Add(new TrainingProlog.TextInfo("TrainingAdjutant", "UIZenon", TrainingProlog.DirectionSpeecher.Right, TextType.TrainingProlog01_AddInfos11, TextType.TrainingProlog06_AddInfos05, TrainingProlog.Directing.None));

		infos.Add(6, new List<TrainingProlog.TextInfo>());
		infos[6].Add(new TrainingProlog.TextInfo("TrainingAdjutant", "UIZenon", TrainingProlog.DirectionSpeecher.Left, TextType.TrainingProlog06_AddInfos01, TextType.TrainingProlog06_AddInfos06, TrainingProlog.Directing.None));

		infos.Add(7, new List<TrainingProlog.TextInfo>());
		infos[7].Add(new TrainingProlog.TextInfo("TrainingAdjutant", "UIZenon", TrainingProlog.DirectionSpeecher.Right, TextType.TrainingProlog01_AddInfos11, TextType.TrainingProlog06_AddInfos07, TrainingProlog.Directing.None));
		// Step 7 holds two entries, so the closing line and the fade-out belong to the same step.
		infos[7].Add(new TrainingProlog.TextInfo("TrainingAdjutant", "UIZenon", TrainingProlog.DirectionSpeecher.None, TextType.None, TextType.None, TrainingProlog.Directing.FadeOut));
	}
}
