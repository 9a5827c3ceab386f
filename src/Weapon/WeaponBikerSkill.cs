/*
 * Biker skill charge that slides from the attacker's weapon point toward the target. On a hit it
 * may knock the target to another map cell before firing an explosion. OnFixedUpdate runs one
 * handler for the current step. ProcessMoveWeapon chases the target, and Collide chooses between
 * ActionPrepare and ActionFire. ActionPrepare moves the target into SkillBiker's
 * RelocationMapIndex and starts a gravity arc, and ProcessMoveTarget waits for it to land.
 * ActionFire fires SkillExplosion01 through WeaponManager, logs the damage and ends the shot.
 */
using System;
using UnityEngine;

public class WeaponBikerSkill : Weapon {

    private enum SubState {
        None,
        ProcessMoveWeapon,
        ActionPrepare,
        ProcessMoveTarget,
        ActionFire
    }

    private float speed = 0.0f;
    private SubState subState = SubState.None;

    private Vector3 attackedPosition = Vector3.zero;

    /// <summary>
    /// Destination cell for the knocked-back target; -1 means no relocation.
    /// </summary>
    private int relocationMapIndex = -1;

    private UnitManager unitManager = null;
    private MapManager mapManager = null;
    private EffectManager effectManager = null;
    private BuffManager buffManager = null;
    private WeaponManager weaponManager = null;
    private PlayLogger playLogger = null;

    private ArcMoverAccelerationOfGravity arcMover = new ArcMoverAccelerationOfGravity();
    
    protected override void SetType() {
        type = Type.BikerSkill;
    }

    protected override void OnInit() {

        unitManager = MonoSingleton<UtilManager>.Instance.FindComponent<UnitManager>("UnitManager");
        if (null == unitManager) { MonoSingleton<CLog>.Instance.ErrorLog(1); return; }

        mapManager = MonoSingleton<UtilManager>.Instance.FindComponent<MapManager>("MapManager");
        if (null == mapManager) { MonoSingleton<CLog>.Instance.ErrorLog(2); return; }

        effectManager = MonoSingleton<UtilManager>.Instance.FindComponent<EffectManager>("EffectManager");
        if (null == effectManager) { MonoSingleton<CLog>.Instance.ErrorLog(3); return; }

        buffManager = MonoSingleton<UtilManager>.Instance.FindComponent<BuffManager>("BuffManager");
        if (null == buffManager) { MonoSingleton<CLog>.Instance.ErrorLog(4); return; }

        weaponManager = MonoSingleton<UtilManager>.Instance.FindComponent<WeaponManager>("WeaponManager");
        if (null == weaponManager) { MonoSingleton<CLog>.Instance.ErrorLog(5); return; }

        playLogger = MonoSingleton<UtilManager>.Instance.FindComponent<PlayLogger>("PlayLogger");
        if (null == playLogger) { MonoSingleton<CLog>.Instance.ErrorLog(6); return; }

        speed = 10.0f;

        // Replaces the base Hit effect type with None.
        effectType = Effect.Type.None;
    }

    protected override void OnFire() {

        // If OnInit stopped early, subState stays None and OnFixedUpdate then does nothing.
        if (null == unitManager) { return; }

        Transform transformPoint = identifier.transform.FindChild("Object/Weapon");
        if (null == transformPoint) { MonoSingleton<CLog>.Instance.ErrorLog(1); return; }

        transform.position = transformPoint.position;
        transform.eulerAngles = identifier.transform.eulerAngles;
        attackedPosition = identifierAttacked.transform.position;
        attackedPosition.y = transform.position.y;

        SkillBiker skillBiker = identifier.GetComponent<SkillBiker>();
        if (null == skillBiker) { MonoSingleton<CLog>.Instance.ErrorLog(2); return; }

        relocationMapIndex = skillBiker.RelocationMapIndex;
        // Without a destination, the next fixed step explodes right away with no charge movement.
        if (-1 == relocationMapIndex) {
            subState = SubState.ActionFire;
            return;
        }

        subState = SubState.ProcessMoveWeapon;
    }

    protected override void OnFixedUpdate() {
        // The returns make at most one handler run per fixed step.
        if (SubState.ProcessMoveWeapon == subState) { OnProcessMoveWeapon(); return; }
        if (SubState.ActionPrepare == subState) { OnActionPrepare(); return; }
        if (SubState.ProcessMoveTarget == subState) { OnProcessMoveTarget(); return; }
        if (SubState.ActionFire == subState) { OnActionFire(); return; }
    }

