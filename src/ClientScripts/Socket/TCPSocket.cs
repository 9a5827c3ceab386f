/*
 * Asynchronous TCP client built on TcpClient callbacks. Connect resets the buffers and security
 * state and starts the connection, and ConnectCallback arms the first read. ReceiveCallback
 * appends incoming bytes, cuts out every complete packet, checks it with CheckNS, hands it to
 * ProcessPacket and arms the next read. Send runs security preparation, queues the bytes in
 * sendBuf and starts a write. Subclasses plug in through the virtual hooks, which run on
 * thread-pool threads when called from callbacks.
 */
using System;

public class TCPSocket
{
    protected System.Net.Sockets.TcpClient tcpClient = null;
    protected int connectedPort = 0;
    protected NetworkSecurity networkSecurity = null;

    protected SendBuffer sendBuf = new SendBuffer();
    /// <summary>
    /// Holds received bytes across reads until a whole packet is present.
    /// </summary>
    protected RecvBuffer recieveBuf = new RecvBuffer();

    protected string connectedIP = string.Empty;

    public TCPSocket()
    {
    }

    /// <summary>
    /// Returns true once the connect has started, not when it succeeds; a later failure shows up
    /// only in ConnectCallback.
    /// </summary>
    public bool Connect(string ip, int port)
    {
        try
        {
            tcpClient = new System.Net.Sockets.TcpClient();
            InitState();
            sendBuf.InitBuffer();
            recieveBuf.InitBuffer();
            tcpClient.BeginConnect(ip, port, new AsyncCallback(ConnectCallback), null);
            connectedIP = ip;
            connectedPort = port;
        }
        catch (Exception e)
        {
            MonoSingleton<CLog>.Instance.Log(e.Message);
            return false;
        }

        return true;
    }

    protected void ConnectCallback(IAsyncResult result)
    {
        try
        {
            // GetStream throws if the connect failed, so ConnectProcess runs only for a live
            // connection.
            System.Net.Sockets.NetworkStream networkStream = this.tcpClient.GetStream();
            networkStream.BeginRead(recieveBuf.GetBuffer(), recieveBuf.GetFreeSpaceIndex(), recieveBuf.GetFreeSpaceSize(), new AsyncCallback(ReceiveCallback), null);
            ConnectProcess();
        }
        catch (Exception e)
        {
            UnityEngine.Debug.Log(e.Message);
        }
    }

    public void SetNS(NetworkSecurity pNS)
    {
        networkSecurity = pNS;
    }

    public bool ReConnect()
    {
        if (System.String.IsNullOrEmpty(connectedIP))
        {
            MonoSingleton<CLog>.Instance.Log("Connect IP Zero");
            return false;
        }

        if (connectedPort == 0)
        {
            MonoSingleton<CLog>.Instance.Log("Connect PORT Zero");
            return false;
        }

        this.Connect(connectedIP, connectedPort);

        return true;
    }

    public void Close()
    {
        if(tcpClient != null)
            tcpClient.Close();
        MonoSingleton<CLog>.Instance.Log("Socket Close");
    }

    /// <summary>
    /// Security preparation encrypts the packet before it is copied into sendBuf, so the queue
    /// holds the bytes that go on the wire.
    /// </summary>
    public bool Send(CPacket rkPacket)
    {
        if (this.tcpClient.Connected == false)
            return false;

        if (networkSecurity != null)
            networkSecurity.PrepareMsg(rkPacket);

        if (this.sendBuf.EnqueueData(rkPacket.GetBuffer(), rkPacket.GetBufferSize()))
        {
            bool bRet = BufferSendLoop();

            if (networkSecurity != null)
                networkSecurity.CompletionMsg(rkPacket);

            return bRet;
        }
        else
        {
            MonoSingleton<CLog>.Instance.Log("Send Buffer Over Flow!!!");
            return false;
        }
    }

