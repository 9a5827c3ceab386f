/*
 * Plays a nine-step ending dialogue. AddInfos builds a script keyed 1 to 9 that opens with a
 * fade-in and closes with a final line plus a fade-out. OnDo shows step 1, and each update waits
 * for the current speech to end before showing the next step. Once every key has been shown, it
 * calls SendLeave and sets the inherited state to End.
 */
using UnityEngine;
using System.Collections.Generic;

public class TrainingEnding06 : TrainingEnding
{
	private enum SubState
	{
		None,
		ProcessWaitSpeechEnd,
	}

	/// <summary>
	/// Only ProcessWaitSpeechEnd does work; None leaves OnUpdate idle once the ending is done.
	/// </summary>
	private SubState subState;


	public TrainingEnding06()
	{
	}


	protected override void OnInit()
	{
		AddInfos();
	}


	protected override void AddInfos()
	{
		// Cleared first so the script is rebuilt from key 1 each time.
		infos.Clear();

		// Keys must run without gaps from 1, since playback walks index upward and stops once it
		// passes infos.Count.
		infos.Add(1, new List<TrainingProlog.TextInfo>());
		infos[1].Add(new TrainingProlog.TextInfo(string.Empty, string.Empty, TrainingProlog.DirectionSpeecher.None, TextType.None, TextType.None, TrainingProlog.Directing.FadeIn));

		infos.Add(2, new List<TrainingProlog.TextInfo>());
		infos[2].Add(new TrainingProlog.TextInfo("UIZenon", "TrainingAdjutant", TrainingProlog.DirectionSpeecher.Left, TextType.TrainingProlog01_AddInfos11, TextType.TrainingEnding06_AddInfos01, TrainingProlog.Directing.None));

		infos.Add(3, new List<TrainingProlog.TextInfo>());
		infos[3].Add(new TrainingProlog.TextInfo("UIZenon", "TrainingAdjutant", TrainingProlog.DirectionSpeecher.Right, TextType.TrainingProlog06_AddInfos01, TextType.TrainingEnding06_AddInfos02, TrainingProlog.Directing.None));

		infos.Add(4, new List<TrainingProlog.TextInfo>());
		infos[4].Add(new TrainingProlog.TextInfo("UIZenon", "TrainingAdjutant", TrainingProlog.DirectionSpeecher.Right, TextType.TrainingProlog06_AddInfos01, TextType.TrainingEnding06_AddInfos03, TrainingProlog.Directing.None));

		infos.Add(5, new List<TrainingProlog.TextInfo>());
		infos[5].Add(new TrainingProlog.TextInfo("UIZenon", "UIRobin", TrainingProlog.DirectionSpeecher.Right, TextType.TrainingProlog01_AddInfos10, TextType.TrainingEnding06_AddInfos04, TrainingProlog.Directing.None));

		infos.Add(6, new List<TrainingProlog.TextInfo>());
		infos[6].Add(new TrainingProlog.TextInfo("UIZenon", "UIRobin", TrainingProlog.DirectionSpeecher.Left, TextType.TrainingProlog01_AddInfos11, TextType.TrainingEnding06_AddInfos05, TrainingProlog.Directing.None));

		infos.Add(7, new List<TrainingProlog.TextInfo>());
		infos[7].Add(new TrainingProlog.TextInfo("UIZenon", "UIRobin", TrainingProlog.DirectionSpeecher.Right, TextType.TrainingProlog01_AddInfos10, TextType.TrainingEnding06_AddInfos06, TrainingProlog.Directing.None));

		infos.Add(8, new List<TrainingProlog.TextInfo>());
		infos[8].Add(new TrainingProlog.TextInfo("UIZenon", "UIRobin", TrainingProlog.DirectionSpeecher.Left, TextType.TrainingProlog01_AddInfos11, TextType.TrainingEnding06_AddInfos07, TrainingProlog.Directing.None));

		infos.Add(9, new List<TrainingProlog.TextInfo>());
		// The last step holds two entries, passed together to ShowSpeech: the closing line and the
		// fade-out.
		infos[9].Add(new TrainingProlog.TextInfo("UIZenon", "UIRobin", TrainingProlog.DirectionSpeecher.Left, TextType.TrainingProlog01_AddInfos11, TextType.TrainingEnding06_AddInfos08, TrainingProlog.Directing.None));
		infos[9].Add(new TrainingProlog.TextInfo("UIZenon", "UIRobin", TrainingProlog.DirectionSpeecher.None, TextType.None, TextType.None, TrainingProlog.Directing.FadeOut));
	}


	protected override void OnDo()
	{
		// index is shared with OnProcessWaitSpeechEnd. After this line it is 2, the next key to
		// show.
		index = 1;
		ShowSpeech(GetInfos(index++));
		subState = SubState.ProcessWaitSpeechEnd;
	}


	private List<TrainingProlog.TextInfo> GetInfos(int key)
	{
		// A missing key calls ErrorLog and yields null, which is then handed to ShowSpeech.
		if (!infos.ContainsKey(key))
		{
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
		if (!IsEndSpeech())
		{
			return;
		}

		// With 9 keys, steps 2 to 9 are shown one per finished speech. When index reaches 10, the
		// ending leaves and stops.
		if (index <= infos.Count)
		{
			ShowSpeech(GetInfos(index++));
			return;
		}

		SendLeave();
		subState = SubState.None;
		state = State.End;
	}
}
