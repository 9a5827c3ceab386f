/*
 * Watches the first touch and, when it stays within Range of where it started for at least Length
 * seconds, raycasts under it; if the hit object is on layer 5 and carries a MyCardItemSmall, a
 * CardItem prefab for that card type is spawned under the panel, and releasing the touch destroys
 * it. OnUpdate drives a four-state machine, running one handler per frame. The states go: wait for
 * a press, wait out the hold, show the card, wait for release. OnInit finds the panel, camera,
 * selector and info manager, and each handler returns early when the object it needs is null.
 */
using UnityEngine;

/// <summary>
/// 長押しで情報表示ウィンドウクラス.
/// </summary>
public class LongTouchShowWnd : Wnd
{
    /// <summary>
    /// プレハブの種類.
    /// </summary>
    private enum PrefabType
    {
        /// <summary>
        /// CardItem is cast to int and passed to GetPrefab, so its position in this enum is the
        /// prefab slot that gets loaded.
        /// </summary>
        CardItem,
    }

    /// <summary>
    /// 更新ステート.
    /// </summary>
    private enum State
    {
        /// <summary>
        /// OnUpdate returns right after the handler for the current state, so a state change made
        /// by a handler takes effect on the next frame.
        /// </summary>
        ProcessStart,
        ProcessPressing,
        ActionShowCardInfo,
        ProcessPressEnd,
    }

    /// <summary>
    /// 状態.
    /// </summary>
    private State state = State.ProcessStart;

    /// <summary>
    /// UI パネル.
    /// </summary>
    private UIPanel panel = null;

    /// <summary>
    /// UIカメラ.
    /// </summary>
    private Camera uiCamera = null;

    /// <summary>
    /// 選択クラス.
    /// </summary>
    private Selector selector = null;

    /// <summary>
    /// カード情報表示クラス.
    /// </summary>
    private CardInfoManager cardInfoManager = null;

    /// <summary>
    /// タッチした位置.
    /// </summary>
    private Vector2 pressPosition = new Vector2(0.0f, 0.0f);

    /// <summary>
    /// 範囲.
    /// </summary>
    private const float Range = 20.0f;

    /// <summary>
    /// 時間.
    /// </summary>
    private const float Length = 0.5f;

    /// <summary>
    /// カウント.
    /// </summary>
    private float lapse = 0.0f;

    /// <summary>
    /// タイプを設定.
    /// </summary>
    public override void SetType()
    {
        wndType = WndType.LongTouchShow;
    }

    /// <summary>
    /// 最初の初期化.
    /// </summary>
    protected override void OnInit()
    {
        // The panel is the parent of the spawned card and the root that OnProcessPressEnd and
        // OnShow clear, so every display path depends on it.
        panel = transform.GetComponentInChildren<UIPanel>();
        if (panel == null)
        {
            CLog.Instance.ErrorLog(1);
            return;
        }

        // This camera is passed to the selector's ray cast in OnActionShowCardInfo.
        uiCamera = NGUITools.FindCameraForLayer(5);
        if (uiCamera == null)
        {
            CLog.Instance.ErrorLog(2);
            return;
        }

        // Each failed lookup logs its own code and ends init, leaving the remaining fields null;
        // the state handlers check those nulls instead of failing.
        selector = UtilManager.Instance.FindComponent<Selector>("Selector");
        if (selector == null)
        {
            CLog.Instance.ErrorLog(3);
            return;
        }

        cardInfoManager = UtilManager.Instance.FindComponent<CardInfoManager>("CardInfoManager");
        if (cardInfoManager == null)
        {
            CLog.Instance.ErrorLog(4);
            return;
        }
    }

    /// <summary>
    /// 更新.
    /// </summary>
    protected override void OnUpdate()
    {
        if (state == State.ProcessStart)
        {
            OnProcessStart();
            return;
        }

        if (state == State.ProcessPressing)
        {
            OnProcessPressing();
            return;
        }

        if (state == State.ActionShowCardInfo)
        {
            OnActionShowCardInfo();
            return;
        }

        if (state == State.ProcessPressEnd)
        {
            OnProcessPressEnd();
            return;
        }
    }

