/*
 * Runs the ranking window. It lists up to 200 top-ranked players in a scrolling grid and shows the
 * user's own ranking and a reward panel. It also opens a deck view for a clicked player. Entries
 * arrive through ClearHighRanks and AddHighRanks, and the change flag tells ShowHighRankings on
 * the next show whether to rebuild the grid or only reposition it. CheckHighRanks reports whether
 * the list is empty or belongs to an earlier ranking day. OnClick sends back presses to the
 * topmost open layer first.
 */
using System.Collections.Generic;

using UnityEngine;

public class RankingWnd : Wnd
{
    /// <summary>
    /// Plain data for one list row, kept until the grid is rebuilt and then passed field by field
    /// to RankingItem.Init.
    /// </summary>
    public class HighRank
    {
        public string nickName;
        public int account;
        public int point;
        public int type;
        public int ranking;
        public int nation;

        public HighRank(string theNickName, int theAccount, int thePoint, int theType, int theRanking, int theNation)
        {
            nickName = theNickName;
            account = theAccount;
            point = thePoint;
            type = theType;
            ranking = theRanking;
            nation = theNation; 
        }
    }

    private enum Prefab
    {
        RankingItem
    }

    private const string ButtonNameBack = "ButtonBack";
    private const string ButtonNameSpriteDeck = "SpriteDeck";
    private const string ButtonNameRankReward = "ButtonRankReward";
    private const string ButtonNameClose = "ButtonClose";
    private const string PanelNamePanelReward = "PanelReward";

    /// <summary>
    /// Cap on stored entries; AddHighRanks silently drops anything past it.
    /// </summary>
    private const int Max = 200;

    /// <summary>
    /// Day of month of the current ranking day, compared by CheckHighRanks to detect the daily
    /// reset.
    /// </summary>
    private int date;

    /// <summary>
    /// True when the grid no longer matches highRanks or the labels were refreshed;
    /// ShowHighRankings clears it after a rebuild.
    /// </summary>
    private bool change;

    private UIPanel panelReward;
    private UIGrid uiGrid;
    private UIScrollView uiScrollView;
    
    private XmlRank xml;
    private SendActionManager sendActionManager;
    private HighRankDeckWnd highRankDeckWnd;
    private HighRankDeckShowBigWnd ShowBigWnd;
    private UserManager userManager;

    private MyRankingSetter myRankSetter = new MyRankingSetter();

    private List<HighRank> highRanks = new List<HighRank>();

    public override void SetType()
    {
        wndType = WndType.Ranking;
    }
    
    /// <summary>
    /// Resolves every dependency in order. The first missing one logs its own code (1 to 9) and
    /// ends init, leaving later fields null; OnClick and OnShow test some of these fields before
    /// use.
    /// </summary>
    protected override void OnInit()
    {
        backButtonName = "backButton";

        uiGrid = MonoSingleton<UtilManager>.Instance.GetChild<UIGrid>("Container/Scroll View/Grid", transform);

        if (uiGrid == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(1);

            return;
        }
        
        uiScrollView = GetComponentInChildren<UIScrollView>();

        if (uiScrollView == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(2);

            return;
        }

        AssetBundleLoader assetBundleLoader = MonoSingleton<UtilManager>.Instance.
            FindComponent<AssetBundleLoader>("AssetBundleLoader");

        if (assetBundleLoader == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(3);

            return;
        }

        xml = assetBundleLoader.LoadXml<XmlRank>("x/r/xrank");

        if (xml == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(4);

            return;
        }

        sendActionManager = MonoSingleton<UtilManager>.Instance.FindComponent<SendActionManager>("SendActionManager");

        if (sendActionManager == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(5);

            return;
        }
        
        highRankDeckWnd = FindChild(WndType.HighRankDeck) as HighRankDeckWnd;

        if (highRankDeckWnd == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(6);

            return;
        }
        
        ShowBigWnd = highRankDeckWnd.FindChild(WndType.HighRankDeckShowBig) as HighRankDeckShowBigWnd;

        if (ShowBigWnd == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(7);

            return;
        }

        panelReward = MonoSingleton<UtilManager>.Instance.GetChild<UIPanel>(PanelNamePanelReward, transform);

        if (panelReward == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(8);

            return;
        }
        
        userManager = MonoSingleton<UtilManager>.Instance.FindComponent<UserManager>("UserManager");

        if (userManager == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(9);

            return;
        }

        myRankSetter.Init(transform);

        // Cleared here but set again by InitUILabelSetter below, so the first show always builds
        // the grid.
        change = false;

        date = currentDate();

        highRanks.Clear();
        
        DestroyGridChilds();

        InitUILabelSetter();
    }

    /// <summary>
    /// Shifts the current time back by initHour hours and ten more minutes, so the day changes at
    /// initHour:10. With initHour 5, 05:05 on the 12th counts as the 11th and 05:15 as the 12th.
    /// Only the day of month is returned.
    /// </summary>
    private int currentDate()
    {
        System.DateTime dt = System.DateTime.Now.AddHours(-xml.initHour);
        
        dt = dt.AddMinutes(-10);
        
        return dt.Day;
    }
    
