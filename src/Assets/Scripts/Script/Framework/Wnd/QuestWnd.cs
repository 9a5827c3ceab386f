/*
 * Shows the player's quests in a scrolling NGUI grid with two tabs, Daily and Achievement. OnInit
 * caches managers and child windows. OnShow refreshes the currency child windows, loads the Daily
 * tab and shows or hides the tutorial child according to the tutorial stage. Load rebuilds the
 * grid from the account's quest data, lights each tab's new-marker when that tab has a completed
 * quest, and adds items whose kind belongs to the current tab. The checked toggle is the only
 * record of the current tab: Refresh and GetCurrentViewType read it, and QuestTutorialWnd relies
 * on it and on GetTopItem. The Get button sends an exchange request for one quest.
 */
using System.Collections.Generic;
using UnityEngine;

public class QuestWnd : Wnd 
{
    public enum ViewType {
        Daily,
        Achievement,
    }

    /// <summary>
    /// Index of the quest item prefab passed to GetPrefab.
    /// </summary>
    private const int ItemIndex = 0;
    private const string ButtonNameBack = "ButtonBack";
    private const string ButtonNameTabDaily = "ButtonTabDaily";
    private const string ButtonNameTabAchievement = "ButtonTabAchievement";
    private const string ButtonNameGet = "ButtonGet";
    /// <summary>
    /// The New sprites are paths relative to this window's transform, beneath each tab button.
    /// </summary>
    private const string SpriteNameDailyNew = "ButtonTabDaily/SpriteNew";
    private const string SpriteNameAchievementNew = "ButtonTabAchievement/SpriteNew";

    private UIGrid uigrid = null;
    private UIScrollView uiScrollView = null;
    private UserManager userManager = null;
    private SendActionManager sendActionManager = null;
    private PlayerGoldWnd playerGoldWnd = null;
    private PlayerGemWnd playerGemWnd = null;
    private PlayerFragmentWnd playerFragmentWnd = null;
    private QuestGiveManager questGiveManager = null;
    private ReportWnd reportWnd = null;
    /// <summary>
    /// Maps each tab to its toggle. Whichever toggle has value true is taken as the current view.
    /// </summary>
    private Dictionary<ViewType, UIToggle> toggles = new Dictionary<ViewType, UIToggle>();
    private UISprite spriteDailyNew = null;
    private UISprite spriteAchievementNew = null;
    /// <summary>
    /// Created on the first OnShow and reused on later showings.
    /// </summary>
    private Effect effectQuestNPC = null;
    
    public QuestWnd()
    {
        
    }

    public override void SetType()
    {
        wndType = WndType.Quest;
    }
    
    /// <summary>
    /// Each failed lookup logs its own code from 1 to 10 and returns. The labels, toggles and New
    /// sprites are set up only when every lookup succeeds.
    /// </summary>
    protected override void OnInit()
    {
        backButtonName = "backButton";
        uigrid = GetComponentInChildren<UIGrid>();
        if (uigrid == null)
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
        userManager = MonoSingleton<UtilManager>.Instance.FindComponent<UserManager>("UserManager");
        if (userManager == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(3);
            return;
        }
        sendActionManager = MonoSingleton<UtilManager>.Instance.FindComponent<SendActionManager>("SendActionManager");
        if (sendActionManager == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(4);
            return;
        }
        playerGoldWnd = FindChild(WndType.PlayerGold) as PlayerGoldWnd;
        if (playerGoldWnd == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(5);
            return;
        }
        playerGemWnd = FindChild(WndType.PlayerGem) as PlayerGemWnd;
        if (playerGemWnd == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(6);
            return;
        }
        playerFragmentWnd = FindChild(WndType.PlayerFragment) as PlayerFragmentWnd;
        if (playerFragmentWnd == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(7);
            return;
        }
        questGiveManager = MonoSingleton<UtilManager>.Instance.FindComponent<QuestGiveManager>("QuestGiveManager");
        if (questGiveManager == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(8);
            return;
        }
        TopWnd topWnd = MonoSingleton<UtilManager>.Instance.FindComponent<TopWnd>("TopWnd");
        if (topWnd == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(9);
            return;
        }
        reportWnd = topWnd.Find(WndType.Report) as ReportWnd;
        if (reportWnd == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(10);
            return;
        }
        InitUILabelSetter();    
        AddToggles();
        spriteDailyNew = MonoSingleton<UtilManager>.Instance.GetChild<UISprite>(SpriteNameDailyNew, transform);
        spriteAchievementNew = MonoSingleton<UtilManager>.Instance.GetChild<UISprite>(SpriteNameAchievementNew, transform);
    }

