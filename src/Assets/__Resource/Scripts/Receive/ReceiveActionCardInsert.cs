/*
 * Adds one card from the server to the player's collection and shows it in the pack-opening
 * window. Init resolves UserManager and InitWnd finds the pack open window. Do reads the card id
 * and type and adds the card. It then reports achievement progress, loads the card by its type and
 * asks the window to check its display.
 */
using UnityEngine;

/**
@brief	리시브 액션 - 카드 삽입
*/
public class ReceiveActionCardInsert : ReceiveAction
{
	//-----------------------------------------------------------------------
	// Member Var
	//-----------------------------------------------------------------------

	private UserManager	userManager;					//< 유저 매니저
	private PackOpenWnd packOpenWnd;					//< 팩 오픈 윈도우

	//-----------------------------------------------------------------------
	// Method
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
	-	팩 오픈 윈도우
	*/
	public override void InitWnd()
	{
		TopWnd topWnd = MonoSingleton<UtilManager>.Instance.FindComponent<TopWnd>("TopWnd");
		if(topWnd == null)
		{
			MonoSingleton<CLog>.Instance.ErrorLog(1);
			return;
		}

		packOpenWnd = topWnd.FindChild(WndType.PackOpen) as PackOpenWnd;
		if(packOpenWnd == null)
		{
			MonoSingleton<CLog>.Instance.ErrorLog(2);
			return;
		}
	}

	/** 
	@brief	TCP의 Respond가 들어온 경우 처리
	@param[in]	respond 받은 패킷
 	*/
	public override void Do(SP2Packet respond)
	{
		if(userManager == null)
		{
			MonoSingleton<CLog>.Instance.ErrorLog(1);
			return;
		}

		if(packOpenWnd == null)
		{
			MonoSingleton<CLog>.Instance.ErrorLog(2);
			return;
		}

		// The packet holds the card id and then its type.
		int id = respond.PopInt();
		int type = respond.PopInt();

		// If Add fails, Do stops before the achievement report and the window update.
		if(!userManager.Card.Add(userManager.MyAccount, id, type))
		{
			MonoSingleton<CLog>.Instance.ErrorLog(3);
			return;
		}

		// Reports 100 percent progress for the achievement id through Unity's Social API. The
		// callback ignores whether the report succeeded.
		Social.ReportProgress("YOUR_ACHIEVEMENT_ID", 100, 
		                      (bool success) => {
		});
			                      
		// The int type is cast to Identifier.Type to choose which card the window loads.
		packOpenWnd.LoadCard((Identifier.Type)type);
		packOpenWnd.CheckShow();
	}
}
