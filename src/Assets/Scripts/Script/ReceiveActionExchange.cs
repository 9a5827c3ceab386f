/*
 * Handles the server's reply to exchanging a present or a finished quest for gold, gems or
 * fragments. Init and InitWnd must run before Do, because Do needs the user manager and every
 * window they look up, and otherwise logs and ignores the packet. Do reads a subtype. For Present
 * or Quest, it calls a method that reads id, type, text and quantity in that order, updates the
 * local present or quest data and the lobby badge, and then calls UI. UI credits the player,
 * refreshes the matching currency display, logs an analytics event and shows the report window. An
 * Error reply only shows a message.
 */
using System.Collections.Generic;
using UnityEngine;

public class ReceiveActionExchange : ReceiveAction
{
    /// <summary>
    /// The values are read from the packet as ints, so Present is 0, Quest is 1 and Error is 2, and
    /// the server must use the same order.
    /// </summary>
    private enum SubType
    {
        Present,
        Quest,
        Error,
    };

    private delegate string MethodDelegateText(int subType, int quantity);

    private UserManager userManager;
    private BusyWnd busyWnd;
    private MessageWnd messageWnd;
    private LobbyWnd lobbyWnd;
    private PresentWnd presentWnd;
    private ReportWnd reportWnd;
    private QuestWnd questWnd;
    private Dictionary<PresentData.Type, MethodDelegateText> textMethods = new Dictionary<PresentData.Type, MethodDelegateText>();

    public ReceiveActionExchange() { }

    /// <summary>
    /// If the lookup fails, userManager stays null and Do rejects every packet.
    /// </summary>
    public override void Init()
    {
        userManager = MonoSingleton<UtilManager>.Instance.FindComponent<UserManager>("UserManager");
        if (userManager == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(1);
            return;
        }
    }

    /// <summary>
    /// The lookups stop at the first failure and leave every later field null, which Do then treats
    /// as not ready. Busy, Message, Report and Quest come from Find, while Lobby and Present come
    /// from FindChild.
    /// </summary>
    public override void InitWnd()
    {
        TopWnd wnd = MonoSingleton<UtilManager>.Instance.FindComponent<TopWnd>("TopWnd");
        if (wnd == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(1);
            return;
        }

        busyWnd = wnd.Find(WndType.Busy) as BusyWnd;
        if (busyWnd == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(2);
            return;
        }

        messageWnd = wnd.Find(WndType.Message) as MessageWnd;
        if (messageWnd == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(3);
            return;
        }

        reportWnd = wnd.Find(WndType.Report) as ReportWnd;
        if (reportWnd == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(4);
            return;
        }

        questWnd = wnd.Find(WndType.Quest) as QuestWnd;
        if (questWnd == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(5);
            return;
        }

        lobbyWnd = wnd.FindChild(WndType.Lobby) as LobbyWnd;
        if (lobbyWnd == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(6);
            return;
        }

        presentWnd = wnd.FindChild(WndType.Present) as PresentWnd;
        if (presentWnd == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(7);
            return;
        }
    }

    public override void Do(SP2Packet respond)
    {
        if (userManager == null ||
            busyWnd == null ||
            messageWnd == null ||
            lobbyWnd == null ||
            presentWnd == null ||
            reportWnd == null ||
            questWnd == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog();
            return;
        }

        // The busy window is hidden before the subtype is checked, so an Error reply or an unknown
        // subtype still clears it.
        busyWnd.Hide();
        SubType subType = (SubType)respond.PopInt();
        if (subType == SubType.Present)
        {
            DoPresent(respond, subType);
        }
        else if (subType == SubType.Quest)
        {
            DoQuest(respond, subType);
        }
        else if (subType == SubType.Error)
        {
            messageWnd.Message(MonoSingleton<TextManager>.Instance.GetValue(TextType.ReceiveActionExchange_Do), MessageWnd.Type.Ok);
        }
    }

    private void DoPresent(SP2Packet respond, SubType subType)
    {
        // The four reads below must stay in the server's order: id, reward type, report text
        // subtype, then quantity.
        MonoSingleton<SoundManager>.Instance.Play(Sound.Type.CommonGold, 0);

        int id = respond.PopInt();
        int type = respond.PopInt();
        int text = respond.PopInt();
        int quantity = respond.PopInt();

        // The present is removed from local data before TogglePresentNew runs, so the badge
        // reflects what is left. For example, exchanging the last present turns the badge off.
        presentWnd.CompleteExchange(id);
        userManager.Present.Remove(userManager.MyAccount, id);
        TogglePresentNew();

        UI((PresentData.Type)type, subType, text, quantity);
    }

    private void TogglePresentNew()
    {
        IList<PresentData> presents = userManager.Present.GetDatas(userManager.MyAccount);
        if ((presents == null) || (presents.Count == 0))
        {
            lobbyWnd.PresentNew(false);
        }
        else
        {
            lobbyWnd.PresentNew(true);
        }
    }