    protected override void InitUILabelSetter()
    {
        uiLabelSetter.Init(transform);
        uiLabelSetter.AddLabelPathAndTextType("Label", TextType.QuestWnd_InitUILabelSetter01);
        uiLabelSetter.AddLabelPathAndTextType("ButtonTabDaily/Label", TextType.QuestWnd_InitUILabelSetter02);
        uiLabelSetter.AddLabelPathAndTextType("ButtonTabAchievement/Label", TextType.QuestWnd_InitUILabelSetter03);
        uiLabelSetter.SetUILabelText();
    }

    private void AddToggles()
    {
        // Cleared first so a repeated call doesn't add a duplicate key. If the Daily toggle is
        // missing, Achievement is never added either.
        toggles.Clear();
        UIToggle toggle = MonoSingleton<UtilManager>.Instance.GetChild<UIToggle>(ButtonNameTabDaily, transform);
        if (toggle == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(1);
            return;
        }
        toggles.Add(ViewType.Daily, toggle);
        toggle = MonoSingleton<UtilManager>.Instance.GetChild<UIToggle>(ButtonNameTabAchievement, transform);
        if (toggle == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(2);
            return;
        }
        toggles.Add(ViewType.Achievement, toggle);
    }

    protected override void OnShow()
    {
        if (playerGoldWnd == null || userManager == null || playerGemWnd == null || playerFragmentWnd == null || questGiveManager == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog();
            return;
        }
        
        if (effectQuestNPC == null)
        {
            EffectManager manager = MonoSingleton<UtilManager>.Instance.FindComponent<EffectManager>();
            if (manager == null)
            {
                MonoSingleton<CLog>.Instance.ErrorLog();
                return;
            }
            effectQuestNPC = manager.Create(Effect.Type.UIQuestNPC, transform, null, true, true);
        }

        playerGoldWnd.SetGold();
        playerGemWnd.SetGem();
        playerFragmentWnd.SetFragment();
        // Always opens on the Daily tab with the scroll reset, whatever tab was open before.
        Load(ViewType.Daily, true);
        ComputeShowTutorial();
        MonoSingleton<GA>.Instance.LogScreen("Quest");
    }

    /// <summary>
    /// The tutorial child is shown only when the stage equals Quest exactly. Any other stage hides
    /// it.
    /// </summary>
    private void ComputeShowTutorial()
    {
        if (userManager.Player.GetTutorialStage(userManager.MyAccount) != TutorialStage.TutorialStageType.Quest)
        {
            HideChild(WndType.QuestTutorial);
        }
        else
        {
            ShowChild(WndType.QuestTutorial);
        }
    }

    private void Load(ViewType viewType, bool scrollResetPosition)
    {
        if (userManager == null || uigrid == null || uiScrollView == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(1);
            return;
        }
        IList<QuestData> questDatas = userManager.Quest.GetDatas(userManager.MyAccount);
        if (questDatas == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(2);
            return;
        }
        // Both markers are turned off, then ShowTabNew turns them on again from every quest, not
        // only the ones listed. In the Achievement view, a completed daily quest still lights the
        // Daily marker.
        TabNew(ViewType.Daily, false);
        TabNew(ViewType.Achievement, false);
        Toggle(viewType);
        DestroyGridChilds();
        foreach (QuestData data in questDatas)
        {
            XmlQuestGive.QuestGive give = questGiveManager.Get(data.Type, data.SubType);
            ShowTabNew(data, give);
            AddChild(viewType, data, give);
        }
        // repositionNow makes the grid lay out its children on its next update, using
        // QuestItem.AscendingSort.
        uigrid.onCustomSort = QuestItem.AscendingSort;
        uigrid.repositionNow = true;
        // Refresh passes false, so reloading after a change keeps the current scroll position.
        if (scrollResetPosition)
        {
            uiScrollView.ResetPosition();
        }
    }

    private void DestroyGridChilds()
    {
        if (uigrid == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog();
            return;
        }
        foreach (Transform item in uigrid.transform) 
        {
            Destroy(item.gameObject);
        }
        NGUITools.DestroyChildren(uigrid.transform);
    }

    /// <summary>
    /// Filters quests per tab. Kind 0 is never listed. Daily drops kind 3, Achievement drops kinds
    /// 1 and 2, and quests in the Used state are skipped. For example, a kind 2 quest is listed
    /// under Daily but not under Achievement.
    /// </summary>
    private void AddChild(ViewType viewType, QuestData data, XmlQuestGive.QuestGive questGive)
    {
        if (data == null || questGive == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(1);
            return;
        }
        if (questGive.kind == 0)
        {
            return;
        }
        if (viewType == ViewType.Daily && questGive.kind == 3)
        {
            return;
        }
        if (viewType == ViewType.Achievement && questGive.kind == 1)
        {
            return;
        }
        if (viewType == ViewType.Achievement && questGive.kind == 2)
        {
            return;
        }
        if (data.State == (int)QuestState.Used)
        {
            return;
        }
        GameObject child = NGUITools.AddChild(uigrid.gameObject, GetPrefab(ItemIndex));
        if (child == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(2);
            return;
        }
        QuestItem item = child.GetComponent<QuestItem>();
        if (item == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(3);
            return;
        }
        // Font and atlas are applied before Init and Set fill in the item.
        MonoSingleton<UtilManager>.Instance.SetFontAndAtlas(child.transform);
        item.Init();
        item.Set(data, questGive);
    }