    private void OnProcessMoveWeapon() {

        if (null == identifierAttacked || Identifier.State.Die == identifierAttacked.TheState) {
            ClearLive();
            return;
        }
        // Re-reads the target every step, so the charge follows a moving target.
        attackedPosition = identifierAttacked.transform.position;
        attackedPosition.y = transform.position.y;

        // Lerp covers a fraction of the remaining gap: with fixedDeltaTime 0.02 and speed 10, t is
        // 0.2, so each step closes 20% of the distance. The charge slows as it nears and relies on
        // Collide to leave this state.
        transform.position = Vector3.Lerp(transform.position, attackedPosition, Time.fixedDeltaTime * speed);
    }

    private void OnActionPrepare() {
        if (null == identifierAttacked || null == unitManager || null == mapManager) { 
            ClearLive(); 
            MonoSingleton<CLog>.Instance.ErrorLog(1); 
            return; 
        }

        // Aborts when the target already stands on the destination cell.
        if (relocationMapIndex == identifierAttacked.MapIndex) {
            ClearLive();
            MonoSingleton<CLog>.Instance.ErrorLog(2);
            return;
        }

        // Moves the target's entry in the unit map index; a failed change ends the shot.
        if (false == unitManager.MapIndex.Change(identifierAttacked.MapIndex, relocationMapIndex)) {
            ClearLive();
            MonoSingleton<CLog>.Instance.ErrorLog(3);
            return;
        }
        identifierAttacked.UpdateDepartureMapIndex();

        // The identifier mapManager returns for the target's current MapIndex gives the landing
        // point of the arc.
        Identifier identifierTarget = mapManager.FindIdentifier(identifierAttacked.MapIndex);
        if (null == identifierTarget) { 
            ClearLive();
            MonoSingleton<CLog>.Instance.ErrorLog(4);
            return; 
        }

        // The arc moves the target's own transform, not this weapon.
        arcMover.SetInfo(identifierAttacked.transform, identifierTarget.transform.position, 5.0f, 0.3f);
        subState = SubState.ProcessMoveTarget;
    }

    private void OnProcessMoveTarget() {

        if (null == identifierAttacked) { 
            ClearLive(); 
            MonoSingleton<CLog>.Instance.ErrorLog(); 
            return; 
        }

        // Stays in this state while Update returns true; the first false moves on to the
        // explosion.
        if (true == arcMover.Update()) { return; }
        
        subState = SubState.ActionFire;
    }

    private void OnActionFire() {

        if (null == weaponManager || null == playLogger) { 
            ClearLive(); 
            MonoSingleton<CLog>.Instance.ErrorLog(); 
            return; 
        }

        WeaponManager.ReturnValue returnValue =
            weaponManager.Fire(identifier, identifierAttacked, Weapon.Kind.SkillExplosion01, Weapon.MaxFireBackCount, transform, WeaponManager.FireState.Immediate);
        playLogger.LogAttack(identifier, returnValue.damage);

        // Ending the shot stops OnFixedUpdate, so the explosion is fired only once.
        ClearLive();
        subState = SubState.None;
    }

    public override void Collide() {

        if (null == buffManager || null == identifierAttacked) { return; }

        // The hit sound plays on every collision, before any of the checks below.
        PlaySound();

        // 넉백 당할수 없으면
        if (false == buffManager.IsMoveByWeapon(identifierAttacked.Id)) {
            ClearLive();
            return;
        }

        // Ignores repeat collisions once the explosion is pending. With relocationMapIndex -1 the
        // state is already ActionFire, so it is never replaced by ActionPrepare.
        if (SubState.ActionFire == subState) { return; }

        // Leaders and targets that cannot be pushed take the explosion where they stand.
        if (true == identifierAttacked.IsLeader()) {
            subState = SubState.ActionFire;
            return;
        }

        if (false == buffManager.IsCanPush(identifierAttacked.Id)) { 
            subState = SubState.ActionFire;
            return; 
        }

        // 팀원 + 넉백 당할수 있으면 다른 맵이동
        subState = SubState.ActionPrepare;
    }

    private void PlaySound() {

        if (null == identifier) { return; }

        Ability ability = identifier.GetComponent<Ability>();
        if (null == ability) { MonoSingleton<CLog>.Instance.ErrorLog(); return; }

        // Plays the attacker's first explosion-hit sound.
        MonoSingleton<SoundManager>.Instance.Play(ability.GetSoundExplosionHit(0), 0);
    }

    /// <summary>
    /// Suppresses the damage text for this hit.
    /// </summary>
    public override bool IsDamagedText() {
        return false;
    }
}
