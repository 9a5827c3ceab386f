/*
 * Sends a card delete request for the id in argument 0, but only after checking that the card
 * belongs to the current account. OnInit caches the user manager and the busy and message windows,
 * stopping at the first one it cannot find and leaving the later ones null; OnDo then logs and
 * sends nothing.
 */
using System.Collections.Generic;
using UnityEngine;

// 보낸다.
public class SendActionCardDelete : SendAction
{
	// cardId.
	private int cardId;

	// UserManager.
	private UserManager userManager;

	// BusyWnd.
	private BusyWnd busyWnd;

	// MessageWnd.
	private MessageWnd messageWnd;

	// 설정.
	protected override void SetArguments()
	{
		cardId = (int)GetArgument(0);
	}

	// 초기화.
	protected override void OnInit()
	{
		userManager = MonoSingleton<UtilManager>.Instance.FindComponent<UserManager>("UserManager");

		if (userManager == null)
		{
			MonoSingleton<CLog>.Instance.ErrorLog(1);
			return;
		}

		TopWnd topWnd = MonoSingleton<UtilManager>.Instance.FindComponent<TopWnd>("TopWnd");

		if (topWnd == null)
		{
			MonoSingleton<CLog>.Instance.ErrorLog(2);
			return;
		}

		busyWnd = topWnd.FindChild(WndType.Busy) as BusyWnd;

		if (busyWnd == null)
		{
			MonoSingleton<CLog>.Instance.ErrorLog(3);
			return;
		}

		messageWnd = topWnd.FindChild(WndType.Message) as MessageWnd;

		if (messageWnd == null)
		{
			MonoSingleton<CLog>.Instance.ErrorLog(4);
			return;
		}
	}

	// 수행.
	protected override void OnDo()
	{
		if (userManager == null)
		{
			MonoSingleton<CLog>.Instance.ErrorLog(1);
			return;
		}

		if (busyWnd == null)
		{
			MonoSingleton<CLog>.Instance.ErrorLog(2);
			return;
		}

		if (messageWnd == null)
		{
			MonoSingleton<CLog>.Instance.ErrorLog(3);
			return;
		}

		// A linear scan of the account's cards; result turns true at the first card whose Id
		// equals cardId.
		bool result = false;
		IList<CardData> cards = userManager.Card.GetDatas(userManager.MyAccount);

		foreach (CardData card in cards) 
		{
			if (card.Id != cardId)
				continue;

			result = true;
			break;
		}

		// For example, cardId 0, int.MaxValue, or an id absent from the list shows the localized
		// message with an Ok button and returns without showing the busy window or sending.
		if (cardId <= 0 || cardId == int.MaxValue || !result)
		{
			messageWnd.Message(MonoSingleton<TextManager>.Instance.GetValue(TextType.SendActionCardDelete_OnDo), MessageWnd.Type.Ok, null, null);
			return;
		}

		busyWnd.Show();

		SP2Packet packet = new SP2Packet(packetId);

		packet.Push(cardId);

		Send(packet);
	}
}
