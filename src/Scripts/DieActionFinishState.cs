/*
 * Ends a unit's death sequence, after which Reason calls owner.Finished. When the owner holds an
 * event, it runs that event and only removes the unit from UnitDieManager. Otherwise it logs the
 * death with PlayLogger, tells the owner's unit manager the unit died, removes it from
 * UnitDieManager and lets the Skill of each on-field unit react to the death. Init fetches
 * PlayLogger, UnitManager and UnitDieManager by name and stops at the first one that is missing.
 */
using UnityEngine;
using System.Collections.Generic;

public class DieActionFinishState : State<DieActionStateID, DieAction, DieActionStateManager> {
    private enum SubState {
        ActionEvent, ActionDieUnit, Complete
    }

    private DieActionFinishState.SubState subState = DieActionFinishState.SubState.ActionEvent;

    // common
    private PlayLogger playLogger = null;
    private UnitManager unitManager = null;
    private UnitDieManager unitDieManager = null;

    public DieActionFinishState() { }

    public override void Init() {
        this.playLogger = MonoSingleton<UtilManager>.Instance.FindComponent<PlayLogger>("PlayLogger");
        if (this.playLogger == null) {
            MonoSingleton<CLog>.Instance.ErrorLog(1);
            return;
        }

        this.unitManager = MonoSingleton<UtilManager>.Instance.FindComponent<UnitManager>("UnitManager");
        if (this.unitManager == null) {
            MonoSingleton<CLog>.Instance.ErrorLog(2);
            return;
        }

        this.unitDieManager = MonoSingleton<UtilManager>.Instance.FindComponent<UnitDieManager>("UnitDieManager");
        if (this.unitDieManager == null) {
            MonoSingleton<CLog>.Instance.ErrorLog(3);
            return;
        }
    }

    public override void Entering() {
        this.subState = DieActionFinishState.SubState.ActionEvent;
    }

    protected override void Reason() {
        if (this.subState == DieActionFinishState.SubState.Complete) {
            this.owner.Finished(); 
            return;
        }
    }

    protected override void Act() {
        if (this.subState == SubState.ActionEvent) {
            this.OnActionEvent();
            return;
        }

        if (this.subState == SubState.ActionDieUnit) {
            this.OnActionDieUnit();
            return;
        }
    }

    private void OnActionEvent() {
        // The event path skips the logging, the DieUnit call and the skill notifications done in
        // OnActionDieUnit.
        if (this.owner.IsExistEvent()) {
            this.owner.OnEvent();

            Identifier identifier = this.owner.GetComponent<Identifier>();
            // Errors still move to Complete, so Reason still calls Finished.
            if (identifier == null || this.unitDieManager == null) {
                MonoSingleton<CLog>.Instance.ErrorLog();
                this.subState = SubState.Complete;
                return;
            }
            this.unitDieManager.Remove(identifier.Id);

            this.subState = SubState.Complete;
            return;
        }
        this.subState = SubState.ActionDieUnit;
    }

    private void OnActionDieUnit() {
        Identifier identifier = this.owner.GetComponent<Identifier>();
        if (identifier == null || this.playLogger == null || this.unitDieManager == null) {
            MonoSingleton<CLog>.Instance.ErrorLog();
            this.subState = SubState.Complete;
            return;
        }

        this.playLogger.LogDie(identifier);
        // DieUnit runs before SkillActionDie, which notifies skills only when the dying unit's
        // state is Die by that point.
        this.owner.TheUnitManager.DieUnit(identifier.Id);
        this.unitDieManager.Remove(identifier.Id);
        this.SkillActionDie();
        this.subState = SubState.Complete;
    }

    private void SkillActionDie() {
        if (this.unitManager == null) {
            return;
        }

        Identifier die = this.owner.GetComponent<Identifier>();
        if (die == null) {
            MonoSingleton<CLog>.Instance.ErrorLog();
            return;
        }
        if (die.TheState != Identifier.State.Die) {
            return;    
        }

        // Walks all identifiers known to the UnitManager, skipping null entries, units not on the
        // field and units without a Skill; each remaining Skill receives the dying Identifier.
        Dictionary<int, Identifier>.Enumerator enumerator = this.unitManager.Id.GetIdentifiers();
        while (enumerator.MoveNext()) {
            Identifier field = enumerator.Current.Value;
            if (field == null) {
                continue;    
            }
            if (field.TheState != Identifier.State.Field) {
                continue;   
            }
            
            Skill skill = field.GetComponent<Skill>();
            if (skill == null) {
                continue;    
            }
            skill.OnActionDie(die);
        }
    }
}
