/*
 * Reuses the beginner challenge window for the intermediate chapter with the same lookups and
 * click handling. Here item positions start from challenge level 11, stages are offset by 100, and
 * hint texts use their own key prefix. Unlike the base window, it never looks up the hint label.
 */
using UnityEngine;

public class ChallengeIntermediateWnd : ChallengeBeginningWnd
{
    public ChallengeIntermediateWnd()
    {

    }

    public override void SetType()
    {
        wndType = WndType.ChallengeIntermediate;
    }

    protected override void OnInit()
    {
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
        this.panel = MonoSingleton<UtilManager>.Instance.GetChild<UIPanel>(ChallengeBeginningWnd.GameObjectNamePanelBox, panel.transform);
        spriteIndicator = MonoSingleton<UtilManager>.Instance.GetChild<UISprite>(ChallengeBeginningWnd.GameObjectNameIndicator, panel.transform);
        setter.Init();

        InitUILabelSetter();
    }

    protected override void InitUILabelSetter()
    {
        uiLabelSetter.Init(this.transform);
        uiLabelSetter.AddLabelPathAndTextType("Panel/PanelBox/ButtonOK/Label", TextType.ChallengeBeginningWnd_InitUILabelSetter);                                // 확인
        uiLabelSetter.AddLabelPathAndTextType("Panel/PanelBox/Reward/Label", TextType.TrainingWnd_InitUILabelSetter03);                                                // 보상
        uiLabelSetter.AddLabelPathAndTextType("Panel/PanelBox/LabelClear", TextType.TrainingWnd_InitUILabelSetter04);                                                   // 클리어!!
        uiLabelSetter.AddLabelPathAndTextType("Panel/PanelBox/LabelTitleHint", TextType.GameChallengeWnd_InitUILabelSetter03);                                          // 도전 스테이지
        uiLabelSetter.SetUILabelText();
    }

    protected override void OnShow()
    {
        // Only the message box is checked, because label stays null in this window and the base
        // guard would log and stop on it.
        if (panel == null) { MonoSingleton<CLog>.Instance.ErrorLog(); return; }
        panel.gameObject.SetActive(false);
        UpdateItems();
        UpdateLines();
    }

    protected override string GetMessageExplanation()
    {
        // Hint keys become this prefix plus two digits, e.g. item 4 reads
        // ChallengeIntermediateWnd_OnClick04.
        return "ChallengeIntermediateWnd_OnClick";
    }

    protected override int GetChapterLevel()
    {
        // With offset 11, challenge level 14 gives current item 14 - 11 + 1 = 4, so items 1 to 3
        // show as cleared.
        return 11;
    }

    protected override int GetStageStartLevel()
    {
        // Item 4 therefore looks up gold for challenge level 104 and sends stage 104 when OK is
        // pressed.
        return 100;
    }
}