    /// <summary>
    /// Unchecks every toggle, then checks the requested one. If the requested view has no toggle,
    /// all stay unchecked and GetCurrentViewType falls back to Daily.
    /// </summary>
    private void Toggle(ViewType viewType)
    {
        foreach (var toggle in toggles)
        {
            toggle.Value.value = false;
        }
        if (!toggles.ContainsKey(viewType))
        {
            MonoSingleton<CLog>.Instance.ErrorLog();
            return;
        }
        toggles[viewType].value = true;
    }

    private void TabNew(ViewType viewType, bool active)
    {
        if (spriteDailyNew == null || spriteAchievementNew == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog();
            return;
        }
        if (viewType == ViewType.Daily)
        {
            spriteDailyNew.gameObject.SetActive(active);
        }
        else if (viewType == ViewType.Achievement)
        {
            spriteAchievementNew.gameObject.SetActive(active);
        }
    }

    /// <summary>
    /// Only a Complete quest lights a marker: kind 3 maps to Achievement, kinds 1 and 2 to Daily.
    /// Any other kind, including 0, logs an error and lights nothing.
    /// </summary>
    private void ShowTabNew(QuestData data, XmlQuestGive.QuestGive questGive)
    {
        if (data == null || questGive == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(1);
            return;
        }
        if (data.State != (int)QuestState.Complete)
        {
            return;
        }
        ViewType viewType;
        if (questGive.kind == 3)
        {
            viewType = ViewType.Achievement;
        }
        else if (questGive.kind == 1 || questGive.kind == 2)
        {
            viewType = ViewType.Daily;
        }
        else
        {
            MonoSingleton<CLog>.Instance.ErrorLog(2);
            return;
        }
        TabNew(viewType, true);
    }

    public override void OnClick(string buttonName, GameObject theGameObject)
    {
        MonoSingleton<SoundManager>.Instance.Play(Sound.Type.CommonClick);
        // Accepts either the named back button or the base class's backButtonName. Leaving is
        // blocked until the tutorial stage is at least Shop in enum order.
        if (buttonName.Equals(ButtonNameBack) || buttonName.Equals(backButtonName))
        {
            if (userManager == null)
            {
                return;
            }
            if (userManager.Player.GetTutorialStage(userManager.MyAccount) < TutorialStage.TutorialStageType.Shop)
            {
                return;
            }
            Change(wndType, WndType.Lobby);
        }
        else if (buttonName.Equals(ButtonNameGet))
        {
            // Finds the QuestItem that the pressed Get button belongs to. It then queues the quest
            // exchange subtype and the item Id as arguments before sending the exchange packet.
            // The grid is not reloaded here.
            QuestItem item = theGameObject.GetComponentInParent<QuestItem>();
            if (item == null || sendActionManager == null)
            {
                MonoSingleton<CLog>.Instance.ErrorLog();
                return;
            }
            sendActionManager.AddArgument(SendActionExchange.SubType.Quest);
            sendActionManager.AddArgument(item.Id);
            sendActionManager.Do(ClientPacketID.ClientExchange);
        }
        else if (buttonName.Equals(ButtonNameTabDaily))
        {
            Load(ViewType.Daily, true);
        }
        else if (buttonName.Equals(ButtonNameTabAchievement))
        {
            Load(ViewType.Achievement, true);
        }
    }

    /// <summary>
    /// Does nothing while hidden. Otherwise it reloads the first checked tab without resetting the
    /// scroll. If no toggle is checked, nothing reloads.
    /// </summary>
    public void Refresh()
    {
        if (!IsShow())
        {
            return;
        }
        foreach (var toggle in toggles)
        {
            if (!toggle.Value.value)
            {
                continue;
            }
            Load(toggle.Key, false);
            return;
        }
    }

    /// <summary>
    /// Returns the first checked toggle's view, or Daily when none is checked.
    /// </summary>
    public ViewType GetCurrentViewType()
    {
        foreach (var toggle in toggles)
        {
            if (!toggle.Value.value)
            {
                continue;
            }      
            return toggle.Key;
        }
        return ViewType.Daily;
    }

    /// <summary>
    /// Returns the grid child at the local origin, where UIGrid places its first cell after
    /// sorting. Returns null when the grid is empty or no child sits at the origin.
    /// </summary>
    public Transform GetTopItem()
    {
        if (uigrid == null || uigrid.transform.childCount == 0)
        {
            return null;
        }
        foreach (Transform item in uigrid.transform)
        {
            if (item.localPosition != Vector3.zero)
            {
                continue;
            }
            return item;
        }
        return null;
    }
}
