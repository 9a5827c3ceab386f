/*
 * Applies the server's answer to a deck update request. Init caches UserManager, and InitWnd
 * caches the busy, message and card windows through Find. Do checks all four, hides the busy
 * window and reads a result code. Error codes show a text and call ClearReserve for the account.
 * Success calls ReserveMoveAdd. Both paths return the card window to CardListDefault.
 */
using System;
using System.Net.Sockets;
using UnityEngine;
using System.Net.Security;
using System.Security.Cryptography.X509Certificates;

public class ReceiveActionDeckUpdate : ReceiveAction {
	/// <summary>
	/// These values must match the result code the server sends first.
	/// </summary>
	public enum SubType {
		Succeed = 0, ErrorCard = 1, ErrorDeckId = 2, ErrorEqual = 3
	}

	private UserManager	userManager;
	private BusyWnd busyWnd;
	private MessageWnd messageWnd;
	private MyCardWnd myCardWnd;


	public ReceiveActionDeckUpdate() {}

	public override void Init() {
		userManager = MonoSingleton<UtilManager>.Instance.FindComponent<UserManager>("UserManager");
		if (userManager == null) {
			MonoSingleton<CLog>.Instance.ErrorLog();
			return;
		}
			
	}

	public override void InitWnd() {
		TopWnd topWnd = MonoSingleton<UtilManager>.Instance.FindComponent<TopWnd>("TopWnd");
		if(topWnd == null) {
			MonoSingleton<CLog>.Instance.ErrorLog(1);
			return;
		}
		busyWnd		= topWnd.Find(WndType.Busy) as BusyWnd;
		if(busyWnd == null) {
			MonoSingleton<CLog>.Instance.ErrorLog(2);
			return;
		}
		messageWnd 	= topWnd.Find(WndType.Message) as MessageWnd;
		if(messageWnd == null) {
			MonoSingleton<CLog>.Instance.ErrorLog(3);
			return;
		}
		myCardWnd = topWnd.Find(WndType.MyCard) as MyCardWnd;
		if(myCardWnd == null) {
			MonoSingleton<CLog>.Instance.ErrorLog(4);
			return;
		}
	}

	public override void Do(SP2Packet respond) {
		if(userManager == null) {
			MonoSingleton<CLog>.Instance.ErrorLog(1);
			return;
		}
		
		if(busyWnd == null) {
			MonoSingleton<CLog>.Instance.ErrorLog(2);
			return;
		}
		
		if(messageWnd == null) {
			MonoSingleton<CLog>.Instance.ErrorLog(3);
			return;
		}
		
		if(myCardWnd == null) {
			MonoSingleton<CLog>.Instance.ErrorLog(4);
			return;
		}

		// The busy window is hidden before the code is read, so it closes whatever the result.
		busyWnd.Hide();
		
		int type	= respond.PopInt();
		
		// On every error the account's reserve is cleared with ClearReserve, which is the opposite
		// of the success path.
		if (type == (int)SubType.ErrorCard) {
			messageWnd.Message(MonoSingleton<TextManager>.Instance.GetValue(TextType.ReceiveActionDeckUpdate_Do01), MessageWnd.Type.Ok, null, null);
			userManager.Deck.ClearReserve(userManager.MyAccount);
			myCardWnd.SetView(MyCardWnd.ViewType.CardListDefault);
		}
		else if (type == (int)SubType.ErrorDeckId) {
			messageWnd.Message(MonoSingleton<TextManager>.Instance.GetValue(TextType.ReceiveActionDeckUpdate_Do02), MessageWnd.Type.Ok, null, null);
			userManager.Deck.ClearReserve(userManager.MyAccount);
			myCardWnd.SetView(MyCardWnd.ViewType.CardListDefault);
		}
		else if (type == (int)SubType.ErrorEqual) {
			messageWnd.Message(MonoSingleton<TextManager>.Instance.GetValue(TextType.ReceiveActionDeckUpdate_Do03), MessageWnd.Type.Ok, null, null);
			userManager.Deck.ClearReserve(userManager.MyAccount);
			myCardWnd.SetView(MyCardWnd.ViewType.CardListDefault);	
		}
		else if (type == (int)SubType.Succeed) {
			// On success the reserve is kept and passed to ReserveMoveAdd instead. No further
			// packet fields are read.
			userManager.Deck.ReserveMoveAdd(userManager.MyAccount);
			myCardWnd.SetView(MyCardWnd.ViewType.CardListDefault);	
		}
		else {
			// Unknown codes are logged only: no ClearReserve, no ReserveMoveAdd and no view
			// change.
			MonoSingleton<CLog>.Instance.ErrorLog(5);
		}
	}
}