    private void DestroyGridChilds()
    {
        if (uiGrid == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog();

            return;
        }

        // Rows with a RankingItem are destroyed one by one. Any other child is logged here and
        // removed by the DestroyChildren call after the loop.
        foreach (Transform t in uiGrid.transform)
        {
            RankingItem item = t.GetComponent<RankingItem>();

            if (item == null)
            {
                MonoSingleton<CLog>.Instance.ErrorLog();

                continue;
            }

            Destroy(t.gameObject);
        }
        
        NGUITools.DestroyChildren(uiGrid.transform);
    }

    /// <summary>
    /// Sets change, so a label refresh also makes the next show rebuild the rows.
    /// </summary>
    protected override void InitUILabelSetter()
    {
        change = true;

        myRankSetter.AddTextType();
        
        uiLabelSetter.Init(transform);

        uiLabelSetter.AddLabelPathAndTextType("LabelRank", TextType.RankingWnd_InitUILabelSetter01);
        
        uiLabelSetter.AddLabelPathAndTextType("LabelHighRanks", TextType.RankingWnd_InitUILabelSetter02);

        uiLabelSetter.AddLabelPathAndTextType("LabelMyRank", TextType.RankingWnd_InitUILabelSetter03);
        uiLabelSetter.AddLabelPathAndTextType("LabelMyRanking", TextType.RankingWnd_InitUILabelSetter04);
        uiLabelSetter.AddLabelPathAndTextType("LabelMyStreak", TextType.RankingWnd_InitUILabelSetter05);
        uiLabelSetter.AddLabelPathAndTextType("LabelMyWin", TextType.RankingWnd_InitUILabelSetter06);
        uiLabelSetter.AddLabelPathAndTextType("LabelMyTopPoint", TextType.RankingWnd_InitUILabelSetter07);

        uiLabelSetter.AddLabelPathAndTextType("LabelSeason", TextType.RankingWnd_InitUILabelSetter08);
        uiLabelSetter.AddLabelPathAndTextType("ButtonRankReward/Label", TextType.RankingWnd_InitUILabelSetter09);
        
        // The reward panel title reuses the reward button's text type. The special labels share
        // type 10 for the top two divisions and type 11 for the other three.
        uiLabelSetter.AddLabelPathAndTextType("PanelReward/LabelReward", TextType.RankingWnd_InitUILabelSetter09);
        
        uiLabelSetter.AddLabelPathAndTextType("PanelReward/SpriteMillenniumStar/SpriteSpecial/Label", TextType.RankingWnd_InitUILabelSetter10);
        uiLabelSetter.AddLabelPathAndTextType("PanelReward/SpriteDiamond/SpriteSpecial/Label", TextType.RankingWnd_InitUILabelSetter10);

        uiLabelSetter.AddLabelPathAndTextType("PanelReward/SpritePlatinum/SpriteSpecial/Label", TextType.RankingWnd_InitUILabelSetter11);
        uiLabelSetter.AddLabelPathAndTextType("PanelReward/SpriteGold/SpriteSpecial/Label", TextType.RankingWnd_InitUILabelSetter11);
        uiLabelSetter.AddLabelPathAndTextType("PanelReward/SpriteSilver/SpriteSpecial/Label", TextType.RankingWnd_InitUILabelSetter11);

        uiLabelSetter.AddLabelPathAndTextType("PanelReward/SpriteMillenniumStar/Label", TextType.RankUpDownEvent_SetLabelRankNotice06);
        uiLabelSetter.AddLabelPathAndTextType("PanelReward/SpriteDiamond/Label", TextType.RankUpDownEvent_SetLabelRankNotice05);
        uiLabelSetter.AddLabelPathAndTextType("PanelReward/SpritePlatinum/Label", TextType.RankUpDownEvent_SetLabelRankNotice04);
        uiLabelSetter.AddLabelPathAndTextType("PanelReward/SpriteGold/Label", TextType.RankUpDownEvent_SetLabelRankNotice03);
        uiLabelSetter.AddLabelPathAndTextType("PanelReward/SpriteSilver/Label", TextType.RankUpDownEvent_SetLabelRankNotice02);

        uiLabelSetter.SetUILabelText();
    }

