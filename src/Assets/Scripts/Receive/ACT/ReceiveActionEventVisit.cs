/*
 * Receives the visit day count for the lobby event. The int read from the packet is stored on the
 * event popup window's VisitDay.
 */
using System.Net.Sockets;
using UnityEngine;
using System.Net.Security;
using System.Security.Cryptography.X509Certificates;

public class ReceiveActionEventVisit : ReceiveAction {
	private EventPopUpWnd	eventPopUpWnd;

	public ReceiveActionEventVisit() {}

	public override void InitWnd() {
		TopWnd topWnd = MonoSingleton<UtilManager>.Instance.FindComponent<TopWnd>("TopWnd");
		if(topWnd == null) {
			MonoSingleton<CLog>.Instance.ErrorLog(1);
			return;
		}
		
		// The popup is a child of the lobby event window. If either window is missing, the field
		// stays null and Do logs and ignores the packet.
		EventWnd eventWnd		= topWnd.Find(WndType.LobbyEvent) as EventWnd;
		if(eventWnd == null) {
			MonoSingleton<CLog>.Instance.ErrorLog(2);
			return;
		}

		eventPopUpWnd			= eventWnd.FindChild(WndType.LobbyEventPopUp) as EventPopUpWnd;
		if(eventPopUpWnd == null) {
			MonoSingleton<CLog>.Instance.ErrorLog(3);
			return;
		}
	}

	public override void Do(SP2Packet respond) {
		
		if(eventPopUpWnd == null) {
			MonoSingleton<CLog>.Instance.ErrorLog();
			return;
		}

		// The value is stored as read, with no range check.
		int visitDay	= respond.PopInt();
		
		eventPopUpWnd.VisitDay	= visitDay;
	}
}
