/*
 * Death step of a unit. Init looks up the unit manager, animator, game window, the unit's id, user
 * manager and action manager, and registers its states last. Do copies the attacker id and
 * fire-back count from the same unit's damage action, then enters the Death state, which advances
 * each physics step while active. SetItemInfo forwards an item type and map index to the state
 * manager. An event is exposed together with a check for attached handlers.
 */
using System;
using UnityEngine;

public class DieAction : Action
{
    public delegate void DelegateHandler();
    public event DelegateHandler OnEventDamageAction;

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

    DieActionStateManager stateManager = new DieActionStateManager();

    private ActionManager actionManager;

    protected override void SetType()
    {
        actionType = ActionType.Die;
    }

    protected override void OnInit()
    {
        unitManager = MonoSingleton<UtilManager>.Instance.FindComponent<UnitManager>("UnitManager");

        if (null == unitManager)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(1);
            return;
        }

        animatorUnit = GetComponent<AnimatorUnit>();

        if (null == animatorUnit)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(2);
            return;
        }

        TopWnd topWnd = MonoSingleton<UtilManager>.Instance.FindComponent<TopWnd>("TopWnd");

        if (null == topWnd)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(3);
            return;
        }

        gameWnd = topWnd.FindChild(WndType.Game) as global::GameWnd;

        if (null == gameWnd)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(4);
            return;
        }

        Identifier identifier =GetComponent<Identifier>();

        if (null == identifier)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(5);
            return;
        }

        id = identifier.Id;


        userManager = MonoSingleton<UtilManager>.Instance.FindComponent<UserManager>("UserManager");

        if (null == userManager)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(6);
            return;
        }

        actionManager = GetComponent<ActionManager>();

        if (null == actionManager)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(7);
            return;
        }

        // Reached only if every lookup above succeeded, because any failure returns earlier.
        stateManager.AddStates(this, stateManager);
    }

    public void OnEvent()
    {
        if (null == OnEventDamageAction)
        {
            return;
        }

        OnEventDamageAction();
    }

    /// <summary>
    /// Treats a null event and an empty invocation list alike as having no handlers.
    /// </summary>
    public bool IsExistEvent()
    {
        if (null == OnEventDamageAction)
        {
            return false;
        }

        if (0 == OnEventDamageAction.GetInvocationList().Length)
        {
            return false;
        }

        return true;
    }

    protected override void OnAction()
    {
        // Attacker info is captured before entering Death, so it reflects the hit most recently
        // applied by the damage action.
        FindAttackerInfo();
        stateManager.ChangeState(DieActionStateID.Death);
    }

    private void FindAttackerInfo()
    {
        // Without an action manager, the action is finished right away, yet OnAction still changes
        // to Death afterwards.
        if (null == actionManager)
        {
            MonoSingleton<CLog>.Instance.ErrorLog();
            Finished();
            return;
        }

        // FindChild logs and returns null when no damage action is registered. The cast also
        // yields null for any other type.
        DamageAction damageAction = actionManager.FindChild(ActionType.Damage) as DamageAction;

        if (null == damageAction)
        {
            MonoSingleton<CLog>.Instance.ErrorLog();
            return;
        }

        // Both values come from the most recent weapon that DamageAction applied.
        idAttacker = damageAction.IdAttacker;
        fireBackCount = damageAction.FireBackCount;
    }

    protected override void OnUpdate()
    {

    }

    protected override void OnFixedUpdate()
    {
        stateManager.OnFixedUpdate();
    }
    
    /// <summary>
    /// Only forwards both values to the state manager.
    /// </summary>
    public void SetItemInfo(int itemType, int itemMapIndex)
    {
        stateManager.ItemType = itemType;
        stateManager.ItemMapIndex = itemMapIndex;
    }
}