    public override void OnClick(string buttonName, GameObject theGameObject)
    {
        if (highRankDeckWnd == null || sendActionManager == null || panelReward == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog();

            return;
        }

        // Each press closes only the topmost layer: first the reward panel, then the enlarged
        // card, then the deck window, and otherwise it switches to the lobby.
        if (buttonName.Equals(ButtonNameBack) || buttonName.Equals(backButtonName))
        {
            if (panelReward.isActiveAndEnabled)
            {
                panelReward.gameObject.SetActive(false);
                
                return;
            }

            if (ShowBigWnd.IsShow())
            {
                MonoSingleton<SoundManager>.Instance.Play(Sound.Type.MyCardOutCard);

                ShowBigWnd.TweenPlayReverse();
                
                return;
            }
            MonoSingleton<SoundManager>.Instance.Play(Sound.Type.CommonClick);

            if (highRankDeckWnd.IsShow())
            {
                highRankDeckWnd.Hide();
            }
            else
            {
                Change(wndType, WndType.Lobby);
            }
        }

        if (buttonName.Equals(ButtonNameSpriteDeck))
        {
            MonoSingleton<SoundManager>.Instance.Play(Sound.Type.CommonClick);

            RankingItem rankItem = theGameObject.GetComponentInParent<RankingItem>();

            if (rankItem == null)
            {
                MonoSingleton<CLog>.Instance.ErrorLog();

                return;
            }

            // Rows with a negative account open no deck.
            if (rankItem.Account < 0)
            {
                return;
            }
            
            highRankDeckWnd.SetNickName(rankItem.NickName);

            // Uses the deck window's cached cards when it already holds this account; otherwise it
            // sends a ClientHighRankDeck request carrying the account.
            if (highRankDeckWnd.CheckDeckData(rankItem.Account))
            {
                highRankDeckWnd.AddCardInfos(rankItem.Account);
                
                highRankDeckWnd.Show();
            }
            else
            {
                sendActionManager.AddArgument(rankItem.Account);
                sendActionManager.Do(ClientPacketID.ClientHighRankDeck);
            }
        }

        if(buttonName.Equals(ButtonNameRankReward))
        {
            MonoSingleton<SoundManager>.Instance.Play(Sound.Type.CommonClick);
            
            panelReward.gameObject.SetActive(true);
        }

        if(buttonName.Equals(ButtonNameClose))
        {
            MonoSingleton<SoundManager>.Instance.Play(Sound.Type.CommonClick);
            
            panelReward.gameObject.SetActive(false);
        }
    }

    protected override void OnShow()
    {
        if (userManager == null)
        {
            return;
        }

        // The tutorial child is shown only while the user's ranking tutorial is in the Play state.
        if (userManager.Tutorial.GetRanking(userManager.MyAccount) == Tutorial.Type.Play)
        {
            ShowChild(WndType.RankingTutorial);
        }
        else
        {
            HideChild(WndType.RankingTutorial);
        }
        
        myRankSetter.ShowMyRanking();

        ShowHighRankings();
    }

    private void ShowHighRankings()
    {
        if (uiGrid == null || uiScrollView == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog();

            return;
        }

        // Without new data, only the grid layout and scroll position are reset and the existing
        // rows are kept.
        if (!change)
        {
            ResetPosition();

            return;
        }

        // Rebuild: remove the old rows, create one RankingItem prefab per stored entry in list
        // order, then lay them out.
        DestroyGridChilds();

        foreach (HighRank item in highRanks)
        {
            AddChild(item, uiGrid.gameObject, GetPrefab((int)Prefab.RankingItem));
        }
        
        ResetPosition();

        change = false;
    }

    private void ResetPosition()
    {
        // Asks the grid to lay out its children again, then returns the scroll view to its start.
        uiGrid.repositionNow = true;
        
        uiScrollView.ResetPosition();
    }

    private void AddChild(HighRank theData, GameObject theParentGameObject, GameObject thePrefab)
    {
        GameObject child = NGUITools.AddChild(theParentGameObject, thePrefab);

        if (child == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(1);

            return;
        }

        RankingItem rankingItem = child.GetComponent<RankingItem>();

        if (rankingItem == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(2);

            return;
        }

        rankingItem.Init(theData.account, theData.ranking, theData.point, theData.type, theData.nickName, theData.nation);
        
        // Applies the font and atlas setup to the new row after its contents are set.
        MonoSingleton<UtilManager>.Instance.SetFontAndAtlas(child.transform);
    }

    /// <summary>
    /// Does not set change, so the grid shows these entries only after ClearHighRanks or
    /// InitUILabelSetter has set it.
    /// </summary>
    public void AddHighRanks(string theNickName, int theAccount, int thePoint, int theType, int theRanking, int theNation)
    {
        if (highRanks.Count >= Max)
        {
            return;
        }
        
        highRanks.Add(new HighRank(theNickName, theAccount, thePoint, theType, theRanking, theNation));
    }

    public void ClearHighRanks()
    {
        change = true;

        highRanks.Clear();
    }

    /// <summary>
    /// True means the list should be fetched again: either it is empty, or the ranking day has
    /// moved on since the last check. In the second case date is updated, so later calls return
    /// false until the next reset.
    /// </summary>
    public bool CheckHighRanks()
    {
        if (highRanks.Count == 0)
        {
            return true;
        }

        if (currentDate() != date)
        {
            date = currentDate();
            
            return true;
        }

        return false;
    }

    /// <summary>
    /// Closes the deck window along with the ranking window.
    /// </summary>
    protected override void OnHide()
    {
        HideChild(WndType.HighRankDeck);
    }
}
