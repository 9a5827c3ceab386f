/*
 * Shows a series of web-view notice windows from the URL list held by XmlNoticeManager, and
 * remembers for each URL, for the current day, whether the player switched it off. Init finds the
 * XmlNoticeManager. Update then calls LoadXml once that manager reports its load is finished;
 * LoadXml copies the URL list and restores saved options from the save file. Each
 * ShowNotice(Event) call handles the notice at noticeCount. SaveNoticeOption records the player's
 * choice, moves to the next URL and rewrites the file, and IsShowComplete reports when every URL
 * has been handled.
 */
using UnityEngine;
using System.Collections.Generic;
using System.IO;

public class NoticeManager : MonoBehaviour
{
    public enum NoticeType
    {
        Maintenance,
        Event,
        Default,
    }

    /// <summary>
    /// Indexed by the integer value of NoticeType (Maintenance 0, Event 1, Default 2);
    /// ShowCafeNotice also uses slot 2.
    /// </summary>
    [SerializeField] protected GameObject[] prefabs;

    /// <summary>
    /// Set once LoadXml has run from Update, so the load happens only once per Init; read through
    /// TheCompleteLoad.
    /// </summary>
    private bool completeLoad;

    /// <summary>
    /// Index into noticeURL of the event notice being shown or next to show. It advances both when
    /// a switched-off notice is skipped and when an option is saved.
    /// </summary>
    private int noticeCount;
    private int noticeMAXCount;

    /// <summary>
    /// Per-URL "switched off" flags for the current day, restored by LoadXml and written back by
    /// SaveXml.
    /// </summary>
    private Dictionary<string, bool> savedEventNoticeOption = new Dictionary<string, bool>();

    /// <summary>
    /// Non-null while a notice window is open; ShowNotice refuses to open another until
    /// SaveNoticeOption clears it.
    /// </summary>
    private WebViewWnd webView;
    private XmlNoticeManager xmlNoticeManager;

    private List<string> noticeURL;

    /// <summary>
    /// Keeps ShowCafeNotice from opening the cafe page more than once until Init resets the flag.
    /// </summary>
    private bool checkCafeNotice;

    private string url = string.Empty;

    // ================================================================================
    // 함수
    // ================================================================================

    public bool TheCompleteLoad
    {
        get { return completeLoad; }
    }

    public bool TheCheckCafeNotice
    {
        get { return checkCafeNotice; }
    }

    /// <summary>
    /// 초기화를 한다.
    /// </summary>
    public void Init()
    {
        xmlNoticeManager = MonoSingleton<UtilManager>.Instance.FindComponent<XmlNoticeManager>("XmlNoticeManager");
        if (xmlNoticeManager == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog();
            return;
        }

        completeLoad = false;
        checkCafeNotice = false;
    }

    /// <summary>
    /// 갱신.
    /// </summary>
    private void Update()
    {
        if (xmlNoticeManager == null)
        {
            return;
        }

        // completeLoad is set even when LoadXml returns false, so a failed load is not retried
        // from here.
        if (xmlNoticeManager.LoadComplete == true && completeLoad == false)
        {
            LoadXml();
            completeLoad = true;
        }
    }

    /// <summary>
    /// 공지 xml을 로드한다.
    /// </summary>
    /// <returns>로드 결과</returns>
    public bool LoadXml()
    {
        // Returns false and leaves the URL list unset when the manager is missing, has not
        // finished loading, or has no URLs.
        if (xmlNoticeManager == null || xmlNoticeManager.LoadComplete == false || xmlNoticeManager.NoticeURL.Count <= 0)
        {
            return false;
        }

        noticeURL = xmlNoticeManager.NoticeURL;
        noticeMAXCount = noticeURL.Count;
        completeLoad = true;

        // A missing save file is not an error; every notice simply starts with no saved option.
        string fullFile = MonoSingleton<UtilManager>.Instance.GetFileFullName("/save/Notice.xml");
        if (File.Exists(fullFile) == false)
        {
            return true;
        }

        XmlLobbyNotice xmlLobbyNotice;
        MonoSingleton<XMLController>.Instance.ReadXML<XmlLobbyNotice>(out xmlLobbyNotice, fullFile);
        if (xmlLobbyNotice == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog();
            return false;
        }

        // Saved options apply only when the file's day matches the manager's Day; a file from
        // another day is ignored, so switched-off notices show again.
        if (xmlNoticeManager.Day != xmlLobbyNotice.day)
        {
            return true;
        }

        savedEventNoticeOption.Clear();
        // Only URLs still in the current list are restored, so options for retired notices drop
        // out and disappear from the file at the next SaveXml.
        foreach (XmlLobbyNotice.Notice eventNotice in xmlLobbyNotice.notice)
        {
            if (true == noticeURL.Contains(eventNotice.url))
            {
                savedEventNoticeOption.Add(eventNotice.url, eventNotice.off);
            }
        }

        return true;
    }

