using UnityEngine;

/// <summary>
/// 서버 응답을 기다리는 중임을 알리는 창. NetworkDelayManager가 열고 닫는다.
/// </summary>
public class NetWorkIndicatorWnd : Wnd
{
    public override void SetType()
    {
        wndType = WndType.NetWorkIndicator;
    }
}
