/*
 * Sends a bodiless card-type load request, then marks the current account as loading card types
 * through the user manager.
 */
using UnityEngine;
using Sp;

public class SendActionLoadCardTypes: SendAction
{
    private UserManager userManager;

    protected override void OnInit()
    {
        userManager = MonoSingleton<UtilManager>.Instance.FindComponent<UserManager>("UserManager");
        if(userManager == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog();
            return;
        }
    }

    protected override void SetArguments()
    {
    }

    protected override void OnDo()
    {
        // The packet is sent before the user manager check. If the manager is missing, the request
        // still goes out and only the state change is skipped.
        var packet = new SP2Packet(packetId);
        Send(packet);
        
        if(userManager == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog();
            return;
        }
        // Puts the player's own account into StateLoadCardTypes once the request has been sent.
        userManager.SetState(userManager.MyAccount, User.State.StateLoadCardTypes);
    }
}
