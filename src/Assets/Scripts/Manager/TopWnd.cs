/*
 * Root window that builds the UI. Init sets its type, instantiates each prefab as a child,
 * registers and initialises descendant windows, hides them, then caches the message window. Find
 * resolves a window type to this window or to a descendant.
 */
using System.Collections.Generic;
using UnityEngine;

public class TopWnd : Wnd
{
    public override void SetType()
    {
        wndType = WndType.Top;
    }

    public void Init()
    {
        SetType();
        AddChilds();
        AddDesendants();
        InitDesendants();
        HideChilds();

        // Looked up after the descendants are registered, so the message window can be found among
        // them.
        messageWnd = FindChild(WndType.Message) as MessageWnd;
    }

    private void AddChilds()
    {
        foreach (GameObject prefab in prefabs)
        {
            GameObject child = NGUITools.AddChild(gameObject, prefab);
            if (child == null)
            {
                MonoSingleton<CLog>.Instance.ErrorLog(1);
                // A failed instantiation, or a prefab without a Wnd component, is logged and
                // skipped, and the remaining prefabs still load.
                continue;
            }

            Wnd childWnd = child.GetComponent<Wnd>();
            if (childWnd == null)
            {
                MonoSingleton<CLog>.Instance.ErrorLog(2);
                continue;
            }

            childWnd.SetAnchorToUIRoot();
        }
    }

    private void HideChilds()
    {
        foreach (KeyValuePair<WndType, Wnd> wnd in wnds)
        {
            wnd.Value.Hide();
        }
    }
    
    public Wnd Find(WndType theWndType)
    {
        if (wndType == theWndType)
        {
            return this;
        }

        return FindChildRecursive(this, theWndType);
    }
}
