/*
 * An area spell that hits every eligible unit on the field with the caster's Skill01 weapon and
 * lasts as long as the ability's effect time. OnFire hides the field unit window, gathers targets,
 * sorts them with PainSharingTargetInfo.Sort and starts FireWeapons; OnUpdate counts time until
 * End, and OnEnd shows the window again.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class MagicAcidRain : Magic {

    private float time;

    private Ability ability;

    private GameWnd gameWnd;
    private WeaponManager weaponManager;
    private PlayLogger playLogger;
    private BuffManager buffManager;

    /// <summary>
    /// Target ids and map indices, rebuilt on each fire.
    /// </summary>
    private List<PainSharingTargetInfo> targetInfos = new List<PainSharingTargetInfo>();

    protected override void SetType() {
        type = Magic.Type.AcidRain;
    }

    protected override void OnInit() {
        ability = GetComponent<Ability>();
        if (ability == null) {
            MonoSingleton<CLog>.Instance.ErrorLog(1);
            return;
        }

        TopWnd topWnd = MonoSingleton<UtilManager>.Instance.FindComponent<TopWnd>("TopWnd");
        if (topWnd == null) {
            MonoSingleton<CLog>.Instance.ErrorLog(2);
            return;
        }

        gameWnd = topWnd.FindChild(WndType.Game) as GameWnd;
        if (gameWnd == null) {
            MonoSingleton<CLog>.Instance.ErrorLog(3);
            return;
        }

        weaponManager = MonoSingleton<UtilManager>.Instance.FindComponent<WeaponManager>("WeaponManager");
        if (weaponManager == null) {
            MonoSingleton<CLog>.Instance.ErrorLog(4);
            return;
        }

        playLogger = MonoSingleton<UtilManager>.Instance.FindComponent<PlayLogger>("PlayLogger");
        if (playLogger == null) {
            MonoSingleton<CLog>.Instance.ErrorLog(5);
            return;
        }

        buffManager = MonoSingleton<UtilManager>.Instance.FindComponent<BuffManager>("BuffManager");
        if (buffManager == null) {
            MonoSingleton<CLog>.Instance.ErrorLog(6);
            return;
        }

        selectType = SelectType.Area;
    }

    protected override void SetArguments() {
    }

    protected override void OnFire() {
        if (gameWnd == null) {
            End();
            return;
        }

        // The spell object is placed at a fixed world position, not at a target.
        transform.position = new Vector3(2.0f, 1.0f, 2.0f);
        gameWnd.TheFieldUnitWnd.Hide();

        time = 0.0f;
        MonoSingleton<UtilManager>.Instance.SetActiveObject(transform, true);

        targetInfos.Clear();
        FindTargets(targetInfos);

        // With no targets nothing is fired, but the timer in OnUpdate still ends the spell.
        if (targetInfos.Count == 0) {
            return;
        }

        targetInfos.Sort(PainSharingTargetInfo.Sort);

        StartCoroutine(FireWeapons());
    }

    private void FindTargets(List<PainSharingTargetInfo> infos) {
        if (unitManager == null || identifier == null) {
            MonoSingleton<CLog>.Instance.ErrorLog();
            return;
        }

        Dictionary<int, Identifier>.Enumerator identifiers = unitManager.Id.GetIdentifiers();
        while (identifiers.MoveNext()) {
            Identifier target = identifiers.Current.Value;
            if (target == null) {
                continue;
            }
            
            // Only units on the field qualify, from either side; leaders and units with the
            // IceQueen buff are left out.
            if (target.TheState != Identifier.State.Field) {
                continue;
            }

            if (target.IsLeader()) {
                continue;
            }

            if (buffManager.IsHaveType(target, Buff.Type.IceQueen)) {
                continue;
            }

            infos.Add(new PainSharingTargetInfo(target.Id, target.MapIndex));
        }
    }

    private IEnumerator FireWeapons() {
        foreach (PainSharingTargetInfo info in targetInfos) {
            // Each unit is looked up again by id and skipped if it is gone.
            Identifier target = unitManager.Id.Find(info.Id);
            if (target == null) {
                continue;
            }

            // Every hit happens before the first yield, so all targets are struck during the
            // StartCoroutine call itself. Each uses the maximum int value in Immediate mode, and
            // its damage is logged for the caster.
            WeaponManager.ReturnValue returnValue = weaponManager.Fire(identifier, target, Weapon.Kind.Skill01, int.MaxValue, null, WeaponManager.FireState.Immediate);
            playLogger.LogAttack(identifier, returnValue.damage);
        }

        yield return null;
    }

    protected override void OnUpdate() {
        // Called from the base FixedUpdate, where Time.deltaTime is the fixed step; the spell ends
        // once the total passes the ability's effect time.
        time = time + Time.deltaTime;
        if (time > ability.GetEffectMagicNormalizedTime()) {
            End();
        }
    }

    protected override void OnEnd() {
        gameWnd.TheFieldUnitWnd.Show();
    }
}
