/*
 * Switches a unit between a robot-car form and a vehicle form; each switch plays the Skill
 * animation and then swaps animator layers. OnFire adds a BuffRobotCar to the unit and waits on
 * the animation to make it a vehicle. MoveAfter and OnActionTurn start the switch back by setting
 * the Skill parameter. OnUpdate goes from setting the animation to waiting for its start and its
 * end, and the end step either finishes the skill or, if a reservation was made, starts one more
 * switch.
 */
using UnityEngine;

public class SkillRobotCar : Skill
{
    private enum SubState
    {
        ActionSetAnimation = 0,
        ProcessStartAnimation,
        ProcessEndAnimation,
    }

    private enum UnitMode
    {
        RobotCar = 0,
        Vehicle
    }

    /// <summary>
    /// The current form; OnProcessEndAnimation flips it, so the form OnFire sets is the one being
    /// left.
    /// </summary>
    private UnitMode             unitMode        = 0;
    private SubState            subState        = SubState.ProcessStartAnimation;
    /// <summary>
    /// Set when a turn arrives while a switch to vehicle is still animating, so the vehicle
    /// switches straight back once that animation finishes.
    /// </summary>
    private bool                reservation     = false;

    private AnimatorRobotCar    animator;
    private Ability             ability;
    private Buff                buff;

    private ActionManager       actionManager;
    private TurnManager         turnManager;

    public SkillRobotCar() { }

    public void MoveAfter()
    {
        if (ability == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog();
            return;
        }
        // Only a vehicle switches back after moving; in robot-car form nothing happens.
        if(unitMode == UnitMode.RobotCar)
            return;

        ability.Acting.Remove(AbilityActing.ActingType.Move);

        unitMode        = UnitMode.Vehicle;
        subState        = SubState.ActionSetAnimation;
        state           = State.Firing;
    }

    protected override void SetType() { type = Type.RobotCar; }

    protected override void OnInit()
    {
        animator = GetComponent<AnimatorRobotCar>();

        if (animator == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(1);
            return;
        }

        ability = GetComponent<Ability>();
        if (ability == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(2);
            return;
        }

        turnManager = MonoSingleton<UtilManager>.Instance.FindComponent<TurnManager>("TurnManager");
        if (turnManager == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(3);
            return;
        }

        actionManager = GetComponent<ActionManager>();
        if (actionManager == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(4);
            return;
        }
    }

    public override TextType GetNameTexType() { return TextType.SkillRobotCar_GetNameTexType; }

    protected override void SetArguments()
    {
    }

    protected override void OnFire()
    {
        if (ability == null || buffManager == null || identifier == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(1);
            return;
        }

        buff = buffManager.Add<BuffRobotCar>(identifier, identifier.gameObject, true);
        if (buff == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(2);
            return;
        }

        unitMode        = UnitMode.RobotCar;
        subState        = SubState.ProcessStartAnimation;
        state           = State.Firing;
    }
    
    protected override void OnUpdate()
    {
        if(subState == SubState.ActionSetAnimation)
            OnActionSetAnimation();
        else if (subState == SubState.ProcessStartAnimation)
            OnProcessStartAnimation();
        else if (subState == SubState.ProcessEndAnimation)
            OnProcessEndAnimation();
    }

    private void OnActionSetAnimation()
    {
        if (animator == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog();
            return;
        }

        // Entry point for a switch back: sets the Skill parameter, then waits for the animation
        // like the first switch.
        animator.SetAnimation(AnimatorUnit.Parameter.Skill);
        subState = SubState.ProcessStartAnimation;
    }
    private void OnProcessStartAnimation()
    {
        if (animator == null || actionManager == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog();
            return;
        }

        // A dying unit ends the skill at once instead of waiting on the Skill animation.
        if (actionManager.IsAction(ActionType.Die))
        {
            state = State.End;
            return;
        }

        if (animator.IsAnimation(AnimatorUnit.State.Skill) == false)
            return;

        subState = SubState.ProcessEndAnimation;
    }
    private void OnProcessEndAnimation()
    {
        if (animator == null || turnManager == null || ability == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog();
            return;
        }

        // Still in the Skill state; the form swap waits until the animation has left it.
        if (animator.IsAnimation(AnimatorUnit.State.Skill))
            return;

        if (unitMode == UnitMode.Vehicle)
            ChangeToRobotCar();
        else
            ChangeToVehicle();

        // 팀이 정보가 다른 AbilityActing은 초기화
        if (turnManager.ActiveTeam != identifier.TheTeam)
            ability.Acting.Clear();

        // A reservation becomes one more full switch through ActionSetAnimation; otherwise the
        // skill ends.
        if (reservation == true)
        {
            reservation = false;
            subState = SubState.ActionSetAnimation;
        }
        else
            state = State.End;
    }

    private void ChangeToRobotCar()
    {
        if (identifier == null || animator == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog();
            return;
        }

        animator.SetToggleLayer(true);
        animator.PlayAnimation(AnimatorUnit.State.Idle);

        // The buff is only assigned in OnFire; a switch before OnFire skips this.
        if(buff != null)
            buff.ClearLive();

        unitMode = UnitMode.RobotCar;
    }
    private void ChangeToVehicle()
    {
        if (animator == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog();
            return;
        }

        animator.SetToggleLayer(false);
        animator.PlayAnimation(AnimatorUnit.State.Idle);

        unitMode = UnitMode.Vehicle;
    }

    protected override void OnActionTurn()
    {
        // In vehicle form with no Skill animation running, a new turn starts the switch back. In
        // robot-car form with Skill playing, the switch to vehicle is still under way, so the
        // switch back is only reserved.
        if (unitMode == UnitMode.Vehicle && animator.IsAnimation(AnimatorUnit.State.Skill) == false)
        {
            subState = SubState.ActionSetAnimation;
            state = State.Firing;

        }
        else if (unitMode != UnitMode.Vehicle && animator.IsAnimation(AnimatorUnit.State.Skill) == true)
            reservation = true;
    }
}
