/*
 * Holds server settings for live and office sets as read from XML, and its Do method copies the
 * live set into the XmlIgnore working fields. Do stops at once when xmlVersion differs from
 * Version, which leaves those fields empty. Otherwise it copies the live paths, picks one game
 * server at random, and then lets a saved CustomConfig.xml override the paths.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Xml.Serialization;
using System.IO;

public class XmlConfig : XmlBundle
{
    public const int Version = 1;

    public const string KR = "kr/";
    public const string EN = "en/";
    public const string PrepareName = "prepare_update.txt";
    public const string NoticeName = "notice.txt";

    public int xmlVersion;

    public string liveURL = string.Empty;
    public string liveCDN = string.Empty;
    public string liveUpdatePath = string.Empty;
    public string liveNoticePath = string.Empty;
    public List<IpPort> liveGameServerIpPorts = new List<IpPort>();

    public string officeURL = string.Empty;
    public string officeUpdatePath = string.Empty;
    public string officeNoticePath = string.Empty;
    public List<IpPort> officeGameServerIpPorts = new List<IpPort>();

    [XmlIgnore] public string url = string.Empty;
    [XmlIgnore] public string cdn = string.Empty;
    [XmlIgnore] public string updatePath = string.Empty;
    [XmlIgnore] public string noticePath = string.Empty;
    [XmlIgnore] public string gameServerIp = string.Empty;
    [XmlIgnore] public int gameServerPort = 0;

    public class IpPort
    {
        public string ip = string.Empty;
        public int port = 0;
    }

    public void Do()
    {
        // A file without xmlVersion deserializes it as 0 and also stops here; XmlNoticeManager
        // then sees the empty url and falls back to its built-in config.
        if (xmlVersion != Version)
        {
            return;
        }

        url = liveURL;
        cdn = liveCDN;
        updatePath = liveUpdatePath;
        noticePath = liveNoticePath;

        // Unity's integer Random.Range excludes the maximum, so with three entries the index is 0,
        // 1 or 2, and an empty list gives 0.
        int index = Random.Range(0, liveGameServerIpPorts.Count);

        if(MonoSingleton<UtilManager>.Instance.Compare(index, 0, liveGameServerIpPorts.Count) == false)
        {
            return;
        }

        gameServerIp = liveGameServerIpPorts[index].ip;
        gameServerPort = liveGameServerIpPorts[index].port;

        DoCustom();
    }

    private void DoCustom()
    {
        string path = MonoSingleton<UtilManager>.Instance.GetFileFullName("/save/CustomConfig.xml");

        if (File.Exists(path) == false)
        {
            return;
        }

        XmlCustomConfig xmlCustomConfig = null;
        MonoSingleton<XMLController>.Instance.ReadXML<XmlCustomConfig>(out xmlCustomConfig, path);

        if(xmlCustomConfig == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog();
            return;
        }

        // Only the four paths are overridden; the game server stays the random live choice.
        url = xmlCustomConfig.url;
        cdn = xmlCustomConfig.cdn;
        updatePath = xmlCustomConfig.updatePath;
        noticePath = xmlCustomConfig.noticePath;
    }
}
