/*
 * Runs a unit's actions. Init gathers whichever of the six action components exist and initializes
 * them. Requests other than damage are queued and started one at a time from FixedUpdate once no
 * action is running, while damage starts at once. Callers stage arguments with AddArgument before
 * calling DoAction.
 */
using System;
using System.Collections;
using System.Collections.Generic;

public class ActionManager : Basic
{
    private List<Action> actions = new List<Action>();

    private ArrayList arguments = new ArrayList();

    private ActionReserveManager actionReserveManager = new ActionReserveManager();

    public override void Init()
    {
        AddActionBase(GetComponent<MoveAction>());
        AddActionBase(GetComponent<AttackAction>());
        AddActionBase(GetComponent<DamageAction>());
        AddActionBase(GetComponent<DieAction>());
        AddActionBase(GetComponent<RotateAction>());
        AddActionBase(GetComponent<SkillAction>());

        InitChilds();
    }

    /// <summary>
    /// Missing components are skipped, so a unit may carry any subset of the actions.
    /// </summary>
    private void AddActionBase(Action actionBase)
    {
        if (null == actionBase)
        {
            return;
        }

        actions.Add(actionBase);
    }


    private void InitChilds()
    {
        foreach (Action action in actions)
        {
            action.Init();
        }
    }

    /// <summary>
    /// True while reserves are waiting or any action is running.
    /// </summary>
    public bool IsAction()
    {
        if(true == actionReserveManager.IsExist())
        {
            return true;
        }

        if(true == IsActionChilds())
        {
            return true;
        }

        return false;
    }

    public bool IsAction(ActionType type)
    {
        foreach (Action action in actions)
        {
            if (false == action.IsAction())
            {
                continue;
            }

            if (type != action.TheActionType)
            {
                continue;
            }

            return true;
        }

        return false;
    }

    private bool IsActionChilds()
    {
        foreach (Action action in actions)
        {
            if(false == action.IsAction())
            {
                continue;
            }

            return true;
        }

        return false;
    }

    public Action GetActionChild()
    {
        foreach (Action action in actions)
        {
            if (false == action.IsAction())
            {
                continue;
            }

            return action;
        }

        return null;
    }

    public Action FindChild(ActionType type)
    {
        // Logs and returns null when no action of that type was registered.
        Action action = actions.Find(x => type == x.TheActionType);

        if (null == action)
        {
            MonoSingleton<CLog>.Instance.ErrorLog();
            return null;
        }

        return action;
    }

    public void DoAction(ActionType type)
    {
        // Once a die action is running or waiting in the queue, every new request is ignored.
        if (true == IsAction(ActionType.Die) || true == actionReserveManager.IsReserveType(ActionType.Die))
        {
            return;
        }


        // Non-damage requests take a copy of the staged arguments into the queue, so the shared
        // list can be cleared at once.
        if(ActionType.Damage != type)
        {
            actionReserveManager.AddReserve(type, arguments);
            arguments.Clear();
            return;
        }

        DoActionChild(type);
    }

    public void DoActionChild(ActionType type)
    {
        // With no matching action, the staged arguments are discarded.
        Action action = actions.Find(x => type == x.TheActionType);

        if(null == action)
        {
            arguments.Clear();
            return;
        }

        foreach(object argument in arguments)
        {
            action.AddArgument(argument);
        }

        action.Do();

        arguments.Clear();
    }

    private void FixedUpdate()
    {
        DoReserve();
    }

    /// <summary>
    /// Starts at most one queued request per physics step, and only when no action is running. For
    /// example, a queued Move then Attack run on separate steps, each after the previous one
    /// finishes.
    /// </summary>
    private void DoReserve()
    {
        if(false == actionReserveManager.IsExist())
        {
            return;
        }

        if(true == IsActionChilds())
        {
            return;
        }

        // Copies the head reserve's arguments into the staging list so DoActionChild can hand them
        // to the action.
        actionReserveManager.SetFirstArguments(arguments);

        DoActionChild(actionReserveManager.GetFirstType());

        actionReserveManager.RemoveFirst();
    }

    public void AddArgument(object argument)
    {
        arguments.Add(argument);
    }
}
