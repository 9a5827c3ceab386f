using UnityEngine;

/// <summary>
/// 바쁨 표시 윈도우
/// </summary>
public class BusyWnd : Wnd
{
    /// <summary>
    /// 게임오브젝트 명: 원 스프라이트
    /// </summary>
    private const string GameObjectNameCircle = "SpriteCircle";

    /// <summary>
    /// 원 트랜스폼
    /// </summary>
    private Transform transformCircle;
    
    /// <summary>
    /// 타입 설정
    /// </summary>
    public override void SetType()
    {
        wndType = WndType.Busy;
    }

    /// <summary>
    /// 초기화
    /// </summary>
    protected override void OnInit()
    {
        // 원 트랜스폼 찾기
        UIPanel uiPanel = GetComponentInChildren<UIPanel>();
        if (uiPanel == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog();
            return;
        }
        // This stays null if SpriteCircle is missing. OnUpdate then skips the spin silently
        // instead of logging on every call.
        transformCircle = uiPanel.transform.FindChild(GameObjectNameCircle);
    }

    /// <summary>
    /// 업데이트
    /// </summary>
    protected override void OnUpdate()
    {
        // Each call turns the circle a fixed 8 degrees about Z, with no time scaling.
        if (transformCircle == null)
        {
            return;
        }
        // 원 회전
        transformCircle.eulerAngles -= Vector3.forward * 8f;
    }
}
