/*
 * Sends the chosen deck id only if it belongs to one of the local account's decks.
 */
using System.Collections;
using System.Collections.Generic;
using System.Xml.XPath;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 패킷 - [SendActionSelectDeckId].
/// (2017.02.01) - 기사를 선택함을 보고합니다.
/// </summary>
public class SendActionSelectDeckId : SendAction
{
	private int deckId = 0;
	private UserManager userManager = null;

	public SendActionSelectDeckId()
	{

	}
	// 파라매터를 받는다.
	protected override void SetArguments()
	{
		deckId = (int)GetArgument(0);
	}
	// 초기화.
	protected override void OnInit()
	{
		userManager = MonoSingleton<UtilManager>.Instance.FindComponent<UserManager>("UserManager");
		if (userManager == null) { MonoSingleton<CLog>.Instance.ErrorLog(); return; }
	}
	// 준비.
	protected override void OnDo()
	{
		if (userManager == null) { MonoSingleton<CLog>.Instance.ErrorLog(); return; }
		//----
		bool valid = false;
		// Linear search over the account's decks; for example, decks with ids 3 and 5 make 5 valid
		// and 4 invalid.
		IList<DeckData> deckDatas = userManager.Deck.GetDatas(userManager.MyAccount);
		foreach (DeckData deckData in deckDatas) {
			if (deckData.Id != deckId) {
				continue;
			}
			valid = true;
			break;
		}
		//----
		if (deckId <= 0 || deckId == int.MaxValue || !valid) {
			MonoSingleton<CLog>.Instance.ErrorLog(); return;
		}
		SP2Packet packet = new SP2Packet(packetId);
		packet.Push(deckId);
		Send(packet);
	}
}
