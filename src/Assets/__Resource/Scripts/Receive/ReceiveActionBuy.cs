/*
 * Handles the server's reply to a shop purchase. Init resolves UserManager and fills a table that
 * maps each reply code to its message text, and InitWnd finds the busy, message and shop balance
 * windows under TopWnd; Do needs both to have run. Do hides the busy window and reads the reply
 * code. A listed failure code shows its message and stops. Otherwise Do reads the purchase fields,
 * deducts the price from gold or gems, plays a sound, refreshes the matching balance window and
 * logs a spend event.
 */
using UnityEngine;
using System.Collections.Generic;

public class ReceiveActionBuy : ReceiveAction
{
	private UserManager	userManager;					//< 유저 매니저입니다.
	private BusyWnd busyWnd;							//< 로딩 윈도우
	private MessageWnd messageWnd;						//< 메시지 윈도우
	private PlayerGoldWnd playerGoldWnd;				//< 플레이어가 가진 골드 윈도우
	private PlayerGemWnd playerGemWnd;					//< 플레이어가 가진 젬 윈도우

	/// <summary>
	/// Keys are SubType values and values are TextType values, both stored as int. It is filled
	/// only in Init, and Dictionary.Add throws on a duplicate key, so running Init twice on the
	/// same instance throws.
	/// </summary>
	private Dictionary<int, int> textTypes = new Dictionary<int, int>();

	//-----------------------------------------------------------------------
	// Initialization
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

		// Every SubType, including Succeed, has an entry, so ContainsKey is true for all eight
		// codes 0 through 7.
		textTypes.Add((int)SubType.Succeed, (int)TextType.ReceiveActionBuy_SubTypeSucceed);
		textTypes.Add((int)SubType.ErrorProductId, (int)TextType.ReceiveActionBuy_SubTypeErrorProductId);
		textTypes.Add((int)SubType.ErrorPayType, (int)TextType.ReceiveActionBuy_SubTypeErrorPayType);
		textTypes.Add((int)SubType.ErrorPayQuantity, (int)TextType.ReceiveActionBuy_SubTypeErrorPayQuantity);
		textTypes.Add((int)SubType.ErrorProductType, (int)TextType.ReceiveActionBuy_SubTypeErrorProductType);
		textTypes.Add((int)SubType.ErrorOver, (int)TextType.ReceiveActionBuy_SubTypeErrorOver);
		textTypes.Add((int)SubType.ErrorWaiting, (int)TextType.ReceiveActionBuy_SubTypeErrorWaiting);
		textTypes.Add((int)SubType.ErrorPackOpen, (int)TextType.ReceiveActionBuy_SubTypeErrorPackOpen);
	}

	/**
	@brief	UI 초기화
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

		Wnd shopWnd = topWnd.Find(WndType.Shop);
		if(shopWnd == null)
		{
			MonoSingleton<CLog>.Instance.ErrorLog(4);
			return;
		}

		playerGoldWnd = shopWnd.FindChild(WndType.PlayerGold) as PlayerGoldWnd;
		if(playerGoldWnd == null)
		{
			MonoSingleton<CLog>.Instance.ErrorLog(5);
			return;
		}

		playerGemWnd = shopWnd.FindChild(WndType.PlayerGem) as PlayerGemWnd;
		if(playerGemWnd == null)
		{
			MonoSingleton<CLog>.Instance.ErrorLog(6);
			return;
		}
	}

	//-----------------------------------------------------------------------
	// Member Function
	//-----------------------------------------------------------------------

	/**
	@brief	TCP 통신에서 Respond 가 들어온 경우 처리
	@param[in]	respond 받은 패킷
 	*/
	public override void Do(SP2Packet respond)
	{
		// Returns early if Init or InitWnd failed to resolve one of these references.
		if(userManager == null ||
		   busyWnd == null || 
		   messageWnd == null || 
		   playerGoldWnd == null)
		{
			MonoSingleton<CLog>.Instance.ErrorLog(1);
			return;
		}

		// The busy window is hidden before any parsing, so it clears on success and on failure
		// alike.
		busyWnd.Hide();

		// The first int is the reply code. The currency, quantity, product id and free flag follow
		// it and are read only when the code is Succeed or is not in the table.
		int subType = respond.PopInt();
		if(textTypes.ContainsKey(subType))
		{
			if((SubType)subType != SubType.Succeed)
			{
				messageWnd.Message
				(
					MonoSingleton<TextManager>.Instance.GetValue((TextType)textTypes[subType]), 
					MessageWnd.Type.Ok
				);

				if((SubType)subType != SubType.Succeed)
				{
					return;
				}
			} 
		}

		int currency = respond.PopInt();
		int quantity = respond.PopInt();
		int productId = respond.PopInt();
		bool useFree = respond.PopBool();

		if(currency == (int)XmlShop.PayType.Gold)
		{	
			// For a free gold purchase the charge is zeroed and the Free state is set to Accept.
			// For example, a quantity of 100 becomes 0, so AddGold and the logged value both get
			// 0.
			if (useFree) {
				quantity = 0;
				userManager.Free.Set(userManager.MyAccount, Free.Type.Accept);
			}

			// The quantity is negated to spend it. A quantity of 100 calls AddGold(account, -100).
			userManager.Player.AddGold(userManager.MyAccount, -quantity);
			MonoSingleton<SoundManager>.Instance.Play(Sound.Type.CommonGold);
			playerGoldWnd.SetGold();

			MonoSingleton<GA>.Instance.LogEvent("Gold", "Spend", productId.ToString(), -quantity);
		}
		else if(currency == (int)XmlShop.PayType.Gem)
		{	
			userManager.Player.AddGem(userManager.MyAccount, -quantity);
			MonoSingleton<SoundManager>.Instance.Play(Sound.Type.CommonGold);
			playerGemWnd.SetGem();

			MonoSingleton<GA>.Instance.LogEvent("Gem", "Spend", productId.ToString(), -quantity);
		}
		else
		{
			// An unknown currency changes no balance, but Do still reaches the product check
			// below.
			MonoSingleton<CLog>.Instance.ErrorLog(2);
		}

		// Special01 shows an extra message after the balance update, whichever currency was used.
		if(productId == (int)XmlShop.Product.Type.Special01)
		{
			messageWnd.Message
			(
				MonoSingleton<TextManager>.Instance.GetValue(TextType.ReceiveActionReceipt_Do03), 
				MessageWnd.Type.Ok
			);
		}
	}
	
	/// <summary>
	/// These values take the default enum numbering, Succeed = 0 up to ErrorPackOpen = 7, and are
	/// compared with the server's int code.
	/// </summary>
	private enum SubType
	{
		Succeed, 
		ErrorProductId, 
		ErrorPayType, 
		ErrorPayQuantity, 
		ErrorProductType, 
		ErrorOver, 
		ErrorWaiting,
		ErrorPackOpen
	}
}
