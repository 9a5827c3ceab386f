/*
 * Lobby notice window around a web view: Init caches the web view component, the check toggle and
 * the notice manager, then sets the window type and its label texts. Closing goes through
 * DestroyWebViewWnd, both from the cancel button and from the component's back-key handling, so
 * the toggle state is saved to the notice manager before the object is destroyed.
 */
using System;
using UnityEngine;

public class LobbyWebViewWnd : WebViewWnd
{
    private const string ButtonNameCheck = "ButtonCheck";

    UIToggle toggle = null;

    NoticeManager noticeManager = null;

    public override void Init()
    {
        // Base setup runs first; a failed lookup below returns early, which skips SetType and the
        // label setup.
        OnInit();

        webViewComponent = gameObject.GetComponent<LobbyWebViewComponent>();
        if (webViewComponent == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(1);
            return;
        }

        toggle = MonoSingleton<UtilManager>.Instance.GetChild<UIToggle>(ButtonNameCheck, transform);
        if (toggle == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(2);
            return;
        }

        noticeManager = MonoSingleton<UtilManager>.Instance.FindComponent<NoticeManager>();
        if(noticeManager == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(3);
            return;
        }

        SetType();

        InitUILabelSetter();
    }

    public override void SetType()
    {
        wndType = WndType.LobbyWebView;
    }

    protected override void InitUILabelSetter()
    {
        // The labels are registered with their text types first, and the texts are only set after
        // all of them are added.
        uiLabelSetter.Init(transform);
        uiLabelSetter.AddLabelPathAndTextType("Label", TextType.LobbyWebViewWnd_InitUILabelSetter01);
        uiLabelSetter.AddLabelPathAndTextType("ButtonCancel/Label", TextType.LobbyWebViewWnd_InitUILabelSetter02);
        uiLabelSetter.SetUILabelText();
    }

    public override void OnClick(string buttonName, GameObject gameObject)
    {
        // The click sound plays for any button, even when the component is missing and nothing
        // else happens.
        MonoSingleton<SoundManager>.Instance.Play(Sound.Type.CommonClick, 0);

        if (webViewComponent == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog();
            return;
        }

        if (buttonName.Equals(ButtonNameCancel))
        {
            // The web view object is destroyed before the window that holds it.
            webViewComponent.DestroyWebViewObject();
            DestroyWebViewWnd();
        }
    }

    public void DestroyWebViewWnd()
    {
        if (noticeManager == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog();
            return;
        }

        // The toggle's current value is passed to SaveNoticeOption before the window's object is
        // destroyed.
        noticeManager.SaveNoticeOption(toggle.value);

        Destroy(gameObject);
    }
}
