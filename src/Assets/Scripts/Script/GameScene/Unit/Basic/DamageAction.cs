/*
 * Handles a unit being hit. When a weapon collider enters, it is ignored if its fire id matches
 * the last hit applied or if the weapon cannot hit this unit's id. If a damage action is already
 * running, the weapon is queued. Otherwise its six values are staged on the action manager and
 * damage starts immediately. Do passes those values to the state manager and enters Attacked. When
 * the state is Finish, the next queued weapon is applied. Attacker id, fire-back count and weapon
 * kind from the last applied hit stay readable.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class DamageAction : Action
{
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

    private int id;
    public int Id
    {
        get
        {
            return id;
        }
    }

    private int idAttacker;
    public int IdAttacker
    {
        get
        {
            return idAttacker;
        }
    }

    private int fireBackCount;
    public int FireBackCount
    {
        get
        {
            return fireBackCount;
        }
        set
        {
            fireBackCount = value;
        }
    }

    private UserManager userManager;
    public UserManager TheUserManager
    {
        get
        {
            return userManager;
        }
    }


    private Weapon.Kind weaponKind;
    public Weapon.Kind WeaponKind
    {
        get
        {
            return weaponKind;
        }
    }

    private DamageActionStateManager stateManager = new DamageActionStateManager();

    /// <summary>
    /// Fire id of the last applied weapon, -1 before any hit. Later triggers carrying the same fire
    /// id are skipped.
    /// </summary>
    int attackedFireID = -1;

    private ActionManager actionManager;
    /// <summary>
    /// Weapons that hit while a damage action was running, kept in arrival order.
    /// </summary>
    List<Weapon> weapons = new List<Weapon>();

    protected override void SetType()
    {
        actionType = ActionType.Damage;
    }

    protected override void OnInit()
    {
        
        animatorUnit = GetComponent<AnimatorUnit>();
        if (null == animatorUnit)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(1);
            return;
        }
        
        TopWnd topWnd = MonoSingleton<UtilManager>.Instance.FindComponent<TopWnd>("TopWnd");

        if (null == topWnd)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(2);
            return;
        }

        gameWnd = topWnd.FindChild(WndType.Game) as global::GameWnd;

        if (null == gameWnd)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(3);
            return;
        }

        userManager = MonoSingleton<UtilManager>.Instance.FindComponent<UserManager>("UserManager");

        if (null == userManager)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(4);
            return;
        }

        Identifier identifier = GetComponent<Identifier>();

        if (null == identifier)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(5);
            return;
        }

        id = identifier.Id;

        stateManager.AddStates(this, stateManager);

        actionManager = GetComponent<ActionManager>();

        if (null == actionManager)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(6);
            return;
        }
    }

    /// <summary>
    /// True while queued weapons wait to be applied.
    /// </summary>
    public bool IsReserve()
    {
        if(0 != weapons.Count)
        {
            return true;
        }

        return false;
    }

    protected override void OnAction()
    {
        // The order matches DoAction's staging: damage, effect type, kind, type, text flag and
        // sound.
        stateManager.AddArgument(GetArgument(0));
        stateManager.AddArgument(GetArgument(1));
        stateManager.AddArgument(GetArgument(2));
        stateManager.AddArgument(GetArgument(3));
        stateManager.AddArgument(GetArgument(4));
        stateManager.AddArgument(GetArgument(5));

        stateManager.ChangeState(DamageActionStateID.Attacked);
    }

    protected override void OnUpdate()
    {

    }

    

    protected override void OnFixedUpdate()
    {
        // A queued hit is applied before the state machine ticks, whenever the current state is
        // Finish.
        if (DamageActionStateID.Finish == stateManager.GetCurrentID())
        {
            DoReserve();
        }

        stateManager.OnFixedUpdate();
    }

    private void OnTriggerEnter(Collider other)
    {
        if (null == other)
        {
            return;
        }

        Identifier identifier = GetComponent<Identifier>();

        if (null == identifier)
        {
            MonoSingleton<CLog>.Instance.ErrorLog();
            return;
        }

        Weapon weapon = other.GetComponent<Weapon>();

        if (null == weapon)
        {
            return;
        }

        
        if (true == weapon.IsEqualFireID(attackedFireID))
        {
            return;
        }

        if(false == weapon.IsAttacked(identifier.Id))
        {
            return;
        }

        // A hit that arrives during a running damage action is deferred rather than dropped.
        if (true == actionManager.IsAction(ActionType.Damage))
        {
            AddReserve(weapon);
            return;
        }

        DoAction(weapon);
    }

    private void DoAction(Weapon weapon)
    {
        // The values go through the action manager's staging list. Damage bypasses that manager's
        // queue, so the action starts within this same call.
        actionManager.AddArgument(weapon.Damage);
        actionManager.AddArgument(weapon.EffectType);
        actionManager.AddArgument(weapon.TheKind);
        actionManager.AddArgument(weapon.TheType);
        actionManager.AddArgument(weapon.IsDamagedText());
        actionManager.AddArgument(weapon.SoundType);
        stateManager.DamageText = weapon.IsDamagedText();
        actionManager.DoAction(ActionType.Damage);

        // These are recorded after the request is made, and are recorded even when the action
        // manager ignores it because the unit is dying.
        idAttacker = weapon.AttackerId;
        fireBackCount = weapon.FireBackCount;
        attackedFireID = weapon.FireId;
        weaponKind = weapon.TheKind;
        weapon.Collide();
    }

    private void AddReserve(Weapon weapon)
    {
        weapons.Add(weapon);
    }

    private void DoReserve()
    {
        if(0 == weapons.Count)
        {
            return;
        }

        // Applies the oldest queued weapon first and then removes it. For example, hits A then B
        // during one damage action give A next, and B after A's damage reaches Finish.
        DoAction(weapons[0]);
        weapons.RemoveAt(0);
    }
}
