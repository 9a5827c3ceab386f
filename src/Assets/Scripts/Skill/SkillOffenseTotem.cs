/*
 * Runs a passive aura for a totem unit that lasts a set number of turns. The aura works on any
 * frame where the totem stands still on the field, is not frozen by IceQueen and is not playing
 * Extra01, and its owner is not using a skill. On such a frame it shows one aura effect and gives
 * a BuffOffenseTotem to each eligible ally in its explosion pattern. It tracks those buffs so it
 * can clear them when it moves. Each action turn advances a counter, and when the counter reaches
 * the Destroy value the totem fires an explosion at itself.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class SkillOffenseTotem : Skill
{
    const string AnimationNameExtra = "Extra01";

    /// <summary>
    /// Index into the Ability values; Destroy holds the turn count at which the totem explodes.
    /// </summary>
    enum ValueIndex { Destroy }

    Identifier identifierTarget;

    WeaponManager weaponManager;
    PlayLogger playLogger;
    Animator animator;

    Effect effect;    
    protected EffectManager effectManager;
    protected Ability ability;    
    protected UnitManager unitManager;
    
    /// <summary>
    /// Last resting position; IsMove compares against it, and it is reset after each move.
    /// </summary>
    Vector3 position = Vector3.zero;
    
    /// <summary>
    /// Buffs this totem has handed out, kept so ClearBuffs can end them when the totem moves.
    /// </summary>
    protected List<Buff> buffs = new List<Buff>();

    public SkillOffenseTotem()
    {
    }
    
    protected override void SetType()
    {
        type = Type.OffenseTotem;
    }

    protected override void OnInit()
    {
        ability = GetComponent<Ability>();

        if (ability == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(1);

            return;
        }

        unitManager = MonoSingleton<UtilManager>.Instance.FindComponent<UnitManager>("UnitManager");

        if (unitManager == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(2);

            return;
        }
        
        effectManager = MonoSingleton<UtilManager>.Instance.FindComponent<EffectManager>("EffectManager");

        if (effectManager == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(3);

            return;
        }

        weaponManager = MonoSingleton<UtilManager>.Instance.FindComponent<WeaponManager>("WeaponManager");

        if (weaponManager == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(4);

            return;
        }

        playLogger = MonoSingleton<UtilManager>.Instance.FindComponent<PlayLogger>("PlayLogger");

        if (playLogger == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(5);

            return;
        }

        animator = GetComponentInChildren<Animator>();

        if (animator == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(6);

            return;
        }

        // The starting position is recorded so the first movement check has a baseline.
        position = transform.position;

        SetPassive();
    }

    public override TextType GetNameTexType()
    {
        return TextType.SkillOffenseTotem_GetNameTexType;
    }

    protected override void SetArguments()
    {
        identifierTarget = (Identifier)GetArgument(1);

        if (identifierTarget == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog();

            return;
        }
    }

    protected override void OnFire()
    {
    }

    protected override void OnUpdate()
    {
        if (buffManager == null || identifier == null || ability == null || animator == null)
        {
            return;
        }

        // The aura stops once the counter has reached the Destroy value, the same turn
        // OnActionTurn fires the explosion.
        if (turn >= ability.GetValue((int)(ValueIndex.Destroy)))
        {
            return;
        }

        if (identifier.TheState != Identifier.State.Field)
        {
            return;
        }

        if (buffManager.IsHaveType(identifier, Buff.Type.IceQueen))
        {
            return;
        }

        // Moving ends every buff this totem gave and rebases the position; the aura resumes on a
        // later frame if the totem stays near the new spot.
        if (IsMove())
        {
            ClearBuffs();

            position = transform.position;

            return;
        }

        if (animator.GetCurrentAnimatorStateInfo(0).IsName(AnimationNameExtra))
        {
            return;
        }

        // A missing owner counts as not acting, since IsAction returns false for null.
        if (IsAction(unitManager.Id.Find(identifier.GetOwnerId()), ActionType.Skill))
        {
            return;
        }

        CreateEffect();

        AddBuff();
    }
    
    void ClearBuffs()
    {
        if (buffs.Count == 0)
        {
            return;
        }

        foreach (Buff buff in buffs)
        {
            buff.ClearLive();
        }

        buffs.Clear();
    }

    bool IsMove()
    {
        // Only x and z are compared, so height changes never count. From x 2.0, moving to 2.5
        // differs by 0.5 and is not a move, while 2.8 differs by 0.8 and is.
        if (Mathf.Abs(position.x -transform.position.x) >= 0.7f)
        {
            return true;
        }

        if (Mathf.Abs(position.z -transform.position.z) >= 0.7f)
        {
            return true;
        }

        return false;
    }

    /// <summary>
    /// True only when the unit exists, has an ActionManager and that manager reports the given
    /// action.
    /// </summary>
    protected bool IsAction(Identifier theIdentifier, ActionType actionType)
    {
        if (theIdentifier == null)
        {
            return false;
        }

        ActionManager actionManager = theIdentifier.GetComponent<ActionManager>();

        if (actionManager == null)
        {
            return false;
        }

        if (actionManager.IsAction(actionType) == false)
        {
            return false;
        }

        return true;
    }

    void CreateEffect()
    {
        if (effectManager == null || identifier == null)
        {
            return;
        }
        
        // The effect is created once and the reference is kept, so later frames do not stack
        // effects.
        if (effect != null)
        {
            return;
        }

        effect = effectManager.Create(GetEffectType(), identifier.transform);
    }
    
    protected virtual Effect.Type GetEffectType()
    {
        return Effect.Type.OffenseTotemSkill;
    }

    protected virtual void AddBuff()
    {
        if (ability == null || identifier == null || unitManager == null || buffManager == null || effectManager == null)
        {
            return;
        }

        IList<Coordinate> coordinates = ability.GetSkillExplosionCoordinates();

        if (coordinates == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog();

            return;
        }

        // Removes null entries from the list before new buffs are added.
        buffs.RemoveAll(x => x == null);

        Coordinate center = new Coordinate();
        
        // Pattern offsets are relative to the totem's own map cell.
        center.SetCoordinate(identifier.MapIndex);

        foreach (Coordinate coordinate in coordinates)
        {
            // Offsets that land outside the map are skipped before a map index is computed from
            // them.
            if (MapManager.IsOutMap(coordinate.PlusX(center.X), coordinate.PlusY(center.Y)))
            {
                continue;
            }

            int index = coordinate.PlusMapIndex(center);

            Identifier target = unitManager.MapIndex.Find(index);

            if (target == null)
            {
                continue;
            }

            if (target.Id == identifier.Id)
            {
                continue;
            }

            if (target.TheTeam != identifier.TheTeam)
            {
                continue;
            }

            if (target.TheState != Identifier.State.Field)
            {
                continue;
            }

            if (target.TheKind != Identifier.Kind.Unit)
            {
                continue;
            }

            if (target.gameObject.activeInHierarchy == false)
            {
                continue;
            }

            if (buffManager.IsHaveType(target, Buff.Type.IceQueen))
            {
                continue;
            }

            // AddBuff runs every frame, so this check stops an ally that already has a totem buff
            // from getting a second one.
            if (buffManager.IsHaveType(target, Buff.Type.OffenseTotem))
            {
                continue;
            }

            // Moving or rotating allies are skipped this frame and may be buffed on a later one.
            if (IsAction(target, ActionType.Move))
            {
                continue;
            }

            if (IsAction(target, ActionType.Rotate))
            {
                continue;
            }

            effectManager.Create(Effect.Type.AttackUp, target.transform);

            buffs.Add(buffManager.Add<BuffOffenseTotem>(identifier, target.gameObject));
        }
    }

    protected override void OnActionTurn()
    {
        if (ability == null || identifier == null || weaponManager == null || playLogger == null)
        {
            return;
        }

        // If turn starts at 0 and Destroy is 3, the explosion fires on the third call.
        turn++;
        
        if (turn != ability.GetValue((int)(ValueIndex.Destroy)))
        {
            return;
        }

        // The totem passes itself as both source and target of the SkillExplosion01 weapon.
        WeaponManager.ReturnValue returnValue = weaponManager.Fire(identifier, identifier, Weapon.Kind.SkillExplosion01, int.MaxValue);

        playLogger.LogAttack(identifier, returnValue.damage);
    }

    public override int DieRemainTurn()
    {
        return ability.GetValue((int)(ValueIndex.Destroy)) - turn;
    }
}
