/*
 * Handles the server's reply to selling a card. Init resolves UserManager, and InitWnd finds the
 * busy, message and card list windows and walks TopWnd, MyCard and MyCardShowBig down to the sell
 * window. On success Do removes the card, adds the gold the sale earned, plays a sound and shows
 * the formatted result in the sell window. On any other code it shows a failure message. Either
 * way it refreshes the current card list page.
 */
using UnityEngine;

public class ReceiveActionCardDelete : ReceiveAction
{
	//-----------------------------------------------------------------------
	// Member Var :
	//-----------------------------------------------------------------------

	private UserManager	userManager;					//< 유저 매니저
	private BusyWnd busyWnd;							//< 로딩 윈도우
	private MessageWnd messageWnd;						//< 메시지 윈도우
	private CardListWnd cardListWnd;					//< 카드 리스트 윈도우
	private MyCardSellWnd myCardSellWnd;				//< 카드 판매 윈도우

	//-----------------------------------------------------------------------
	// Method :
	//-----------------------------------------------------------------------
	
	/**
	@brief	매니저 초기화
	*/
	public override void Init()
	{
		userManager = MonoSingleton<UtilManager>.Instance.FindComponent<UserManager>("UserManager");
		if(userManager == null)
		{
			MonoSingleton<CLog>.Instance.ErrorLog();
			return;
		}
	}

	/**
	@brief	UI 초기화

	- 팩의 카드 선택 윈도우 
	*/
	public override void InitWnd()
	{
		TopWnd topWnd = MonoSingleton<UtilManager>.Instance.FindComponent<TopWnd>("TopWnd");
		if(topWnd == null)
		{
			MonoSingleton<CLog>.Instance.ErrorLog(1);
			return;
		}

		busyWnd = topWnd.Find(WndType.Busy) as BusyWnd;
		if(busyWnd == null)
		{
			MonoSingleton<CLog>.Instance.ErrorLog(2);
			return;
		}

		messageWnd = topWnd.Find(WndType.Message) as MessageWnd;
		if (messageWnd == null) 
		{
			MonoSingleton<CLog>.Instance.ErrorLog(3);
			return;
		}

		cardListWnd = topWnd.Find(WndType.CardList) as CardListWnd;
		if (cardListWnd == null) 
		{
			MonoSingleton<CLog>.Instance.ErrorLog(4);
			return;
		}

		// Each of these lookups searches the window found in the step before, so a failure at any
		// step leaves myCardSellWnd null and Do does nothing.
		MyCardWnd myCardWnd = topWnd.FindChild(WndType.MyCard) as MyCardWnd;
		if(myCardWnd == null)
		{
			MonoSingleton<CLog>.Instance.ErrorLog(5);
			return;
		}

		MyCardShowBigWnd myCardShowBigWnd = myCardWnd.FindChild(WndType.MyCardShowBig) as MyCardShowBigWnd;
		if(myCardShowBigWnd == null)
		{
			MonoSingleton<CLog>.Instance.ErrorLog(6);
			return;
		}

		myCardSellWnd = myCardShowBigWnd.FindChild(WndType.MyCardSell) as MyCardSellWnd;
		if(myCardSellWnd == null)
		{
			MonoSingleton<CLog>.Instance.ErrorLog(7);
			return;
		}
	}

	/**
	@brief	TCP 통신에서 Respond 가 들어온 경우 처리
	@param[in]	respond 받은 패킷
	*/
	public override void Do (SP2Packet respond)
	{
		if(userManager == null || 
	     busyWnd == null || 
	     messageWnd == null || 
	     cardListWnd == null || 
	     myCardSellWnd == null)
		{
			MonoSingleton<CLog>.Instance.ErrorLog();
			return;
		}

		busyWnd.Hide();

		int subType = respond.PopInt();
		// Only a Succeed reply carries the card id and the gold gained. Any non-zero code, listed
		// or not, takes the failure branch and reads nothing more.
		if(subType == (int)SubType.Succeed)
		{
			int cardId = respond.PopInt();
			int gainGold = respond.PopInt();

			// The card is removed from the player's collection, and gainGold is added as a
			// positive amount.
			userManager.Card.Remove(userManager.MyAccount, cardId);
			userManager.Player.AddGold(userManager.MyAccount, gainGold);
			MonoSingleton<SoundManager>.Instance.Play(Sound.Type.CommonGold);

			// The gold amount is formatted into the localized sale text shown by the sell window.
			myCardSellWnd.CardSell
			(
				string.Format(MonoSingleton<TextManager>.Instance.GetValue(TextType.ReceiveActionCardDelete_Do01), gainGold)
			);
		}
		else
		{
			messageWnd.Message
			(
				MonoSingleton<TextManager>.Instance.GetValue(TextType.ReceiveActionCardDelete_Do02), 
				MessageWnd.Type.Ok
			);

			MonoSingleton<CLog>.Instance.ErrorLog(4);
		}

		// This runs on both branches, so the visible page is redrawn after the card is removed or
		// after the failure.
		cardListWnd.SetViewCurrentPage();
	}

	public enum SubType
	{
		Succeed,
		ErrorCardId,
		ErrorGold
	}
}
