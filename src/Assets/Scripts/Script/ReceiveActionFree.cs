/*
 * Records, for the current account, the free-use type given by the single int in the packet, and
 * does nothing if Init failed to find the UserManager.
 */
using UnityEngine;

public class ReceiveActionFree : ReceiveAction
{
    private UserManager userManager;

    public ReceiveActionFree() { }

    public override void Init()
    {
        userManager = MonoSingleton<UtilManager>.Instance.FindComponent<UserManager>("UserManager");
        if (userManager == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog();
            return;
        }
    }

    public override void Do(SP2Packet respond)
    {
        if (userManager == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog();
            return;
        }

        // The int is cast straight to Free.Type, so its numbering must match the server.
        int subType = respond.PopInt();
        userManager.Free.Set(userManager.MyAccount, (Free.Type)subType);
    }
}
