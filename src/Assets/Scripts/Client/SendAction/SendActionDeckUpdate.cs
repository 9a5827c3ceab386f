/*
 * Sends a request to replace an existing deck's name and its 24 cards. The flow matches deck
 * creation, except that a deck id comes first in both the arguments and the packet.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class SendActionDeckUpdate : SendAction
{
    private int deckId;
    private string name = string.Empty;
    private List<CardData> cardDatas = new List<CardData>();

    private BusyWnd busyWnd;

    protected override void OnInit()
    {
        TopWnd topWnd = MonoSingleton<UtilManager>.Instance.FindComponent<TopWnd>("TopWnd");
        if(topWnd == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(1);
            return;
        }

        busyWnd = topWnd.FindChild(WndType.Busy) as BusyWnd;
        if(busyWnd == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(2);
            return;
        }
    }

    protected override void SetArguments()
    {
        // Argument layout: 0 is the deck id, 1 is the name, 2 is the card count n, and 3 through
        // 2+n are the cards. With n = 24, the cards are arguments 3 to 26.
        deckId = (int) GetArgument(0);
        name = (string) GetArgument(1);

        var numCardData = (int) GetArgument(2);
        // Clearing first keeps cards from an earlier call on this reused instance from piling up.
        cardDatas.Clear();
        for(var i = 0; i < numCardData; i++) 
        {
            cardDatas.Add((CardData) GetArgument(3 + i));
        }
    }

    protected override void OnDo()
    {
        // No check is made on deckId here; only the name, the busy window and the card count are
        // validated.
        if(string.IsNullOrEmpty(name) || busyWnd == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(1);
            return;
        }
        
        if(cardDatas.Count != 24)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(2);
            return;
        }
        
        busyWnd.Show();
        // Packet body: the deck id, the name, then an Id and Type pair for each card.
        var packet = new SP2Packet(packetId);
        packet.Push(deckId);
        packet.Push(name);
        foreach(var cardData in cardDatas)
        {
            packet.Push(cardData.Id);
            packet.Push(cardData.Type);
        }        
        Send(packet);
    }
}
