/*
 * Configures the advanced challenge window by reusing its parent challenge window and replacing
 * only setup, label text, display and three fixed values. OnInit looks up the managers and child
 * transforms in order and stops at the first missing one, logging codes 1 to 5; labels are set at
 * the end of OnInit. OnShow then hides the buff description box and refreshes items and lines
 * using the transforms OnInit found.
 */
using UnityEngine;

/// <summary>
/// 지하실 윈도우
/// </summary>
public class ChallengeAdvancedWnd : ChallengeBeginningWnd
{
    /// <summary>
    /// 타입 설정
    /// </summary>
    public override void SetType()
    {
        wndType = WndType.ChallengeAdvanced;
    }

    /// <summary>
    /// 초기화
    /// </summary>
    protected override void OnInit()
    {
        // 액션 보내는 매니저 컴포넌트 찾기
        sendActionManager = MonoSingleton<UtilManager>.Instance.FindComponent<SendActionManager>("SendActionManager");
        if (sendActionManager == null)
        {
            // Each failure returns early, so later fields such as items, lines and panel stay
            // unassigned; the distinct log codes show which lookup failed.
            MonoSingleton<CLog>.Instance.ErrorLog(1);
            return;
        }

        UIPanel uiPanel = GetComponentInChildren<UIPanel>();
        if (uiPanel == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(2);
            return;
        }

        // 아이템 트랜스폼 찾기
        items = uiPanel.transform.FindChild(GameObjectNameItems);
        if (items == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(3);
            return;
        }

        // 선 트랜스폼 찾기
        lines = uiPanel.transform.FindChild(GameObjectNameLines);
        if (lines == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(4);
            return;
        }


        // 유저 매니저 컴포넌트 찾기
        userManager = MonoSingleton<UtilManager>.Instance.FindComponent<UserManager>("UserManager");
        if (userManager == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(5);
            return;
        }

        // These two lookups are not null-checked here; OnShow checks panel before using it.
        panel = MonoSingleton<UtilManager>.Instance.GetChild<UIPanel>(GameObjectNamePanelBox, uiPanel.transform);
        spriteIndicator = MonoSingleton<UtilManager>.Instance.GetChild<UISprite>(GameObjectNameIndicator, uiPanel.transform);

        setter.Init();

        //도전하기 빨리혹은 고급 으로 텍스트가 바뀌기때문에 이곳으로 옮겼습니다.
        InitUILabelSetter();
    }

    protected override void InitUILabelSetter()
    {
        // Init must run first so the label paths below resolve relative to this window;
        // SetUILabelText then writes the text for every registered path at once.
        uiLabelSetter.Init(transform);
        uiLabelSetter.AddLabelPathAndTextType("Panel/PanelBox/ButtonOK/Label", TextType.ChallengeBeginningWnd_InitUILabelSetter);
        uiLabelSetter.AddLabelPathAndTextType("Panel/PanelBox/Reward/Label", TextType.TrainingWnd_InitUILabelSetter03);
        uiLabelSetter.AddLabelPathAndTextType("Panel/PanelBox/LabelClear", TextType.TrainingWnd_InitUILabelSetter04);
        uiLabelSetter.AddLabelPathAndTextType("Panel/PanelBox/LabelTitleHint", TextType.GameChallengeWnd_InitUILabelSetter03);
        uiLabelSetter.SetUILabelText();
    }

    /// <summary>
    /// 보이기
    /// </summary>
    protected override void OnShow()
    {

        // If OnInit stopped before assigning panel, the window shows without refreshing items or
        // lines.
        if (panel == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog();
            return;
        }
        // 버프 설명 창 비활성화
        panel.gameObject.SetActive(false);

        // 아이템 업데이트
        UpdateItems();

        // 선 업데이트
        UpdateLines();
    }

    protected override string GetMessageExplanation()
    {
        return "ChallengeAdvancedWnd_OnClick";
    }

    /// <summary>
    /// Fixed values returned in place of the parent window's, like the message key above.
    /// </summary>
    protected override int GetChapterLevel()
    {
        return 107;
    }

    protected override int GetStageStartLevel()
    {
        return 1000;
    }
}
