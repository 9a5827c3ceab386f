/*
 * Applies the server's answer to a new deck request. Init caches UserManager, and InitWnd caches
 * the busy, message and card windows; the busy and message windows are looked up with FindChild,
 * the card window with Find. Do checks all four, hides the busy window and reads the result code.
 * Every error branch shows a text, calls Deck.Remove with id int.MaxValue and returns the card
 * window to the default card list. Success reads the new id and passes it to both the deck store
 * and the card window.
 */
using System;
using System.Net.Sockets;
using UnityEngine;
using System.Collections.Generic;
using System.Net.Security;
using System.Security.Cryptography.X509Certificates;

public class ReceiveActionDeckMake : ReceiveAction {
	/// <summary>
	/// These values must match the result code the server sends first.
	/// </summary>
	public enum SubType {
		Succeed = 0, ErrorCard = 1, ErrorMaxDeck = 2, ErrorDeckId = 3, ErrorExistId = 4, ErrorSetEmptyId = 5
	}

	private UserManager	userManager;
	private BusyWnd busyWnd;
	private MessageWnd messageWnd;
	private MyCardWnd myCardWnd;


	public ReceiveActionDeckMake() {}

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
		busyWnd		= topWnd.FindChild(WndType.Busy) as BusyWnd;
		if(busyWnd == null) {
			MonoSingleton<CLog>.Instance.ErrorLog(2);
			return;
		}
		messageWnd 	= topWnd.FindChild(WndType.Message) as MessageWnd;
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

		busyWnd.Hide();
		
		int type	= respond.PopInt();
		
		// All five error branches end the same way: a message, then Deck.Remove(MyAccount,
		// int.MaxValue), then the CardListDefault view. Only the text differs.
		if (type == (int)SubType.ErrorCard) {
			messageWnd.Message(MonoSingleton<TextManager>.Instance.GetValue(TextType.ReceiveActionDeckMake_Do01), MessageWnd.Type.Ok, null, null);
			userManager.Deck.Remove(userManager.MyAccount, int.MaxValue);
			myCardWnd.SetView(MyCardWnd.ViewType.CardListDefault);
		}
		else if (type == (int)SubType.ErrorMaxDeck) {
			// The limit 10 is passed as the format argument, so the text must contain one
			// placeholder such as {0}.
			messageWnd.Message(string.Format(MonoSingleton<TextManager>.Instance.GetValue(TextType.ReceiveActionDeckMake_Do02), 10), MessageWnd.Type.Ok, null, null);
			userManager.Deck.Remove(userManager.MyAccount, int.MaxValue);
			myCardWnd.SetView(MyCardWnd.ViewType.CardListDefault);
		}
		else if (type == (int)SubType.ErrorDeckId) {
			// This branch uses the delete reply's text key, not a DeckMake key.
			messageWnd.Message(MonoSingleton<TextManager>.Instance.GetValue(TextType.ReceiveActionDeckDelete_Do), MessageWnd.Type.Ok, null, null);
			userManager.Deck.Remove(userManager.MyAccount, int.MaxValue);
			myCardWnd.SetView(MyCardWnd.ViewType.CardListDefault);	
		}
		else if (type == (int)SubType.ErrorExistId) {
			messageWnd.Message(MonoSingleton<TextManager>.Instance.GetValue(TextType.ReceiveActionDeckMake_Do03), MessageWnd.Type.Ok, null, null);
			userManager.Deck.Remove(userManager.MyAccount, int.MaxValue);
			myCardWnd.SetView(MyCardWnd.ViewType.CardListDefault);	
		}
		else if (type == (int)SubType.ErrorSetEmptyId) {
			messageWnd.Message(MonoSingleton<TextManager>.Instance.GetValue(TextType.ReceiveActionDeckMake_Do04), MessageWnd.Type.Ok, null, null);
			userManager.Deck.Remove(userManager.MyAccount, int.MaxValue);
			myCardWnd.SetView(MyCardWnd.ViewType.CardListDefault);	
		}
		else if (type == (int)SubType.Succeed) {	//성공시, EmptyId 설정 보낸다. (서버로)
			// The new deck id follows the result code only on success. It is handed to
			// Deck.SetEmptyId, and the card window then sends it as the selected deck.
			int id = respond.PopInt();
			userManager.Deck.SetEmptyId(userManager.MyAccount, id);
			myCardWnd.SendSelectedDeckId(id);
			
			// Reports 100 percent progress through Unity's Social API; the callback does nothing
			// whether or not the report succeeds.
			UnityEngine.Social.ReportProgress("ACHIEVEMENT_ID_PLACEHOLDER", 100.0f, (bool success) => {
				if (success) {
				}
			});
			
		
		}
		else {
			// Unknown codes are only logged; the local deck store and the view are left as they
			// are.
			MonoSingleton<CLog>.Instance.ErrorLog(5);
		}
	}
}
