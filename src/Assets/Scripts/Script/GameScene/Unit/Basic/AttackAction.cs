/*
 * Attack step of a unit. Init looks up the game window, unit manager, animator and weapon manager,
 * and registers its states with a state manager. Do passes the first argument to the state
 * manager, stores the second as the fire-back count and enters the Before state. Each physics step
 * while active advances the state machine. The read-only properties expose the looked-up services.
 */
using System;
using UnityEngine;

public class AttackAction : Action
{
    public delegate void DelegateHandler();
    public event DelegateHandler OnEventAttackAction;

    private AttackActionStateManager stateManager = new AttackActionStateManager();

    private UnitManager unitManager;
    public UnitManager TheUnitManager
    {
        get
        {
            return unitManager;
        }
    }

    private AnimatorUnit animatorUnit;
    public AnimatorUnit TheAnimatorUnit
    {
        get
        {
            return animatorUnit;
        }
    }

    private GameWnd gameWnd;
    public GameWnd TheGameWnd
    {
        get
        {
            return gameWnd;
        }
    }

    private WeaponManager weaponManager;
    public WeaponManager TheWeaponManager
    {
        get
        {
            return weaponManager;
        }
    }

    private int fireBackCount;
    public int FireBackCount
    {
        get
        {
            return fireBackCount;
        }
    }
    protected override void SetType()
    {
        actionType = ActionType.Attack;
    }

    protected override void OnInit()
    {
        TopWnd topWnd = MonoSingleton<UtilManager>.Instance.FindComponent<TopWnd>("TopWnd");

        if (null == topWnd)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(1);
            return;
        }

        gameWnd = topWnd.FindChild(WndType.Game) as global::GameWnd;

        if (null == gameWnd)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(2);
            return;
        }

        unitManager = MonoSingleton<UtilManager>.Instance.FindComponent<UnitManager>("UnitManager");

        if (null == unitManager)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(3);
            return;
        }

        // States are registered before the animator and weapon manager are fetched, so if a later
        // lookup fails they stay registered while those references remain null.
        stateManager.AddStates(this, stateManager);

        animatorUnit = GetComponent<AnimatorUnit>();

        if (null == animatorUnit)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(4);
            return;
        }

        weaponManager = MonoSingleton<UtilManager>.Instance.FindComponent<WeaponManager>("WeaponManager");

        if (null == weaponManager)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(5);
            return;
        }
    }

    /// <summary>
    /// Returns whether any handler was attached and called.
    /// </summary>
    public bool OnProcessEvent()
    {
        if (null == OnEventAttackAction)
        {
            return false;
        }

        OnEventAttackAction();

        return true;
    }

    protected override void OnAction()
    {
        // Argument 1 must be a boxed int. An absent argument gives null, and unboxing null throws.
        fireBackCount = (int)GetArgument(1);

        stateManager.AddArgument(GetArgument(0));

        stateManager.ChangeState(AttackActionStateID.Before);
    }

    protected override void OnUpdate()
    {

    }

    protected override void OnFixedUpdate()
    {
        stateManager.OnFixedUpdate();
    }
}
