/*
 * Runs the friends screen, which has four tabs (friend list, search, accept and request), each
 * backed by a child window. OnInit looks up the managers, the currency displays, the deck windows
 * and the friend-info popup, then registers one toggle per tab. Tab clicks go through OnClick to
 * SetView, which shows one child window and hides the other three. SetView also highlights the
 * chosen tab's label, refreshes the friend count and syncs the toggles. The back button closes
 * nested overlays one at a time before returning to the lobby.
 */
using UnityEngine;
using System.Collections.Generic;
public class FriendsWnd : Wnd
{
    /// <summary>
    /// The tab names are also compared with toggle GameObject names in ApplyGradient, so each must
    /// equal its child object's name.
    /// </summary>
    private const string ButtonNameBack = "ButtonBack";
    private const string ButtonNameTabFriend = "ButtonTabFriend";
    private const string ButtonNameTabSerach = "ButtonTabSerach";
    private const string ButtonNameTabAccept = "ButtonTabAccept";
    private const string ButtonNameTabRequest = "ButtonTabRequest";
    private const string LabelNameFreindsNumber = "LabelFriendsNumber";
    /// <summary>
    /// SetView loops from Search up to MAX, so every value before MAX needs a registered toggle;
    /// MAX only serves as the loop bound.
    /// </summary>
    public enum ViewType
    {
        Search,
        Accept,
        Request,
        Friend,
        MAX,
    }
    private StageManager stageManager;
    private UserManager userManager;

    private PlayerGoldWnd playerGoldWnd;
    private PlayerGemWnd playerGemWnd;
    private PlayerFragmentWnd playerFragmentWnd;

    private UILabel labelFriendsNumber;

    private HighRankDeckWnd highRankDeckWnd;
    private HighRankDeckShowBigWnd ShowBigWnd;

    private MyFriendsInfoWnd myFrinedsInfoWnd;
    private UISprite spriteFriendstNew;
    /// <summary>
    /// This colour goes on the labels of every unselected tab, and white goes on the selected one.
    /// </summary>
    private UnityEngine.Color baseLabelColor = new UnityEngine.Color(0.537f, 0.541f, 0.6f);
    public override void SetType()
    {
        wndType = WndType.Friends;
    }

    /// <summary>
    /// Holds the tab last chosen by a click, and ResetShowViewType reapplies it; OnShow does not
    /// change it.
    /// </summary>
    private ViewType type = ViewType.Friend;
    private Dictionary<ViewType, UIToggle> toggles = new Dictionary<ViewType, UIToggle>();
    /// <summary>
    /// Every lookup logs its own number and returns on failure. A failure skips AddToggles and
    /// label setup, so toggles stays empty and any later SetView only logs.
    /// </summary>
    protected override void OnInit()
    {
        backButtonName = "backButton";

        stageManager = UtilManager.Instance.FindComponent<StageManager>("StageManager");
        if (stageManager == null)
        {
            CLog.Instance.ErrorLog(1);
            return;
        }

        userManager = UtilManager.Instance.FindComponent<UserManager>("UserManager");
        if (userManager == null)
        {
            CLog.Instance.ErrorLog(2);
            return;
        }

        labelFriendsNumber = UtilManager.Instance.GetChild<UILabel>(LabelNameFreindsNumber, transform);
        if (labelFriendsNumber == null)
        {
            CLog.Instance.ErrorLog(3);
            return;
        }

        playerGoldWnd = FindChild(WndType.PlayerGold) as PlayerGoldWnd;
        playerGemWnd = FindChild(WndType.PlayerGem) as PlayerGemWnd;
        playerFragmentWnd = FindChild(WndType.PlayerFragment) as PlayerFragmentWnd;
        if (playerGoldWnd == null || playerGemWnd == null || playerFragmentWnd == null)
        {
            CLog.Instance.ErrorLog(4);
            return;
        }
        highRankDeckWnd = FindChild(WndType.HighRankDeck) as HighRankDeckWnd;
        if (highRankDeckWnd == null)
        {
            CLog.Instance.ErrorLog(5);
            return;
        }
        // The enlarged deck view sits under the deck window, and the info popup sits under
        // MyFriends; both are kept so the back button can close them.
        ShowBigWnd = highRankDeckWnd.FindChild(WndType.HighRankDeckShowBig) as HighRankDeckShowBigWnd;
        if (ShowBigWnd == null)
        {
            CLog.Instance.ErrorLog(6);
            return;
        }
        MyFriendsWnd myFrinedsWnd = FindChild(WndType.MyFriends) as MyFriendsWnd;
        if (myFrinedsWnd == null)
        {
            CLog.Instance.ErrorLog(7);
            return;
        }
        myFrinedsInfoWnd = myFrinedsWnd.FindChild(WndType.MyFriendsInfo) as MyFriendsInfoWnd;
        if (myFrinedsInfoWnd == null)
        {
            CLog.Instance.ErrorLog(8);
            return;
        }
        // This sprite is not null-checked here; FriendsNew guards against it instead.
        spriteFriendstNew = UtilManager.Instance.GetChild<UISprite>("ButtonTabAccept/SpriteNew", transform);

        AddToggles();
        InitUILabelSetter();
    }

