/*
 * Shows the busy window and sends a packet holding only its packet id, with no payload; OnInit
 * finds the busy window once under the top window.
 */
using UnityEngine;

// 서버에게 준비가 되었다고 알린다.
public class SendActionAIStart : SendAction
{
	// BusyWnd.
	private BusyWnd busyWnd;

	// 초기화.
	protected override void OnInit()
	{
		TopWnd topWnd = MonoSingleton<UtilManager>.Instance.FindComponent<TopWnd>("TopWnd");

		if (topWnd == null)
		{
			MonoSingleton<CLog>.Instance.ErrorLog(1);
			return;
		}

		busyWnd = topWnd.FindChild(WndType.Busy) as BusyWnd;

		if (busyWnd == null)
		{
			MonoSingleton<CLog>.Instance.ErrorLog(2);
			return;
		}
	}

	// 없음.
	protected override void SetArguments()
	{
	}

	// 수행.
	protected override void OnDo()
	{
		// If OnInit could not find the window, nothing is shown or sent.
		if (busyWnd == null)
		{
			MonoSingleton<CLog>.Instance.ErrorLog();
			return;
		}

		busyWnd.Show();

		SP2Packet packet = new SP2Packet(packetId);

		Send(packet);
	}
}
