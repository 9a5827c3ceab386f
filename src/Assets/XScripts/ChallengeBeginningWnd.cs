/*
 * Shows the beginner challenge chapter as a row of stage items joined by line sprites, plus a
 * PanelBox message box that starts closed. OnInit caches the managers and child transforms. OnShow
 * then repaints the items and lines from the player's challenge level through a shared
 * ChallengeItemSetter. Clicking an item fills and opens the box, X closes it, and OK sends a
 * challenge join for the chosen stage. Three virtual hooks supply the hint key prefix, the chapter
 * offset and the stage offset, so a subclass can reuse the rest for another chapter.
 */
using UnityEngine;

public class ChallengeBeginningWnd : Wnd
{
    protected const string ButtonNameOK = "ButtonOK";
    protected const string ButtonNameX = "ButtonX";

    protected const string GameObjectNameItem = "Item";
    protected const string GameObjectNameItems = "Items";
    protected const string GameObjectNameLines = "Lines";
    protected const string GameObjectNamePanelBox = "PanelBox";
    protected const string GameObjectNameIndicator = "SpriteIndicator";
    protected const string GameObjectNameLabel = "Label";

    /// <summary>
    /// Holds the PanelBox message box, not the outer panel that OnInit finds under the same local
    /// name.
    /// </summary>
    protected UIPanel panel;
    protected SendActionManager sendActionManager;
    protected Transform items;
    protected Transform lines;
    protected UserManager userManager;
    protected UISprite spriteIndicator;
    protected UILabel label;

    /// <summary>
    /// Used for item painting, line painting, filling the box and reading item numbers; Init must
    /// run first.
    /// </summary>
    protected ChallengeItemSetter setter = new ChallengeItemSetter();

	public ChallengeBeginningWnd()
    {
	    
	}

    public override void SetType()
    {
        wndType = WndType.ChallengeBeginning;
    }

    protected override void OnInit()
    {
        // Each lookup logs its own numbered error and returns early, so a failure leaves all later
        // fields null and the null guards elsewhere skip their work.
        sendActionManager = MonoSingleton<UtilManager>.Instance.FindComponent<SendActionManager>(TagManager.SendActionManager);
        if (sendActionManager == null) { MonoSingleton<CLog>.Instance.ErrorLog(1); return; }
        UIPanel panel = this.GetComponentInChildren<UIPanel>();
        if (panel == null) { MonoSingleton<CLog>.Instance.ErrorLog(2); return; }
        items = panel.transform.FindChild(ChallengeBeginningWnd.GameObjectNameItems);
        if (items == null) { MonoSingleton<CLog>.Instance.ErrorLog(3); return; }
        lines = panel.transform.FindChild(ChallengeBeginningWnd.GameObjectNameLines);
        if (lines == null) { MonoSingleton<CLog>.Instance.ErrorLog(4); return; }
        userManager = MonoSingleton<UtilManager>.Instance.FindComponent<UserManager>(TagManager.UserManager);
        if (userManager == null) { MonoSingleton<CLog>.Instance.ErrorLog(5); return; }
        // Here panel is the local outer UIPanel; the field gets its PanelBox child, while the
        // indicator and label are also searched under the outer panel.
        this.panel = MonoSingleton<UtilManager>.Instance.GetChild<UIPanel>(ChallengeBeginningWnd.GameObjectNamePanelBox, panel.transform);
        spriteIndicator = MonoSingleton<UtilManager>.Instance.GetChild<UISprite>(ChallengeBeginningWnd.GameObjectNameIndicator, panel.transform);
        label = MonoSingleton<UtilManager>.Instance.GetChild<UILabel>(ChallengeBeginningWnd.GameObjectNameLabel, panel.transform);
        setter.Init();

        InitUILabelSetter();
    }

    protected override void InitUILabelSetter()
    {
        uiLabelSetter.Init(this.transform);
        uiLabelSetter.AddLabelPathAndTextType("Panel/PanelBox/ButtonOK/Label", TextType.ChallengeBeginningWnd_InitUILabelSetter);                                // 확인
        uiLabelSetter.AddLabelPathAndTextType("Panel/Label", TextType.ChallengeTutorialWnd_OnProcessUpdaterEnd02);                                                      // 스테이지가 생성되었습니다.
        uiLabelSetter.AddLabelPathAndTextType("Panel/PanelBox/Reward/Label", TextType.TrainingWnd_InitUILabelSetter03 );                                                // 보상
        uiLabelSetter.AddLabelPathAndTextType("Panel/PanelBox/LabelClear", TextType.TrainingWnd_InitUILabelSetter04 );                                                   // 클리어!!
        uiLabelSetter.AddLabelPathAndTextType("Panel/PanelBox/LabelTitleHint", TextType.GameChallengeWnd_InitUILabelSetter03 );                                          // 도전 스테이지
        uiLabelSetter.SetUILabelText();
    }

    protected override void OnShow()
    {
        if (panel == null || label == null || userManager == null) { MonoSingleton<CLog>.Instance.ErrorLog(); return; }

        // The hint label appears only for players below challenge level 5 who are at tutorial
        // stage ChallengeBeginning05; every other case hides it.
        if ((int)userManager.Player.GetChallengeLevel(userManager.MyAccount) < 5)
        {
            if (userManager.Player.GetTutorialStage(userManager.MyAccount) == TutorialStage.TutorialStageType.ChallengeBeginning05)
            {
                label.gameObject.SetActive(true);                
            }
            else
                label.gameObject.SetActive(false);
        }
        else
        {
            label.gameObject.SetActive(false);
        }
        label.transform.localPosition = new Vector2(475.0f, 240f);


        panel.gameObject.SetActive(false);
        UpdateItems();
        UpdateLines();
    }