    private void AddToggles()
    {
        // Clearing first keeps Dictionary.Add from throwing on duplicate keys if initialisation
        // runs again.
        toggles.Clear();
        AddToggle(ViewType.Friend, ButtonNameTabFriend, transform);
        AddToggle(ViewType.Search, ButtonNameTabSerach, transform);
        AddToggle(ViewType.Accept, ButtonNameTabAccept, transform);
        AddToggle(ViewType.Request, ButtonNameTabRequest, transform);
    }
    /// <summary>
    /// A missing child is logged and no entry is added; AddToggles ignores the return value.
    /// </summary>
    private UIToggle AddToggle(ViewType theType, string childName, Transform theTransform)
    {
        UIToggle toggle = UtilManager.Instance.GetChild<UIToggle>(childName, theTransform);
        if (toggle == null)
        {
            CLog.Instance.ErrorLog();
            return null;
        }
        toggles.Add(theType, toggle);
        return toggle;
    }

    /// <summary>
    /// Each label path is resolved under this window's transform, and the texts are applied once
    /// after all pairs are registered.
    /// </summary>
    protected override void InitUILabelSetter()
    {

        uiLabelSetter.Init(transform);
        uiLabelSetter.AddLabelPathAndTextType("LabelTitle", TextType.FriendsWnd_InitUILabelSetter01);
        uiLabelSetter.AddLabelPathAndTextType("ButtonTabFriend/Label", TextType.FriendsWnd_InitUILabelSetter02);
        uiLabelSetter.AddLabelPathAndTextType("ButtonTabSerach/Label", TextType.FriendsWnd_InitUILabelSetter03);
        uiLabelSetter.AddLabelPathAndTextType("ButtonTabAccept/Label", TextType.FriendsWnd_InitUILabelSetter04);
        uiLabelSetter.AddLabelPathAndTextType("ButtonTabRequest/Label", TextType.FriendsWnd_InitUILabelSetter05);
        uiLabelSetter.SetUILabelText();
    }
    public override void OnClick(string buttonName, GameObject gameObject)
    {
        // Both the constant and the backButtonName set in OnInit count as back. Each press closes
        // only the topmost open overlay, checked in order: message box, enlarged deck, deck
        // window, friend info. Only when none is open does it go to the lobby.
        if (buttonName.Equals(ButtonNameBack) || buttonName.Equals(backButtonName))
        {
            SoundManager.Instance.Play(Sound.Type.CommonClick, 0);
            if (null != Wnd.messageWnd)
            {
                if (Wnd.messageWnd.IsShow() == true)
                {
                    Wnd.messageWnd.Hide();
                    return;
                }
            }
            if (ShowBigWnd.IsShow() == true)
            {
                ShowBigWnd.TweenPlayReverse();
                return;
            }
            if (highRankDeckWnd.IsShow() == true)
            {
                highRankDeckWnd.Hide();
                return;
            }
            if (null != myFrinedsInfoWnd)
            {
                if (myFrinedsInfoWnd.IsShow() == true)
                {
                    myFrinedsInfoWnd.Hide();
                    return;
                }
            }
            Change(wndType, WndType.Lobby);
            // Resetting after leaving makes a later ResetShowViewType open the friend list.
            type = ViewType.Friend;
        }
        else if (buttonName.Equals(ButtonNameTabFriend))
        {
            SoundManager.Instance.Play(Sound.Type.CommonClick, 0);
            // SetView runs before the stored type changes, so a failed SetView still records the
            // clicked tab.
            SetView(ViewType.Friend);
            type = ViewType.Friend;
        }
        else if (buttonName.Equals(ButtonNameTabSerach))
        {
            SoundManager.Instance.Play(Sound.Type.CommonClick, 0);
            SetView(ViewType.Search);
            type = ViewType.Search;
        }
        else if (buttonName.Equals(ButtonNameTabAccept))
        {
            SoundManager.Instance.Play(Sound.Type.CommonClick, 0);
            SetView(ViewType.Accept);
            type = ViewType.Accept;
        }
        else if (buttonName.Equals(ButtonNameTabRequest))
        {
            SoundManager.Instance.Play(Sound.Type.CommonClick, 0);
            SetView(ViewType.Request);
            type = ViewType.Request;
        }
    }