    /// <summary>
    /// Returns true when there is nothing to wait for (already shown, or the window could not be
    /// built) and false when the cafe page has just been opened.
    /// </summary>
    public bool ShowCafeNotice()
    {
        if (checkCafeNotice == true)
        {
            return true;
        }

        GameObject cafeNoticeObj = NGUITools.AddChild(gameObject, GetPrefab(2));
        if (cafeNoticeObj == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(1);
            return true;
        }

        webView = cafeNoticeObj.GetComponent<WebViewWnd>();
        if (webView == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(2);
            return true;
        }

        webView.Init();
        webView.SetDestroyType(WebViewComponet.DestroyType.Destroy);
        webView.ShowWebView(MonoSingleton<TextManager>.Instance.GetValue(TextType.OpitionInfoWnd_OnClick05));

        // Set only after the page opened, so a failure above leaves the cafe notice eligible on a
        // later call.
        checkCafeNotice = true;
        MonoSingleton<UtilManager>.Instance.SetFontAndAtlas(cafeNoticeObj.transform);

        return false;
    }

    /// <summary>
    /// 공지를 보여준다.
    /// </summary>
    /// <returns>보여줬나?</returns>
    public bool ShowNotice(NoticeType type)
    {
        // Returns false while a window is open, when a switched-off notice is skipped, or when a
        // window was just opened; it returns true when all event notices are done or the window
        // could not be built.
        if (webView != null)
        {
            return false;
        }

        if (type == NoticeType.Event)
        {
            if (IsShowComplete() == true)
            {
                return true;
            }

            // Example: with noticeURL ["a","b"], noticeCount 0 and a saved entry "a"=true, the
            // flag is true, noticeCount moves to 1 and the next call handles "b".
            bool offUIFlag = (savedEventNoticeOption.ContainsKey(noticeURL[noticeCount]) == true) ? savedEventNoticeOption[noticeURL[noticeCount]] : false;

            // Off되있는 이벤트 공지
            if (offUIFlag == true)
            {
                noticeCount++;
                return false;
            }

            // List entries are paths relative to FullURL.
            url = xmlNoticeManager.FullURL + noticeURL[noticeCount];
        }

        // The notice type's integer value selects the prefab slot.
        GameObject noticeObj = NGUITools.AddChild(gameObject, GetPrefab((int)type));
        if (noticeObj == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(1);
            return true;
        }

        webView = noticeObj.GetComponent<WebViewWnd>();
        if (webView == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(2);
            return true;
        }

        webView.Init();
        webView.ShowWebView(url);

        MonoSingleton<UtilManager>.Instance.SetFontAndAtlas(noticeObj.transform);

        return false;
    }

    public bool IsShowComplete()
    {
        // noticeMAXCount is 0 until LoadXml succeeds, so this reports complete before any load.
        if (noticeCount >= noticeMAXCount)
        {
            return true;
        }

        return false;
    }

    /// <summary>
    /// 보여주지 않기 옵션을 저장한다.
    /// </summary>
    /// <param name="value">옵션 값</param>
    public void SaveNoticeOption(bool value)
    {
        // Stops a save past the end of the list once every notice has been handled.
        if (noticeURL.Count <= noticeCount)
        {
            return;
        }

        if (savedEventNoticeOption.ContainsKey(noticeURL[noticeCount]) == true)
        {
            savedEventNoticeOption[noticeURL[noticeCount]] = value;
        }
        else
        {
            savedEventNoticeOption.Add(noticeURL[noticeCount], value);
        }

        // Clearing webView lets the next ShowNotice open a window, and noticeCount then points at
        // the following URL.
        webView = null;
        noticeCount++;

        SaveXml();
    }

    /// <summary>
    /// xml을 저장한다.
    /// </summary>
    private void SaveXml()
    {
        if (xmlNoticeManager == null)
        {
            return;
        }

        // Overwrites the file with every stored option plus the manager's Day, so LoadXml restores
        // them only on that same day.
        string fullFile = MonoSingleton<UtilManager>.Instance.GetFileFullName("/save/Notice.xml");
        XmlLobbyNotice xmlLobbyNotice = new XmlLobbyNotice();

        foreach (var eventNotice in savedEventNoticeOption)
        {
            xmlLobbyNotice.notice.Add(new XmlLobbyNotice.Notice() { url = eventNotice.Key, off = eventNotice.Value });
        }

        xmlLobbyNotice.day = xmlNoticeManager.Day;
        MonoSingleton<XMLController>.Instance.WriteXML(xmlLobbyNotice, fullFile);
    }

    /// <summary>
    /// 프리팹을 반환한다.
    /// </summary>
    /// <param name="index">프리팹 인덱스</param>
    /// <returns>프리팹</returns>
    protected GameObject GetPrefab(int index)
    {
        // Only the upper bound is checked; an index past the end logs and returns null, which the
        // callers treat as a failed window.
        if (index >= prefabs.Length)
        {
            MonoSingleton<CLog>.Instance.ErrorLog();
            return null;
        }

        return prefabs[index];
    }
}