    /// <summary>
    /// 開始処理.
    /// </summary>
    private void OnProcessStart()
    {
        // Tracking starts only when DownByArray(0) is true; otherwise the state stays at
        // ProcessStart and is polled again next frame.
        if (!InputManager.Instance.DownByArray(0))
        {
            return;
        }

        // The start position is the anchor for the Range check in OnProcessPressing.
        pressPosition.x = InputManager.Instance.Position(0).x;
        pressPosition.y = InputManager.Instance.Position(0).y;

        // lapse holds the press start time, not an elapsed count; OnProcessPressing subtracts it
        // from Time.time.
        lapse = Time.time;

        state = State.ProcessPressing;
    }

    /// <summary>
    /// 押されている処理.
    /// </summary>
    private void OnProcessPressing()
    {
        // Losing input 0, releasing it, or moving it outside Range of pressPosition all restart
        // from ProcessStart, so a tap or a drag never shows card info.
        if (!InputManager.Instance.IsExist(0) ||
            InputManager.Instance.Up(0) ||
            !InputManager.Instance.IsStationary(0, pressPosition, Range))
        {
            state = State.ProcessStart;
            return;
        }

        // Example: a press at Time.time 3.2 sets lapse to 3.2; at 3.6 the difference 0.4 is under
        // 0.5 and waiting continues; at 3.7 it is 0.5, which is not less, so the state advances.
        if (Time.time - lapse < Length)
        {
            return;
        }

        state = State.ActionShowCardInfo;
    }

    /// <summary>
    /// 情報表示の動作処理.
    /// </summary>
    private void OnActionShowCardInfo()
    {
        // If either lookup failed in OnInit, the state stays ActionShowCardInfo and this returns
        // every frame.
        if (selector == null || cardInfoManager == null)
        {
            return;
        }

        // The ray uses the current position of input 0 rather than pressPosition, and the layer
        // mask 1057.
        GameObject theGameObject
            = selector.GetGameObjectByInputRay(InputManager.Instance.PositionByArray(0), uiCamera, 1057);

        // A miss, or a hit on any layer other than 5, goes back to waiting for a new press.
        if (theGameObject == null || theGameObject.layer != 5)
        {
            state = State.ProcessStart;
            return;
        }

        MyCardItemSmall myCardItmSmall = theGameObject.GetComponent<MyCardItemSmall>();
        if (myCardItmSmall == null)
        {
            state = State.ProcessStart;
            return;
        }

        // Once the card is shown, the state waits for release rather than restarting, so one hold
        // shows one card.
        ShowCardItem(myCardItmSmall.TheType);

        state = State.ProcessPressEnd;
    }

    /// <summary>
    /// カードアイテム表示.
    /// </summary>
    /// <param name="type">カードの種類.</param>
    private void ShowCardItem(Identifier.Type type)
    {
        if (panel == null)
        {
            return;
        }

        // The error codes here restart at 1, so they overlap with the codes logged in OnInit.
        GameObject prefab = GetPrefab((int)PrefabType.CardItem);
        if (prefab == null)
        {
            CLog.Instance.ErrorLog(1);
            return;
        }

        // Parenting the instance under the panel is what lets the panel-wide DestroyChildren in
        // OnProcessPressEnd remove it.
        GameObject theGameObject = NGUITools.AddChild(panel.gameObject, prefab);
        if (theGameObject == null)
        {
            CLog.Instance.ErrorLog(2);
            return;
        }

        CardItem card = theGameObject.GetComponent<CardItem>();
        if (card == null)
        {
            CLog.Instance.ErrorLog(3);
            return;
        }

        // Init runs before Load, which receives the card type and the fixed argument 1; fonts and
        // atlases are applied to the new hierarchy afterwards.
        card.Init();

        card.Load(type, 1);

        UtilManager.Instance.SetFontAndAtlas(theGameObject.transform);
    }

    /// <summary>
    /// 押し終わったとき.
    /// </summary>
    private void OnProcessPressEnd()
    {
        // With no panel, the window stays in ProcessPressEnd and never returns to ProcessStart.
        if (panel == null)
        {
            return;
        }

        // The card stays visible for as long as input 0 is held, even if the touch moves, until
        // UpByArray(0) reports the release.
        if (!InputManager.Instance.UpByArray(0))
        {
            return;
        }

        // Every child of the panel is destroyed, not only the card spawned by this hold.
        NGUITools.DestroyChildren(panel.transform);

        state = State.ProcessStart;
    }

    /// <summary>
    /// 表示する時.
    /// </summary>
    protected override void OnShow()
    {
        if (panel == null)
        {
            return;
        }

        // Clearing on show removes any card left over from a hold that was interrupted when the
        // window was last hidden.
        NGUITools.DestroyChildren(panel.transform);
    }
}
