/*
 * Fires a suspended skill weapon from the caster with no target, then ends once its weapons are
 * gone and a short sync delay has run. OnFire moves this object, hides the field unit window,
 * fires, logs the damage and sets subState to ProcessExistWeapon. OnUpdate dispatches on subState,
 * polling until no PainSharing or PainSharingExplosion weapon remains, then waiting SyncTime
 * before End; OnEnd shows the window again.
 */
using UnityEngine;

public class MagicPainSharing : Magic
{
    /// <summary>
    /// Seconds to wait after the weapons are gone: a check at time 20.0 that finds none ends the
    /// spell on the first OnUpdate at or after 20.5.
    /// </summary>
    private const float SyncTime = 0.5f;

    private float lapse;
    private SubState subState;
    private GameWnd gameWnd;
    private WeaponManager weaponManager;
    private PlayLogger playLogger;

    // -------------------------------------------------- constructor and destructor

    public MagicPainSharing()
    { }

    // -------------------------------------------------- Magic

    protected override void SetType()
    {
        type = Magic.Type.PainSharing;
    }

    protected override void OnInit()
    {
        TopWnd topWnd = MonoSingleton<UtilManager>.Instance.FindComponent<TopWnd>(nameof(TopWnd));
        if(topWnd == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(1);
            return;
        }

        gameWnd = topWnd.FindChild(WndType.Game) as GameWnd;
        if(gameWnd == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(2);
            return;
        }

        weaponManager = MonoSingleton<UtilManager>.Instance.FindComponent<WeaponManager>(nameof(WeaponManager));
        if(weaponManager == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(3);
            return;
        }

        playLogger = MonoSingleton<UtilManager>.Instance.FindComponent<PlayLogger>(nameof(PlayLogger));
        if(playLogger == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(4);
            return;
        }

        selectType = SelectType.Area;
    }

    protected override void SetArguments()
    {
    }

    protected override void OnFire()
    {
        if(gameWnd              == null ||
           weaponManager        == null ||
           playLogger           == null)
        {
            // With a missing manager the spell ends here, before the field unit window is hidden.
            MonoSingleton<CLog>.Instance.ErrorLog();
            End();
            return;
        }

        transform.position = new Vector3(3.0f, 2.0f, 3.0f);

        gameWnd.TheFieldUnitWnd.Hide();

        // int.MaxValue and Suspend are passed straight to WeaponManager.Fire; the damage it
        // returns is what gets logged for the caster.
        WeaponManager.ReturnValue returnValue = weaponManager.Fire(
            identifier,
            null,
            Weapon.Kind.Skill01,
            int.MaxValue,
            null,
            WeaponManager.FireState.Suspend
        );
        playLogger.LogAttack(identifier, returnValue.damage);

        subState = SubState.ProcessExistWeapon;
    }

    protected override void OnUpdate()
    {
        // subState stays None until OnFire sets it, so updates before the fire do nothing.
        if(subState == SubState.ProcessExistWeapon)
        {
            OnProcessExistWeapon();
        }
        else if(subState == SubState.ProcessWaitSync)
        {
            OnProcessWaitSync();
        }
    }

    // mine
    private void OnProcessExistWeapon()
    {
        if(weaponManager == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog();
            return;
        }

        // Either weapon still existing keeps the spell in this state; the timer starts only once
        // both lookups come back empty.
        if(weaponManager.FindByType(Weapon.Type.PainSharing) != null)
        {
            return;
        }

        if(weaponManager.FindByType(Weapon.Type.PainSharingExplosion) != null)
        {
            return;
        }

        lapse = Time.time;
        subState = SubState.ProcessWaitSync;
    }

    private void OnProcessWaitSync()
    {
        if(Time.time - lapse < SyncTime)
        {
            return;
        }

        End();
    }

    protected override void OnEnd()
    {
        if(gameWnd == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog();
            return;
        }

        gameWnd.TheFieldUnitWnd.Show();
    }

    // -------------------------------------------------- other

    private enum SubState
    {
        None,
        ProcessExistWeapon,
        ProcessWaitSync,
    }
}
