/*
 * Owns one loading object per LoadingType and runs them one at a time from a first-in, first-out
 * queue of reservations. Callers push values with AddArgument and then call AddReserve, which
 * snapshots them into the queue. On each Update while the network is connected, DoReserve starts
 * the head reservation once the current loading stops acting and passes it the arguments, then the
 * current loading is updated. Init must run first: without a Network component nothing is
 * registered, and Update and AddReserve return early.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using GALRIVO;
using UnityEngine;

public class LoadingManager : MonoBehaviour
{
    /// <summary>
    /// The loading most recently started by DoReserve. Update keeps driving it until a later
    /// reservation replaces it.
    /// </summary>
    private LoadingType type;

    private Network network;

    private Dictionary<LoadingType, BaseLoading> loadings = new Dictionary<LoadingType, BaseLoading>();

    /// <summary>
    /// Scratch list shared by AddArgument, AddReserve and DoReserve. It is cleared after each
    /// reservation is queued and after each loading is started.
    /// </summary>
    private ArrayList arguments = new ArrayList();

    private LoadingReserveManager loadingReserveManager = new LoadingReserveManager();

    public LoadingType TheType
    {
        get
        {
            return this.type;
        }
    }

    public void Init()
    {
        this.network = MonoSingleton<UtilManager>.Instance.FindComponent<Network>("Network");
        if (this.network == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog();
            return;
        }
        this.AddLoadings();
        this.InitLoadings();
    }

    /// <summary>
    /// Five loadings are registered, and only these types can be reserved or updated.
    /// </summary>
    private void AddLoadings()
    {
        this.loadings.Clear();
        this.loadings.Add(LoadingType.UIWnd, new UIWndLoading());
        this.loadings.Add(LoadingType.Lobby, new LobbyLoading());
        this.loadings.Add(LoadingType.GameSimple, new GameSimpleLoading());
        this.loadings.Add(LoadingType.MyResource, new MyResourceLoading());
        this.loadings.Add(LoadingType.OpponentResource, new OpponentResourceLoading());
    }

    private void InitLoadings()
    {
        foreach (KeyValuePair<LoadingType, BaseLoading> current in this.loadings)
        {
            current.Value.Init();
        }
    }

    public void InitWnd()
    {
        foreach (KeyValuePair<LoadingType, BaseLoading> current in this.loadings)
        {
            current.Value.InitWnd();
        }
    }

    private void Update()
    {
        if (this.network == null)
        {
            return;
        }
        // All work pauses while the network is disconnected, including starting queued
        // reservations.
        if (!this.network.IsConnected())
        {
            return;
        }
        this.DoReserve();
        if (!this.loadings.ContainsKey(this.type))
        {
            return;
        }
        this.loadings[this.type].Update();
    }

    private void DoReserve()
    {
        if (!this.loadingReserveManager.IsExist())
        {
            return;
        }
        // A new loading starts only when the current one is absent or no longer acting, so
        // loadings never overlap.
        if (this.loadings.ContainsKey(this.type) && this.loadings[this.type].IsActing())
        {
            return;
        }
        // The dictionary lookups below rely on AddReserve queuing only types present in loadings.
        this.type = this.loadingReserveManager.GetFirstType();
        // SetFirstArguments appends rather than replaces, which is why the list is cleared after
        // Do.
        this.loadingReserveManager.SetFirstArguments(this.arguments);
        IEnumerator enumerator = this.arguments.GetEnumerator();
        try
        {
            while (enumerator.MoveNext())
            {
                object current = enumerator.Current;
                this.loadings[this.type].AddArgument(current);
            }
        }
        finally
        {
            IDisposable disposable = enumerator as IDisposable;
            if (disposable != null)
            {
                disposable.Dispose();
            }
        }
        this.loadings[this.type].Do();
        this.arguments.Clear();
        // The head is removed only after the loading has started.
        this.loadingReserveManager.RemoveFirst();
    }

    public void AddReserve(LoadingType theType)
    {
        if (this.network == null)
        {
            return;
        }
        if (!this.network.IsConnected())
        {
            return;
        }
        // Unknown types are logged and dropped.
        if (!this.loadings.ContainsKey(theType))
        {
            MonoSingleton<CLog>.Instance.ErrorLog();
            return;
        }
        // The reservation takes a copy of the collected arguments, so clearing the shared list
        // afterwards does not affect it.
        this.loadingReserveManager.AddReserve(theType, this.arguments);
        this.arguments.Clear();
    }

    public bool IsLoading()
    {
        // True while anything is queued or while the current loading is acting.
        return this.loadingReserveManager.IsExist() || (this.loadings.ContainsKey(this.type) && this.loadings[this.type].IsActing());
    }

    public void AddArgument(object argument)
    {
        this.arguments.Add(argument);
    }

    /// <summary>
    /// Drops queued reservations and pending arguments. A loading that is already running is not
    /// stopped.
    /// </summary>
    public void Clear()
    {
        this.loadingReserveManager.Clear();
        this.arguments.Clear();
    }

    public void SetLoadSoundType(LoadingType theType)
    {
        // Unregistered types are ignored.
        if (!this.loadings.ContainsKey(theType))
        {
            return;
        }
        this.loadings[theType].SetSound();
    }
}
