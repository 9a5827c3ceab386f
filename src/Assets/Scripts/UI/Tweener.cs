using System.Collections.Generic;
using UnityEngine;

/// <summary>
///   <para>Tweener.</para>
/// </summary>
public class Tweener : MonoBehaviour
{
    // 크기 조정 Tweener
    private TweenScale tweenScale = null;
    public TweenScale TheTweenScale { get {return tweenScale; } }

    // 위치 조정 Tweener
    private TweenPosition tweenPosition = null;
    public TweenPosition TheTweenPosition { get { return tweenPosition; } }

    // 회전 조정 Tweener
    private TweenRotation tweenRotation = null;
    public TweenRotation TheTweenRotation { get { return tweenRotation; } }

    // 등록된 UI Tweener
    private List<UITweener> tweeners = new List<UITweener>();

    // UI Tweener 가 사용할 UI Camera
    private Camera uiCamera = null;

    // 스크린비율
    private float screenRatioX = 0f;
    private float screenRatioY = 0f;

    // 시작 위치
    private Vector2 startScreenPosition = Vector2.zero;

    /// <summary>
    ///   <para>Tweener 를 초기화 한다.</para>
    /// </summary>
    public void OnInit()
    {
        tweenScale = GetComponentInChildren<TweenScale>();
        if (tweenScale != null)
        {
            // OnInit never clears the list, so calling it twice registers each tweener twice.
            tweeners.Add(tweenScale);
        }

        tweenPosition = GetComponentInChildren<TweenPosition>();
        if (tweenPosition != null)
        {
            tweeners.Add(tweenPosition);
        }

        tweenRotation = GetComponentInChildren<TweenRotation>();
        if (tweenRotation != null)
        {
            tweeners.Add(tweenRotation);
        }

        // Only TweenPosition needs the UI ratio and camera, so scale and rotation tweeners work
        // without them.
        if (tweenPosition == null)
        {
            return;
        }

        // Any failure from here on leaves uiCamera null, so a later SetFromPosition sets from to
        // Vector3.zero.
        GameObject uiRootGameObject = GameObject.Find("UI Root");
        if (uiRootGameObject == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(2);
            return;
        }

        UIRoot uiRoot = uiRootGameObject.GetComponent<UIRoot>();
        if (uiRoot == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(3);
            return;
        }

        // 2D(UI) 의 스크린비율을 구한다.
        screenRatioX = (float)uiRoot.manualWidth / (float)Screen.width;
        // For example, a manualHeight of 720 on a 1080-pixel-high screen gives about 0.667 UI
        // units per screen pixel.
        screenRatioY = (float)uiRoot.manualHeight / (float)Screen.height;

        // TweenPosition 이 있는 경우만(위치보정을 할 필요가 있는 경우만) UIRoot 의 Camera 를 찾는다
        GameObject uiCameraGameObject = GameObject.Find("UI Root/Camera");
        if (uiCameraGameObject == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(4);
            return;
        }

        uiCamera = uiCameraGameObject.GetComponent<Camera>();
        if (uiCamera == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(5);
            return;
        }

        // 시작 위치
        startScreenPosition = uiCamera.WorldToScreenPoint(transform.position);
    }

    /// <summary>
    ///   <para>Tween 의 시작 위치를 설정한다.</para>
    /// </summary>
    public void SetFromPosition(Vector3 fromPosition)
    {
        // OnInit must have found a TweenPosition first.
        if (tweenPosition == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog();
            return;
        }

        // TweenPosition 에 보정된 값을 지정한다.
        tweenPosition.from = Compute2DPosition(fromPosition);
    }

    /// <summary>
    ///   <para>Tweener 를 실행한다(기방향).</para>
    /// </summary>
    public void TweenPlayForward()
    {
        // A null entry stops the loop, so tweeners before it have already started and later ones
        // do not play.
        for (int index = 0; index < tweeners.Count; ++index)
        {
            if (tweeners[index] == null)
            {
                MonoSingleton<CLog>.Instance.ErrorLog(2);
                return;
            }

            tweeners[index].PlayForward();
        }
    }

    /// <summary>
    ///   <para>Tweener 를 실행한다(역방향).</para>
    /// </summary>
    public void TweenPlayReverse()
    {
        for (int index = 0; index < tweeners.Count; ++index)
        {
            if (tweeners[index] == null)
            {
                MonoSingleton<CLog>.Instance.ErrorLog();
                return;
            }

            tweeners[index].PlayReverse();
        }
    }

    /// <summary>
    ///   <para>3D 공간의 위치를 UI 상의 위치로 환산한다.</para>
    /// </summary>
    private Vector3 Compute2DPosition(Vector3 targetPosition)
    {
        // The result is an offset from the start screen position in UI units, and z is always 0. A
        // point 100 px right of the start with a ratio of 0.5 gives x = 50.
        if (uiCamera == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog();
            return Vector3.zero;
        }

        // 3D 공간의 위치를 스크린 상의 위치로 계산한다.
        Vector2 screenPosition = uiCamera.WorldToScreenPoint(targetPosition);

        // 스크린 상의 위치를 UI 상의 위치로 환산한다.
        return new Vector3((screenPosition.x - startScreenPosition.x) * screenRatioX, (screenPosition.y - startScreenPosition.y) * screenRatioY);
    }

    /// <summary>
    ///    <para>Tween 이 끝났는지 아닌지.</para>
    /// </summary>
    public bool IsFinishedAll()
    {
        for (int index = 0; index < tweeners.Count; ++index)
        {
            if (tweeners[index] == null)
            {
                MonoSingleton<CLog>.Instance.ErrorLog();
                return false;
            }

            // A tweener counts as running while its component is active and enabled. An empty list
            // counts as finished.
            if (tweeners[index].isActiveAndEnabled)
            {
                return false;
            }
        }

        return true;
    }
}
