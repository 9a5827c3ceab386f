/*
 * Shows a visit reward board: a grid of daily reward items built from the x/xvisit XML, with each
 * day up to the current one stamped. OnInit finds the panel, the board tween and the
 * NoticeManager, then loads the XML and builds the items. SetDay hides the panel, shows the window
 * and starts a sub-state machine that OnUpdate steps each frame. The machine waits for the
 * NoticeManager's views to finish or time out, then stamps the items and shows the panel. When the
 * current day's stamp tween ends, it plays a sound and replays the board tween. The OK button
 * plays a click and hides the window.
 */
using UnityEngine;

public class VisitRewardBoardWnd : Wnd
{
    const string ButtonNameOk = "ButtonOk";
    const string GameObjectNameWindow = "SpriteWindow";
    const string GameObjectNameItems = "Items";
    const string LabelNameDay = "LabelDay";
    const string LabelNameValue = "LabelValue";
    const string LabelNameGem = "LabelGem";
    const string LabelNameGold = "LabelGold";
    const string LabelNameFragment = "LabelFragment";
    const string LabelNamePack = "LabelPack";
    const string GameObjectNameStamp = "SpriteStamp";
    const string GameObjectNameStampBack = "SpriteStampBack";
    const string GameObjectNameGem = "Gem";
    const string GameObjectNamePack = "Pack";
    const string GameObjectNameFragment = "Fragment";
    const string GameObjectNameGold = "Gold";
    const string XmlName = "x/xvisit";
    /// <summary>
    /// Seconds each timed wait step allows before moving on.
    /// </summary>
    const float Length = 5.0f;
    const int MaxWidth = 7;

    private int day = 0;
    /// <summary>
    /// Time.time when the current wait step started; compared against Length.
    /// </summary>
    private float lapse = 0;
    private GameObject items = null;
    private XmlVisit xml = null;
    private TweenScale tweenScaleBoard = null;
    /// <summary>
    /// The stamp tween of the current day's item. SetSprites sets it and OnProcessTweenEnd watches
    /// it.
    /// </summary>
    private TweenScale tweenScale = null;
    private SubState subState = SubState.None;
    private UIPanel panel = null;
    private NoticeManager noticeManager = null;

    /// <summary>
    /// Order matters: the value goes to GetPrefab as an int, 0 for VisitItemSmall and 1 for
    /// VisitItem.
    /// </summary>
    private enum PrefabType
    {
        VisitItemSmall,
        VisitItem,
    }

    /// <summary>
    /// Steps run in declared order from ProcessStartWebView to ProcessTweenEnd; None means idle.
    /// </summary>
    private enum SubState
    {
        None,
        ProcessStartWebView,
        ProcessEndWebView,
        ProcessStartLobbyWebView,
        ProcessEndLobbyWebView,
        ProcessTweenEnd,
    }

    //	SetType
    public override void SetType()
    {
        wndType = WndType.VisitRewardBoard;
    }

    #region UIWND FUNCTION
    //	OnInit
    protected override void OnInit()
    {
        panel = GetComponentInChildren<UIPanel>();
        if (panel == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(1);
            return;
        }

        // If the board tween is missing, init stops without logging and nothing is built.
        tweenScaleBoard = MonoSingleton<UtilManager>.Instance.GetChild<TweenScale>(GameObjectNameWindow, panel.transform);
        if (tweenScaleBoard == null)
        {
            return;
        }
        // The Items child of the board is the parent of every reward item AddItems builds.
        Transform transformItems = tweenScaleBoard.transform.FindChild(GameObjectNameItems);

        if (panel == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(2);
            return;
        }

        noticeManager = MonoSingleton<UtilManager>.Instance.FindComponent<NoticeManager>();
        if (noticeManager == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(3);
            return;
        }

        // LoadXml must run before AddItems, which reads xml.rewards.
        items = transformItems.gameObject;
        LoadXml();
        AddItems();
        InitUILabelSetter();        
    }
    #endregion

    protected override void InitUILabelSetter()
    {
        uiLabelSetter.Init(this.transform);
        uiLabelSetter.AddLabelPathAndTextType("Panel/SpriteWindow/LabelTitle", TextType.VisitRewardBoardWnd_InitUILabelSetter01);
        uiLabelSetter.AddLabelPathAndTextType("Panel/SpriteWindow/Label", TextType.VisitRewardBoardWnd_InitUILabelSetter02);
        uiLabelSetter.AddLabelPathAndTextType("Panel/SpriteWindow/ButtonOk/Label", TextType.MyCardWnd_InitUILabelSetter04);

        uiLabelSetter.SetUILabelText();
    }

    // LoadXml
    void LoadXml()
    {
        AssetBundleLoader assetBundleLoader = MonoSingleton<UtilManager>.Instance.FindComponent<AssetBundleLoader>("AssetBundleLoader");
        if (assetBundleLoader == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(1);
            return;
        }
        
        xml = assetBundleLoader.LoadXml<XmlVisit>(XmlName);
        if (xml == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(2);
            return;
        }
    }

