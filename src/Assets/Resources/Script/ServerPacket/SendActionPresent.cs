/*
 * Shows the busy window found under TopWnd, then sends a packet with this action's packetId and no
 * payload.
 */
using System.Xml.XPath;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 패킷 - [SendActionPresent].
/// </summary>
public class SendActionPresent : SendAction
{
	private BusyWnd busyWnd = null;

	public SendActionPresent()
	{

	}
	// 파라매터를 받는다.
	protected override void SetArguments()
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
	// 준비.
	protected override void OnDo()
	{
		// If OnInit could not find the busy window, this logs and returns, so nothing is shown and
		// no packet is sent.
		if (busyWnd == null) { MonoSingleton<CLog>.Instance.ErrorLog(); return; }
		//----
		busyWnd.Show();
		//----
		SP2Packet packet = new SP2Packet(packetId);
		Send(packet);
	}
}
