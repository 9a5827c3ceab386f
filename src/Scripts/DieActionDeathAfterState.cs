/*
 * Runs the part of a unit's death that follows the death animation, advancing one sub-state per
 * Act call. It plays die effects, fires the Death component, updates the grave count and field UI,
 * and waits for the unit's Skill to stop firing for at most MaxSkillTime seconds. It then drops an
 * item when the manager holds a nonzero ItemType and switches the manager to the Finish state.
 * Init looks up the shared EffectManager, ItemManager and Selector, and Entering restarts the
 * sequence at ActionDeath. The Identifier and Skill are cached in OnActionDeath and read by the
 * later steps.
 */
using UnityEngine;

public class DieActionDeathAfterState : State<DieActionStateID, DieAction, DieActionStateManager> {
    private enum SubState {
        ActionDeath, ProcessSkillEnd, ActionCreateItem, ActionCheckCondition, CompleteSink, CompleteFinish
    }

    /// <summary>
    /// Upper bound in seconds on waiting for a firing skill, measured from lapse.
    /// </summary>
    private const float MaxSkillTime = 10f;
    private float lapse = 0f;
    private SubState subState = SubState.ActionDeath;
    private Identifier identifier = null;
    private Skill skill = null;

    // common
    private EffectManager effectManager = null;
    private ItemManager itemManager = null;
    private Selector selector = null;

    public DieActionDeathAfterState() { }

    public override void Init() {
        this.effectManager = MonoSingleton<UtilManager>.Instance.FindComponent<EffectManager>("EffectManager");
        if (this.effectManager == null) {
            // Each lookup stops at the first failure, so the managers after it stay null; the
            // numbered log tells which one was missing.
            MonoSingleton<CLog>.Instance.ErrorLog(1);
            return;
        }

        this.itemManager = MonoSingleton<UtilManager>.Instance.FindComponent<ItemManager>("ItemManager");
        if (this.itemManager == null) {
            MonoSingleton<CLog>.Instance.ErrorLog(2);
            return;
        }

        this.selector = MonoSingleton<UtilManager>.Instance.FindComponent<Selector>("Selector");
        if (this.selector == null) {
            MonoSingleton<CLog>.Instance.ErrorLog(3);
            return;
        }

    }

    public override void Entering() {
        this.subState = SubState.ActionDeath;
    }

    protected override void Reason() {
        if (this.subState == SubState.CompleteFinish) {
            this.manager.ChangeState(DieActionStateID.Finish);
            return;
        }
    }

    protected override void Act() {
        if (this.subState == SubState.ActionDeath) {
            this.OnActionDeath();
            return;
        }

        if (this.subState == SubState.ProcessSkillEnd) {
            this.OnProcessSkillEnd();
            return;
        }

        if (this.subState == SubState.ActionCreateItem) {
            this.OnActionCreateItem();
            return;
        }

        if (this.subState == SubState.ActionCheckCondition) {
            this.OnActionCheckCondition();
            return;
        }
    }

    private void OnActionDeath() {
        if (this.selector == null) {
            return;
        }

        this.identifier = this.owner.GetComponent<Identifier>();
        if (this.identifier == null) {
            MonoSingleton<CLog>.Instance.ErrorLog();
            this.subState = SubState.CompleteFinish;
            return;
        }

        // When the dying unit is the one currently selected, its skill window is hidden and aiming
        // stops, so input no longer targets it.
        if (this.selector.GetCurrentUnit() == this.identifier.Id) {
            this.owner.TheGameWnd.TheSkillWnd.Hide();
            this.selector.StopAimer();
        }

        this.DieEffects();
        this.ActionDeath();
        this.SetCardNumberUI();

        this.owner.TheGameWnd.TheFieldUnitWnd.SetActive(this.identifier.Id, false);

        // Cached here for OnProcessSkillEnd, and lapse marks the start of that wait.
        this.skill = this.owner.GetComponent<Skill>();
        this.lapse = Time.time;

        this.subState = SubState.ProcessSkillEnd;
    }

    private void DieEffects() {
        if (this.identifier == null) {
            MonoSingleton<CLog>.Instance.ErrorLog();
            return;
        }
          
        // Die effects are spawned only for units on the field; a unit in any other state gets
        // none.
        if (this.identifier.TheState != Identifier.State.Field) {
            return;    
        }

        Effect.Type effect = this.identifier.GetDieEffect();
        this.effectManager.Create(effect, this.identifier.transform, null, true, true);
    }

    private void ActionDeath() {
        if (this.identifier == null) {
            MonoSingleton<CLog>.Instance.ErrorLog();
            return;
        }

        Death death = this.identifier.GetComponent<Death>();
        // A unit without a Death component skips this step silently.
        if (death == null) {
            return;
        }
        death.Fire();
    }

    private void SetCardNumberUI() {
        if (this.identifier == null) {
            MonoSingleton<CLog>.Instance.ErrorLog();
            return;
        }
            
        // Tokens, and units whose PlusGraveUI is false, do not add to the grave count; all others
        // add exactly one.
        if (this.identifier.IsToken()) {
            return;    
        }

        if (this.identifier.PlusGraveUI == false) {
            return;    
        }

        owner.TheGameWnd.TheQuantityInfoWnd.PlusGrave(this.identifier, 1);

    }

    private void OnProcessSkillEnd() {
        // The timeout is checked first: with lapse set at 42.0, a check at Time.time 52.1 sees a
        // gap of 10.1, which exceeds 10, so the sequence moves on even if the skill is still
        // firing.
        if (Time.time - this.lapse > MaxSkillTime) {
            this.subState = SubState.ActionCreateItem;
            return;
        }

        // A null Skill counts as not firing, so units without one pass straight to item creation.
        if (this.skill != null && this.skill.IsFiring()) {
            return;    
        }
        this.subState = SubState.ActionCreateItem;
    }

    private void OnActionCreateItem() {
        // The sub-state advances even when CreateItem logs an error or returns early, so item
        // creation is attempted only once.
        this.CreateItem(); 
        this.subState = SubState.ActionCheckCondition;
    }

    private void CreateItem() {
        if (this.identifier == null || this.itemManager == null) {
            MonoSingleton<CLog>.Instance.ErrorLog();
            return;
        }

        // ItemType 0 means no drop; any other value is cast to Identifier.Type and created at
        // ItemMapIndex with no team.
        if (this.manager.ItemType == 0) {
            return;    
        }

        this.itemManager.Create(
            (Identifier.Type) this.manager.ItemType, 
            this.manager.ItemMapIndex, 
            Identifier.Team.None, -1);

    }

    private void OnActionCheckCondition() {
        // Looks the Identifier up again instead of using the cached one; if it is missing, the
        // sub-state is left as is and the check runs again on the next Act.
        Identifier identifier = this.owner.GetComponent<Identifier>();
        if (identifier == null) {
            MonoSingleton<CLog>.Instance.ErrorLog();
            return;
        }

        // Each outcome below moves to CompleteFinish, which Reason turns into the change to the
        // Finish state.
        if (identifier.IsFastDieAction()) {
            this.subState = SubState.CompleteFinish;
            return;
        }

        if (this.owner.IsExistEvent()) {
            this.subState = SubState.CompleteFinish;
            return;
        }
        this.subState = SubState.CompleteFinish;
    }
}
