/*
 * Shows the busy window and sends two ints taken from arguments 0 and 1: fragmentValue first, then
 * type.
 */
using System.Xml.XPath;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 패킷 - [SendActionRotationShop].
/// </summary>
public class SendActionRotationShop : SendAction
{
	private int fragmentValue = 0;
	private int type = 0;
	private BusyWnd busyWnd = null;

	public SendActionRotationShop()
	{

	}
	// 파라매터를 받는다.
	protected override void SetArguments()
	{
		fragmentValue = (int)GetArgument(0);
		type = (int)GetArgument(1);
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
		// If the busy window was not found in OnInit, this logs and returns, so neither value is
		// sent.
		if (busyWnd == null) { MonoSingleton<CLog>.Instance.ErrorLog(); return; }
		//----
		busyWnd.Show();
		//----
		SP2Packet packet = new SP2Packet(packetId);
		packet.Push(fragmentValue);
		packet.Push(type);
		Send(packet);
	}
}
