using UnityEngine;

public class TempUnitWnd : Wnd
{
    //////////////////////////////////////////////////////////////////////////
    // variables
    //////////////////////////////////////////////////////////////////////////
    /// <summary>
    /// 좌표 변환을 위한 UI Camera
    /// </summary>
    private Camera uiCamera = null;

    /// <summary>
    /// 인게임 유닛들의 발언 내용 출력
    /// </summary>
    private UILabel label = null;

    /// <summary>
    /// 유닛들의 발언 내용을 알리는 tween
    /// </summary>
    private TweenScale tween = null;

    //////////////////////////////////////////////////////////////////////////
    // functions
    //////////////////////////////////////////////////////////////////////////
    public TempUnitWnd()
        : base()
    {
    }

    /// <summary>
    /// wnd 타입을 설정해줍니다.
    /// </summary>
    public override void SetType()
    {
        wndType = WndType.TempUnit;
    }

    /// <summary>
    /// ui camera, tween, label을 찾아 초기화합니다.
    /// </summary>
    protected override void OnInit()
    {
        AttachCamera();

        // Passing true also finds the tween while its object is inactive. ShowSpeech activates
        // that object.
        tween = GetComponentInChildren<TweenScale>(true);
        if (tween == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(1);
            return;
        }

        label = tween.GetComponentInChildren<UILabel>(true);
        if (label == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(2);
            return;
        }
    }

    /// <summary>
    /// Hierarchy에 있는 ui camera를 찾아서 uiCamera에 설정합니다.
    /// </summary>
    private void AttachCamera()
    {
        // GameObject.Find uses this hierarchy path and does not return inactive objects.
        GameObject gameObject = GameObject.Find("UI Root/Camera");
        if (gameObject == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog();
            return;
        }

        uiCamera = gameObject.GetComponent<Camera>();
        if (uiCamera == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog();
            return;
        }
    }

    /// <summary>
    /// 인게임 unit들의 발언내용을 출력합니다.
    /// </summary>
    /// <param name="message">출력할 메세지</param>
    /// <param name="thePosition">출력할 기준 position</param>
    public void ShowSpeech(string message, Vector3 thePosition)
    {
        if (tween == null || label == null)
        {
            return;
        }

        label.text = message;

        tween.gameObject.SetActive(true);
        // The world position is set first and the offset is added in local space afterwards, so
        // 180 and 20 are in the parent's UI units.
        tween.transform.position = ComputeUIPosition(thePosition);
        tween.transform.localPosition += new Vector3(180f, 20f);
        
        // Resetting first makes repeated speeches replay the scale tween from the start.
        tween.ResetToBeginning();
        tween.PlayForward();

        Show();
    }

    /// <summary>
    /// 인게임 unit의 world 좌표를 ui camera의 world 좌표계로 transform합니다.
    /// </summary>
    /// <param name="targetPosition">world 좌표계 position</param>
    /// <returns>ui camera 좌표계 position</returns>
    private Vector3 ComputeUIPosition(Vector3 targetPosition)
    {
        if (uiCamera == null)
        {
            // Without a UI camera the speech is placed at the origin.
            return Vector3.zero;
        }

        // The point goes from world to screen through the main camera, then to world through the
        // UI camera. Assigning to Vector2 drops the screen depth, so the UI camera converts at z
        // 0.
        Vector2 position = Camera.main.WorldToScreenPoint(targetPosition);
        position = uiCamera.ScreenToWorldPoint(position);
        
        return new Vector3(position.x, position.y, 0f);
    }
}
