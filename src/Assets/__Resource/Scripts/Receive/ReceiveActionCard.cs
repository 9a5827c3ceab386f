using UnityEngine;

/**
@brief	리시브 액션 - 카드
*/
public class ReceiveActionCard : ReceiveAction
{
	//----------------------------------------------------------------
	// Private member var
	//----------------------------------------------------------------
	
	private UserManager	userManager;					//< 유저 매니저
	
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
	@brief	TCP 통신에서 Respond 가 들어온 경우 처리
	@param[in]	respond 받은 패킷
	*/
	public override void Do(SP2Packet respond)
	{
		if(userManager == null)
		{
			MonoSingleton<CLog>.Instance.ErrorLog(1);
			return;
		}

		// The packet holds a count followed by that many (card id, card type) pairs. A count of
		// zero or less adds nothing.
		int count = respond.PopInt();
		for(int i = 0; i < count; i++)
		{
			int cardId		= respond.PopInt();
			int cardType	= respond.PopInt();
			// The first failed add stops the loop. Cards already added stay, and the remaining
			// pairs are left unread.
			if(!userManager.Card.Add(userManager.MyAccount, cardId, cardType))
			{
				MonoSingleton<CLog>.Instance.ErrorLog(2);
				return;
			}
		}
		
	}
}