    // AddItems
    void AddItems()
    {
        // Clears old items so a rebuild does not duplicate them.
        NGUITools.DestroyChildren(this.items.transform);

        // Spacing in pixels: 118 between columns and 118 down per row.
        int nextRows = 118;
        int dropNextRows = -118;
        int count = xml.rewards.Count;
        for (int i = 0; i < count; ++i)
        {
            PrefabType type = PrefabType.VisitItemSmall;

            // 7 번째마다 VisitItem, 나머지는 VisitItemSmall
            int temp = (i + 1) % 7;
            if (temp == 0)
            {
                type = PrefabType.VisitItem;
            }

            GameObject gameObject = NGUITools.AddChild(items.gameObject, GetPrefab((int)type));
            if (gameObject == null)
            {
                MonoSingleton<CLog>.Instance.ErrorLog();
                return;
            }

            SetItem(i, gameObject, type);

            // 위치 조정
            int x = (i % 7) * nextRows;
            int y = (i / 7) * dropNextRows;

            if (type == PrefabType.VisitItem)
            {
                // Large items are shifted 52 pixels to the right.
                x += 52;
            }

            gameObject.transform.localPosition = new Vector3(x, y);
        }
    }

    //	SetItem
    void SetItem(int index, GameObject theGameObject, PrefabType type)
    {
        if (theGameObject == null)
        {
            return;
        }

        if (index < 0 || index >= xml.rewards.Count)
        {
            return;
        }

        XmlVisit.Reward data = xml.rewards[index];
        if (data == null)
        {
            return;
        }

        // Day labels are 1-based.
        SetLabel(LabelNameDay, index + 1, theGameObject);

        // Large items show all four amounts and toggle their icons; small items show only gold.
        if (type == PrefabType.VisitItem)
        {
            SetLabel(LabelNameGem, data.gem, theGameObject);
            SetLabel(LabelNameGold, data.gold, theGameObject);
            SetLabel(LabelNameFragment, data.fragment, theGameObject);
            SetLabelPack(theGameObject, data);
            SetActiveChild(theGameObject, type, data);
        }
        else
        {
            SetLabel(LabelNameValue, data.gold, theGameObject);
        }
    }

    private void SetLabelPack(GameObject theGameObject, XmlVisit.Reward data)
    {
        if (theGameObject == null || data == null)
        {
            return;
        }

        UILabel UILabel = MonoSingleton<UtilManager>.Instance.GetChild<UILabel>(LabelNamePack, theGameObject.transform);
        if (UILabel == null)
        {
            return;
        }

        // The TextManager text serves as a format string, with the pack amount as its argument.
        UILabel.text = string.Format(MonoSingleton<TextManager>.Instance.GetValue(TextType.VisitRewardWnd_SetLabelPack01), data.pack);
    }

    private void SetLabel(string name, int value, GameObject theGameObject)
    {
        if (theGameObject == null)
        {
            return;
        }

        UILabel UILabel = MonoSingleton<UtilManager>.Instance.GetChild<UILabel>(name, theGameObject.transform);
        if (UILabel == null)
        {
            return;
        }

        UILabel.text = value.ToString();
    }

    // SetActiveChild
    void SetActiveChild(GameObject theGameObject, PrefabType type, XmlVisit.Reward data)
    {
        bool gemActive = false;
        bool fragmentActive = false;
        bool goldActive = false;
        bool packActive = false;

        // Only the first nonzero amount, in the order gem, fragment, gold, pack, is shown; if all
        // are zero every group is hidden. Example: gem 0, fragment 5, gold 100 shows only the
        // fragment group.
        if (data.gem != 0)
        {
            gemActive = true;
        }
        else if (data.fragment != 0)
        {
            fragmentActive = true;
        }
        else if (data.gold != 0)
        {
            goldActive = true;
        }
        else if (data.pack != 0)
        {
            packActive = true;
        }

        // Matching by Contains also catches labels such as LabelGem and LabelGold, so they are
        // hidden along with their icons.
        foreach (Transform child in theGameObject.transform)
        {
            if (child.name.Contains(GameObjectNameGem))
            {
                child.gameObject.SetActive(gemActive);
            }

            if (child.name.Contains(GameObjectNamePack))
            {
                child.gameObject.SetActive(packActive);
            }

            if (child.name.Contains(GameObjectNameGold))
            {
                child.gameObject.SetActive(goldActive);
            }

            if (child.name.Contains(GameObjectNameFragment))
            {
                child.gameObject.SetActive(fragmentActive);
            }
        }
    }

    public override void OnClick(string buttonName, GameObject theGameObject)
    {
        if (buttonName.Equals(ButtonNameOk) == true)
        {
            MonoSingleton<SoundManager>.Instance.Play(Sound.Type.CommonClick, 0);
            Hide();
        }
    }