    /// <summary>
    /// Returns early when the tab has no toggle or the count label is missing, and leaves the
    /// visible child windows unchanged.
    /// </summary>
    public void SetView(ViewType showType)
    {
        if (false == toggles.ContainsKey(showType) || null == labelFriendsNumber)
        {
            CLog.Instance.ErrorLog();
            return;
        }

        // 친구목록만 내 친구 수를 적용한다.
        labelFriendsNumber.gameObject.SetActive(true);

        if (showType == ViewType.Friend)
        {
            ShowChild(WndType.MyFriends);
            HideChild(WndType.FriendsSerach);
            HideChild(WndType.FriendsAccept);
            HideChild(WndType.FriendsRequest);
            ApplyGradient(ButtonNameTabFriend);
            GA.Instance.LogScreen("Friend");
        }
        else if (showType == ViewType.Search)
        {
            // Search is the only view that hides the friend count; the other three leave it shown.
            labelFriendsNumber.gameObject.SetActive(false);
            ShowChild(WndType.FriendsSerach);
            HideChild(WndType.MyFriends);
            HideChild(WndType.FriendsAccept);
            HideChild(WndType.FriendsRequest);
            ApplyGradient(ButtonNameTabSerach);
            GA.Instance.LogScreen("FriendsSearch");
        }
        else if (showType == ViewType.Accept)
        {
            ShowChild(WndType.FriendsAccept);
            HideChild(WndType.MyFriends);
            HideChild(WndType.FriendsSerach);
            HideChild(WndType.FriendsRequest);
            ApplyGradient(ButtonNameTabAccept);
            GA.Instance.LogScreen("FriendsAccept");
        }
        else if (showType == ViewType.Request)
        {
            ShowChild(WndType.FriendsRequest);
            HideChild(WndType.MyFriends);
            HideChild(WndType.FriendsSerach);
            HideChild(WndType.FriendsAccept);
            ApplyGradient(ButtonNameTabRequest);
            GA.Instance.LogScreen("FriendsRequest");
        }
        // Refreshes the count on every tab switch, even while the label is hidden.
        ReNewMyFriendsNum();

        // Every toggle is set off first and only the chosen one is set on afterwards, so one tab
        // ends up selected.
        for (ViewType i = ViewType.Search; i < ViewType.MAX; i++)
        {
            toggles[i].Set(false);
        }
        toggles[showType].Set(true);
    }

    /// <summary>
    /// Always opens the friend list, whatever the stored type, then refreshes the three currency
    /// displays.
    /// </summary>
    protected override void OnShow()
    {
        if (null == userManager)
        {
            CLog.Instance.ErrorLog();
            return;
        }

        SetView(ViewType.Friend);

        playerFragmentWnd.SetFragment();    // 재화를 갱신한다.
        playerGemWnd.SetGem();              // 재화를 갱신한다.
        playerGoldWnd.SetGold();            // 재화를 갱신한다.
        GA.Instance.LogScreen("RotationShop");
    }


    /// <summary>
    /// Reopens the tab last picked by a click, or the friend list after a back-to-lobby.
    /// </summary>
    public void ResetShowViewType()
    {
        SetView(type);
    }

    /// <summary>
    /// Matches tabs by GameObject name against the given button name. It stops at the first toggle
    /// without a child label, leaving any remaining tabs' colours as they were.
    /// </summary>
    private void ApplyGradient(string buttonName)
    {
        UILabel label = null;
        foreach (var toggle in toggles)
        {
            label = toggle.Value.GetComponentInChildren<UILabel>();
            if (label == null)
            {
                CLog.Instance.ErrorLog(1);
                return;
            }
            if (toggle.Value.gameObject.name.Equals(buttonName))
            {
                label.color = UnityEngine.Color.white;
                label.applyGradient = true;
            }
            else
            {
                label.color = baseLabelColor;
                label.applyGradient = false;
            }
        }
    }

    /// <summary>
    /// A non-null label also means userManager is set, because OnInit resolves userManager before
    /// the label.
    /// </summary>
    public void ReNewMyFriendsNum()
    {
        if (null == labelFriendsNumber)
        {
            CLog.Instance.ErrorLog();
            return;
        }

        // The template receives the count returned for MyAccount with type argument 3 as its first
        // argument, and 30 as its second.
        labelFriendsNumber.text = string.Format(TextManager.Instance.GetValue(TextType.FriendsWnd_SetView01),
                                                userManager.Friends.GetTypeAmmount(userManager.MyAccount, 3),
                                                30);
    }

    /// <summary>
    /// Shows or hides the marker on the accept tab.
    /// </summary>
    public void FriendsNew(bool active)
    {
        if (spriteFriendstNew == null)
        {
            CLog.Instance.ErrorLog();
            return;
        }
        spriteFriendstNew.gameObject.SetActive(active);
    }
}
