using UnityEngine;

/// <summary>
/// 게임 중 중요 알림 창.
/// </summary>
public class ImportantNoticeWnd : Wnd
{
    public override void SetType()
    {
        wndType = WndType.ImportantNotice;
    }
}
