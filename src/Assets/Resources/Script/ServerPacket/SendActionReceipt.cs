/*
 * Shows the busy window and sends token, product id and order id, in that order, taken from
 * arguments 0 to 2.
 */
using System.Xml.XPath;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 패킷 - [SendActionReceipt].
/// </summary>
public class SendActionReceipt : SendAction
{
	private string token = string.Empty;
	private int productId = 0;
	private string orderId = string.Empty;
	private BusyWnd busyWnd = null;

	public SendActionReceipt()
	{

	}
	// 파라매터를 받는다.
	protected override void SetArguments()
	{
		token = (string)GetArgument(0);
		productId = (int)GetArgument(1);
		orderId = (string)GetArgument(2);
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
		// Nothing is shown or sent if either string is null or empty, the product id is 0, or the
		// busy window was not found; the order of the Push calls sets the payload layout.
		if (string.IsNullOrEmpty(token) || productId == 0 || string.IsNullOrEmpty(orderId) || busyWnd == null) { MonoSingleton<CLog>.Instance.ErrorLog(); return; }
		//---
		busyWnd.Show();
		//----
		SP2Packet packet = new SP2Packet(packetId);
		packet.Push(token);
		packet.Push(productId);
		packet.Push(orderId);
		Send(packet);
	}
}
