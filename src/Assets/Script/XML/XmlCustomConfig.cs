/*
 * Local override file for server settings. XmlConfig.DoCustom copies only its four path strings
 * from it, and its own Do picks a server separately.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Xml.Serialization;

public class XmlCustomConfig
{
    public string url = string.Empty;
    public string cdn = string.Empty;
    public string updatePath = string.Empty;
    public string noticePath = string.Empty;
    public List<IpPort> gameServerIpPorts = new List<IpPort>();
    [XmlIgnore] public string gameServerIp = string.Empty;
    [XmlIgnore] public int gameServerPort = 0;

    public class IpPort
    {
        public string ip = string.Empty;
        public int port = 0;
    }

    public void Do()
    {
        // The server is chosen the same way XmlConfig.Do chooses one; if Compare rejects the
        // index, gameServerIp and gameServerPort keep their empty and zero defaults.
        int index = Random.Range(0, gameServerIpPorts.Count);

        if (MonoSingleton<UtilManager>.Instance.Compare(index, 0, gameServerIpPorts.Count) == false)
        {
            return;
        }

        gameServerIp = gameServerIpPorts[index].ip;
        gameServerPort = gameServerIpPorts[index].port;
    }
}
