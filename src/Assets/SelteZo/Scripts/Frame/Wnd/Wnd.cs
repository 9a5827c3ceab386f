/*
 * Base component for UI windows arranged as a tree. AddDesendants walks the direct child
 * transforms, sets each child Wnd's parent and type, recurses into it, and registers it in wnds by
 * WndType, which FindChild, ShowChild, HideChild and Change then rely on. InitDesendants and
 * SetLanguageDesendants walk the same transforms, finishing all children before calling the
 * window's own OnInit or InitUILabelSetter. Each frame runs OnUpdate and then the Escape-key back
 * handling. Button presses reach the virtual OnClick through AddClickEvent and OnClickButton.
 */
using UnityEngine;
using System.Collections.Generic;

public class Wnd : MonoBehaviour
{
    // Protected variables
    // Protected variables Inspector
    [SerializeField]
    protected GameObject[] prefabs;

    // Protected variables
    protected WndType wndType    = WndType.None;
    /// <summary>
    /// Cleared to None by Hide.
    /// </summary>
    protected WndType callerType = WndType.None;
    /// <summary>
    /// While empty, Show starts no back cooldown and UpdateBack ignores Escape.
    /// </summary>
    protected  string backButtonName = string.Empty;
    protected float backLapse   = 0.0f;
    /// <summary>
    /// Seconds after Show during which Escape is ignored.
    /// </summary>
    protected const float BackLength = 0.5f;

    // Protected references
    protected Wnd parentWnd = null;
    /// <summary>
    /// Direct child windows keyed by type; for a duplicate type, the first one registered stays.
    /// </summary>
    protected Dictionary<WndType, Wnd> wnds = new Dictionary<WndType, Wnd>();
    protected UILabelSetter uiLabelSetter = new UILabelSetter();
    /// <summary>
    /// Shared by all windows; Message does nothing while it is null.
    /// </summary>
    protected static MessageWnd    messageWnd    = null;

    // Message loop
    private void Update()
    {
        OnUpdate();
        UpdateBack();
    }

    // Message
    public virtual void Message
        (
          string          message
        , MessageWnd.Type type    = MessageWnd.Type.Ok
        , Wnd             wnd     = null
        , object          actionType = null
        )
    {
        if (messageWnd == null) return;
        messageWnd.Message(message, type, wnd, actionType);
    }

    // Message
    public virtual void    MessageAction      ( object actionType) { }
    public virtual void    MessageActionCancel( object actionType) { }

    // Getter/Setter
    public bool IsShow()
    { return (gameObject.activeInHierarchy);  }

    // Interfaces
    public WndType CallerType
    { set { callerType = value; } }
    public WndType TheWndType
    { get { return (wndType);   } }
    public Wnd     ParentWnd
    { set { parentWnd  = value; } }

    // Virtual Methods
    public virtual void SetType() { }

    // Methods for Hierachy
    public void AddDesendants()
    {
        for (int i = 0; i < transform.childCount; i++)
        {
            AddDesendant(transform.GetChild(i));
        }
    }
    public void AddDesendant(Transform theTransform)
    {
        if (theTransform == null) return;
        
        // A child transform without a Wnd ends the walk there, so windows nested under a plain
        // transform are not registered.
        Wnd wnd = theTransform.GetComponent<Wnd>();
        if (wnd == null) return;

        wnd.ParentWnd = this;
        // SetType runs before the type is used as the dictionary key below.
        wnd.SetType();
        wnd.AddDesendants();
    
        // A duplicate type is not registered, but that window still gets its parent and its own
        // descendants.
        if (wnds.ContainsKey(wnd.TheWndType) == true) return;
        wnds.Add(wnd.TheWndType, wnd);
    }

    // Methods for Hierarchy
    public void InitDesendants()
    {
        for (int i = 0; i < transform.childCount; i++)
        {
            InitDesendant(transform.GetChild(i));
        }
        // Children's OnInit runs before the parent's.
        OnInit();
    }
    public void InitDesendant(Transform theTransform)
    {
        if (theTransform == null) return;
        
        Wnd wnd = theTransform.GetComponent<Wnd>();
        if (wnd == null) return;

        wnd.InitDesendants();
    }

    //////////// SetLanguage에서 사용.
    // Virtual Method
    protected virtual void OnInit() { }
    protected virtual void InitUILabelSetter() { }
    public void SetLanguageDesendants()
    {
        for (int i = 0; i < transform.childCount; i++)
        {
            SetLanguageDesendant(transform.GetChild(i));
        }
        // Runs after all descendants have run theirs.
        InitUILabelSetter();
    }
    public void SetLanguageDesendant(Transform theTransform)
    {
        if (theTransform == null) return;
        
        Wnd wnd = theTransform.GetComponent<Wnd>();
        if (wnd == null) return;

        wnd.SetLanguageDesendants();
    }
    /////////////////////////////////////


