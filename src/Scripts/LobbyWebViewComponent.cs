/*
 * On Android, handles the hardware back key for the lobby web view: it steps back through the page
 * history and, once there is none left, closes both the web view and its window.
 */
using UnityEngine;

public class LobbyWebViewComponent : WebViewComponet
{
    LobbyWebViewWnd lobbyWebViewWnd = null;

    public override void InitWebView(string url)
    {
        base.InitWebView(url);

        // The window component is cached here because Update needs it to close the window on the
        // back key.
        lobbyWebViewWnd = GetComponent<LobbyWebViewWnd>();
        if (lobbyWebViewWnd == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog();
            return;
        }
    }

    void Update()
    {
        if (webViewObject == null) return;

        if (Application.platform == RuntimePlatform.Android)
        {
            if (Input.GetKeyDown(KeyCode.Escape))
            {
                if (webViewObject.CanGoBack())
                {
                    webViewObject.GoBack();
                }
                else
                {
                    DestroyWebViewObject();
                    lobbyWebViewWnd.DestroyWebViewWnd();
                }
            }
        }
    }
}
