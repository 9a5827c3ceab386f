/*
 * Fires one immediate skill shot at each id in a list, spacing the shots by a short delay, then
 * ends. OnFire does nothing; SetIds supplies the ids and starts the cycle, and OnUpdate steps
 * subState from ActionFire to ProcessTime and back until the list is empty, then ActionEnd calls
 * End.
 */
using System.Collections.Generic;
using UnityEngine;

public class MagicRandomArrow : Magic
{
    /// <summary>
    /// Seconds between consecutive shots.
    /// </summary>
    private const float Length = 0.2f;
    private float lapse;
    private SubState subState;
    private List<int> damagedIds;
    private WeaponManager weaponManager;
    private PlayLogger playLogger;

    // -------------------------------------------------- constructor and destructor

    public MagicRandomArrow()
    { }

    // -------------------------------------------------- Magic

    protected override void SetType()
    {
        type = Magic.Type.RandomArrow;
    }

    protected override void OnInit()
    {
        weaponManager = MonoSingleton<UtilManager>.Instance.FindComponent<WeaponManager>(nameof(WeaponManager));
        if(weaponManager == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(1);
            return;
        }

        playLogger = MonoSingleton<UtilManager>.Instance.FindComponent<PlayLogger>(nameof(PlayLogger));
        if(playLogger == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(2);
            return;
        }

        selectType = SelectType.Area;
    }

    protected override void SetArguments()
    {
    }

    protected override void OnFire()
    {
    }

    protected override void OnUpdate()
    {
        if(subState == SubState.ActionFire)
        {
            OnActionFire();
        }
        else if(subState == SubState.ProcessTime)
        {
            OnProcessTime();
        }
        else if(subState == SubState.ActionEnd)
        {
            OnActionEnd();
        }
    }

    // mine
    public void SetIds(List<int> ids)
    {
        // The list is kept by reference and emptied as shots are fired, so the caller's list
        // shrinks too.
        damagedIds = ids;

        subState = SubState.ActionFire;
    }

    private void OnActionFire()
    {
        if(unitManager == null ||
           weaponManager == null ||
           playLogger == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(1);
            return;
        }

        // With ids [4, 7]: fire at 4, wait Length, fire at 7, wait Length, find the list empty and
        // move to ActionEnd, which ends on the next update.
        int attackedId = FindAttackedId();
        if(attackedId == -1)
        {
            subState = SubState.ActionEnd;
            return;
        }

        Identifier attackedIdentifier = unitManager.Id.Find(attackedId);
        if(attackedIdentifier == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(2);
            // The id has already been removed, so staying in ActionFire means the next update
            // moves on to the next id.
            return;
        }

        WeaponManager.ReturnValue returnValue = weaponManager.Fire(
            identifier,
            attackedIdentifier,
            Weapon.Kind.Skill01,
            int.MaxValue,
            null,
            WeaponManager.FireState.Immediate
        );
        playLogger.LogAttack(identifier, returnValue.damage);

        lapse = Time.time;
        subState = SubState.ProcessTime;
    }

    private int FindAttackedId()
    {
        // -1 marks an empty list; ids are taken from the front, in the order given.
        if(damagedIds.Count == 0)
        {
            return -1;
        }

        int id = damagedIds[0];
        damagedIds.RemoveAt(0);

        return id;
    }

    private void OnProcessTime()
    {
        if(Time.time - lapse < Length)
        {
            return;
        }

        subState = SubState.ActionFire;
    }

    private void OnActionEnd()
    {
        End();
    }

    private enum SubState
    {
        None,
        ActionFire,
        ProcessTime,
        ActionEnd,
    }
}
