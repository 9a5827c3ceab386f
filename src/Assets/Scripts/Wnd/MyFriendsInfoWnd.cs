/*
 * Shows one friend's profile as a popup inside the friends screen: leader portrait, level,
 * nickname, nation sprite and ranking figures. SetFriendInfo fills it from its arguments plus the
 * stored friend record, and remembers the account. The deck button then either opens the cached
 * deck in the deck window or sends a deck request for that account.
 */
using UnityEngine;
using System.Collections.Generic;
public class MyFriendsInfoWnd : Wnd
{
    private enum Label
    {
        LabelClan,
        LabelLevel,
        LabelNickName,
    }
    private const string ButtonNameDeck = "ButtonDeck";
    private const string ButtonNameClose = "ButtonClose";
    private UserManager userManager;
    private SendActionManager sendActionManager;

    private FriendsWnd friendsWnd;

    private HighRankDeckWnd highRankDeckWnd;
    private HighRankDeckShowBigWnd ShowBigWnd;

    private UISprite spriteNation;
    private UISprite spriteLeader;

    /// <summary>
    /// Stays 0 until SetFriendInfo succeeds, and ShowDeck does nothing for values of 0 or below.
    /// </summary>
    private int friendAccount;

    private CardInfoManager cardInfoManager;
    private AtlasManager atlasManager;

    private LabelManager<Label> labelManager = new LabelManager<Label>();

    private MyRankingSetter myRankSetter = new MyRankingSetter();

    public override void SetType()
    {
        wndType = WndType.MyFriendsInfo;
    }

    /// <summary>
    /// The friends window is reached through TopWnd, and the deck windows through the friends
    /// window. Any failed lookup logs its number and skips the remaining setup.
    /// </summary>
    protected override void OnInit()
    {
        userManager = UtilManager.Instance.FindComponent<UserManager>("UserManager");
        if (userManager == null)
        {
            CLog.Instance.ErrorLog(1);
            return;
        }
        TopWnd topWnd = UtilManager.Instance.FindComponent<TopWnd>("TopWnd");
        if (null == topWnd)
        {
            CLog.Instance.ErrorLog(2);
            return;
        }

        friendsWnd = topWnd.FindChild(WndType.Friends) as FriendsWnd;
        if (null == friendsWnd)
        {
            CLog.Instance.ErrorLog(3);
            return;
        }

        sendActionManager = UtilManager.Instance.FindComponent<SendActionManager>("SendActionManager");
        if (sendActionManager == null)
        {
            CLog.Instance.ErrorLog(4);
            return;
        }
        
        highRankDeckWnd = friendsWnd.FindChild(WndType.HighRankDeck) as HighRankDeckWnd;
        if (highRankDeckWnd == null)
        {
            CLog.Instance.ErrorLog(5);
            return;
        }
        ShowBigWnd = highRankDeckWnd.FindChild(WndType.HighRankDeckShowBig) as HighRankDeckShowBigWnd;
        if (ShowBigWnd == null)
        {
            CLog.Instance.ErrorLog(6);
            return;
        }

        cardInfoManager = UtilManager.Instance.FindComponent<CardInfoManager>("CardInfoManager");
        if (null == cardInfoManager)
        {
            CLog.Instance.ErrorLog(7);
            return;
        }

        atlasManager = UtilManager.Instance.FindComponent<AtlasManager>("AtlasManager");
        if (null == atlasManager)
        {
            CLog.Instance.ErrorLog(8);
            return;
        }

        // These sprites are not checked here; SetFriendInfo refuses to run while either is null.
        spriteLeader = UtilManager.Instance.GetChild<UISprite>("SpriteLeader", transform);
        spriteNation = UtilManager.Instance.GetChild<UISprite>("SpriteNation", transform);

        labelManager.Attach(transform);

        myRankSetter.Init(transform);


        InitUILabelSetter();
    }
    protected override void InitUILabelSetter()
    {

        myRankSetter.AddTextType();


        uiLabelSetter.Init(transform);
        uiLabelSetter.AddLabelPathAndTextType("LabelFriendLevel", TextType.MyFriendsInfoWnd_InitUILabelSetter01);
        uiLabelSetter.AddLabelPathAndTextType("LabelFriendClan", TextType.MyFriendsInfoWnd_InitUILabelSetter02);
        uiLabelSetter.AddLabelPathAndTextType("LabelClan", TextType.MyFriendsInfoWnd_InitUILabelSetter03);

        uiLabelSetter.AddLabelPathAndTextType("LabelFriendRanking", TextType.RankingWnd_InitUILabelSetter04);
        uiLabelSetter.AddLabelPathAndTextType("LabelFriendStreak", TextType.RankingWnd_InitUILabelSetter05);
        uiLabelSetter.AddLabelPathAndTextType("LabelFriendWin", TextType.RankingWnd_InitUILabelSetter06);
        uiLabelSetter.AddLabelPathAndTextType("LabelFriendTopPoint", TextType.RankingWnd_InitUILabelSetter07);

        uiLabelSetter.AddLabelPathAndTextType("ButtonDeck/Label", TextType.RankingItem_InitUILabelSetter01);
        uiLabelSetter.AddLabelPathAndTextType("LabelName", TextType.OptionWnd_InitUILabelSetter03);

        uiLabelSetter.SetUILabelText();
    }
    /// <summary>
    /// The two checks are independent ifs, but a button name can match only one of them.
    /// </summary>
    public override void OnClick(string buttonName, GameObject theGameObject)
    {
        if (buttonName.Equals(ButtonNameClose))
        {
            SoundManager.Instance.Play(Sound.Type.CommonClick, 0);
            Hide();
        }
        if (buttonName.Equals(ButtonNameDeck))
        {
            SoundManager.Instance.Play(Sound.Type.CommonClick, 0);
            ShowDeck();
        }
    }

