/*
 * Client side of the TCP connection. It installs TCPSecurity, resets its sequence states on each
 * connect, records the local address once connected, checks every received packet and hands
 * accepted ones to ReceivePackets.
 */
using UnityEngine;

public class TCPClientSocket : TCPSocket
{
    ReceivePackets receivePackets = null;

    string privateIP = string.Empty;
    public string PrivateIP { get { return privateIP; } }

    public TCPClientSocket()
    {
        SetNS(new TCPSecurity());
    }

    public void Init(ReceivePackets theReceiveRackets)
    {
        receivePackets = theReceiveRackets;
    }

    /// <summary>
    /// Runs inside Connect, so each new or repeated connection restarts both the send and receive
    /// states.
    /// </summary>
    protected override void InitState()
    {
        if (networkSecurity == null)
            return;

        TCPSecurity ns = (TCPSecurity)networkSecurity;
        ns.InitState();
    }

    protected override void ConnectProcess()
    {
        SetPrivateIP();

        Debug.Log(this.connectedIP + ":" + this.connectedPort + " " + "Server connect");
    }

    /// <summary>
    /// privateIP is the socket's local endpoint address; it stays unchanged if the socket or
    /// endpoint is missing.
    /// </summary>
    void SetPrivateIP()
    {
        System.Net.Sockets.Socket socket = tcpClient.Client;
        if (socket == null)
            return;

        System.Net.IPEndPoint ipEndPoint = (System.Net.IPEndPoint)socket.LocalEndPoint;
        if (ipEndPoint == null)
            return;

        privateIP = ipEndPoint.Address.ToString();
    }

    protected override void DisconnectProcess()
    {
        Debug.Log("Server Disconnect");
    }

    /// <summary>
    /// Order matters: IsCheckSum decrypts the buffer in place and loads the checksum and state,
    /// which CheckState then reads. A null security object lets every packet through.
    /// </summary>
    protected override bool CheckNS(CPacket rkPacket)
    {
        if (this.networkSecurity == null)
        {
            Debug.Log("CheckNS == null");
            return true;
        }

        TCPSecurity ns = (TCPSecurity)networkSecurity;
        if (ns.IsCheckSum(rkPacket) == false)
        {
            Debug.Log("CheckNS Check Sum Fail!! [" + rkPacket.GetPacketID() + ":" + rkPacket.GetCheckSum() + "]");
            return false;
        }

        if (ns.CheckState(rkPacket) == false)
        {
            Debug.Log("CheckNSType:" + rkPacket.GetPacketID() + " " +
                "State Not Same Client:" + rkPacket.GetState() + ", Server:" + ns.GetRcvState());
            return false;
        }

        return true;
    }

    /// <summary>
    /// Called from the asynchronous read callback, so Add runs off Unity's main thread.
    /// </summary>
    protected override void ProcessPacket(SP2Packet rkPacket)
    {
        if (receivePackets == null)
            return;

        receivePackets.Add(rkPacket);
    }
}
