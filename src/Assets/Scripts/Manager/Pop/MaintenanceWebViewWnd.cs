/*
 * Maintenance notice window that uses the first notice URL to decide whether to show a web page.
 * ShowWebView runs CheckToday, which trims that entry to a key and compares it with the manager's
 * Today value. On a mismatch, or when the manager, its URL list or the web view component is
 * missing, the window destroys itself. Otherwise it loads the full URL that CheckToday left in
 * urlBuilder. Cancel destroys the view and quits.
 */
using UnityEngine;
using System.Text;

public class MaintenanceWebViewWnd : WebViewWnd
{
    private XmlNoticeManager xmlNoticeManager;

    /// <summary>
    /// Shared buffer: CheckToday leaves in it the address that ShowWebView then loads, so the two
    /// must run in that order.
    /// </summary>
    private StringBuilder urlBuilder = new StringBuilder();

    public override void Init()
    {
        // An early return below skips SetType, leaving wndType unset.
        OnInit();

        webViewComponent = gameObject.GetComponent<WebViewComponet>();
        if (webViewComponent == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(1);
            return;
        }

        xmlNoticeManager = MonoSingleton<UtilManager>.Instance.FindComponent<XmlNoticeManager>("XmlNoticeManager");
        if (xmlNoticeManager == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(2);
            return;
        }

        SetType();
    }

    public override void SetType()
    {
        wndType = WndType.MaintenanceWebView;
    }

    public override void ShowWebView(string url)
    {
        if ((xmlNoticeManager == null) || (xmlNoticeManager.MainNoticeURL.Count <= 0) || (webViewComponent == null))
        {
            DestroyWnd();
            return;
        }

        if (CheckToday() == true)
        {
            DestroyWnd();
            return;
        }

        webViewComponent.InitWebView(urlBuilder.ToString());
        InitUILabelSetter();
    }

    private void DestroyWnd()
    {
        if (webViewComponent != null)
        {
            webViewComponent.DestroyWebViewObject();
        }

        Destroy(gameObject);
    }

    /// <summary>
    /// Returns true when the notice should not be shown. Example: an entry "xABCz.html" loses its
    /// first character to become "ABCz.html", is cut at the first '.' (index 4) to "ABCz", then
    /// loses its last character to "ABC", and that key is compared with Today.
    /// </summary>
    private bool CheckToday()
    {
        urlBuilder.Length = 0;
        urlBuilder.Append(xmlNoticeManager.MainNoticeURL[0]);
        urlBuilder.Remove(0, 1);
        int index = urlBuilder.ToString().IndexOf('.');
        if (index == -1)
        {
            return false;
        }

        urlBuilder.Remove(index, urlBuilder.Length - index);

        urlBuilder.Remove(urlBuilder.Length - 1, 1);
        if (xmlNoticeManager.Today.Equals(urlBuilder.ToString()) == false)
        {
            return true;
        }

        // On a match the buffer is rebuilt as FullURL followed by the untrimmed entry.
        urlBuilder.Length = 0;
        urlBuilder.Append(xmlNoticeManager.FullURL);
        urlBuilder.Append(xmlNoticeManager.MainNoticeURL[0]);

        return false;
    }

    public override void OnClick(string buttonName, GameObject gameObject)
    {
        if (webViewComponent == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog();
            return;
        }

        if (buttonName.Equals(ButtonNameCancel) == true)
        {
            // The web view is torn down before the window object is destroyed and the application
            // quits.
            webViewComponent.DestroyWebViewObject();
            Destroy(this.gameObject);

            Application.Quit();
        }
    }
}
