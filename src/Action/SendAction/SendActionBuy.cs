/*
 * Shows the busy window and sends a purchase packet holding the product id and then the bool flag,
 * read from arguments 0 and 1. OnInit caches the busy window under the top window; without it
 * nothing is sent.
 */
using UnityEngine;

// 물건을 산다.
public class SendActionBuy : SendAction
{
	// 상품 아이디.
	private int productId;

	// 상품 받기.
	private bool free;

	// BusyWnd.
	private BusyWnd busyWnd;

	// 설정.
	protected override void SetArguments()
	{
		productId = (int)GetArgument(0);
		free = (bool)GetArgument(1);
	}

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

	// 수행.
	protected override void OnDo()
	{
		if (busyWnd == null)
		{
			MonoSingleton<CLog>.Instance.ErrorLog();
			return;
		}

		busyWnd.Show();

		SP2Packet packet = new SP2Packet(packetId);

		packet.Push(productId);
		packet.Push(free);

		Send(packet);
	}
}
