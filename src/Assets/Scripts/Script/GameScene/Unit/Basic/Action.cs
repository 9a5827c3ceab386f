/*
 * Base for a unit's actions. Init sets the type before subclass setup. Do raises the running flag,
 * runs OnAction and then clears the arguments. FixedUpdate ticks the subclass only while the flag
 * is set, and Finished runs subclass cleanup and then lowers the flag.
 */
using System;
using System.Collections;
using UnityEngine;

public abstract class Action : MonoBehaviour
{
    protected ActionType actionType;

    protected bool action;

    protected abstract void OnInit();

    protected abstract void SetType();

    protected virtual void OnFixedUpdate() { }

    protected virtual void OnFinished() { }

    protected abstract void OnAction();

    protected abstract void OnUpdate();

    public ActionType TheActionType
    {
        get
        {
            return actionType;
        }
    }

    protected ArrayList arguments = new ArrayList();

    public void Init()
    {
        SetType();

        OnInit();
    }

    public void Finished()
    {
        OnFinished();

        action = false;
    }

    public void Do()
    {
        // Arguments must be added before Do, because they are cleared right after OnAction reads
        // them.
        action = true;

        OnAction();

        arguments.Clear();
    }

    private void FixedUpdate()
    {
        if (false == action)
        {
            return;
        }

        OnFixedUpdate();
    }

    public bool IsAction()
    {
        return action;
    }

    public void AddArgument(object argument)
    {
        arguments.Add(argument);
    }

    /// <summary>
    /// Out-of-range indices return null instead of throwing.
    /// </summary>
    protected object GetArgument(int array)
    {
        if (array < 0)
        {
            return null;
        }

        if (array >= arguments.Count)
        {
            return null;
        }

        return arguments[array];
    }
}
