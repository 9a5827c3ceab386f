/*
 * Shows the busy window and sends the sub type from argument 0 as an int.
 */
using System.Xml.XPath;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 패킷 - [SendActionResume].
/// (2018.05.20) - 승리 또는 패배에 대한 2번째 보상 받기.
/// </summary>
public class SendActionResume : SendAction
{
	/// <summary>
	/// First is 0 and Second is 1. The field stores the raw int, so a value outside the enum is
	/// sent unchanged.
	/// </summary>
	public enum SubType
	{
		First = 0,
		Second
	}

	private int subType = (int)SubType.First;
	private BusyWnd busyWnd = null;

	public SendActionResume()
	{

	}
	// 파라매터를 받는다.
	protected override void SetArguments()
	{
		subType = (int)GetArgument(0);
	}
	// 초기화.
	protected override void OnInit()
	{
		TopWnd topWnd = MonoSingleton<UtilManager>.Instance.FindComponent<TopWnd>("TopWnd");
		if (topWnd == null) { MonoSingleton<CLog>.Instance.ErrorLog(1); return; }

		busyWnd = topWnd.FindChild(WndType.Busy) as BusyWnd;
		if (busyWnd == null) { MonoSingleton<CLog>.Instance.ErrorLog(2); return; }
	}
	// 준비.
	protected override void OnDo()
	{
		// When OnInit did not find the busy window, this logs and returns before anything is sent.
		if (busyWnd == null) { MonoSingleton<CLog>.Instance.ErrorLog(); return; }
		//----
		busyWnd.Show();
		//----
		SP2Packet packet = new SP2Packet(packetId);
		packet.Push(subType);
		Send(packet);
	}
}
