/*
 * Opens a native web view on Android inside margins scaled from a 1280 by 720 layout. The back key
 * steps back through its history or closes it. Closing either deactivates or destroys this object,
 * depending on the DestroyType set.
 */
using UnityEngine;

public class WebViewComponet : MonoBehaviour
{
    public enum DestroyType
    {
        NoneActive,
        Destroy,
    }

    protected WebViewObject webViewObject;
    protected float bottomVlue = 82.0f;
    /// <summary>
    /// The screen ratios are read when the component is created. Example: at 1920 by 1080 both are
    /// 1.5, so the bottom margin is 82 * 1.5 = 123.
    /// </summary>
    protected float ratioX = Screen.width / 1280.0f;
    protected float ratioY = Screen.height / 720.0f;
    protected float widthValue;
    protected float topValue;
    protected DestroyType type;

    public void SetDestroyType(DestroyType theType)
    {
        type = theType;
    }

    public virtual void InitWebView(string url)
    {
        gameObject.SetActive(true);

        // On other platforms the object is only activated and no web view is created.
        if (Application.platform != RuntimePlatform.Android)
        {
            return;
        }

        webViewObject = new GameObject("WebViewObject").AddComponent<WebViewObject>();
        if (webViewObject == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog();
            return;
        }

        webViewObject.Init(
            (msg) =>
            {
            },
            false,
            "Mozilla/5.0 (iPhone; CPU iPhone OS 7_1_2 like Mac OS X) AppleWebKit/537.51.2 (KHTML, like Gecko) Version/7.0 Mobile/11D257 Safari/9537.53");
        webViewObject.LoadURL(url);
        webViewObject.SetVisibility(true);

        // Left and right get the same margin. widthValue and topValue stay 0 unless set elsewhere.
        int left = (int)(widthValue * ratioX);
        int top = (int)(topValue * ratioY);
        int bottom = (int)(bottomVlue * ratioY);
        webViewObject.SetMargins(left, top, left, bottom);
    }


    void Update()
    {
        if (webViewObject == null || Application.platform != RuntimePlatform.Android)
        {
            return;
        }

        // Android's back button also raises Escape.
        if (UnityEngine.Input.GetKeyDown(KeyCode.Escape))
        {
            if (webViewObject.CanGoBack())
            {
                webViewObject.GoBack();
            }
            else
            {
                DestroyWebViewObject();
            }
        }
    }

    public virtual void DestroyWebViewObject()
    {
        if (webViewObject != null)
        {
            Destroy(webViewObject);
        }

        // type is NoneActive, its first value, if SetDestroyType was never called.
        if (type == DestroyType.NoneActive)
        {
            gameObject.SetActive(false);
        }
        else if (type == DestroyType.Destroy)
        {
            Destroy(gameObject);
        }
    }
}
