/*
 * Shows the present window: each time it is shown, it rebuilds a grid of PresentItem rows from the
 * account's presents, sorted by remaining time, and it handles the back, receive-one and
 * receive-all buttons. Receiving sends a ClientExchange request through SendActionManager.
 * CompleteExchange then removes the received row and, in receive-all mode, queues the next request
 * after a short delay. The State field ties each completion to the request that caused it, so
 * receive-all advances one present at a time until SendNext finds no eligible row.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class PresentWnd : Wnd
{
    /// <summary>
    /// Prefab slot passed to GetPrefab for each present row.
    /// </summary>
    private const int ItemIndex = 0;
    private const int ReportItemIndex = 1;

    // 버튼
    private const string ButtonNameBack = "ButtonBack";
    private const string ButtonNameAll = "ButtonAll";
    private const string ButtonNameGet = "ButtonGet";

    // 아이템 표시를 위한 Grid
    private const string GridName = "Panel/Container/Scroll View/Grid";
    private UIGrid uiGrid;
    private UserManager userManager;
    private SendActionManager sendActionManager;

    private Effect effectPostNPC;

    // 프레젠트 정보 전송 상태
    private enum State
    {
        None,
        ExchangeOne,
        ExchangeAll,
    }
    /// <summary>
    /// Set by OnClick and reset by OnShow, and by SendNext when no row is left; CompleteExchange
    /// does nothing while it is None.
    /// </summary>
    private State state;
    private UIScrollView uiScrollView;

	#region Public interface

    public override void SetType()
    {
        wndType = WndType.Present;
    }

    protected override void OnInit()
    {
        backButtonName = "backButton";
        uiGrid = MonoSingleton<UtilManager>.Instance.GetChild<UIGrid>(GridName, transform);
        userManager = MonoSingleton<UtilManager>.Instance.FindComponent<UserManager>("UserManager");

        if (userManager == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(2);
            return;
        }
        
        sendActionManager = MonoSingleton<UtilManager>.Instance.FindComponent<SendActionManager>("SendActionManager");
        if (sendActionManager == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(3);
            return;
        }

        uiScrollView = this.transform.GetComponentInChildren<UIScrollView>();
        if (uiScrollView == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(4);
            return;
        }
        InitUILabelSetter();
    }

    protected override void InitUILabelSetter()
    {
        uiLabelSetter.Init(transform);
        uiLabelSetter.AddLabelPathAndTextType("PanelBack/LabelTitle", TextType.PresentWnd_InitUILabelSetter01);
        uiLabelSetter.AddLabelPathAndTextType("Panel/ButtonAll/Label", TextType.PresentWnd_InitUILabelSetter02);

        uiLabelSetter.SetUILabelText();
    }

    public override void OnClick(string buttonName, GameObject gameObject)
    {
        MonoSingleton<SoundManager>.Instance.Play(Sound.Type.CommonClick);

        // backButtonName is set in OnInit, so both the named back button and that one return to
        // the lobby.
        if (buttonName.Equals(ButtonNameBack) || buttonName.Equals(backButtonName))
        {
            Change(wndType, WndType.Lobby);
        }
        else if (buttonName.Equals(ButtonNameAll))
        {
            if (sendActionManager == null)
            {
                MonoSingleton<CLog>.Instance.ErrorLog();
                return;
            }

            // The coroutine runs on sendActionManager and waits 0.2 s first, so state is already
            // ExchangeAll by the time SendNext runs.
            sendActionManager.StartCoroutine(DelayedSendNext());

            state = State.ExchangeAll;
        }
        else if (buttonName.Equals(ButtonNameGet))
        {
            // Searches upward from the clicked button to the row that owns it, so each row's
            // button sends its own present id.
            PresentItem item = gameObject.GetComponentInParent<PresentItem>();
            if (item == null || sendActionManager == null)
            {
                MonoSingleton<CLog>.Instance.ErrorLog();
                return;
            }
            
            sendActionManager.AddArgument(SendActionExchange.SubType.Present);
            sendActionManager.AddArgument(item.Id);
            sendActionManager.Do(ClientPacketID.ClientExchange);

            state = State.ExchangeOne;
        }
    }

    protected override void OnShow()
    {
        state = State.None;

        // The effect is created on the first show and reused after that, so repeated shows do not
        // stack effects.
        if (effectPostNPC == null)
        {
            EffectManager effectManager = MonoSingleton<UtilManager>.Instance.FindComponent<EffectManager>();
            if (effectManager == null)
            {
                MonoSingleton<CLog>.Instance.ErrorLog();
                return;
            }

            effectPostNPC = effectManager.Create(Effect.Type.UIPostNPC, this.transform);
        }

        Load();

        MonoSingleton<GA>.Instance.LogScreen("Present");
    }

    #endregion

    private void Load()
    {
        if (userManager == null || uiGrid == null || uiScrollView == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(1);
            return;
        }

        // Rows are rebuilt in full from userManager data on every load; DestroyGridChilds clears
        // the rows of the previous show.
        IList<PresentData> presentDatas = userManager.Present.GetDatas(userManager.MyAccount);
        if (presentDatas == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(2);
            return;
        }

        DestroyGridChilds();

        foreach (PresentData data in presentDatas)
            AddChild(data);

        // When repositionNow triggers the layout, the grid orders rows through
        // PresentItem.AscendingSort, soonest expiry first.
        uiGrid.onCustomSort = PresentItem.AscendingSort;

        uiGrid.repositionNow = true;
        uiScrollView.ResetPosition();
    }

    private void AddChild(PresentData data)
    {
        if (uiGrid == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(1);
            return;
        }

        // TimeSpan components truncate toward zero, so this skips only a present whose limit date
        // is less than one second from now, in either direction.
        TimeSpan elapsed = DateTime.Now - data.LimitDate;
        if (elapsed.Days == 0 && elapsed.Hours == 0 && elapsed.Minutes == 0 && elapsed.Seconds == 0)
            return;

        // presentItem 생성
        GameObject child = NGUITools.AddChild(uiGrid.gameObject, GetPrefab(ItemIndex));
        if (child == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(2);
            return;
        }
        PresentItem presentItem = child.GetComponent<PresentItem>();
        if (presentItem == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(3);
            return;
        }

        MonoSingleton<UtilManager>.Instance.SetFontAndAtlas(child.transform);
        // Init must come before Set, since Set depends on the widgets and handler tables that Init
        // fills.
        presentItem.Init();
        presentItem.Set(data);
    }

    private void DestroyGridChilds()
    {
        if (uiGrid == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog();
            return;
        }

        foreach (Transform child in uiGrid.transform)
        {
            PresentItem item = child.GetComponent<PresentItem>();
            if (item == null)
            {
                MonoSingleton<CLog>.Instance.ErrorLog();
                continue;
            }
            // Same Id clearing as in Remove, for rows that are about to be destroyed.
            item.Id = 0;
            Destroy(child.gameObject);
        }

        // Also removes any grid child without a PresentItem, which the loop above skips.
        NGUITools.DestroyChildren(uiGrid.transform);
    }

    /// <summary>
    /// state decides what a completed exchange means: after a single receive, the row is removed
    /// and state goes back to None; after receive-all, the row is removed and the next request is
    /// queued. With state None nothing happens.
    /// </summary>
    public void CompleteExchange(int id)
    {
        // 수령했다면 개별 제거
        if (state == State.ExchangeOne)
        {
            Remove(id);
            state = State.None;
        }
        // 한번에 받기를 했다면 수령 처리와 다음 전송
        else if (state == State.ExchangeAll)
        {
            Remove(id);

            if (sendActionManager == null)
            {
                MonoSingleton<CLog>.Instance.ErrorLog(2);
                return;
            }
            sendActionManager.StartCoroutine(DelayedSendNext());
        }
    }

    public void Remove(int id)
    {
        if (uiGrid == null || uiScrollView == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog();
            return;
        }

        foreach (Transform child in uiGrid.transform)
        {
            PresentItem item = child.GetComponent<PresentItem>();
            if (item == null)
            {
                MonoSingleton<CLog>.Instance.ErrorLog();
                continue;
            }

            // Every row with a matching id is destroyed, not only the first one.
            if (item.Id != id)
                continue;

            // Destroy takes effect only at the end of the frame, so the child stays under the grid
            // for now; clearing Id makes SendNext pass over it in the meantime.
            item.Id = 0;
            Destroy(child.gameObject);
        }

        uiGrid.repositionNow = true;
        uiScrollView.ResetPosition();
    }

    private void SendNext()
    {
        if (uiGrid == null || sendActionManager == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog();
            return;
        }

        foreach (Transform child in uiGrid.transform)
        {
            PresentItem item = child.GetComponent<PresentItem>();
            if (item == null)
            {
                MonoSingleton<CLog>.Instance.ErrorLog();
                continue;
            }

            if (item.Id == 0)
                continue;
            // Receive-all never sends pack presents; they stay in the list to be received one by
            // one.
            if (item.TheType == PresentData.Type.Pack)
                continue;
            sendActionManager.AddArgument(SendActionExchange.SubType.Present);
            sendActionManager.AddArgument(item.Id);
            sendActionManager.Do(ClientPacketID.ClientExchange);

            // Only one request is sent at a time; CompleteExchange starts the next one after this
            // one completes.
            return;
        }

        // No eligible row is left, so receive-all ends here.
        state = State.None;
    }

    public System.Collections.IEnumerator DelayedSendNext()
    {
        // 0.2 second pause before each receive-all request.
        yield return new WaitForSeconds(0.2f);
        SendNext();
    }
}