    // OnUpdate
    protected override void OnUpdate()
    {
        if (subState == SubState.ProcessStartWebView)
        {
            OnProcessStartWebView();
        }
        else if (subState == SubState.ProcessEndWebView)
        {
            OnProcessEndWebView();
        }
        else if (subState == SubState.ProcessStartLobbyWebView)
        {
            OnProcessStartLobbyWebView();
        }
        else if (subState == SubState.ProcessEndLobbyWebView)
        {
            OnProcessEndLobbyWebView();
        }
        else if (subState == SubState.ProcessTweenEnd)
        {
            OnProcessTweenEnd();
        }
    }

    // OnProcessStartWebView
    void OnProcessStartWebView()
    {
        if (noticeManager == null)
        {
            return;
        }
        
        // Waits until the notice manager reports its check done or Length seconds pass, whichever
        // comes first.
        if (noticeManager.TheCheckCafeNotice == false && Time.time - lapse < Length)
        {
            return;
        }

        subState = SubState.ProcessEndWebView;
    }

    // OnProcessEndWebView
    void OnProcessEndWebView()
    {
        if (noticeManager == null)
        {
            return;
        }

        // Waits until the notice manager has no children, then restarts the timer for the next
        // step.
        if (noticeManager.transform.childCount != 0)
        {
            return;
        }

        lapse = Time.time;
        subState = SubState.ProcessStartLobbyWebView;
    }

    // OnProcessStartLobbyWebView
    void OnProcessStartLobbyWebView()
    {
        if (noticeManager == null)
        {
            return;
        }

        // Moves on at once when the notice manager reports it has finished showing.
        if (noticeManager.IsShowComplete())
        {
            subState = SubState.ProcessEndLobbyWebView;
            return;
        }

        // With no notice children it waits up to Length seconds. If any child exists, it moves on
        // at once.
        if (noticeManager.transform.childCount == 0)
        {
            if (Time.time - lapse < Length)
            {
                return;
            }
        }

        subState = SubState.ProcessEndLobbyWebView;
    }

    // OnProcessEndLobbyWebView
    void OnProcessEndLobbyWebView()
    {
        if (noticeManager == null || panel == null)
        {
            return;
        }

        // Waits for any open notice children to close before revealing the board.
        if (noticeManager.transform.childCount != 0)
        {
            return;
        }

        SetSprites();
        // The panel stays hidden from SetDay until this point.
        panel.gameObject.SetActive(true);

        subState = SubState.ProcessTweenEnd;
    }

    // SetSprites
    void SetSprites()
    {
        int count = 0;
        // count is 1-based. Example: day 3 fully stamps items 1 and 2, starts the stamp tween on
        // item 3 with its back hidden, and leaves items 4 and later unchanged.
        foreach (Transform child in items.transform)
        {
            count++;

            if (count > day)
            {
                continue;
            }

            SetActiveSprite(GameObjectNameStamp, true, child.gameObject);
            SetActiveSprite(GameObjectNameStampBack, true, child.gameObject);

            if (count == day)
            {
                SetActiveSprite(GameObjectNameStampBack, false, child.gameObject);

                // If day is larger than the number of items, tweenScale is not set here.
                tweenScale = MonoSingleton<UtilManager>.Instance.GetChild<TweenScale>(GameObjectNameStamp, child);
                if (tweenScale != null)
                {
                    tweenScale.ResetToBeginning();
                    tweenScale.PlayForward(); 
                }
            }
        }
    }

    private void SetActiveSprite(string name, bool active, GameObject theGameObject)
    {
        if (theGameObject == null)
        {
            return;
        }

        UISprite spriteBack = MonoSingleton<UtilManager>.Instance.GetChild<UISprite>(name, theGameObject.transform);
        if (spriteBack == null)
        {
            return;
        }

        spriteBack.gameObject.SetActive(active);    
    }

    // OnProcessTweenEnd
    void OnProcessTweenEnd()
    {
        if (tweenScale == null ||  tweenScaleBoard == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(1);
            subState = SubState.None;
            return;
        }

        // Polls until the forward play reaches its end value.
        if (tweenScale.tweenFactor != 1.0f)
        {
            return;
        }

        Transform transformParent = tweenScale.transform.parent;
        if (transformParent == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(2);
            subState = SubState.None;
            return;
        }

        // Shows the stamp back that SetSprites hid, now that the stamp has landed.
        SetActiveSprite(GameObjectNameStampBack, true, transformParent.gameObject);
        MonoSingleton<SoundManager>.Instance.Play(Sound.Type.MadScientistSkillFire, 0);

        // Replays the board's own scale tween.
        tweenScaleBoard.ResetToBeginning();
        tweenScaleBoard.PlayForward();

        subState = SubState.None;
    }

    public void SetDay(int theDay)
    {
        // Days are 1-based; 0 or less is rejected.
        if (theDay < 1)
        {
            MonoSingleton<CLog>.Instance.ErrorLog();
            return;
        }

        if (panel == null)
        {
            return;
        }

        // Stays hidden until the notice steps finish; see OnProcessEndLobbyWebView.
        panel.gameObject.SetActive(false);

        this.day = theDay;
        Show();

        // Starts the wait timer and the sub-state machine that OnUpdate drives.
        lapse = Time.time;
        subState = SubState.ProcessStartWebView;
    }

}
