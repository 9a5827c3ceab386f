/*
 * Handles the server's reply to a coupon redemption. Init caches the busy window, and InitWnd
 * caches the message window and the coupon window found under the lobby window. Do needs all three
 * to be found. It hides the busy indicator, reads one int result code and shows the matching
 * localized text in an OK dialog.
 */
using System;
using System.Net.Sockets;
using UnityEngine;
using System.Net.Security;
using System.Security.Cryptography.X509Certificates;

public class ReceiveActionCoupon : ReceiveAction {
	/// <summary>
	/// These values must match the result code that the server writes as the first int of the
	/// packet.
	/// </summary>
	private enum SubType {
		Succeed = 0, Error = 1, ErrorWrongCode = 2, ErrorUsedType = 3, ErrorUsedCode = 4, ErrorExpire = 5
	}

	private MessageWnd		messageWnd;
	private BusyWnd			busyWnd;
	private CouponWnd		couponWnd;

	public ReceiveActionCoupon() {}

	public override void Init() {
		TopWnd topWnd = MonoSingleton<UtilManager>.Instance.FindComponent<TopWnd>("TopWnd");
		if(topWnd == null) {
			MonoSingleton<CLog>.Instance.ErrorLog(1);
			return;
		}
		busyWnd			= topWnd.Find(WndType.Busy) as BusyWnd;
		if(busyWnd == null) {
			MonoSingleton<CLog>.Instance.ErrorLog(2);
			return;
		}
	}

	public override void InitWnd() {
		TopWnd topWnd = MonoSingleton<UtilManager>.Instance.FindComponent<TopWnd>("TopWnd");
		if(topWnd == null) {
			MonoSingleton<CLog>.Instance.ErrorLog(1);
			return;
		}
		messageWnd		= topWnd.Find(WndType.Message) as MessageWnd;
		if(messageWnd == null) {
			MonoSingleton<CLog>.Instance.ErrorLog(2);
			return;
		}
		LobbyWnd lobbyWnd = topWnd.Find(WndType.Lobby) as LobbyWnd;
		if(lobbyWnd == null) {
			MonoSingleton<CLog>.Instance.ErrorLog(3);
			return;
		}
		couponWnd = lobbyWnd.FindChild(WndType.Coupon) as CouponWnd;
		if(couponWnd == null) {
			MonoSingleton<CLog>.Instance.ErrorLog(4);
			return;
		}	
	}

	public override void Do(SP2Packet respond) {
		// If Init or InitWnd stopped early, one of these fields is still null, and the packet is
		// dropped without being read.
		if(messageWnd == null || busyWnd == null || couponWnd == null) {
			MonoSingleton<CLog>.Instance.ErrorLog(1);
			return;
		}


		// The busy window is hidden only if it is showing, so a reply that arrives without an open
		// busy window is still handled.
		if(busyWnd.IsShow())
			busyWnd.Hide();

		// Succeed (0) and any value outside 1..5 match no branch, so no dialog appears; the busy
		// window has already been hidden either way.
		int type = respond.PopInt();	
			
		if(type == (int)SubType.Error) {	
			messageWnd.Message(MonoSingleton<TextManager>.Instance.GetValue(TextType.ReceiveActionCoupon_Do01), MessageWnd.Type.Ok, null, null);	
		}
		else if(type == (int)SubType.ErrorWrongCode) {
			messageWnd.Message(MonoSingleton<TextManager>.Instance.GetValue(TextType.ReceiveActionCoupon_Do02), MessageWnd.Type.Ok, null, null);
		}
		else if(type == (int)SubType.ErrorUsedType) {
			messageWnd.Message(MonoSingleton<TextManager>.Instance.GetValue(TextType.ReceiveActionCoupon_Do03), MessageWnd.Type.Ok, null, null);	
		}
		else if(type == (int)SubType.ErrorUsedCode) {
			messageWnd.Message(MonoSingleton<TextManager>.Instance.GetValue(TextType.ReceiveActionCoupon_Do04), MessageWnd.Type.Ok, null, null);
		}
		else if(type == (int)SubType.ErrorExpire) {
			messageWnd.Message(MonoSingleton<TextManager>.Instance.GetValue(TextType.ReceiveActionCoupon_Do05), MessageWnd.Type.Ok, null, null);	
		}
	}
}