    /// <summary>
    /// The friend must be in the current account's friend list; otherwise nothing is updated and
    /// the previous friend's data and account stay. Level comes from the argument, while nickname
    /// and nation come from the stored record.
    /// </summary>
    public void SetFriendInfo(int theAccount, int leaderType, int level, int point, int type, int streak, int win, int topPoint, int ranking)
    {
        List<FriendsData> friendsData = userManager.Friends.GetDatas(userManager.MyAccount);
        FriendsData friend = friendsData.Find(x => x.TheFriendAccount == theAccount);
        if (friend == null || spriteLeader == null || spriteNation == null)
        {
            CLog.Instance.ErrorLog();
            return;
        }

        friendAccount = theAccount;

        SetLeaderSprite((Identifier.Type)leaderType);

        labelManager.SetLabel(Label.LabelLevel, level.ToString());
        labelManager.SetLabel(Label.LabelNickName, friend.TheNickname);

        // The sprite name is the name of the Nation.Type enum member cast from the stored nation
        // value.
        spriteNation.spriteName = ((Nation.Type)friend.TheNation).ToString();

        myRankSetter.ShowRanking((Rank.Type)type, point, streak, win, topPoint, ranking);
    }

    /// <summary>
    /// Uses a two-step lookup: identifier by type, then ability by the identifier's type. The
    /// ability's Illustration value chooses the atlas, and its sprite name chooses the image.
    /// </summary>
    private void SetLeaderSprite(Identifier.Type theType)
    {
        Identifier theIdentifier = cardInfoManager.GetIdentifier(theType);
        if (null == theIdentifier)
        {
            CLog.Instance.ErrorLog(1);
            return;
        }

        Ability theAbility = cardInfoManager.GetAbility(theIdentifier.TheType);
        if (null == theAbility)
        {
            CLog.Instance.ErrorLog(2);
            return;
        }

        spriteLeader.atlas = LoadAtlas((AtlasManager.AtlasType)theAbility.Illustration);
        spriteLeader.spriteName = theAbility.IllustrationSpriteName;
    }

    /// <summary>
    /// Returns null without logging when the manager loads no object, and logs when the object has
    /// no UIAtlas.
    /// </summary>
    private UIAtlas LoadAtlas(AtlasManager.AtlasType type)
    {
        if (null == atlasManager)
        {
            CLog.Instance.ErrorLog(1);
            return null;
        }

        GameObject gameObject = atlasManager.Load(type, true);
        if (null == gameObject)
            return null;

        UIAtlas theAtlas = gameObject.GetComponent<UIAtlas>();
        if (null == theAtlas)
        {
            CLog.Instance.ErrorLog(2);
            return null;
        }
        return theAtlas;
    }

    /// <summary>
    /// The deck window gets the nickname label first so it has it whether the deck opens now or
    /// after a request.
    /// </summary>
    private void ShowDeck()
    {
        if (null == highRankDeckWnd || null == ShowBigWnd || null == sendActionManager)
        {
            CLog.Instance.ErrorLog();
            return;
        }

        SoundManager.Instance.Play(Sound.Type.CommonClick, 0);

        if (0 >= friendAccount)
            return;


        highRankDeckWnd.SetNickName(labelManager.GetLabel(Label.LabelNickName));

        // A cached deck opens at once. Otherwise the account is added as an argument before Do
        // sends ClientHighRankDeck, and the window is not shown here.
        if (highRankDeckWnd.CheckDeckData(friendAccount) == true)
        {
            highRankDeckWnd.AddCardInfos(friendAccount);
            highRankDeckWnd.Show();
        }
        else
        {
            sendActionManager.AddArgument(friendAccount);
            sendActionManager.Do(ClientPacketID.ClientHighRankDeck);
        }
    }
}
