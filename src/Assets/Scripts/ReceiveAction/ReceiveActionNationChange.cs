/*
 * Handles a server packet that carries a nation value for the player's own account. Init and
 * InitWnd first cache the user manager and the busy and profile-nation windows. Do then hides the
 * busy window, reads one int from the packet, stores it as the account's nation and redraws the
 * window's nation sprite.
 */
using UnityEngine;

public class ReceiveActionNationChange : ReceiveAction
{
    private BusyWnd         busyWnd;
    private ProfileNationWnd profileNationWnd;

    private UserManager     userManager;


    public ReceiveActionNationChange()
    {

    }

    public override void Init()
    {
        userManager = MonoSingleton<UtilManager>.Instance.FindComponent<UserManager>("UserManager");
        if (userManager == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog();
            return;
        }
    }

    /// <summary>
    /// Each lookup stops at the first one that fails, so the windows after it stay null, and Do
    /// logs and returns when profileNationWnd is missing.
    /// </summary>
    public override void InitWnd()
    {
        TopWnd topWnd  = MonoSingleton<UtilManager>.Instance.FindComponent<TopWnd>("TopWnd");
        if (topWnd == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(1);
            return;
        }

        busyWnd = topWnd.Find(WndType.Busy) as BusyWnd;
        if (busyWnd == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(2);
            return;
        }

        profileNationWnd = topWnd.Find(WndType.ProfileNation) as ProfileNationWnd;
        if (profileNationWnd == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(3);
            return;
        }
    }

    /// <summary>
    /// Reads exactly one int from the packet, and reads nothing when the guard returns early.
    /// </summary>
    public override void Do(SP2Packet respond)
    {
        if (userManager == null || profileNationWnd == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog();
            return;
        }

        busyWnd.Hide();
        int   nation  = respond.PopInt();
        userManager.SetNation(userManager.MyAccount, nation);

        profileNationWnd.UpdateSpriteNation();
    }
}
