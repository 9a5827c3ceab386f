/*
 * Base for a training prolog: speech entries are TextInfo objects grouped into lists in infos and
 * shown through the game window's speech window. Init finds the game window and then calls OnInit.
 * Do resets the speech window, runs OnDo and switches to Update, and Update forwards to OnUpdate
 * only in that state. IsEnd is true before Do and again once state returns to End, and Clear
 * empties the lists and the dictionary.
 */
using System.Collections.Generic;

public abstract class TrainingProlog
{
	public enum Directing
	{
		None,
		FadeIn,
		FadeOut,
		Shake
	}

	public enum DirectionSpeecher
	{
		None,
		Left,
		Right,
		Both
	}

	/// <summary>
	/// Plain data holder for one speech entry; the only constructor assigns every field, and
	/// directing defaults to None when omitted.
	/// </summary>
	public class TextInfo
	{
		public TrainingProlog.DirectionSpeecher directionSpeecher;

		public TextType typeName;

		public TextType type;

		public string leftSpriteName = string.Empty;

		public string rightSpriteName = string.Empty;

		public TrainingProlog.Directing directing;

		public TextInfo(string theLeftSpriteName, string theRightSpriteName, TrainingProlog.DirectionSpeecher theDirectionSpeecher, TextType theTypeName, TextType theType, TrainingProlog.Directing theDirecting = TrainingProlog.Directing.None)
		{
			this.leftSpriteName = theLeftSpriteName;
			this.rightSpriteName = theRightSpriteName;
			this.directionSpeecher = theDirectionSpeecher;
			this.typeName = theTypeName;
			this.type = theType;
			this.directing = theDirecting;
		}
	}

	protected GameWnd gameWnd;

	protected int index = 1;

	protected Dictionary<int, List<TrainingProlog.TextInfo>> infos = new Dictionary<int, List<TrainingProlog.TextInfo>>();

	protected TrainingProlog.State state = TrainingProlog.State.End;

	public void Init()
	{
		TopWnd topWnd = MonoSingleton<UtilManager>.Instance.FindComponent<TopWnd>("TopWnd");
		if (topWnd == null)
		{
			MonoSingleton<CLog>.Instance.ErrorLog(1);
			return;
		}
		this.gameWnd = (topWnd.FindChild(WndType.Game) as GameWnd);
		if (this.gameWnd == null)
		{
			MonoSingleton<CLog>.Instance.ErrorLog(2);
			return;
		}
		this.OnInit();
	}

	/// <summary>
	/// The reset comes before OnDo, so speech shown there starts in a reset window; the reset is
	/// skipped without a game window.
	/// </summary>
	public void Do()
	{
		this.ResetSpeech();
		this.OnDo();
		this.state = TrainingProlog.State.Update;
	}

	private void ResetSpeech()
	{
		if (this.gameWnd == null)
		{
			return;
		}
		this.gameWnd.ThePrologAndEndingSpeechWnd.Reset();
	}

	public void Update()
	{
		if (this.state == TrainingProlog.State.Update)
		{
			this.OnUpdate();
		}
	}

	protected void ShowSpeech(List<TrainingProlog.TextInfo> theInfo)
	{
		if (this.gameWnd == null)
		{
			return;
		}
		this.gameWnd.ThePrologAndEndingSpeechWnd.ShowSpeech(theInfo);
	}

	protected bool IsEndSpeech()
	{
		return !(this.gameWnd == null) && this.gameWnd.ThePrologAndEndingSpeechWnd.IsEnd();
	}

	public bool IsEnd()
	{
		return this.state == TrainingProlog.State.End;
	}

	/// <summary>
	/// Each list is emptied before the dictionary, so any reference to one of these lists held
	/// elsewhere also ends up empty; an empty dictionary returns at once.
	/// </summary>
	protected void Clear()
	{
		if (this.infos.Count == 0)
		{
			return;
		}
		foreach (KeyValuePair<int, List<TrainingProlog.TextInfo>> current in this.infos)
		{
			current.Value.Clear();
		}
		this.infos.Clear();
	}

	protected abstract void OnInit();

	protected abstract void AddInfos();

	protected abstract void OnDo();

	protected abstract void OnUpdate();

	protected enum State
	{
		Update,
		End
	}
}
