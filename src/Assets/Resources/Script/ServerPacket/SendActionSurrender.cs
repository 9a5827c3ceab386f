/*
 * Shows the busy window and sends the surrender type as an int, followed by the trainingSkip flag.
 */
using System.Xml.XPath;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 패킷 - [SendActionSurrender].
/// </summary>
public class SendActionSurrender : SendAction
{
	/// <summary>
	/// Pushed as its int value: None is 0, Normal is 1 and Skip is 2.
	/// </summary>
	public enum SurrenderType
	{
		None = 0,
		Normal,
		Skip
	}

	private SurrenderType type = SurrenderType.None;
	private bool trainingSkip = false;
	private BusyWnd busyWnd = null;

	public SendActionSurrender()
	{

	}
	// 초기화.
	protected override void OnInit()
	{
		TopWnd topWnd = MonoSingleton<UtilManager>.Instance.FindComponent<TopWnd>("TopWnd");
		if (topWnd == null) { MonoSingleton<CLog>.Instance.ErrorLog(1); return; }

		busyWnd = topWnd.FindChild(WndType.Busy) as BusyWnd;
		if (busyWnd == null) { MonoSingleton<CLog>.Instance.ErrorLog(2); return; }
	}
	// 파라매터를 받는다.
	protected override void SetArguments()
	{
		type = (SurrenderType)GetArgument(0);
		trainingSkip = (bool)GetArgument(1);
	}
	// 준비.
	protected override void OnDo()
	{
		// If the busy window was not found, this logs and returns before anything is shown or
		// sent.
		if (busyWnd == null) { MonoSingleton<CLog>.Instance.ErrorLog(); return; }
		//----
		busyWnd.Show();
		//----
		SP2Packet packet = new SP2Packet(packetId);
		packet.Push((int)type);
		packet.Push(trainingSkip);
		Send(packet);
	}
}
