/*
 * Stores the app review state and review gold from a packet on the player's own account. Init must
 * find the UserManager first, or the packet is dropped with a log entry.
 */
using UnityEngine;

public class ReceiveActionAppReview : ReceiveAction
{
    private UserManager userManager = null;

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

        int appReview = respond.PopInt();
        int reviewGold = respond.PopInt();

        userManager.AppReview.Set(userManager.MyAccount, appReview, reviewGold);
    }
}
