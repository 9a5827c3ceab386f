/*
 * Handles a ticket packet. Init finds the UserManager and InitWnd finds the lobby window. Do
 * stores the four popped values in the user's ticket and refreshes the lobby's ticket display when
 * that window is known.
 */
using UnityEngine;

public class ReceiveActionTicket : ReceiveAction
{
	private UserManager userManager = null;


	private LobbyWnd lobbyWnd = null;



	public override void Init()
	{
		userManager = MonoSingleton<UtilManager>.Instance.FindComponent<UserManager>("UserManager");
		if(userManager == null){ MonoSingleton<CLog>.Instance.ErrorLog(); return; }
	}

	public override void InitWnd()
	{
		TopWnd topWnd = MonoSingleton<UtilManager>.Instance.FindComponent<TopWnd>("TopWnd");
		if(topWnd == null){ MonoSingleton<CLog>.Instance.ErrorLog(1); return; }

		lobbyWnd = topWnd.FindChild(WndType.Lobby) as LobbyWnd;
		if(lobbyWnd == null){ MonoSingleton<CLog>.Instance.ErrorLog(2); return; }
	}

	public override void Do(SP2Packet respond)
	{
		if(userManager == null)
		{
			MonoSingleton<CLog>.Instance.ErrorLog();
			return;
		}

		// The four PopInt calls must stay in the order the packet was written.
		int productId   = respond.PopInt(); // 0 이면 정액권 없음
		int date        = respond.PopInt();
		int endDate     = respond.PopInt();
		int restDate    = respond.PopInt(); // 남은 일수

		userManager.Ticket.Set(userManager.MyAccount, productId, date, endDate, restDate);

		// 로비의 정액권 표시 갱신
		if(lobbyWnd == null || lobbyWnd.TheLobbyUISetter == null)
		{
			return;
		}
		// Reached only when the lobby window and its UI setter exist; otherwise the ticket stays
		// stored without a display update.
		lobbyWnd.TheLobbyUISetter.SetTicket();
	}
}
