/*
 * Implements a charge skill. On fire it records the map index step from the caster to the target
 * and attaches an effect to the caster. The next update scans the ability's explosion coordinates,
 * laid over the target's cell, along that line. Each enemy met that may be pushed is moved in the
 * unit map index to the first free cell FindPushMapIndex offers. The caster's own entry moves to
 * the farthest cell reached. Later updates slide the caster toward that cell, hitting each pushed
 * unit once the caster comes within RushStartDistance of it, and End closes the animation and
 * effect.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class SkillTriceratops : Skill
{
    /// <summary>
    /// Movement speed in world units per second; Move scales it by Time.deltaTime, so at 60 frames
    /// per second each step is about 4 / 60 ≈ 0.067 units.
    /// </summary>
    const float Speed = 4.0f;
    /// <summary>
    /// A pushed unit is hit once its transform is no farther than this from this component's
    /// transform.
    /// </summary>
    const float RushStartDistance = 0.3f;
    
    /// <summary>
    /// Map index difference from caster to target, set in OnFire; CheckDirection handles only 1,
    /// -1, 6 and -6, and for any other value it accepts just the target's own cell.
    /// </summary>
    int direction;
    /// <summary>
    /// Cell the caster will land on; it starts as the target's cell and is advanced during the
    /// scan.
    /// </summary>
    int destMapIndex;
    SubState subState;
    Identifier identifierTarget;
    AnimatorUnit animatorUnit;
    Ability ability;
    GameWnd gameWnd;
    Effect effect;
    EffectManager effectManager;
    WeaponManager weaponManager;
    UnitManager unitManager;
    MapManager mapManager;
    PlayLogger playLogger;
    /// <summary>
    /// Units pushed in the scan that still wait to be hit; OnProcessMove removes each as it is
    /// struck, and End is reached only once this is empty.
    /// </summary>
    List<Identifier> targetInfos = new List<Identifier>();

    protected override void SetType()
    {
        type = Skill.Type.Triceratops;
    }

    protected override void OnInit()
    {
        animatorUnit = GetComponent<AnimatorUnit>();
        if (animatorUnit == null)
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

        effectManager = MonoSingleton<UtilManager>.Instance.FindComponent<EffectManager>("EffectManager");
        if (effectManager == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(3);
            return;
        }

        TopWnd topWnd = MonoSingleton<UtilManager>.Instance.FindComponent<TopWnd>("TopWnd");
        if (topWnd == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(4);
            return;
        }

        gameWnd = topWnd.FindChild(WndType.Game) as GameWnd;
        if (gameWnd == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(5);
            return;
        }

        weaponManager = MonoSingleton<UtilManager>.Instance.FindComponent<WeaponManager>("WeaponManager");
        if (weaponManager == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(6);
            return;
        }

        unitManager = MonoSingleton<UtilManager>.Instance.FindComponent<UnitManager>("UnitManager");
        if (unitManager == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(7);
            return;
        }
        
        mapManager = MonoSingleton<UtilManager>.Instance.FindComponent<MapManager>("MapManager");
        if (mapManager == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(8);
            return;
        }

        playLogger = MonoSingleton<UtilManager>.Instance.FindComponent<PlayLogger>("PlayLogger");
        if (playLogger == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(9);
            return;
        }
    }

    public override TextType GetNameTexType()
    {
        return TextType.SkillTriceratops_GetNameTexType;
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
        // Example: a caster at index 8 and a target at 14 give direction 6, and a target at 7
        // gives -1.
        direction = identifierTarget.MapIndex - identifier.MapIndex;
        
        effect = effectManager.Create(Effect.Type.TriceratopsSkill, identifier.transform, null, true, true);
        if (effect == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog();
            return;
        }

        subState = SubState.ActionCheckCondition;
    }

    protected override void OnUpdate()
    {
        if (subState == SubState.ActionCheckCondition)
        {
            OnActionCheckCondition();
        }
        else if (subState == SubState.ProcessMove)
        {
            OnProcessMove();
        }
    }

    void OnActionCheckCondition()
    {
        if (identifierTarget == null ||
            buffManager == null ||
            unitManager == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(1);
            return;
        }
        
        // Cleared so a repeated scan starts without units from an earlier pass.
        targetInfos.Clear();
        
        IList<Coordinate> list = ability.GetSkillExplosionCoordinates();
        if (list == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(2);
            return;
        }
        
        // The explosion coordinates are offsets added to the target's coordinate; if nothing moves
        // the landing cell, the caster aims for the target's own cell.
        Coordinate coordinate = new Coordinate();
        coordinate.SetCoordinate(identifierTarget.MapIndex);
        destMapIndex = identifierTarget.MapIndex;

        int targerMapIndex = identifierTarget.MapIndex;
        foreach (Coordinate current in list)
        {
            int mapIndex = current.PlusMapIndex(coordinate);
            // Offsets off the charge line are skipped and do not stop the scan.
            if (CheckDirection(mapIndex, targerMapIndex) == false)
                continue;
            
            // Leaving the map ends the scan, so no cell past the edge is reached.
            if (MapManager.IsOutMap(current.PlusX(coordinate.X), current.PlusY(coordinate.Y)))
                break;

            Identifier identifierCurrent = unitManager.MapIndex.Find(mapIndex);
            // An empty cell becomes the landing cell without any farther-along check, and the scan
            // goes on past it.
            if (identifierCurrent == null)
            {
                destMapIndex = mapIndex;
                continue;
            }

            // A leader, an ally or a unit that may not be pushed blocks the charge: the scan stops
            // and cells beyond it are not reached.
            if (identifierCurrent.IsLeader())
                break;
            
            if (identifierCurrent.TheTeam == identifier.TheTeam)
                break;

            if (buffManager.IsCanPush(identifierCurrent.Id) == false)
                break;

            // A unit already pushed in this scan is skipped rather than pushed twice.
            if (targetInfos.Exists(x => x.Id == identifierCurrent.Id))
                continue;
            
            // A unit with no free cell to be pushed into also blocks the charge.
            int pushMapIndex = FindPushMapIndex(identifierCurrent);
            if (pushMapIndex == -1)
                break;
            
            // The unit's map entry moves at once, so later FindPushMapIndex calls in this loop
            // treat its new cell as taken and its old cell as free.
            bool change = unitManager.MapIndex.Change(identifierCurrent.MapIndex, pushMapIndex);
            if (!change)
            {
                MonoSingleton<CLog>.Instance.ErrorLog(3);
                break;
            }
            
            identifierCurrent.UpdateDepartureMapIndex();
            targetInfos.Add(identifierCurrent);
            
            // Keeps destMapIndex at the farthest cell along the charge: with a negative direction
            // a lower index is farther, with a positive one a higher index. Example: direction 6,
            // destMapIndex 20 and a unit at 14 keep 20.
            if (direction < 0 && destMapIndex < mapIndex)
                continue;
            
            if (direction > 0 && mapIndex < destMapIndex)
                continue;
            
            destMapIndex = mapIndex;
        }

        // Nothing pushed means no charge: the skill ends without moving the caster.
        if (targetInfos.Count == 0)
        {
            End();
            return;
        }

        // The caster's map entry moves to the landing cell before its transform does; if that
        // fails, the skill ends.
        bool ret = unitManager.MapIndex.Change(identifier.MapIndex, destMapIndex);
        if (!ret)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(3);
            End();
            return;
        }
        
        identifier.UpdateDepartureMapIndex();

        subState = SubState.ProcessMove;
    }

    /// <summary>
    /// Accepts the target cell and cells beyond it in the charge direction, judged from the index
    /// difference alone. Example: direction 1 with target 14 accepts 15 to 19 and rejects 20;
    /// direction 6 accepts any index of 20 or above.
    /// </summary>
    bool CheckDirection(int mapIndex, int targetMapIndex)
    {
        int def = mapIndex - targetMapIndex;
        if (def == 0)
            return true;
        
        if (direction == 1)
        {
            if (0 < def && def < 6)
            {
                return true;
            }
        }
        else if (direction == -1)
        {
            if (-6 < def && def < 0)
            {
                return true;
            }
        }
        else if (direction == 6)
        {
            if (6 <= def)
            {
                return true;
            }
        }
        else if (direction == -6)
        {
            if (def <= -6)
            {
                return true;
            }
        }

        return false;
    }

    int FindPushMapIndex(Identifier theIdentifier)
    {
        if (theIdentifier == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog();
            return -1;
        }
        
        // Returns the first candidate, in AddPushMapIndexes order, whose cell is empty in the unit
        // map index, or -1 if none is.
        List<int> pushMapIndexes = new List<int>();
        AddPushMapIndexes(ref pushMapIndexes, direction, theIdentifier.MapIndex);
        foreach (int pushMapIndex in pushMapIndexes)
        {
            if (unitManager.MapIndex.IsEmpty(pushMapIndex))
            {
                return pushMapIndex;
            }
        }

        return -1;
    }

    /// <summary>
    /// Fills pushMapIndexes with up to ten candidate cells in order of preference: five on one side
    /// of the attacked cell along a single axis, then five on the other side, leaving out any that
    /// fall off the map.
    /// </summary>
    void AddPushMapIndexes(ref List<int> pushMapIndexes, int direction, int attackedMapIndex)
    {
        pushMapIndexes.Clear();
        
        int maximumPushable = 10;
        if ((direction % 6) == 0)
            maximumPushable = 10;

        int x = MapManager.GetX(attackedMapIndex);
        int y = MapManager.GetY(attackedMapIndex);
        for (int i = 0; i < maximumPushable; i++)
        {
            int pushX = 0;
            int pushY = 0;
                
            // tmp runs 1 to 5 over the first five passes and again 1 to 5 over the last five.
            int tmp = i + 1;
            if (i >= (maximumPushable / 2))
                tmp = tmp - (maximumPushable / 2);
                
            // Direction 1 or -6 tries the negative side first, and -1 or 6 the positive side
            // first; the second half flips sides. Example: direction 6 at column x gives x+1 to
            // x+5, then x-1 to x-5.
            if ((direction == 1) || (direction == -6))
                tmp = tmp * (-1);
            
            if (i >= (maximumPushable / 2))
                tmp = tmp * (-1);
            
            // Multiples of 6 vary X; other directions vary Y.
            if ((direction % 6) == 0)
            {
                pushX = x + tmp;
                pushY = y;
            }
            else
            {
                pushX = x;
                pushY = y + tmp;
            }
                
            if (MapManager.IsOutMap(pushX, pushY))
                continue;
                
            int pushMapIndex = MapManager.GetMapIndex(pushX, pushY);
            pushMapIndexes.Add(pushMapIndex);
        }
    }

    void End()
    {
        // If animatorUnit is missing, state is never set to End.
        if (animatorUnit == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog();
            return;
        }
        
        animatorUnit.SetAnimation(AnimatorUnit.Parameter.Skill, false);

        if (effect != null)
        {
            effect.Alive = false;
        }
        
        state = State.End;
    }

    void OnProcessMove()
    {
        if (mapManager == null ||
            weaponManager == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(1);
            return;
        }
        
        // The landing cell's identifier from mapManager supplies the position to move toward; if
        // it is not found, this update does nothing and the next one retries.
        Identifier identifierDest = mapManager.FindIdentifier(destMapIndex);
        if (identifierDest == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(2);
            return;
        }

        // Inside this loop identifierTarget names the pushed unit, hiding the field of the same
        // name.
        foreach (Identifier identifierTarget in targetInfos)
        {
            float distance = Vector3.Distance(identifierTarget.transform.position, transform.position);
            // Units still out of reach are left for later updates.
            if (distance > RushStartDistance)
                continue;
            
            WeaponManager.ReturnValue ret = weaponManager.Fire(identifier, identifierTarget, Weapon.Kind.Skill01, int.MaxValue, null, WeaponManager.FireState.Immediate);
            playLogger.LogAttack(identifier, ret.damage);
            
            // At most one unit is hit per update, and returning right after Remove leaves the
            // foreach before the changed list is enumerated again.
            targetInfos.Remove(identifierTarget);
            return;
        }

        // The caster moves only in updates where no unit was hit; End needs both arrival and an
        // empty targetInfos.
        bool arrive = Move(identifierDest);
        if (arrive == false || targetInfos.Count != 0)
            return;

        End();
    }

    /// <summary>
    /// Steps identifier's transform toward the destination by at most Time.deltaTime * Speed and
    /// returns true only on the update that snaps it onto the destination.
    /// </summary>
    bool Move(Identifier identifierDest)
    {
        if (identifier == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog();
            return false;
        }

        Vector3 newPosition = Vector3.MoveTowards (identifier.transform.position, identifierDest.transform.position, Time.deltaTime *  Speed);
        // UtilManager.IsEqual decides when the caster is close enough; once it does, the position
        // is set exactly to the destination.
        if (MonoSingleton<UtilManager>.Instance.IsEqual(newPosition, identifierDest.transform.position) == false)
        {
            identifier.transform.position = newPosition;
            return false;
        }
        
        identifier.transform.position = identifierDest.transform.position;
        return true;
    }
    
    enum SubState
    {
        None,
        
        ActionCheckCondition,
        ProcessMove,
    }

    enum ValueIndex
    {
        RushCount,
    }
}