    /// <summary>
    /// Writes everything queued in one BeginWrite and dequeues it right away. True means the write
    /// started; errors from the write itself surface in SendCallback.
    /// </summary>
    protected bool BufferSendLoop()
    {
        int iRestCnt = sendBuf.GetRestCnt();

        try
        {
            System.Net.Sockets.NetworkStream networkStream = this.tcpClient.GetStream();

            networkStream.BeginWrite(sendBuf.GetBuffer(), sendBuf.GetStart(), iRestCnt, new AsyncCallback(SendCallback), null);

            sendBuf.DequeueData(iRestCnt);
        }
        catch (Exception e)
        {
            MonoSingleton<CLog>.Instance.Log(e.Message);
            return false;
        }

        return true;
    }

    protected void ReceiveCallback(IAsyncResult result)
    {
        try
        {
            System.Net.Sockets.NetworkStream networkStream = this.tcpClient.GetStream();
            int tempBytesRecved = networkStream.EndRead(result);
            // Zero bytes means the peer closed the stream: DisconnectProcess runs and no further
            // read is armed.
            if (tempBytesRecved <= 0)
            {
                DisconnectProcess();
                return;
            }

            // 수신버퍼 갱신,  CurRcvSize 패킷 덩어리 처리
            recieveBuf.UpdateRecvSize(tempBytesRecved);
            while (recieveBuf.GetCurRcvSize() > 0)
            {
                int size = recieveBuf.GetCurRcvSize();
                SP2Packet pTestPacket = new SP2Packet(recieveBuf.GetBuffer(), size);
                // Example: with 100 bytes buffered and a first packet declaring 60, that packet is
                // handled and rewound, leaving 40. If the next packet declares 50, the loop breaks
                // to wait for more data. Packets that fail CheckNS are still consumed.
                if (pTestPacket.IsValidPacket() && ((int)size) >= pTestPacket.GetBufferSize())
                {
                    if (CheckNS(pTestPacket))
                    {
                        ProcessPacket(pTestPacket);
                    }

                    recieveBuf.RewindBuffer(pTestPacket.GetBufferSize());

                }
                else
                    break;
            }

            // The next read is armed only after draining, using the buffer's current free space.
            networkStream.BeginRead(recieveBuf.GetBuffer(), recieveBuf.GetFreeSpaceIndex(), recieveBuf.GetFreeSpaceSize(), new AsyncCallback(ReceiveCallback), null);
        }
        catch (Exception e)
        {
            UnityEngine.Debug.Log(e.Message);
            // Any exception also ends the read loop, since nothing arms another read.
            DisconnectProcess();
        }
    }

    protected virtual void InitState()
    {
    }

    protected virtual bool CheckNS(CPacket rkPacket)
    {
        return true;
    }

    protected virtual void ProcessPacket(SP2Packet rkPacket)
    {
    }

    protected virtual void ConnectProcess()
    {
    }

    protected virtual void DisconnectProcess()
    {
    }

    protected void SendCallback(IAsyncResult result)
    {
        try
        {

            System.Net.Sockets.NetworkStream networkStream = this.tcpClient.GetStream();
            networkStream.EndWrite(result);
        }
        catch (Exception e)
        {
            UnityEngine.Debug.Log(e.Message);
            DisconnectProcess();
        }
    }

    public void SetNoDelay(bool enable)
    {
        tcpClient.NoDelay = enable;
    }

    public string GetConnectedIP()
    {
        return connectedIP;
    }

    public int GetConnectedPort() { return connectedPort; }

    public bool IsConnected()
    {
        if (tcpClient == null)
            return false;

        return tcpClient.Connected;
    }

    /// <summary>
    /// Closes only the network stream; Close is the call that closes the TcpClient itself.
    /// </summary>
    public void Disconnect()
    {
        if (IsConnected() == false)
            return;

        System.Net.Sockets.NetworkStream networkStream = this.tcpClient.GetStream();
        if (networkStream == null)
            return;

        networkStream.Close();
    }
}
