/*
 * Forwards an acquired item to the ItemAcquireManager, together with the scene index read from the
 * packet and converted through MapIndexChanger.
 */
using UnityEngine;

public class ReceiveActionItemAcquire : ReceiveAction
{
    private ItemAcquireManager itemAcquireManager;

    public ReceiveActionItemAcquire() { }

    public override void Init()
    {
        itemAcquireManager = MonoSingleton<UtilManager>.Instance.FindComponent<ItemAcquireManager>("ItemAcquireManager");
        if( itemAcquireManager == null )
        {
            MonoSingleton<CLog>.Instance.ErrorLog();
            return;
        }
    }

    public override void Do(SP2Packet respond)
    {
        if (itemAcquireManager == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog();
            return;
        }

        // The scene int is read before the item int. It is passed through FakeMapIndex before it
        // is stored.
        int scene = MonoSingleton<MapIndexChanger>.Instance.FakeMapIndex(respond.PopInt());
        int item = respond.PopInt();

        itemAcquireManager.Add(scene, item);
    }
}
