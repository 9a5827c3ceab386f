/*
 * A single-target spell: SetArguments takes the target Identifier from argument 0, OnFire plays
 * the arrow effect on it, and after Length seconds the caster's Skill01 weapon hits it once before
 * the spell ends.
 */
using UnityEngine;

public class MagicArrow : Magic {

    private enum SubState {
        None = 0,
        ProcessTime,
        ActionFire,
    }

    /// <summary>
    /// Delay in seconds between the arrow effect starting and the hit.
    /// </summary>
    private const float Length = 0.6f;

    private float lapse;
    private SubState subState;

    private Identifier identifierTarget;

    private WeaponManager weaponManager;
    private EffectManager effectManager;
    private PlayLogger playLogger;

    protected override void SetType() {
        type = Magic.Type.Arrow;
    }

    protected override void OnInit() {
        weaponManager = MonoSingleton<UtilManager>.Instance.FindComponent<WeaponManager>("WeaponManager");
        if (weaponManager == null) {
            MonoSingleton<CLog>.Instance.ErrorLog(1);
            return;
        }

        effectManager = MonoSingleton<UtilManager>.Instance.FindComponent<EffectManager>("EffectManager");
        if (effectManager == null) {
            MonoSingleton<CLog>.Instance.ErrorLog(2);
            return;
        }

        playLogger = MonoSingleton<UtilManager>.Instance.FindComponent<PlayLogger>("PlayLogger");
        if (playLogger == null) {
            MonoSingleton<CLog>.Instance.ErrorLog(3);
            return;
        }
    }

    protected override void SetArguments() {
        identifierTarget = (Identifier)GetArgument(0);
        if (identifierTarget == null) {
            MonoSingleton<CLog>.Instance.ErrorLog();
            return;
        }
    }

    protected override void OnFire() {
        effectManager.Create(Effect.Type.Arrow, identifierTarget.transform, null, true, true);

        // Absolute Time.time stamp that OnProcessTime measures the delay from.
        lapse = Time.time;
        subState = SubState.ProcessTime;
    }

    protected override void OnUpdate() {
        if (subState == SubState.ProcessTime) {
            OnProcessTime();
        } else if (subState == SubState.ActionFire) {
            OnActionFire();
        }
    }

    private void OnProcessTime() {
        // The hit runs on the tick after 0.6 s have passed, since the switch to ActionFire only
        // takes effect on the next OnUpdate.
        if ((Time.time - lapse) < Length) {
            return;
        }

        subState = SubState.ActionFire;
    }

    private void OnActionFire() {
        // If any manager is missing, the spell ends without hitting.
        if (weaponManager == null || playLogger == null || effectManager == null) {
            End();
            return;
        }

        // Hits once with the maximum int value in Immediate mode, logs the damage for the caster,
        // and ends.
        WeaponManager.ReturnValue returnValue = weaponManager.Fire(identifier, identifierTarget, Weapon.Kind.Skill01, int.MaxValue, null, WeaponManager.FireState.Immediate);
        playLogger.LogAttack(identifier, returnValue.damage);

        End();
    }
}
