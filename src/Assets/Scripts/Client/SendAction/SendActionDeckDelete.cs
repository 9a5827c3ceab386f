/*
 * Checks a deck id against the player's own decks before asking the server to delete that deck.
 * OnInit looks up the user manager and the busy and message windows. OnDo checks all three,
 * validates the id, and then either shows a message or shows the busy window and sends the id.
 */
using System;
using UnityEngine;

public class SendActionDeckDelete : SendAction
{
    /// <summary>
    /// Deck to delete, read from argument 0. A null or non-int argument makes the unboxing cast
    /// throw.
    /// </summary>
    private int deckId;

    private UserManager userManager;
    private BusyWnd busyWnd;
    private MessageWnd messageWnd;

    protected override void SetArguments()
    {
        deckId = (int) GetArgument(0);
    }

    protected override void OnInit()
    {
        userManager = MonoSingleton<UtilManager>.Instance.FindComponent<UserManager>("UserManager");
        if(userManager == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(1);
            return;
        }

        TopWnd topWnd = MonoSingleton<UtilManager>.Instance.FindComponent<TopWnd>("TopWnd");
        if(topWnd == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(2);
            return;
        }

        busyWnd = topWnd.FindChild(WndType.Busy) as BusyWnd;
        if(busyWnd == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(3);
            return;
        }

        messageWnd = topWnd.FindChild(WndType.Message) as MessageWnd;
        if(messageWnd == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(4);
            return;
        }
    }

    protected override void OnDo()
    {
        if(userManager == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(1);
            return;
        }

        if(busyWnd == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(2);
            return;
        }

        if(messageWnd == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(3);
            return;
        }

        // Linear scan of the current account's decks for an entry whose Id equals deckId. The loop
        // stops at the first match.
        var isUsableDeckId = false;
        var deckDatas = userManager.Deck.GetDatas(userManager.MyAccount);
        foreach(var deckData in deckDatas)
        {
            if(deckData.Id != deckId)
            {
                continue;
            }
            
            isUsableDeckId = true;
            break;
        }

        // The delete is rejected if the id is not positive, equals int.MaxValue, or is not among
        // the player's decks. For example, with decks 3 and 5, id 5 is sent, while id 0 or id 4
        // only produces the Ok message.
        if(0 >= deckId || int.MaxValue == deckId || !isUsableDeckId)
        {
            messageWnd.Message(MonoSingleton<TextManager>.Instance.GetValue(TextType.SendActionDeckDelete_OnDo), MessageWnd.Type.Ok, null, null);

            return;
        }

        // The busy window is shown only after validation passes, so a rejected id never leaves it
        // open.
        busyWnd.Show();
        var packet = new SP2Packet(packetId);
        packet.Push(deckId);
        Send(packet);
    }
}
