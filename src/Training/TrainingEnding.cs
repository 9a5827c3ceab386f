/*
 * Base for a training ending that plays speech lists through the game window's speech window. Init
 * finds the game window and the send-action manager, and calls the subclass OnInit only when both
 * were found. Do runs OnDo and switches to Update, after which each Update forwards to OnUpdate.
 * IsEnd is true before Do and again once state is set back to End.
 */
using System.Collections.Generic;

public abstract class TrainingEnding
{
	protected GameWnd gameWnd;

	/// <summary>
	/// Used only by SendLeave; left null if Init stops early.
	/// </summary>
	private SendActionManager sendActionManager;

	protected int index = 1;

	protected Dictionary<int, List<TrainingProlog.TextInfo>> infos = new Dictionary<int, List<TrainingProlog.TextInfo>>();

	protected TrainingEnding.State state = TrainingEnding.State.End;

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
		this.sendActionManager = MonoSingleton<UtilManager>.Instance.FindComponent<SendActionManager>("SendActionManager");
		if (this.sendActionManager == null)
		{
			MonoSingleton<CLog>.Instance.ErrorLog(3);
			return;
		}
		this.OnInit();
	}

	public void Do()
	{
		this.OnDo();
		this.state = TrainingEnding.State.Update;
	}

	public void Update()
	{
		if (this.state == TrainingEnding.State.Update)
		{
			this.OnUpdate();
		}
	}

	protected abstract void OnInit();

	protected void ShowSpeech(List<TrainingProlog.TextInfo> theInfo)
	{
		if (this.gameWnd == null)
		{
			return;
		}
		this.gameWnd.ThePrologAndEndingSpeechWnd.ShowSpeech(theInfo);
	}

	/// <summary>
	/// False while there is no game window, so a sequence waiting on this never advances.
	/// </summary>
	protected bool IsEndSpeech()
	{
		return !(this.gameWnd == null) && this.gameWnd.ThePrologAndEndingSpeechWnd.IsEnd();
	}

	public bool IsEnd()
	{
		return this.state == TrainingEnding.State.End;
	}

	/// <summary>
	/// Does nothing when Init could not find the manager.
	/// </summary>
	protected void SendLeave()
	{
		if (this.sendActionManager == null)
		{
			return;
		}
		this.sendActionManager.Do(ClientPacketID.ClientLeave);
	}

	protected abstract void AddInfos();

	protected abstract void OnDo();

	protected abstract void OnUpdate();

	protected enum State
	{
		Update,
		End
	}
}
