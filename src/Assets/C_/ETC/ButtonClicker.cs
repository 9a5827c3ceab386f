using UnityEngine;

/// <summary>
/// 버튼 클릭 대체 컴포넌트
/// </summary>
public class ButtonClicker : MonoBehaviour
{
    /// <summary>
    /// 버튼 명(기본 값: 빈 문자열)
    /// </summary>
    string buttonName = string.Empty;

    /// <summary>
    /// 버튼 명 프로퍼티
    /// </summary>
    public string ButtonName { get { return buttonName; } }

    /// <summary>
    /// 시작
    /// </summary>
    void Start()
    {
        // 부모의 Wnd를 찾아서 AddClickEvent 보내기
        Wnd theWnd = GetComponentInParent<Wnd>();
        // Without a parent Wnd the button is never registered. Its name is set only after
        // AddClickEvent, so ButtonName is still empty while AddClickEvent runs.
        if (theWnd == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog();
            return;
        }

        // 클릭 이벤트 추가
        theWnd.AddClickEvent(this);

        // 버튼 명 초기화
        buttonName = gameObject.name;
    }
}
