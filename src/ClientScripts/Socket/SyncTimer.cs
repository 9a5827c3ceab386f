/*
 * Sends a numbered ClientSyncTime packet every 15 seconds and shows a bad-ping warning when the
 * previous packet got no reply. Update throttles by Time.time, Send compares the counters and
 * dispatches through SendActionManager, and AddOneReceiveIndex is called as replies arrive. Init
 * must run first, or Send does nothing.
 */
using UnityEngine;

public class SyncTimer : MonoBehaviour
{
    private const float Length = 15.0f;

    /// <summary>
    /// Starts at 0, so the first send happens once Time.time reaches 15.
    /// </summary>
    float lapse = 0;

    SendActionManager sendActionManager = null;

    float sendTime = 0;
    public float SendTime { get { return sendTime; } }

    int sendIndex = 0;
    public int SendIndex { get { return sendIndex; } }

    int receiveIndex = 0;

    PingLevelWnd pingLevelWnd = null;

    public void Init()
    {
        sendActionManager = MonoSingleton<UtilManager>.Instance.FindComponent<SendActionManager>("SendActionManager");
        if (sendActionManager == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(1);
            return;
        }
    }

    public void AddOneReceiveIndex()
    {
        ++receiveIndex;
    }

    void Update()
    {
        if (Time.time - lapse < SyncTimer.Length)
            return;

        lapse = Time.time;

        Send();
    }

    void Send()
    {
        if (sendActionManager == null)
            return;

        // Example: receiveIndex is reset to 3 and sendIndex 4 is sent. One reply makes
        // receiveIndex 4 and the next send passes; no reply leaves it at 3 and triggers
        // SetBadPing.
        if (sendIndex != receiveIndex)
            SetBadPing();

        receiveIndex = sendIndex;

        ++sendIndex;
        sendTime = Time.time;

        sendActionManager.AddArgument(sendIndex);
        sendActionManager.Do(ClientPacketID.ClientSyncTime);
    }

    void SetBadPing()
    {
        // The window is cached after the first successful lookup; a failed lookup logs and is
        // tried again on the next bad ping.
        if (pingLevelWnd == null)
        {
            TopWnd tw = MonoSingleton<UtilManager>.Instance.FindComponent<TopWnd>("TopWnd");
            if (tw == null)
            {
                MonoSingleton<CLog>.Instance.ErrorLog(1);
                return;
            }

            GameWnd gw = tw.FindChild(WndType.Game) as GameWnd;
            if (gw == null)
            {
                MonoSingleton<CLog>.Instance.ErrorLog(2);
                return;
            }

            pingLevelWnd = gw.FindChild(WndType.PingLevel) as PingLevelWnd;
            if (pingLevelWnd == null)
            {
                MonoSingleton<CLog>.Instance.ErrorLog(3);
                return;
            }
        }

        pingLevelWnd.Do(1000.0f, PingLevelWnd.Type.My);
    }
}
