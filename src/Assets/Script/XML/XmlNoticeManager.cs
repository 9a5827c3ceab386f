/*
 * Loads the client config, then downloads a notice list and sorts notice file names into two
 * lists. Init falls back to the Resources copy of the config when the bundle copy yields no url,
 * builds a base URL for the current language and starts a WWW request. WaitForNoticeRequest splits
 * the reply on '|' and passes each piece to CheckNoticeType.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Text;
using System.Collections;
using System;
using System.IO;

public class XmlNoticeManager : MonoBehaviour
{
    private const string EndToken = "|";
    private const string HTML = ".html";
    private const string PNG = ".png";
    /// <summary>
    /// If this matches noticeNumber in IgnoreNotice.xml, main notices are suppressed.
    /// </summary>
    private const string Number = "FA4CE56410844C4A99940D15DC1A411C";

    private bool load;
    private int day;
    private string today = string.Empty;
    private WWW www;
    private XmlConfig xmlConfig;
    private List<string> noticeURL = new List<string>();
    private List<string> mainNoticeURL = new List<string>();
    private StringBuilder url = new StringBuilder();
    private string fullURL = string.Empty;

    public XmlConfig Xml
    {
        get
        {
            return xmlConfig;
        }
    }

    public List<string> NoticeURL
    {
        get
        {
            return noticeURL;
        }
    }

    public List<string> MainNoticeURL
    {
        get
        {
            return mainNoticeURL;
        }
    }

    public bool LoadComplete
    {
        get
        {
            return load;
        }
        set
        {
            load = value;
        }
    }

    public string Today
    {
        get
        {
            return today;
        }
    }

    public int Day
    {
        get
        {
            return day;
        }
    }

    public string FullURL
    {
        get
        {
            return fullURL;
        }
    }

    public void Init()
    {
        AssetBundleLoader assetBundleLoader = MonoSingleton<UtilManager>.Instance.FindComponent<AssetBundleLoader>("AssetBundleLoader");

        // Without the loader, Init stops before any config is loaded, so the Resources fallback is
        // not tried and LoadComplete stays false.
        if (assetBundleLoader == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(1);
            return;
        }

        xmlConfig = assetBundleLoader.LoadXml<XmlConfig>("x/c/xconfig");

        if(xmlConfig != null)
        {
            xmlConfig.Do();
        }

        // A bundle config that failed the version check in Do has an empty url and so also
        // triggers the fallback.
        if (xmlConfig == null || string.IsNullOrEmpty(xmlConfig.url))
        {
            TextAsset textAsset = Resources.Load("XML/Config") as TextAsset;

            if (textAsset == null)
            {
                MonoSingleton<CLog>.Instance.ErrorLog(2);
                return;
            }

            MonoSingleton<XMLController>.Instance.ReadMemoryXML<XmlConfig>(out xmlConfig, textAsset.bytes);

            if (xmlConfig == null)
            {
                MonoSingleton<CLog>.Instance.ErrorLog(3);
                return;
            }

            xmlConfig.Do();
        }

        load = false;
        today = System.DateTime.Now.ToString("yyyyMMdd");
        day = System.DateTime.Now.Day;

        // The parts are joined with no separators, so noticePath must end in a slash: url, then
        // noticePath, then kr/ or en/, then notice.txt.
        if (MonoSingleton<TextManager>.Instance.TheLanguageType == TextManager.LanguageType.Korean)
        {
            // 한국어
            fullURL = xmlConfig.url + xmlConfig.noticePath + XmlConfig.KR;
        }
        else
        {
            // 영어
            fullURL = xmlConfig.url + xmlConfig.noticePath + XmlConfig.EN;
        }

        // 공지사항 있나 체크
        www = new WWW(fullURL + XmlConfig.NoticeName);

        StartCoroutine(WaitForNoticeRequest());
    }

    private IEnumerator WaitForNoticeRequest()
    {
        yield return www;

        if (www.error == null)
        {
            int i = www.text.IndexOf(EndToken);

            // With no separator the whole reply counts as one notice: an empty reply adds nothing,
            // and any other reply is trimmed and classified.
            if (i == -1)
            {
                load = true;

                if (www.text.Length == 0)
                {
                    yield break;
                }

                url.Append(www.text.Trim());
                CheckNoticeType();
                yield break;
            }

            int startIndex = 0;
            int length = i;

            // Each pass classifies the piece before the current separator, then steps past it and
            // clears url so pieces never run together; for Mnews|Eevent|Mtip the loop handles
            // Mnews and Eevent, and Mtip is handled after the loop.
            while (i != -1)
            {
                url.Append(www.text.Substring(startIndex, length).Trim());
                CheckNoticeType();

                startIndex = i + 1;
                i = www.text.IndexOf(EndToken, startIndex);
                length = i - startIndex;

                url.Length = 0;
            }

            // Empty pieces, such as those from a trailing separator or two separators in a row,
            // trim to nothing, and CheckNoticeType skips them.
            url.Append(www.text.Substring(startIndex).Trim());
            CheckNoticeType();
        }
        else
        {
            MonoSingleton<CLog>.Instance.ErrorLog();
        }

        // This is also set when the request fails, so LoadComplete does not mean the lists were
        // filled.
        load = true;

        www.Dispose();
    }

    private void CheckNoticeType()
    {
        if (0 < url.Length)
        {
            // The last letter picks the extension: a final P or p gives .png and anything else
            // gives .html, so Mtip becomes Mtip.html and Mpicp becomes Mpicp.png.
            if (url.ToString()[url.Length - 1].Equals('P') || url.ToString()[url.Length - 1].Equals('p'))
            {
                url.Append(PNG);
            }
            else
            {
                url.Append(HTML);
            }

            // Every E piece is kept; other pieces first go through the ignore check, and only M
            // pieces that pass are kept, so pieces that start with any other letter are dropped.
            // These letter tests ignore case.
            if (url.ToString()[0].Equals('E') || url.ToString()[0].Equals('e'))
            {
                noticeURL.Add(url.ToString());
            }
            else if (false == ReadIgnoreNoticeXML())
            {
                if (url.ToString()[0].Equals('M') || url.ToString()[0].Equals('m'))
                {
                    mainNoticeURL.Add(url.ToString());
                }
            }
        }
    }

    private bool ReadIgnoreNoticeXML()
    {
        XmlIgnoreNotice xmlIgnoreNotice = null;
        string path = MonoSingleton<UtilManager>.Instance.GetFileFullName("/save/IgnoreNotice.xml");

        // A missing or unreadable save file means nothing is ignored; the file is read again for
        // each non-E piece.
        if (File.Exists(path) == false)
        {
            return false;
        }

        MonoSingleton<XMLController>.Instance.ReadXML<XmlIgnoreNotice>(out xmlIgnoreNotice, path);

        if (xmlIgnoreNotice == null)
        {
            return false;
        }

        return xmlIgnoreNotice.noticeNumber.Equals(Number);
    }
}
