/*
 * Lets a unit dive under a buff and surface again later. OnFire adds a BuffSubmarine, subscribes
 * to the unit's attack action and to the buff being cleared, and starts the down phase. The down
 * phase waits for the Skill animation to finish, switches the animator layer off, idles and ends.
 * OnUpdate runs the down phase while its sub-state is set and the up phase otherwise. Either event
 * starts the up phase, which replays the Skill animation, waits for it to start and finish,
 * switches the layer back on, unsubscribes both events, clears the buff and ends; a unit in the
 * Die action drops out of it.
 */
using System; // DLL System
using System.Collections.Generic; // DLL System.Collections.Generic
using UnityEngine;

public class SkillSubmarine : Skill
{
    // Types
    private enum SubStateDown : int
    {
        None = 0,
        ProcessDownEndAnimation
    }
    /// <summary>
    /// Up steps in the order they run; None means no surfacing is pending.
    /// </summary>
    private enum SubStateUp : int
    {
        None = 0,
        ActionUpSetAnimation,
        ProcessUpStartAnimation,
        ProcessUpEndAnimation,
        ActionUpUpdate
    }

    // Component
    private AnimatorUnit animator = null;
    private AttackAction attackAction = null;
    private ActionManager actionManager = null;
    /// <summary>
    /// Buff added on fire, kept so its clear event can be unregistered and its life cleared on
    /// surfacing.
    /// </summary>
    private Buff buff = null;
    
    // State
    private SubStateDown subStateDown = SubStateDown.None;
    private SubStateUp subStateUp = SubStateUp.None;

    public SkillSubmarine()
    {
    }

    protected override void SetType()
    {
        type = Type.Submarine;
    }

    protected override void OnInit()
    {
        animator = GetComponent<AnimatorUnit>();
        if (animator == null) { CLog.Instance.ErrorLog(1); return; }

        attackAction = GetComponent<AttackAction>();
        if (attackAction == null) { CLog.Instance.ErrorLog(2); return; }

        actionManager = GetComponent<ActionManager>();
        if (actionManager == null) { CLog.Instance.ErrorLog(3); return; }
    }

    public override TextType GetNameTexType()
    {
        return TextType.SkillSubmarine_GetNameTexType;
    }

    protected override void SetArguments()
    { }

    protected override void OnFire()
    {
        // Without a buff manager or identifier nothing is added and the state is left unchanged.
        if (buffManager == null || identifier == null) { return; }

        buff = buffManager.Add<BuffSubmarine>(identifier, gameObject, true);
        if (buff == null) { CLog.Instance.ErrorLog(); return; }

        RegisterEventAttackAction(attackAction);
        RegisterEventBuffClear(buff);

        subStateDown = SubStateDown.ProcessDownEndAnimation;
        // Up is reset to None, so surfacing can only begin from one of the two events.
        subStateUp = SubStateUp.None;
    }

    protected override void OnUpdate()
    {
        if (subStateDown != SubStateDown.None)
        {
            ProcessDown();
        }
        else
        {
            ProcessUp();
        }
    }

    private void ProcessDown()
    {
        if (subStateDown == SubStateDown.ProcessDownEndAnimation)
        {
            OnProcessDownEndAnimation();
        }
    }

    private void OnProcessDownEndAnimation()
    {
        if (animator == null) { return; }

        // Waits while the Skill animation is still playing.
        if (animator.IsAnimation(AnimatorUnit.State.Skill) == true) { return; }

        // Sequence align
        animator.SetToggleLayer(false);
        animator.PlayAnimation(AnimatorUnit.State.Idle);

        subStateDown = SubStateDown.None;
        state = State.End;
    }

    private void ProcessUp()
    {
        if (subStateUp == SubStateUp.ActionUpSetAnimation)
        {
            OnActionUpSetAnimation();
        }
        else if (subStateUp == SubStateUp.ProcessUpStartAnimation)
        {
            OnProcessUpStartAnimation();
        }
        else if (subStateUp == SubStateUp.ProcessUpEndAnimation)
        {
            OnProcessUpEndAnimation();
        }
        else if (subStateUp == SubStateUp.ActionUpUpdate)
        {
            OnActionUpUpdate();
        }
    }

    private void OnActionUpSetAnimation()
    {
        if (animator == null) { return; }

        animator.SetAnimation(AnimatorUnit.Parameter.Skill);

        subStateUp = SubStateUp.ProcessUpStartAnimation;
    }

    private void OnProcessUpStartAnimation()
    {
        if (animator == null || actionManager == null) { return; } // Skip

        // A dying unit abandons surfacing and ends without restoring the layer or clearing the
        // buff.
        if (actionManager.IsAction(ActionType.Die) == true)
        {
            subStateUp = SubStateUp.None;
            state = State.End;
            return;
        }

        // Waits until the Skill animation has begun, so the end check in the next step cannot pass
        // before it starts.
        if (animator.IsAnimation(AnimatorUnit.State.Skill) == false) { return; }

        subStateUp = SubStateUp.ProcessUpEndAnimation;
    }

    private void OnProcessUpEndAnimation()
    {
        if (animator == null) { return; }

        if (animator.IsAnimation(AnimatorUnit.State.Skill) == true) { return; }

        subStateUp = SubStateUp.ActionUpUpdate;
    }

    private void OnActionUpUpdate()
    {
        // Sequence align
        animator.SetToggleLayer(true);
        animator.PlayAnimation(AnimatorUnit.State.Idle);

        // Both events are unregistered before the buff's life is cleared.
        UnregisterEventAttackAction(attackAction);
        UnregisterEventBuffClear(buff);

        if (buff != null) { buff.ClearLive(); }

        subStateUp = SubStateUp.None;
        state = State.End;
    }

    /// <summary>
    /// The first attack action starts surfacing; each call then advances the up phase by one step.
    /// </summary>
    protected override void OnEventProcessAttackAction()
    {
        if (subStateUp == SubStateUp.None)
        {
            subStateUp = SubStateUp.ActionUpSetAnimation;
        }
        ProcessUp();
    }

    protected override void OnEventActionBuffClear()
    {
        if (actionManager == null) { return; }

        // Ignored while the unit is in the Die action.
        if (actionManager.IsAction(ActionType.Die) == true) { return; }

        subStateUp = SubStateUp.ActionUpSetAnimation;
        // Firing lets OnUpdate step the up phase, which it takes once the down sub-state is None.
        state = State.Firing; // <= Skip
    }
}
