/*
 * Handles a surrender notice from the server by destroying the surrendering account's leader with
 * an explosion weapon dealing int.MaxValue damage. Init and InitWnd find the managers and the busy
 * and game windows. Do hides the busy window, reads the sub-type and account, and runs
 * DamageLeader. It shows a notice only when the opponent is the one who surrendered.
 */
using UnityEngine;

public class ReceiveActionSurrender : ReceiveAction
{
    enum SubType
    {
        Succeed,
        Error,
    };

    protected UnitManager unitManager;
    WeaponManager weaponManager;
    UserManager userManager;
    BusyWnd busyWnd;
    GameWnd gameWnd;

    public ReceiveActionSurrender()
    {
    }

    public override void Init()
    {
        weaponManager = MonoSingleton<UtilManager>.Instance.FindComponent<WeaponManager>("WeaponManager");

        if (weaponManager == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(1);
            return;
        }

        unitManager = MonoSingleton<UtilManager>.Instance.FindComponent<UnitManager>("UnitManager");

        if (unitManager == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(2);
            return;
        }

        userManager = MonoSingleton<UtilManager>.Instance.FindComponent<UserManager>("UserManager");

        if (userManager == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(3);
            return;
        }
    }

    public override void InitWnd()
    {
        var notRecyclingWnd = MonoSingleton<UtilManager>.Instance.FindComponent<TopWnd>("TopWnd");

        if (notRecyclingWnd == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(1);
            return;
        }

        busyWnd = notRecyclingWnd.FindChild(WndType.Busy) as BusyWnd;

        if (busyWnd == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(2);
            return;
        }

        gameWnd = notRecyclingWnd.FindChild(WndType.Game) as GameWnd;

        if (gameWnd == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(3);
            return;
        }
    }

    public override void Do(SP2Packet respond)
    {
        if (unitManager == null || weaponManager == null || userManager == null || busyWnd == null || gameWnd == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(1);
            return;
        }

        // The busy window is hidden before the sub-type is checked, so it also closes on error
        // replies.
        busyWnd.Hide();

        var sub = respond.PopInt();

        if (sub == (int)SubType.Error)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(2);
            return;
        }

        // The account is read only on success, and the same leader handling applies whether it is
        // the local or the opponent account.
        var account = respond.PopInt();
        DamageLeader(account);

        if (account == userManager.OpponentAccount)
        {
            gameWnd.TheNoticeWnd.Do(MonoSingleton<TextManager>.Instance.GetValue(TextType.ReceiveActionSurrender_Do), 25);
        }
    }

    /// <summary>
    /// Walks the unit manager's id table and fires at the first leader owned by the account, using
    /// the leader as both source and target with Immediate firing. The loop stops after that one
    /// shot, and nothing happens if no leader matches.
    /// </summary>
    void DamageLeader(int account)
    {
        var identifiers = unitManager.Id.GetIdentifiers();

        while (identifiers.MoveNext())
        {
            var identifier = identifiers.Current.Value;

            if (identifier == null)
            {
                continue;
            }

            if (identifier.Account != account)
            {
                continue;
            }

            if (identifier.IsLeader() == false)
            {
                continue;
            }

            weaponManager.Fire(identifier, identifier, Weapon.Kind.SkillExplosion01, int.MaxValue, null, WeaponManager.FireState.Immediate);
            break;
        }
    }
}
