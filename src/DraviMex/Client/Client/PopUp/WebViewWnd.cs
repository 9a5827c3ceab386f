/*
 * Window that shows a web view through the WebViewComponet on the same GameObject. Init runs
 * OnInit to find that component, ShowWebView opens the URL and sets the cancel label, and the
 * cancel button closes the view.
 */
using UnityEngine;

public class WebViewWnd : Wnd
{
    protected const string ButtonNameCancel = "ButtonCancel";
    protected WebViewComponet webViewComponent;

    // Init
    public virtual void Init()
    {
        OnInit();
    }

    // SetDestroyType
    public void SetDestroyType(WebViewComponet.DestroyType theType)
    {
        if (webViewComponent == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog();
            return;
        }

        webViewComponent.SetDestroyType(theType);
    }

    protected override void InitUILabelSetter()
    {
        uiLabelSetter.Init(this.transform);

        // 취소
        uiLabelSetter.AddLabelPathAndTextType("ButtonCancel/Label", TextType.LobbyWebViewWnd_InitUILabelSetter02);

        uiLabelSetter.SetUILabelText();
    }

    protected override void OnInit()
    {
        webViewComponent = gameObject.GetComponent<WebViewComponet>();
        if (webViewComponent == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(1);
            return;
        }
    }

    public override void SetType()
    {
        wndType = WndType.WebView;
    }

    public override void OnClick(string buttonName, GameObject gameObject)
    {
        // The click sound plays for any button, not only cancel.
        MonoSingleton<SoundManager>.Instance.Play(Sound.Type.CommonClick, 0);

        if (buttonName.Equals(ButtonNameCancel) == true)
        {
            webViewComponent.DestroyWebViewObject();
        }
    }

    public virtual void ShowWebView(string url)
    {
        if (webViewComponent == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog();
            return;
        }

        webViewComponent.InitWebView(url);
        // Labels are set after the web view opens, on every call.
        InitUILabelSetter();
    }
}
