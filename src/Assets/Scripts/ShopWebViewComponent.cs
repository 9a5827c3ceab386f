/*
 * Sets its two layout fields before the base class initialises the web view.
 */
using UnityEngine;

public class ShopWebViewComponent : WebViewComponet
{
    /// <summary>
    /// WebViewの初期化処理
    /// </summary>
    /// <param name="url">初期化URL</param>
    public override void InitWebView(string url)
    {
        widthValue = 300.0f;
        bottomVlue = 300.0f;
        base.InitWebView(url);
    }
}
