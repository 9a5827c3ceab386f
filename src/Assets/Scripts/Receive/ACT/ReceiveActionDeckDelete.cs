/*
 * Applies the server's answer to a deck delete request. Init caches UserManager, and InitWnd
 * caches the busy, message and deck list windows. Do checks that all four were found, then hides
 * the busy window and reads a result code. On success it reads the deleted deck id and updates
 * both the store and the list.
 */
using System;
using System.Net.Sockets;
using UnityEngine;
using System.Collections.Generic;
using System.Net.Security;
using System.Security.Cryptography.X509Certificates;

public class ReceiveActionDeckDelete : ReceiveAction {
	/// <summary>
	/// These values must match the result code that the server sends first in the packet.
	/// </summary>
	public enum SubType {
		Succeed = 0, ErrorDeckId = 1
	}

	private UserManager	userManager;
	private BusyWnd		busyWnd;
	private MessageWnd	messageWnd;
	private DeckListWnd	deckListWnd;

	public ReceiveActionDeckDelete() {}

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
		deckListWnd = topWnd.Find(WndType.DeckList) as DeckListWnd;
		if(deckListWnd == null) {
			MonoSingleton<CLog>.Instance.ErrorLog(4);
			return;
		}
	}

	public override void Do(SP2Packet respond) {
		
		// Each dependency is checked on its own with its own log code (1–4), so the log shows
		// which lookup failed.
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
		
		if(deckListWnd == null) {
			MonoSingleton<CLog>.Instance.ErrorLog(4);
			return;
		}

		// The busy window is hidden before the result is read, so it closes on success, on error
		// and on unknown codes.
		busyWnd.Hide();
		
		int type	= respond.PopInt();
		
		if (type == (int)SubType.Succeed) {	//성공시, 덱 삭제
			// The id is present only on success. It is removed from the account's decks, and the
			// list window is told to destroy the row for that id.
			int delDeckId = respond.PopInt();
			userManager.Deck.Remove(userManager.MyAccount, delDeckId);
			deckListWnd.ReserveDestroyItem(delDeckId);			
		}
		else if (type == (int)SubType.ErrorDeckId) {
			// On ErrorDeckId no id is read and nothing local changes; only the message is shown.
			messageWnd.Message(MonoSingleton<TextManager>.Instance.GetValue(TextType.ReceiveActionDeckDelete_Do), MessageWnd.Type.Ok, null, null);
		}
		else {
			// Any other code is only logged, with code 5.
			MonoSingleton<CLog>.Instance.ErrorLog(5);
		}
	}
}
