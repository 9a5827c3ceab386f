/*
BuffManager Class
*/

using UnityEngine;
using System.Collections.Generic;

public class BuffManager : MonoBehaviour 
{
    /// <summary>
    /// Holds every buff added through Add, in insertion order; entries can turn null once their
    /// component is destroyed, so most loops skip nulls.
    /// </summary>
    List<Buff> buffs = new List<Buff>();

#region Init

    public void Init()
    {
        buffs.Clear();
    }

    /// <summary>
    /// Attaches a new buff component of the requested type to theGameObject, then runs Init, passes
    /// the caster as its first argument and, unless fire is false, fires it, in that order; returns
    /// null if the object is null or the component can't be added.
    /// </summary>
    public TempleteBuff Add<TempleteBuff>(Identifier identifierCaster, GameObject theGameObject, bool fire = true) where TempleteBuff : Buff
    {
        if (theGameObject == null) { return null; }

        TempleteBuff templeteBuff = theGameObject.AddComponent<TempleteBuff>();
        if (templeteBuff == null) { MonoSingleton<CLog>.Instance.ErrorLog(); return null; }
        templeteBuff.Init();
        templeteBuff.AddArgument(identifierCaster);
        if (fire == true) { templeteBuff.Fire(); }

        // Registered only after firing, so the buff is not yet in the list while Init and Fire
        // run.
        buffs.Add(templeteBuff);

        return templeteBuff;
    }

    void FixedUpdate()
	{
        // Purges entries whose buff component was destroyed elsewhere, before the expiry scan.
        buffs.RemoveAll(x => x == null);

        foreach (Buff buff in buffs)
        {
            if (buff.IsLive() == true) { continue; }

            buff.Clear();
            // Clear runs before Destroy so the buff can undo its effects while its component still
            // exists.
            Destroy(buff);
            buffs.Remove(buff);
            // Returns right after Remove because changing the list would break the foreach; at
            // most one expired buff is cleared per FixedUpdate, so e.g. three expired buffs take
            // three ticks.
            return;
        }
    }

    public void ActionTurn()
    {
        ActionTurnAll();
    }

    void ActionTurnAll()
    {
        foreach (Buff buff in buffs)
        {
            if (buff == null) { continue; }

            Identifier identifier = buff.GetComponent<Identifier>();
            if (identifier == null) { MonoSingleton<CLog>.Instance.ErrorLog(); continue; }

            if (identifier.TheState != Identifier.State.Field) { continue; }

            // while frozen by IceQueen, only the IceQueen buff takes its turn
            if( IsHaveType(identifier, Buff.Type.IceQueen) == true && buff.TheType != Buff.Type.IceQueen )
            {
                continue;
            }

            buff.ActionTurn();
        }
    }

    public bool IsHaveType(Identifier identifier, Buff.Type type)
    {
        if(identifier == null) { return false; }

        // Reads the buff components attached to the unit's object rather than the managed list.
        Buff[] buffs = identifier.GetComponents<Buff>();
        foreach(Buff buff in buffs)
        {
            if(buff.TheType == type) { return true; }
        }

        return false;
    }

    public Buff.CollideType Collide(int id, int idAttacker, int damage, int fireBackCount, Weapon.Kind kind)
    {
        Buff.CollideType collideType = Buff.CollideType.None;
        // A buff whose collide type counts as not damaged takes precedence: its Collide result is
        // returned directly, and the unit's other buffs are not consulted.
        Buff buffNotDamage = FindNotDamage(id);
        if(buffNotDamage != null)
        {
            return buffNotDamage.Collide(idAttacker, damage, fireBackCount, kind);
        }
        foreach (Buff buff in buffs)
        {
            if (buff == null) { continue; }
            if (buff.Id != id) { continue; }

            collideType = buff.Collide(idAttacker, damage, fireBackCount, kind);
            // Otherwise the first non-None result among the unit's buffs, in list order, wins;
            // None comes back when every buff on the unit reports None, or when the unit has no
            // buffs.
            if (collideType != Buff.CollideType.None) { return collideType; }
        }
        return collideType;
    }

    Buff FindNotDamage(int id)
    {
        foreach (Buff buff in buffs)
        {
            if(buff == null) { continue; }
            if (buff.Id != id) { continue; }
            if(Buff.IsNotDamaged(buff.TheCollideType) == false) { continue; }
            return buff;
        }
        return null;
    }

    /// <summary>
    /// Each IsCan check below is a veto: it returns true unless some buff on that unit returns
    /// false, so a unit with no buffs is always allowed.
    /// </summary>
    public bool IsCanAttack(int id)
    {
        foreach (Buff buff in buffs)
        {
            if (buff == null) { continue; }
            if (buff.Id != id) { continue; }
            if (buff.IsCanAttack() == false) { return false; }
        }
        return true;
    }

    public bool IsCanAttacked(int id, SelectType selectType = SelectType.Target)
    {
        foreach (Buff buff in buffs)
        {
            if (buff == null) { continue; }
            if (buff.Id != id) { continue; }
            if (buff.IsCanAttacked(selectType) == false) { return false; }
        }
        return true;
    }

    public bool IsCanMove(int id)
    {
        foreach (Buff buff in buffs)
        {
            if (buff == null) { continue; }
            if (buff.Id != id) { continue; }
            if (buff.IsCanMove() == false) { return false; }
        }
        return true;
    }

    public bool IsCanPush(int id)
    {
        foreach (Buff buff in buffs)
        {
            if (buff == null) { continue; }
            if (buff.Id != id) { continue; }
            if (buff.IsCanPush() == false) { return false; }
        }
        return true;
    }

    public bool IsCanActionTurn(int id)
    {
        foreach (Buff buff in buffs)
        {
            if (buff == null) { continue; }
            if (buff.Id != id) { continue; }
            if (buff.IsCanActionTurn() == false) { return false; }
        }
        return true;
    }

    public bool IsCanSelectTarget(int id)
    {
        foreach (Buff buff in buffs)
        {
            if (buff == null) { continue; }
            if (buff.Id != id) { continue; }
            if (buff.IsCanSelectTarget() == false) { return false; }
        }
        return true;
    }

    public Buff FindSuspend(int theId, Buff.Type theType)
    {
        foreach (Buff buff in buffs)
        {
            if(buff.Id != theId) { continue; }
            if(buff.TheType != theType) { continue; }
            if(buff.TheState != Buff.State.Suspend) { continue; }
            return buff;
        }
        return null;
    }

    /// <summary>
    /// Follows the same veto pattern: true when no buff on the unit says otherwise.
    /// </summary>
    public bool IsMoveByWeapon(int id)
    {
        foreach (Buff buff in buffs)
        {
            if (buff == null) { continue; }
            if (buff.Id != id) { continue; }
            if (buff.IsMoveByWeapon() == false) { return false; }
        }
        return true;
    }

    public void ClearLiveBuffs(int id)
    {
        // Calls ClearLive on each buff belonging to the unit; their removal is left to the
        // FixedUpdate scan.
        foreach (Buff buff in buffs)
        {
            if (buff == null) { continue; }
            if (buff.Id != id) { continue; }
            buff.ClearLive();
        }
    }
    #endregion // Init
}