    /// <summary>
    /// Only Gold, Gem and Fragment credit the account and refresh a display. Any other type skips
    /// straight to the report window, which is shown for every type.
    /// </summary>
    private void UI(PresentData.Type type, SubType subType, int textSubType, int quantity)
    {
        if (type == PresentData.Type.Gold)
        {
            userManager.Player.AddGold(userManager.MyAccount, quantity);
            UpdateGold(subType);
            if (subType == SubType.Present)
            {
                MonoSingleton<GA>.Instance.LogEvent("Gold", "Make", "ExchangePresent", quantity);
            }
            else if (subType == SubType.Quest)
            {
                MonoSingleton<GA>.Instance.LogEvent("Gold", "Make", "ExchangeQuest", quantity);
            }
        }
        else if (type == PresentData.Type.Gem)
        {
            userManager.Player.AddGem(userManager.MyAccount, quantity);
            UpdateGem(subType);
            if (subType == SubType.Present)
            {
                MonoSingleton<GA>.Instance.LogEvent("Gem", "Make", "ExchangePresent", quantity);
            }
            else if (subType == SubType.Quest)
            {
                MonoSingleton<GA>.Instance.LogEvent("Gem", "Make", "ExchangeQuest", quantity);
            }
        }
        else if (type == PresentData.Type.Fragment)
        {
            userManager.Player.AddFragment(userManager.MyAccount, quantity);
            UpdateFragment(subType);
            if (subType == SubType.Present)
            {
                MonoSingleton<GA>.Instance.LogEvent("Fragment", "Make", "ExchangePresent", quantity);
            }
            else if (subType == SubType.Quest)
            {
                MonoSingleton<GA>.Instance.LogEvent("Fragment", "Make", "ExchangeQuest", quantity);
            }
        }

        reportWnd.Do(type, textSubType, quantity, "");
    }

    /// <summary>
    /// The quest window's gold display is the default and is replaced by the lobby's for a Present
    /// exchange. If the lookup fails, the gold has already been added and only the on-screen
    /// refresh is skipped.
    /// </summary>
    private void UpdateGold(SubType subType)
    {
        PlayerGoldWnd playerGoldWnd = questWnd.FindChild(WndType.PlayerGold) as PlayerGoldWnd;
        if (subType == SubType.Present)
        {
            playerGoldWnd = lobbyWnd.FindChild(WndType.PlayerGold) as PlayerGoldWnd;
        }

        if (playerGoldWnd == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog();
            return;
        }

        playerGoldWnd.SetGold();
    }

    /// <summary>
    /// Works the same way as UpdateGold: the quest window's display is used for quests, the lobby's
    /// for presents, and a failed lookup skips only the refresh.
    /// </summary>
    private void UpdateGem(SubType subType)
    {
        PlayerGemWnd playerGemWnd = questWnd.FindChild(WndType.PlayerGem) as PlayerGemWnd;
        if (subType == SubType.Present)
        {
            playerGemWnd = lobbyWnd.FindChild(WndType.PlayerGem) as PlayerGemWnd;
        }

        if (playerGemWnd == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog();
            return;
        }

        playerGemWnd.SetGem();
    }

    /// <summary>
    /// Works the same way as UpdateGold, but for the fragment display.
    /// </summary>
    private void UpdateFragment(SubType subType)
    {
        PlayerFragmentWnd playerFragmentWnd = questWnd.FindChild(WndType.PlayerFragment) as PlayerFragmentWnd;
        if (subType == SubType.Present)
        {
            playerFragmentWnd = lobbyWnd.FindChild(WndType.PlayerFragment) as PlayerFragmentWnd;
        }

        if (playerFragmentWnd == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog();
            return;
        }

        playerFragmentWnd.SetFragment();
    }

    private void DoQuest(SP2Packet respond, SubType subType)
    {
        MonoSingleton<SoundManager>.Instance.Play(Sound.Type.CommonGold, 0);

        int id = respond.PopInt();
        int type = respond.PopInt();
        int text = respond.PopInt();
        int quantity = respond.PopInt();

        // The quest is marked Finish before the refresh and the badge check, so the exchanged
        // quest is no longer counted as Complete.
        userManager.Quest.UpdateState(userManager.MyAccount, id, (int)QuestState.Finish);
        questWnd.Refresh();
        ToggleQuestNew();

        UI((PresentData.Type)type, subType, text, quantity);
    }

    /// <summary>
    /// The badge is cleared first and set again only if some quest is still in the Complete state.
    /// For example, states [Finish, Complete] turn it back on at the second entry. If the quest
    /// list is null, the badge stays off.
    /// </summary>
    private void ToggleQuestNew()
    {
        lobbyWnd.QuestNew(false);
        IList<QuestData> datas = userManager.Quest.GetDatas(userManager.MyAccount);
        if (datas == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog();
            return;
        }

        foreach (var value in datas)
        {
            if (value.State != (int)QuestState.Complete)
            {
                continue;
            }

            lobbyWnd.QuestNew(true);
            return;
        }
    }
}
