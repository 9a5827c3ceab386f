using UnityEngine;

/// <summary>
/// 부 정보.
/// @date 2014/03/20 NoticeWealthWnd
/// </summary>
public class NoticeWealthWnd : Wnd
{
    /// <summary> 레이블의 이름. </summary>
    private const string LabelName = "Label";

    /// <summary> 카드 정보 매니저. </summary>
    private CardInfoManager cardInfoManager;	

    /// <summary> 레이블. </summary>
    private UILabel label;
    
    /// <summary>
    /// 타입 설정.
    /// @date 2014/03/20 SetType
    /// </summary>
    public override void SetType()
    {
        wndType = WndType.NoticeWealth;
    }

    /// <summary>
    /// 초기화.
    /// @date 2014/03/20 OnInit
    /// </summary>
    protected override void OnInit()
    {
        // 카드 정보 매니저.
        cardInfoManager = MonoSingleton<UtilManager>.Instance.FindComponent<CardInfoManager>("CardInfoManager");
        // If the manager is missing, OnInit returns before the label lookup. The label then stays
        // null, and every Show(nickname, type) call logs and displays nothing.
        if(cardInfoManager == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog();
            return;
        }

        // 레이블.
        label = MonoSingleton<UtilManager>.Instance.GetChild<UILabel>(LabelName, transform);
    }

    /// <summary>
    /// 타입에 대한 문자열 표시.
    /// @date 2014/03/20 Show
    /// </summary>
    public void Show(string nickname, int type)
    {
        // 레이블.
        if(label == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog();
            return;
        }

        // 텍스트..
        label.text = string.Format(MonoSingleton<TextManager>.Instance.GetValue(TextType.NoticeWealthWnd_Show), nickname, Name(type));

        // 표시.
        Show();
    }

    /// <summary>
    /// Name.
    /// </summary>
    private string Name(int type)
    {
        // 카드 정보 매니저.
        if(cardInfoManager == null)
        {
            // On failure Name returns an empty string instead of aborting, so Show still displays
            // the message with a blank name slot.
            MonoSingleton<CLog>.Instance.ErrorLog(1);
            return string.Empty;
        }

        // 식별자.
        Identifier identifier = cardInfoManager.GetIdentifier(((Identifier.Type)type));
        // The int is cast to Identifier.Type unchecked, so a value with no identifier ends up
        // here.
        if(identifier == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(2);
            return string.Empty;
        }

        // 이름 얻기.
        return identifier.GetName();
    }
}
