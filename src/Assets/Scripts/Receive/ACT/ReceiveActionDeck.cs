/*
 * Fills the local deck store from the server's deck list. The packet carries a count, then for
 * each deck an id, a title and a fixed block of card id/type pairs. Each deck is added to
 * UserManager.Deck under MyAccount.
 */
using System;
using System.Net.Sockets;
using UnityEngine;
using System.Collections.Generic;
using System.Net.Security;
using System.Security.Cryptography.X509Certificates;

public class ReceiveActionDeck : ReceiveAction {
	private UserManager	userManager;

	public ReceiveActionDeck() {}

	public override void Init() {
		userManager = MonoSingleton<UtilManager>.Instance.FindComponent<UserManager>("UserManager");
		if (userManager == null) {
			MonoSingleton<CLog>.Instance.ErrorLog();
			return;
		}
	}

	public override void Do(SP2Packet respond) {
		
		if(userManager == null) {
			MonoSingleton<CLog>.Instance.ErrorLog(1);
			return;
		}

		int count = respond.PopInt();

		// A count of zero or less adds nothing and reads nothing more.
		for(int i=0;i<count;++i) {

			int deckId			= respond.PopInt();

			string deckTitle 	= string.Empty;
			respond.PopString(out deckTitle);

			List<CardData> cardList = new List<CardData>();
			// Each deck always holds 24 cards, read as 48 ints (id then type), so the next deck's
			// id starts right after them.
			for (int j = 0; j < 24; j++) {
				CardData data1	= new CardData();
				data1.Id		= respond.PopInt();
				data1.Type		= respond.PopInt();
				cardList.Add(data1);
			}
			
			// If Add fails, the loop stops and the remaining decks in the packet are left unread.
			if(userManager.Deck.Add(userManager.MyAccount, deckId, deckTitle, cardList.AsReadOnly()) == false) {
				MonoSingleton<CLog>.Instance.ErrorLog(2);
				return;
			}
		}
	}
}
