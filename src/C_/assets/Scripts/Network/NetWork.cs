/*
 * Unity component that owns the client's TCP socket. Init picks a server address, connects, and
 * hands the receive handler to the socket; the remaining methods forward to that socket. The
 * address comes first from an optional local custom config file. Only when that leaves the port at
 * 0 does it come from the asset-bundle XML or, failing that, the built-in Resources XML. Every
 * forwarding method does nothing, or returns false or an empty string, until Init has created the
 * socket.
 */
using System.Collections.Concurrent;
using System.Net.Sockets;
using System.IO;
using UnityEngine;

public class Network : MonoBehaviour{
    //------------------
    //enum/struct/synonyms
    //------------------
    private TCPClientSocket tcpClientSocket;



    //------------------
    //generic
    //------------------
    public void Init(ReceivePackets theReceiveRackets, bool connectMyServer)    //connectMyServer
    {
        string theIP = string.Empty;
        int thePort = 0;

        //커스텀 설정파일
        ReadCustomConfig(ref theIP, ref thePort);
        if (thePort == 0)
        {
            //원격 또는 로컬 기본 설정파일
            ReadConnectInfo(ref theIP, ref thePort);
        }

        // The socket is connected before its receive handler is set.
        tcpClientSocket = new TCPClientSocket();
        tcpClientSocket.Connect(theIP, thePort);
        tcpClientSocket.Init(theReceiveRackets);
    }

    //로컬,원격
    void ReadConnectInfo(ref string theIP, ref int thePort)
    {
        // Logs and returns with the caller's values unchanged when the loader component cannot be
        // found.
        AssetBundleLoader theLoader = MonoSingleton<UtilManager>.Instance.FindComponent<AssetBundleLoader>("AssetBundleLoader");
        if (theLoader == null)
        {
            // 1; 네트워크 세팅 XML 파일 읽기 실패 - 어셋번들 로드 에러 [AssetBundleLoader.cs에서 로드 실패시 NULL]
            MonoSingleton<CLog>.Instance.ErrorLog(EConnErrorMsg.XMLLOAD);
            return;
        }

        XmlConfig theXmlConfig = theLoader.LoadXml<XmlConfig>("x/c/xconfig");
        if (theXmlConfig != null)
        {
            theXmlConfig.Do();
        }

        //로컬. LoadXml이 원격,로컬구분
        if (theXmlConfig == null || string.IsNullOrEmpty(theXmlConfig.url))
        {
            // An empty url in the bundle config is treated the same as no bundle config, so the
            // code falls back to the built-in XML/Config resource.
            TextAsset theRes = Resources.Load("XML/Config") as TextAsset;
            if (theRes == null)
            {
                // 2; XML 데이터 로드 필요 - XML 리소스 폴더 조회 실패 [XMLController.cs.cs에서 조회 실패시 NULL]
                MonoSingleton<CLog>.Instance.ErrorLog(EConnErrorMsg.XML_RESOURCES_LOAD);
                return;
            }

            //리소스 로드
            MonoSingleton<XMLController>.Instance.ReadMemoryXML<XmlConfig>(out theXmlConfig, theRes.bytes);
            if (theXmlConfig == null)
            {
                // 3; 파싱 필요 - 파싱 에러 [파일 포멧 파싱 문제로 생길 수 있음][XMLController.cs.cs에서 실패시 NULL]
                MonoSingleton<CLog>.Instance.ErrorLog(EConnErrorMsg.LOCAL_PARSING);
                return;
            }
            else
            {
                theXmlConfig.Do();
            }
        }

        {
            // Reached only with a loaded config, since every failure path above returns first.
            theIP = theXmlConfig.gameServerIp;
            thePort = theXmlConfig.gameServerPort;
        }
    }

    //자동 디버그 접속
    void ReadCustomConfig(ref string theIP, ref int thePort)
    {
        // A missing custom file is silent and leaves the caller's values as they were, so Init
        // moves on to the regular config; a file that fails to parse is logged.
        string theFilePath = MonoSingleton<UtilManager>.Instance.GetFileFullName("/save/CustomConfig.xml");
        if (!File.Exists(theFilePath))
        {
            return;
        }

        XmlCustomConfig theXmlConfig = null;
        MonoSingleton<XMLController>.Instance.ReadXML<XmlCustomConfig>(out theXmlConfig, theFilePath);
        if (theXmlConfig == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog();
            return;
        }

        theXmlConfig.Do();
        theIP = theXmlConfig.gameServerIp;
        thePort = theXmlConfig.gameServerPort;
    }

    

    //------------------
    //interfaces
    //------------------
    public void Send(SP2Packet packet) {
        if (tcpClientSocket == null) return;
        tcpClientSocket.Send(packet);
    }

    public bool IsConnected()
    {
        if (tcpClientSocket == null) return false;
        return tcpClientSocket.IsConnected();
    }

    void OnApplicationQuit()
    {
        if (tcpClientSocket == null) return;
        tcpClientSocket.Close();
    }

    public void DisConnect()
    {
        if (tcpClientSocket == null) return;
        tcpClientSocket.Disconnect();
    }

    public string PrivateIP()
    {
        if (tcpClientSocket == null) return string.Empty;
        return tcpClientSocket.PrivateIP;
    }

    public void ReConnect()
    {
        if (tcpClientSocket == null) return;
        tcpClientSocket.ReConnect();
    }

    /// <summary>
    /// True once Init has created the socket, whether or not it is connected; IsConnected asks the
    /// socket itself.
    /// </summary>
    public bool Active()
    {
        if (tcpClientSocket == null) return false;
        return true;
    }
}
