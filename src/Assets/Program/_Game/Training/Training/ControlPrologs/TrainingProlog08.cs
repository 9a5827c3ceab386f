/*
 * Builds the dialogue script for one training prolog by reusing the TrainingProlog01 machinery and
 * replacing only its content. OnInit hands off to AddInfos, which empties the inherited infos
 * table and refills it with steps keyed 1 to 12. Each key holds a list of TextInfo entries, and a
 * step may mix speech with screen directing such as fades and shakes.
 */
using UnityEngine;
using System.Collections.Generic;

public class TrainingProlog08 : TrainingProlog01
{
	public TrainingProlog08()
	{
	}
	
	protected override void OnInit()
	{
		AddInfos();
	}
	
	protected override void AddInfos()
	{
		// Emptying the inherited table first means a repeated call rebuilds steps 1 to 12 rather
		// than adding the same keys a second time.
		Clear();

		infos.Add(1, new List<TextInfo>());
		// Step 1 opens with an entry that has no speaker and no text and only carries the FadeIn
		// directing; the next entry pairs a text with a Shake.
		infos[1].Add(new TextInfo("", "", DirectionSpeecher.None, TextType.None, TextType.None, Directing.FadeIn));
		infos[1].Add(new TextInfo("", "", DirectionSpeecher.None, TextType.None, TextType.TrainingProlog08_AddInfos02, Directing.Shake));
		
		infos.Add(2, new List<TextInfo>());
		// Each speaking step sets a speaker sprite name, a side and a name label. Left-side
		// entries use one label and Right-side entries another, so the conversation appears to
		// alternate between the two sides.
		infos[2].Add(new TextInfo("UIZenon", "", DirectionSpeecher.Left, TextType.TrainingProlog01_AddInfos11, TextType.TrainingProlog08_AddInfos03, Directing.None));
		
		infos.Add(3, new List<TextInfo>());
		infos[3].Add(new TextInfo("", "", DirectionSpeecher.None, TextType.None, TextType.TrainingProlog08_AddInfos04, Directing.Shake));
		
		infos.Add(4, new List<TextInfo>());
		infos[4].Add(new TextInfo("UIRouletteNPC", "", DirectionSpeecher.Left, TextType.TrainingProlog08_AddInfos01, TextType.TrainingProlog08_AddInfos05, Directing.None));
		
		infos.Add(5, new List<TextInfo>());
		infos[5].Add(new TextInfo("UIRouletteNPC", "UIQuestNPC", DirectionSpeecher.Right, TextType.GameTrainingLabelUpdater_InitUILabelSetter01, TextType.TrainingProlog08_AddInfos06, Directing.None));
		
		infos.Add(6, new List<TextInfo>());
		infos[6].Add(new TextInfo("", "", DirectionSpeecher.None, TextType.None, TextType.TrainingProlog08_AddInfos07, Directing.None));
		
		infos.Add(7, new List<TextInfo>());
		infos[7].Add(new TextInfo("UIRouletteNPC", "", DirectionSpeecher.Left, TextType.TrainingProlog08_AddInfos01, TextType.TrainingProlog08_AddInfos08, Directing.None));
		
		infos.Add(8, new List<TextInfo>());
		infos[8].Add(new TextInfo("UIRouletteNPC", "UIQuestNPC", DirectionSpeecher.Right, TextType.GameTrainingLabelUpdater_InitUILabelSetter01, TextType.TrainingProlog08_AddInfos09, Directing.None));
		
		infos.Add(9, new List<TextInfo>());
		infos[9].Add(new TextInfo("UIRouletteNPC", "UIQuestNPC", DirectionSpeecher.Left, TextType.TrainingProlog08_AddInfos01, TextType.TrainingProlog08_AddInfos10, Directing.None));
		
		infos.Add(10, new List<TextInfo>());
		infos[10].Add(new TextInfo("UIRouletteNPC", "UIQuestNPC", DirectionSpeecher.Right, TextType.GameTrainingLabelUpdater_InitUILabelSetter01, TextType.TrainingProlog08_AddInfos11, Directing.None));
		
		infos.Add(11, new List<TextInfo>());
		infos[11].Add(new TextInfo("UIRouletteNPC", "UIQuestNPC", DirectionSpeecher.Left, TextType.TrainingProlog08_AddInfos01, TextType.TrainingProlog08_AddInfos12, Directing.None));
		
		infos.Add(12, new List<TextInfo>());
		infos[12].Add(new TextInfo("UIRouletteNPC", "UIQuestNPC", DirectionSpeecher.Right, TextType.GameTrainingLabelUpdater_InitUILabelSetter01, TextType.TrainingProlog08_AddInfos13, Directing.None));
		// The last step adds a silent entry whose only effect is the FadeOut directing, so the
		// fade comes after the final line of step 12.
		infos[12].Add(new TextInfo("", "", DirectionSpeecher.None, TextType.None, TextType.None, Directing.FadeOut));
	}
		
	private enum SubState
	{
		None,
		ProcessWaitSpeechEnd,
		ProcessDirecting
	}
}
