/*
 * Holds a unit in a waiting pose under a summon-place buff until it is told to fire or is
 * cancelled. OnFire turns on the skill window's cancel button, adds a BuffSummonPlace, switches
 * the animator layer off, idles and leaves the skill in Stay. SetStateFire later moves it to
 * Firing and starts the sub-states: set the Skill animation parameter, wait for that animation to
 * start, then switch the layer back on and end. OnActionCancel instead clears the buff and ends.
 */
using System; // DLL System
using System.Collections.Generic; // DLL System.Collections.Generic
using UnityEngine;

public class SkillSummonPlace : Skill
{
    // Types
    private enum SubState : int
    {
        None = 0,
        ActionSetAnimation,
        ProcessStartAnimation,
        ActionSetLayer
    }

    // Component
    private Ability ability = null;
    private AnimatorRobotCar animator = null;

    // Manager
    private GameWnd gameWnd = null;

    // Attributes
    private Buff buff = null;

    // State
    private SubState subState = SubState.None;

    public SkillSummonPlace()
    {
    }

    /// <summary>
    /// Entry point for the second stage; the sub-state is set first, so the next update sets the
    /// animation.
    /// </summary>
    public void SetStateFire()
    {
        subState = SubState.ActionSetAnimation;
        state = State.Firing;
    }

    protected override void SetType()
    {
        type = Type.SummonPlace;
    }

    protected override void OnInit()
    {
        ability = GetComponent<Ability>();
        if (ability == null) { CLog.Instance.ErrorLog(1); return; }

        animator = GetComponent<AnimatorRobotCar>();
        if (animator == null) { CLog.Instance.ErrorLog(2); return; }

        TopWnd topWnd = UtilManager.Instance.FindComponent<TopWnd>("TopWnd");
        if (topWnd == null) { CLog.Instance.ErrorLog(3); return; }

        gameWnd = topWnd.FindChild(WndType.Game) as GameWnd;
        if (gameWnd == null) { CLog.Instance.ErrorLog(4); return; }
    }

    public override TextType GetNameTexType()
    {
        return TextType.SkillSummonPlace_GetNameTexType;
    }

    protected override void SetArguments()
    {}

    protected override void OnFire()
    {
        if (gameWnd == null ||
            buffManager == null ||
            identifier == null ||
            animator == null)
        { CLog.Instance.ErrorLog(1); return; }

        gameWnd.TheSkillWnd.SetButtonCancel(true);

        buff =
            buffManager.Add<BuffSummonPlace>(identifier, gameObject, true);
        if (buff == null) { CLog.Instance.ErrorLog(2); return; }

        // Sequence align
        animator.SetToggleLayer(false);
        animator.PlayAnimation(AnimatorUnit.State.Idle);

        // Stay leaves the skill waiting for SetStateFire or OnActionCancel.
        state = State.Stay;
    }

    protected override void OnUpdate()
    {
        if (subState == SubState.ActionSetAnimation)
        {
            OnActionSetAnimation();
        }
        else if (subState == SubState.ProcessStartAnimation)
        {
            OnProcessStartAnimation();
        }
        else if (subState == SubState.ActionSetLayer)
        {
            OnActionSetLayer();
        }
    }

    private void OnActionSetAnimation()
    {
        if (animator == null) { CLog.Instance.ErrorLog(); return; }

        animator.SetAnimation(AnimatorUnit.Parameter.Skill);

        subState = SubState.ProcessStartAnimation;
    }

    private void OnProcessStartAnimation()
    {
        // A dead unit ends the skill without switching the layer back on.
        if (identifier.TheState == Identifier.State.Die) { state = State.End; return; }

        // Waits until the Skill animation is actually playing.
        if (animator.IsAnimation(AnimatorUnit.State.Skill) == false) { return; }

        subState = SubState.ActionSetLayer;
    }

    private void OnActionSetLayer()
    {
        if (animator == null) { CLog.Instance.ErrorLog(); return; }

        if (identifier.TheState == Identifier.State.Die) { state = State.End; return; }

        animator.SetToggleLayer(true);

        state = State.End;
    }

    public override void OnActionCancel()
    {
        if (buff == null) { CLog.Instance.ErrorLog(); return; }

        // ClearLive runs only while the buff still has life; a Live of 0 is left alone.
        if (buff.Live != 0) { buff.ClearLive(); }

        state = State.End;
    }
}
