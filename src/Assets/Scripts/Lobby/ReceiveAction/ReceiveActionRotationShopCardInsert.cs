/*
 * Handles the server's answer to buying a card in the rotation shop. Do reads a sub-type. The
 * error branches show a message, some of them computing an amount from an extra packet int and
 * local user data. The success branch stores the new fragment total, counts the purchase, adds the
 * card, marks it as new in the lobby and card list, and logs two events on GA. The busy window is
 * hidden when Do reaches its end.
 */
using UnityEngine;
using System.Collections.Generic;



public class ReceiveActionRotationShopCardInsert : ReceiveAction
{
	/// <summary>
	/// The declaration order gives the wire values 0 to 5 that the first int is compared with.
	/// </summary>
	private enum SubType
	{
		ErrorPurchaseOver,
		ErrorFragment,
		ErrorCardOver,
		ErrorSameCardTypeNumber,
		ErrorCard,
		Succes,
	}



	private UserManager userManager = null;


	private MessageWnd messageWnd = null;
	private BusyWnd busyWnd = null;
	private LobbyWnd lobbyWnd = null;
	private CardListWnd cardListWnd = null;
	private PlayerFragmentWnd playerFragmentWnd = null;



	public override void Init()
	{
		userManager = MonoSingleton<UtilManager>.Instance.FindComponent<UserManager>("UserManager");
		if(userManager == null){ MonoSingleton<CLog>.Instance.ErrorLog(); return; }
	}

	public override void InitWnd()
	{
		TopWnd topWnd = MonoSingleton<UtilManager>.Instance.FindComponent<TopWnd>("TopWnd");
		if(topWnd == null){ MonoSingleton<CLog>.Instance.ErrorLog(1); return; }

		messageWnd = topWnd.Find(WndType.Message) as MessageWnd;
		if(messageWnd == null){ MonoSingleton<CLog>.Instance.ErrorLog(2); return; }

		busyWnd = topWnd.Find(WndType.Busy) as BusyWnd;
		if(busyWnd == null){ MonoSingleton<CLog>.Instance.ErrorLog(3); return; }

		lobbyWnd = topWnd.FindChild(WndType.Lobby) as LobbyWnd;
		if(lobbyWnd == null){ MonoSingleton<CLog>.Instance.ErrorLog(4); return; }

		cardListWnd = topWnd.Find(WndType.CardList) as CardListWnd;
		if(cardListWnd == null){ MonoSingleton<CLog>.Instance.ErrorLog(5); return; }

		RotationShopWnd rotationShopWnd = topWnd.FindChild(WndType.RotationShop) as RotationShopWnd;
		if(rotationShopWnd == null){ MonoSingleton<CLog>.Instance.ErrorLog(6); return; }

		playerFragmentWnd = rotationShopWnd.FindChild(WndType.PlayerFragment) as PlayerFragmentWnd;
		if(playerFragmentWnd == null){ MonoSingleton<CLog>.Instance.ErrorLog(7); return; }
	}

	public override void Do(SP2Packet respond)
	{
		if(userManager == null || cardListWnd == null || lobbyWnd == null || messageWnd == null || busyWnd == null || playerFragmentWnd == null)
		{
			MonoSingleton<CLog>.Instance.ErrorLog(1);
			return;
		}
		
		int subType  = respond.PopInt();

		if(subType == (int)SubType.ErrorPurchaseOver) // 구매 횟수 초과
		{
			messageWnd.Message(MonoSingleton<TextManager>.Instance.GetValue(TextType.RotationItemSetter_BuyRotationCard01), MessageWnd.Type.Ok);
		}
		else if(subType == (int)SubType.ErrorFragment) // 파편 모자람
		{
			// Shows the shortfall: a need of 50 with 30 fragments held displays 20.
			int need = respond.PopInt();
			messageWnd.Message(string.Format(MonoSingleton<TextManager>.Instance.GetValue(TextType.RotationItemSetter_BuyRotationCard02), need - userManager.Player.GetFragment(userManager.MyAccount)), MessageWnd.Type.Ok);
		}
		else if(subType == (int)SubType.ErrorCardOver) // 카드 한도 초과
		{
			IList<CardData> cardDatas = userManager.Card.GetDatas(userManager.MyAccount);
			if(cardDatas != null)
			{
				// Counts the card being bought: 300 owned cards gives 301 and shows 1. With fewer
				// cards no message is shown.
				int number = cardDatas.Count + 1;
				if(number > 300)
				{
					messageWnd.Message(string.Format(MonoSingleton<TextManager>.Instance.GetValue(TextType.ShopSender_CheckProduct03), number - 300), MessageWnd.Type.Ok);
				}
			}
		}
		else if(subType == (int)SubType.ErrorSameCardTypeNumber) // 같은 종류 카드 갯수 초과
		{
			int cardType = respond.PopInt();

			IDictionary<int, int> cardTypes = userManager.Card.GetTypes(userManager.MyAccount);
			// The message appears only if this client already holds at least 2 of that type;
			// otherwise nothing is shown.
			if(cardTypes.ContainsKey(cardType) == true && cardTypes[cardType] >= 2)
			{
				messageWnd.Message(MonoSingleton<TextManager>.Instance.GetValue(TextType.RotationItemSetter_BuyRotationCard03), MessageWnd.Type.Ok);
			}
		}
		else if(subType == (int)SubType.ErrorCard) // 카드 없음
		{
			messageWnd.Message(MonoSingleton<TextManager>.Instance.GetValue(TextType.ReceiveActionRotationShopCardInsert_Do01), MessageWnd.Type.Ok);
		}
		else if(subType == (int)SubType.Succes) // 카드 구매 성공
		{
			int fragment    = respond.PopInt();
			int id          = respond.PopInt();
			int cardType    = respond.PopInt();

			// The old total is kept so the amount spent can be logged after it is overwritten.
			int tempFragment = userManager.Player.GetFragment(userManager.MyAccount);

			userManager.Player.SetFragment(userManager.MyAccount, fragment);
			userManager.RotationShop.AddPurchaseNumber(userManager.MyAccount);

			playerFragmentWnd.SetFragment();

			// If Add fails, Do returns here after the fragments and purchase count are already
			// updated, and skips the new-card markers, the message and the busy hide.
			if(userManager.Card.Add(userManager.MyAccount, id, cardType) == false)
			{
				MonoSingleton<CLog>.Instance.ErrorLog(2);
				return;
			}

			Identifier.Type type = (Identifier.Type)cardType;
			lobbyWnd.MyCardNew(true);
			cardListWnd.AddNewCardType(type);
			cardListWnd.SaveNewCardTypeXml();

			messageWnd.Message(MonoSingleton<TextManager>.Instance.GetValue(TextType.ReceiveActionRotationShopCardInsert_Do02), MessageWnd.Type.Ok);
			MonoSingleton<GA>.Instance.LogEvent("Card", "RotationShop", type.ToString(), 0);
			// Logs the change as new minus old, so going from 80 to 50 logs -30.
			MonoSingleton<GA>.Instance.LogEvent("Fragment", "Spend", "RotationShop", fragment - tempFragment);
		}

		// Also reached for sub-type values outside the enum, which show no message.
		busyWnd.Hide();
	}
}