    // Virtual Methods Control
    protected virtual void OnShow()   { }
    protected virtual void OnHide()   { }
    protected virtual void OnUpdate() { }

    // Virtual Methods Input
    public virtual void OnClick(string buttonName, GameObject theGameObject) { }

    // Search
    public Wnd FindChild(WndType theWndType)
    {
        if (wnds.ContainsKey(theWndType) == false) return null;

        return (wnds[theWndType]);
    }

    

    // Control
    public void Show()
    {
        // Show starts the back cooldown only when a back button name is set.
        if (backButtonName.Length != 0)
        {
            backLapse = Time.time;
        }

        gameObject.SetActive(true);
        OnShow();
    }

    public void Hide()
    {
        // OnHide runs while the object is still active.
        OnHide();
        callerType = WndType.None;
        gameObject.SetActive(false);
    }

    public bool IsShowChild(WndType theWndType)
    {
        Wnd wnd = FindChild(theWndType);
        if (wnd == null) return false;
        return wnd.gameObject.activeInHierarchy;
    }

    public void ShowChild(WndType theWndType)
    {
        Wnd wnd = FindChild(theWndType);
        if (wnd == null) return;
        wnd.Show();
    }
    public void HideChild(WndType theWndType)
    {
        Wnd wnd = FindChild(theWndType);
        if (wnd == null) return;
        wnd.Hide();
    }
    

    // Update
    protected void UpdateBack()
    {
        if (backButtonName.Length == 0) return;
        // For example, if the window is shown at 10.0 s, Escape at 10.3 is ignored and Escape at
        // 10.6 calls OnClick(backButtonName, null).
        if ((Time.time - backLapse) < BackLength) return;
        if (Input.GetKeyDown(KeyCode.Escape) == false) return;
        OnClick(backButtonName, null);
    }

    // Event Action
    public void AddClickEvent(ButtonClicker buttonclicker)
    {
        if (buttonclicker == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(1);
            return;
        }

        UIButton uiButton = buttonclicker.GetComponent<UIButton>();
        if (uiButton == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(2);
            return;
        }

        // The NGUI delegate calls OnClickButton by name, with the clicker passed as its single
        // parameter.
        EventDelegate.Parameter parameter = new EventDelegate.Parameter();
        parameter.obj           = buttonclicker;
        parameter.expectedType  = typeof(ButtonClicker);

        EventDelegate eventDelegate = new EventDelegate(this, "OnClickButton");
        eventDelegate.parameters[0] = parameter;

        EventDelegate.Add(uiButton.onClick, eventDelegate);
    }
    // Called by EventDelegate
    public void OnClickButton(ButtonClicker buttonclicker)
    {
        if (buttonclicker == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog();
            return;
        }
        OnClick(buttonclicker.ButtonName, buttonclicker.gameObject);
    }
    
    // Anchor
    public void SetAnchorToUIRoot()
    {
        UIRoot uiRoot = MonoSingleton<UtilManager>.Instance.FindComponent<UIRoot>("UIRoot");
        if (uiRoot == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(1);
            return;
        }

        UIWidget uiWidget = GetComponent<UIWidget>();
        if (uiWidget == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(2);
            return;
        }

        // Anchors the widget to the UIRoot with zero offsets on every side.
        uiWidget.SetAnchor(uiRoot.gameObject, 0, 0, 0, 0);
    }

    // Util
    protected GameObject GetPrefab(int index)
    {
        // An index at or past the array length logs and returns null.
        if (index >= prefabs.Length)
        {
            MonoSingleton<CLog>.Instance.ErrorLog();
            return null;
        }

        return prefabs[index];
    }

    /// <summary>
    /// Searches depth-first through each level's registered windows and returns the first match, so
    /// it finds windows below the direct children that FindChild sees.
    /// </summary>
    protected Wnd FindChildRecursive(Wnd wnd, WndType theWndType)
    {
        if (wnd == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog();
            return null;
        }

        foreach(KeyValuePair<WndType, Wnd> entry in wnd.wnds)
        {
	        Wnd child = entry.Value;
            if (child == null) continue;
            if (child.TheWndType == theWndType) return child;
            Wnd grandson = FindChildRecursive(child, theWndType);
            if (grandson != null) return grandson;
        }

        return null;
    }

    /// <summary>
    /// Swaps sibling windows under the parent by hiding existType and then showing newType.
    /// </summary>
    public void Change(WndType existType, WndType newType)
    {
        if (parentWnd == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog();
            return;
        }
        parentWnd.HideChild(existType);
        parentWnd.ShowChild(newType);
    }
}
