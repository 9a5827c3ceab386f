/*
 * Checks at startup whether the installed app is older than the revision published on the notice
 * server. Init finds the update window, the Updater on the same object and the notice XML manager,
 * stopping at the first one missing. It then requests the revision file and hands the response to
 * a coroutine that either asks for an app update or lets the updater continue.
 */
using UnityEngine;

public class VersionCheck : MonoBehaviour {

    private const string FileName = "Revision.txt";

    private WWW www;
    private Updater updater;
    private UpdateWnd updateWnd = null;
    private XmlNoticeManager xmlNoticeManager;
	
    public void Init()
	{
		/// Topwindow.
		TopWnd topWindow = MonoSingleton<UtilManager>.Instance.FindComponent<TopWnd>("TopWnd");
		if (null == topWindow)
		{
			MonoSingleton<CLog>.Instance.ErrorLog(1);
			return;
		}
		
		/// Titlewindow.
		TitleWnd titleWindow = topWindow.FindChild(WndType.Title) as TitleWnd;
		if (null == titleWindow)
		{
			MonoSingleton<CLog>.Instance.ErrorLog(2);
			return;
		}
		
		/// Updatewindow.
		updateWnd = titleWindow.FindChild(WndType.Update) as UpdateWnd;
		if (null == updateWnd)
		{
			MonoSingleton<CLog>.Instance.ErrorLog(3);
			return;
		}
		
        updater = GetComponent<Updater>();
        if (null == updater)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(4);
            return;
        }

        xmlNoticeManager = MonoSingleton<UtilManager>.Instance.FindComponent<XmlNoticeManager>("XmlNoticeManager");
        if (null == xmlNoticeManager)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(5);
            return;
        }

        // The URL is the base URL, the notice path and the file name joined as plain strings, with
        // no separators added.
        www = new WWW(xmlNoticeManager.Xml.url + xmlNoticeManager.Xml.noticePath + FileName);
        StartCoroutine(WaitForRequest());
    }

    /// <summary>
    /// 코루틴 처리 함수.
    /// </summary>
    /// <returns></returns>
    private System.Collections.IEnumerator WaitForRequest()
    {
        // Yielding the WWW suspends the coroutine until the request finishes or fails.
        yield return www;

        if (www.error == null)
        {
            // The response body must be a bare integer; int.Parse throws on any other text.
            int serverRevision = int.Parse(www.text);
            int clientRevision = int.Parse("11770");
            // Only a strictly higher server revision asks for an app update; an equal or lower one
            // lets the updater go on.
            if (serverRevision > clientRevision)
            {
                updateWnd.NeedAppUpdate();
            }
            else
            {
                updater.NoneVersionUpdate();
            }
        }
        else
        {
			updateWnd.ErrorConnectWebServer();
        }

        // Reached on both the success and the error path, so the request is released either way.
        www.Dispose();
    }
}