    protected virtual void UpdateItems()
    {
        if (userManager == null || spriteIndicator == null) { return; }
        ////////////////////////////////////
        // userManager.Player에는 이전 스테이지 28이 저장되어 있기 때문에, 현재 스테이지 29로 해주어야 한다. 
        ///////////////////////////////////
        int stage = (int)userManager.Player.GetChallengeLevel(userManager.MyAccount) - GetChapterLevel() + 1;
        // Items are numbered from 1 in hierarchy order, so child order must match stage order.
        // Example with offset 0 and challenge level 3: stage is 4, items 1 to 3 are painted
        // cleared, item 4 current, the rest locked.
        int i = 1;
        // Hidden first so that when stage falls outside the item range, no indicator is left from
        // an earlier show.
        SetActiveIndicator(false);
        foreach (Transform child in items)
        {
            setter.SetItem(i, child, stage, GetStageStartLevel());
            if (i == stage)
            {    
                // 인디케이터 붙여주기.
                spriteIndicator.transform.localPosition = child.transform.localPosition + Vector3.up * 70f;
                SetActiveIndicator(true);                
            }
            i++;
        }
    }

    private void SetActiveIndicator(bool active)
    {
        if (spriteIndicator == null) { return; }
        spriteIndicator.gameObject.SetActive(active);
    }

    protected virtual void UpdateLines()
    {
        if (userManager == null) { return; }

        ////////////////////////////////////
        // userManager.Player에는 이전 스테이지 28이 저장되어 있기 때문에, 현재 스테이지 29로 해주어야 한다. 
        ///////////////////////////////////
        int level = (int)userManager.Player.GetChallengeLevel(userManager.MyAccount) - GetChapterLevel() + 1;
        // Starts at 2 so the first line child is lit once level reaches 2. Example with level 4:
        // lines one to three (indices 2 to 4) are lit, line four (index 5) is gray.
        int i = 2;
        foreach (Transform child in lines)
        {
            setter.SetLine(i, child, level);
            // Because i runs one ahead of the child position, this returns right after the last
            // child is painted.
            if (i > lines.childCount) { return; }
            i++;
        }
    }

	public override void OnClick(string buttonName, GameObject theGameObject)
    {
        if (panel == null) { return; }
        // Any button whose name contains "Item" counts as a stage item; its number is copied into
        // the box, where the OK handler reads it back.
        if (buttonName.Contains(ChallengeBeginningWnd.GameObjectNameItem))
        {
            MonoSingleton<SoundManager>.Instance.Play(Sound.Type.CommonClick, 0);
            setter.SetMessageBox(theGameObject, panel.transform, GetMessageExplanation(), GetStageStartLevel());
            panel.gameObject.SetActive(true);
            return;
        }
        else if (buttonName.Equals(ChallengeBeginningWnd.ButtonNameX))
        {
            MonoSingleton<SoundManager>.Instance.Play(Sound.Type.CommonClick, 0);
            panel.gameObject.SetActive(false); 
        }
        else if (buttonName.Equals(ChallengeBeginningWnd.ButtonNameOK))
        {
            MonoSingleton<SoundManager>.Instance.Play(Sound.Type.LobbyMatchClick, 0);
            // The OK button's parent is the message box, whose LabelNumber was written on the item
            // click, so GetIndex recovers the chosen item number.
            Transform parent = theGameObject.transform.parent;
            if (parent == null) { return; }
            Send(setter.GetIndex(parent.gameObject));
        }
	}

    protected void Send(int stageNumber)
    {
        if (sendActionManager == null) { return; }
        // Four arguments are queued first, then Do sends them with the ClientJoin packet id.
        sendActionManager.AddArgument(StageManager.GameType.TypeChallenge);
        sendActionManager.AddArgument(Identifier.Type.None);    // 도전모드에서는 팀 이름을 통해 계정의 식별을 하지 않는다.
        // Item numbers are local to the chapter; item 3 is sent as 3 here but as 103 in
        // ChallengeIntermediateWnd.
        sendActionManager.AddArgument(stageNumber + GetStageStartLevel());
        sendActionManager.AddArgument(0);   // 도전모드에서는 레벨 모드(1~30)을 선택하지 않는다.
        sendActionManager.Do(ClientPacketID.ClientJoin);
    }

    /// <summary>
    /// Prefix of the TextType names read for each item's hint; the setter appends the two-digit
    /// item number.
    /// </summary>
    protected virtual string GetMessageExplanation()
    {
        return "ChallengeBeginningWnd_OnClick";
    }

    /// <summary>
    /// Subtracted from the player's challenge level to find the current item within this chapter.
    /// </summary>
    protected virtual int GetChapterLevel()
    {
        return 0;
    }

    /// <summary>
    /// Added to an item number for gold lookups and for the stage number sent on OK.
    /// </summary>
    protected virtual int GetStageStartLevel()
    {
        return 0;
    }
}
