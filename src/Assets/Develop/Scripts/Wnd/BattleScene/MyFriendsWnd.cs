/*
 * Lists the player's friends in a scrolling grid with three sort tabs, and handles per-friend
 * buttons for info, deletion and friendly-match invites. OnInit resolves the managers and related
 * windows it talks to. SetView sorts the account's friend data, rebuilds one item for each entry
 * of the Friend type and highlights the chosen tab. Delete and friendly-match clicks keep the
 * clicked object in friendsitem until MessageAction receives the confirmation. Info and delete
 * requests go through SendFriends, which shows the busy window and starts a timer; OnUpdate sends
 * the queued ClientFriends packet once Length seconds have passed.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

/// <summary>
/// 나의 타입별 친구들
/// </summary>
public class MyFriendsWnd : Wnd
{
  /// <summary>
  /// 탭 타입
  /// </summary>
  public enum ViewType
  {
    /// <summary>
    /// The names match both the toggle child objects and the clicked button names, the integer
    /// values select the sort in SortFriendsList, and MAX bounds the toggle loop in SetView.
    /// </summary>
    ButtonTabLogoutDate = 0,
    ButtonTabRankType = 1,
    ButtonTabNamePeriod = 2,
    MAX = 3
  }

  protected const string ButtonNameDeck = "ButtonDeck";
  protected const string ButtonNameDelete = "ButtonDelete";
  protected const string ButtonNameInfo = "ButtonInfo";
  protected const string ButtonNameFriendlyMatch = "ButtonFriendlyMatch";

  /// <summary>
  /// Seconds OnUpdate waits after SendFriends before sending the request.
  /// </summary>
  protected const float Length = 1.5f;

  public enum MessageActionType
  {
    Delete = 0,
    FriendlyMatch = 1
  }

  /// <summary>
  /// Request kind queued by SendFriends and sent by OnUpdate.
  /// </summary>
  private SendActionFriends.SubType subType;

  /// <summary>
  /// 프리팹 종류
  /// </summary>
  protected enum Prefab
  {
    FriendsItem = 0
  }

  /// <summary>
  /// 보내기 상태
  /// </summary>
  protected enum State
  {
    None = 0,
    Send = 1
  }

  /// <summary>
  /// 전송 대기 시작 시간
  /// </summary>
  protected float lapse;

  /// <summary>
  /// 친구 계정
  /// </summary>
  protected int friendsAccount;

  protected UserManager userManager;
  protected UIScrollView uiScrollView;
  protected UIGrid uiGrid;
  protected SendActionManager sendActionManager;
  protected FriendsWnd friendsWnd;
  protected HighRankDeckWnd highRankDeckWnd;
  protected HighRankDeckShowBigWnd ShowBigWnd;
  /// <summary>
  /// Send while a request waits for OnUpdate, None otherwise.
  /// </summary>
  protected State state;
  protected BusyWnd busyWnd;

  /// <summary>
  /// 버튼 별 토글 기능
  /// </summary>
  protected Dictionary<ViewType, UIToggle> toggles = new Dictionary<ViewType, UIToggle>();

  /// <summary>
  /// 라벨의 기본 칼라
  /// </summary>
  protected Color baseLabelColor = new Color(137.0f / byte.MaxValue, 138.0f / byte.MaxValue, 153.0f / byte.MaxValue);

  private MyFriendsInfoWnd myFriendsInfoWnd;
  /// <summary>
  /// Clicked object awaiting confirmation in MessageAction; it is cleared once acted on.
  /// </summary>
  private GameObject friendsitem;
  private FriendlyMatchWnd friendlyMatchWnd;

  public MyFriendsWnd()
  {

  }

  public override void SetType()
  {
    wndType = WndType.MyFriends;
  }

  protected override void OnInit()
  {
    // Each lookup returns early on failure. A missing dependency therefore also skips
    // SetWndVariable and InitUILabelSetter at the end and leaves the later fields null.
    userManager = MonoSingleton<UtilManager>.Instance.FindComponent<UserManager>("UserManager");
    if (null == userManager)
    {
      MonoSingleton<CLog>.Instance.ErrorLog((int)ERROR.USER_MANAGER);
      return;
    }

    uiGrid = MonoSingleton<UtilManager>.Instance.GetChild<UIGrid>("Container/Scroll View/Grid", transform);
    if (null == uiGrid)
    {
      MonoSingleton<CLog>.Instance.ErrorLog((int)ERROR.GRID);
      return;
    }

    uiScrollView = MonoSingleton<UtilManager>.Instance.GetChild<UIScrollView>("Container/Scroll View", transform);
    if (null == uiScrollView)
    {
      MonoSingleton<CLog>.Instance.ErrorLog((int)ERROR.SCROLLVIEW);
      return;
    }

    // The parent must be a FriendsWnd, because the deck windows below are found through it.
    friendsWnd = parentWnd.GetComponent<FriendsWnd>();
    if (null == friendsWnd)
    {
      MonoSingleton<CLog>.Instance.ErrorLog((int)ERROR.FRIENDS_WND);
      return;
    }

    sendActionManager = MonoSingleton<UtilManager>.Instance.FindComponent<SendActionManager>("SendActionManager");
    if (null == sendActionManager)
    {
      MonoSingleton<CLog>.Instance.ErrorLog((int)ERROR.ACTION_MANAGER);
      return;
    }

    highRankDeckWnd = friendsWnd.FindChild(WndType.HighRankDeck) as HighRankDeckWnd;
    if (null == highRankDeckWnd)
    {
      MonoSingleton<CLog>.Instance.ErrorLog((int)ERROR.HIGH_RANK_DECK);
      return;
    }

    ShowBigWnd = highRankDeckWnd.FindChild(WndType.HighRankDeckShowBig) as HighRankDeckShowBigWnd;
    if (null == ShowBigWnd)
    {
      MonoSingleton<CLog>.Instance.ErrorLog((int)ERROR.HIGH_RANK_DECK_SHOW_BIG);
      return;
    }

    var theTopWnd = MonoSingleton<UtilManager>.Instance.FindComponent<TopWnd>("TopWnd");
    if (null == theTopWnd)
    {
      MonoSingleton<CLog>.Instance.ErrorLog((int)ERROR.TOP_WND);
      return;
    }

    friendlyMatchWnd = theTopWnd.FindChild(WndType.FriendlyMatch) as FriendlyMatchWnd;
    if (null == friendlyMatchWnd)
    {
      MonoSingleton<CLog>.Instance.ErrorLog((int)ERROR.FRIENDLY_MATCH);
      return;
    }

    // SendFriends does nothing while this is null.
    busyWnd = theTopWnd.Find(WndType.Busy) as BusyWnd;
    if (null == busyWnd)
    {
      MonoSingleton<CLog>.Instance.ErrorLog((int)ERROR.FRIENDS_WND);
      return;
    }

    SetWndVariable();
    InitUILabelSetter();
  }

  /// <summary>
  /// Virtual so a derived window can look up different children and toggles.
  /// </summary>
  protected virtual void SetWndVariable()
  {
    myFriendsInfoWnd = FindChild(WndType.MyFriendsInfo) as MyFriendsInfoWnd;
    if (null == myFriendsInfoWnd)
    {
      MonoSingleton<CLog>.Instance.ErrorLog();
      return;
    }

    toggles.Clear();
    AddToggle(ViewType.ButtonTabLogoutDate, transform);
    AddToggle(ViewType.ButtonTabRankType, transform);
    AddToggle(ViewType.ButtonTabNamePeriod, transform);
  }

  protected override void InitUILabelSetter()
  {
    uiLabelSetter.Init(this.transform);
    uiLabelSetter.AddLabelPathAndTextType("ButtonTabLogoutDate/Label", TextType.MyFriendsWnd_InitUILabelSetter01);
    uiLabelSetter.AddLabelPathAndTextType("ButtonTabRankType/Label", TextType.MyFriendsWnd_InitUILabelSetter02);
    uiLabelSetter.AddLabelPathAndTextType("ButtonTabNamePeriod/Label", TextType.MyFriendsWnd_InitUILabelSetter03);
    uiLabelSetter.SetUILabelText();
  }

  protected UIToggle AddToggle(ViewType theType, Transform theTransform)
  {
    UIToggle theToggle = MonoSingleton<UtilManager>.Instance.GetChild<UIToggle>(theType.ToString(), theTransform);
    if (null == theToggle)
    {
      MonoSingleton<CLog>.Instance.ErrorLog();
      return null;
    }

    toggles.Add(theType, theToggle);

    return theToggle;
  }

  protected override void OnShow()
  {
    // Asks the server for connection state each time the window is shown, passing account 0 and an
    // empty string with the CheckConnect subtype.
    sendActionManager.AddArgument(SendActionFriends.SubType.CheckConnect);
    sendActionManager.AddArgument(0);
    sendActionManager.AddArgument(string.Empty);
    sendActionManager.Do(ClientPacketID.ClientFriends);
  }

  /// <summary>
  /// 보기 설정
  /// </summary>
  public void SetView(ViewType showType)
  {
    if (false == toggles.ContainsKey(showType))
    {
      MonoSingleton<CLog>.Instance.ErrorLog();
      return;
    }

    // Sorting happens before the rebuild. It carries over to ShowFriends only if GetDatas returns
    // the same list both times.
    SortFriendsList((int)showType);

    ShowFriends(FriendsData.Type.Friend);

    // Indexes every view type below MAX, so all three toggles must have been registered by
    // SetWndVariable.
    for (ViewType i = 0; i < MyFriendsWnd.ViewType.MAX; i++)
    {
      toggles[i].Set(false);
    }

    toggles[showType].Set(true);
    ApplyGradient(showType.ToString());
  }

  /// <summary>
  /// 뷰 타입 별 친구리스트 정렬
  /// </summary>
  /// <param name="showType">Show type.</param>
  private void SortFriendsList(int showType)
  {
    // 0 sorts by logout date, 1 by rank type, and any other value by nickname.
    var currentList = userManager.Friends.GetDatas(userManager.MyAccount);

    if (showType == 0)
      currentList.Sort(FriendsData.LogoutDateSort);
    else if (showType == 1)
      currentList.Sort(FriendsData.RankTypeSort);
    else
      currentList.Sort(FriendsData.NicknameSort);
  }

  /// <summary>
  /// 친구 리스트 표시
  /// </summary>
  protected void ShowFriends(FriendsData.Type type)
  {
    if (null == uiGrid || null == uiScrollView)
    {
      MonoSingleton<CLog>.Instance.ErrorLog();
      return;
    }

    // Old items are removed first so a re-sort never duplicates rows.
    DestroyGridChilds();
    var _datas = userManager.Friends.GetDatas(userManager.MyAccount);
    // Numbers are 1-based and count only matching entries. For example, a Friend entry, a
    // non-matching entry, then a Friend entry get numbers 1 and 2.
    var _number = 1;

    foreach (var _data in _datas)
    {
      if (_data.TheType != (int)type)
      {
        continue;
      }

      AddChild(_number, _data, uiGrid.gameObject, GetPrefab((int)Prefab.FriendsItem));
      _number++;
    }

    ResetPosition();
  }

  protected void DestroyGridChilds()
  {
    if (null == uiGrid)
    {
      MonoSingleton<CLog>.Instance.ErrorLog();
      return;
    }

    // Children without a RankingItem are logged and skipped here.
    foreach (Transform child in uiGrid.transform)
    {
      var _rankingItem = child.GetComponent<RankingItem>();
      if (null == _rankingItem)
      {
        MonoSingleton<CLog>.Instance.ErrorLog();
        continue;
      }

      Destroy(child.gameObject);
    }

    // This removes every remaining grid child regardless of component.
    NGUITools.DestroyChildren(uiGrid.transform);
  }

  protected void AddChild(
    int number,
    FriendsData theData,
    GameObject theParentGameObject,
    GameObject thePrefab
  )
  {
    GameObject _theGameObject = NGUITools.AddChild(theParentGameObject, thePrefab);
    if (null == _theGameObject)
    {
      MonoSingleton<CLog>.Instance.ErrorLog((int)ERROR.PARAMETER1);
      return;
    }

    FriendsItem _friendsItem = _theGameObject.GetComponent<FriendsItem>();
    if (null == _friendsItem)
    {
      MonoSingleton<CLog>.Instance.ErrorLog((int)ERROR.PARAMETER2);
      return;
    }

    _friendsItem.Init(
      theData.TheFriendAccount,
      number,
      theData.ThePoint,
      theData.TheRankType,
      theData.TheNickname,
      theData.TheNation
    );
    _friendsItem.SetLogoutDate(theData.CurrentConnect, theData.LogoutDate);
    _friendsItem.FriendsType = theData.TheType;
    // The icon depends on this window's wndType, set in SetType.
    _friendsItem.SetIconByWndType(wndType);
    MonoSingleton<UtilManager>.Instance.SetFontAndAtlas(_theGameObject.transform);
  }

  protected void ResetPosition()
  {
    // The grid repositions its children on its next update, and the scroll view returns to its
    // start.
    uiGrid.repositionNow = true;
    uiScrollView.ResetPosition();
  }


  /// <summary>
  /// 버튼 기능 그라데이션
  /// </summary>
  /// <param name="buttonName">Button name.</param>
  protected void ApplyGradient(string buttonName)
  {
    UILabel _theLabel = null;
    foreach (KeyValuePair<ViewType, UIToggle> set in toggles)
    {
      _theLabel = set.Value.GetComponentInChildren<UILabel>();
      if (null == _theLabel)
      {
        MonoSingleton<CLog>.Instance.ErrorLog((int)ERROR.PARAMETER1);
        // Returning here leaves the remaining tab labels in their previous colors.
        return;
      }

      // Matches on the toggle's GameObject name, which SetView passes as the ViewType name.
      if (set.Value.gameObject.name.Equals(buttonName))
      {
        _theLabel.color = Color.white;
        _theLabel.applyGradient = true;
        continue;
      }

      _theLabel.color = baseLabelColor;
      _theLabel.applyGradient = false;
    }
  }

  public override void OnClick(string buttonName, GameObject theGameObject)
  {
    // These are separate ifs, but every button name is distinct, so at most one branch runs per
    // click.
    if (buttonName.Equals(ViewType.ButtonTabLogoutDate.ToString()))
    {
      MonoSingleton<SoundManager>.Instance.Play(Sound.Type.CommonClick);
      SetView(ViewType.ButtonTabLogoutDate);
    }

    if (buttonName.Equals(ViewType.ButtonTabRankType.ToString()))
    {
      MonoSingleton<SoundManager>.Instance.Play(Sound.Type.CommonClick);
      SetView(ViewType.ButtonTabRankType);
    }

    if (buttonName.Equals(ViewType.ButtonTabNamePeriod.ToString()))
    {
      MonoSingleton<SoundManager>.Instance.Play(Sound.Type.CommonClick);
      SetView(ViewType.ButtonTabNamePeriod);
    }

    if (buttonName.Equals(ButtonNameDelete))
    {
      MonoSingleton<SoundManager>.Instance.Play(Sound.Type.CommonClick);
      // Kept so MessageAction knows which friend to delete once the player confirms.
      friendsitem = theGameObject;
      Message(
        MonoSingleton<TextManager>.Instance.GetValue(TextType.MyFriendsWnd_OnClick01),
        MessageWnd.Type.OkCancel,
        this,
        MessageActionType.Delete
      );
    }

    if (buttonName.Equals(ButtonNameInfo))
    {
      MonoSingleton<SoundManager>.Instance.Play(Sound.Type.CommonClick);
      // Info needs no confirmation and goes straight to the delayed send.
      SendFriends(theGameObject, SendActionFriends.SubType.Info);
    }

    if (buttonName.Equals(ButtonNameFriendlyMatch))
    {
      MonoSingleton<SoundManager>.Instance.Play(Sound.Type.CommonClick);

      friendsitem = theGameObject;
      var _friendsItem = GetFriendsItem(theGameObject);
      if (null == _friendsItem)
      {
        // GetFriendsItem has already logged the failure.
        return;
      }

      Message(
        string.Format(MonoSingleton<TextManager>.Instance.GetValue(TextType.MyFriendsWnd_OnClick02), _friendsItem.NickName),
        MessageWnd.Type.OkCancel,
        this,
        MessageActionType.FriendlyMatch
      );
    }
  }

  public override void MessageAction(object actionType)
  {
    // The cast works because Message was given a MessageActionType value.
    var _type = (MessageActionType)actionType;

    if (_type == MessageActionType.Delete && friendsitem != null)
    {
      // Deletion takes the same delayed path through OnUpdate as Info.
      SendFriends(friendsitem, SendActionFriends.SubType.Delete);
      friendsitem = null;
    }

    if (_type == MessageActionType.FriendlyMatch && friendsitem != null)
    {
      var _friendsItem = GetFriendsItem(friendsitem.gameObject);
      if (_friendsItem == null || _friendsItem.Account <= 0)
      {
        return;
      }

      // The invite is sent at once rather than through the OnUpdate timer.
      sendActionManager.AddArgument(SendActionFriendlyMatch.SubType.RqeustToFriend);
      sendActionManager.AddArgument(_friendsItem.Account); // 초대위한 계정
      sendActionManager.Do(ClientPacketID.ClientFriendlyMatch);
      friendlyMatchWnd.ShowRequest(_friendsItem.NickName, _friendsItem.Account);
      friendsitem = null;
    }
  }

  protected override void OnUpdate()
  {
    if (state == State.None)
    {
      return;
    }

    // For example, with lapse 10.0 the request waits at time 11.4 and is sent at 11.5.
    if (Time.time - lapse < Length)
    {
      return;
    }

    // State is reset before sending, so each SendFriends call yields one packet.
    state = State.None;

    sendActionManager.AddArgument(subType);
    sendActionManager.AddArgument(friendsAccount);
    sendActionManager.Do(ClientPacketID.ClientFriends);
  }

  protected void SendFriends(GameObject theGameObject, SendActionFriends.SubType theSubType)
  {
    var _friendsItem = GetFriendsItem(theGameObject);

    if (null == _friendsItem || _friendsItem.Account <= 0 || null == busyWnd)
    {
      return;
    }

    // A second call before the delay ends overwrites the pending account and subtype and restarts
    // the timer.
    lapse = Time.time;
    state = State.Send;
    friendsAccount = _friendsItem.Account;
    subType = theSubType;

    busyWnd.Show();
  }

  protected FriendsItem GetFriendsItem(GameObject theGameObject)
  {
    // Searches the object and its ancestors, so a button nested inside a list item still finds the
    // item.
    var _theFriendsItem = theGameObject.GetComponentInParent<FriendsItem>();
    if (null == _theFriendsItem)
    {
      MonoSingleton<CLog>.Instance.ErrorLog();
      return null;
    }

    return _theFriendsItem;
  }

  /// <summary>
  /// 남의 고가덱 보기
  /// </summary>
  protected void ShowDeck(GameObject theGameObject)
  {
    if (null == highRankDeckWnd
      || null == ShowBigWnd
      || null == sendActionManager
    )
    {
      MonoSingleton<CLog>.Instance.ErrorLog();
      return;
    }

    MonoSingleton<SoundManager>.Instance.Play(Sound.Type.CommonClick);

    var _friendsItem = GetFriendsItem(theGameObject);
    if (null == _friendsItem || _friendsItem.Account <= 0)
    {
      return;
    }
    highRankDeckWnd.SetNickName(_friendsItem.NickName);
    // A deck already cached for this account is shown directly; otherwise it is requested from the
    // server.
    if (highRankDeckWnd.CheckDeckData(_friendsItem.Account))
    {
      highRankDeckWnd.AddCardInfos(_friendsItem.Account);
      highRankDeckWnd.Show();
      return;
    }

    sendActionManager.AddArgument(_friendsItem.Account);
    sendActionManager.Do(ClientPacketID.ClientHighRankDeck);
  }

  /// <summary>
  /// 친구정보 보기
  /// </summary>
  public void ShowFriendsInfo(int theAccount, int leaderType, int level, int point,
    int type, int streak, int win, int topPoint, int ranking)
  {
    if (null == myFriendsInfoWnd)
    {
      MonoSingleton<CLog>.Instance.ErrorLog();
      return;
    }

    // Forwards the server-supplied stats unchanged to the info child window before showing it.
    myFriendsInfoWnd.SetFriendInfo(theAccount, leaderType, level, point, type, streak, win, topPoint, ranking);
    myFriendsInfoWnd.Show();
  }
}
