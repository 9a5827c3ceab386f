/*
 * Hits enemy units in a pattern laid around a chosen cell. SetArguments stores the target's map
 * index. OnFire plays the skill effect and offsets each coordinate of the ability's explosion
 * pattern by that cell. It then fires a Skill01 weapon at every enemy found there that passes
 * CheckDirection, logs the damage and ends in the same call. The fields and CheckDirection are
 * protected, so a derived skill can reuse this targeting.
 */
using System; // DLL System
using System.Collections.Generic; // DLL System.Collections.Generic

public class SkillSpearman : Skill
{
    // Variable
    protected int targetMapIndex = 0;

    // Component
    protected Ability ability = null;

    // Manager
    protected EffectManager effectManager = null;
    protected WeaponManager weaponManager = null;
    protected PlayLogger playLogger = null;
    protected UnitManager unitManager = null;
    protected MapManager mapManager = null;

    public SkillSpearman()
    {
    }

    protected override void SetType()
    {
        type = Type.Spearman;
    }

    protected override void OnInit()
    {
        effectManager = UtilManager.Instance.FindComponent<EffectManager>("EffectManager");
        if (effectManager == null) { CLog.Instance.ErrorLog(1); return; }

        weaponManager = UtilManager.Instance.FindComponent<WeaponManager>("WeaponManager");
        if (weaponManager == null) { CLog.Instance.ErrorLog(2); return; }

        playLogger = UtilManager.Instance.FindComponent<PlayLogger>("PlayLogger");
        if (playLogger == null) { CLog.Instance.ErrorLog(3); return; }

        ability = GetComponent<Ability>();
        if (ability == null) { CLog.Instance.ErrorLog(4); return; }

        unitManager = UtilManager.Instance.FindComponent<UnitManager>("UnitManager");
        if (unitManager == null) { CLog.Instance.ErrorLog(5); return; }

        mapManager = UtilManager.Instance.FindComponent<MapManager>("MapManager");
        if (mapManager == null) { CLog.Instance.ErrorLog(6); return; }
    }

    public override TextType GetNameTexType()
    {
        return TextType.SkillSpearman_GetNameTexType;
    }

    protected override void SetArguments()
    {
        Identifier identifierTarget = (Identifier)GetArgument(1);
        if (identifierTarget == null) { CLog.Instance.ErrorLog(); return; }

        targetMapIndex = identifierTarget.MapIndex;
    }

    protected override void OnFire()
    {
        // Any missing manager or identifier returns without ending the skill.
        if (effectManager == null || ability == null || unitManager == null ||
            weaponManager == null || identifier == null || playLogger == null) { return; }

        effectManager.Create(Effect.Type.Spearman, transform, null, true, true);

        // Align with the skill explosion of hearth
        IList<Coordinate> skillExplosionCoordinates = 
            ability.GetSkillExplosionCoordinates();
        if (skillExplosionCoordinates == null) { CLog.Instance.ErrorLog(); return; }

        Coordinate coordinate = new Coordinate();
        // Target map index
        coordinate.SetCoordinate(targetMapIndex);

        foreach (Coordinate theCoordinate in skillExplosionCoordinates)
        {
            // Map index of this pattern cell shifted by the target cell.
            int mapIndex = theCoordinate.PlusMapIndex(coordinate);
            // The first coordinate outside the map stops the loop, so pattern entries after it are
            // not checked.
            if (MapManager.IsOutMap(theCoordinate.PlusX(coordinate.X),
                theCoordinate.PlusY(coordinate.Y)))
            {
                break;
            }

            Identifier identifierTarget = unitManager.MapIndex.Find(mapIndex);
            if (identifierTarget == null) { continue; }

            // Allies are skipped, as are cells that CheckDirection rejects.
            if (identifierTarget.TheTeam == identifier.TheTeam) { continue; }
            if(CheckDirection(mapIndex)==false){continue;}

            WeaponManager.ReturnValue returnValue =
                weaponManager.Fire(identifier, identifierTarget,
                Weapon.Kind.Skill01, int.MaxValue, null, WeaponManager.FireState.Immediate);

            playLogger.LogAttack(identifier, returnValue.damage);
        }

        state = State.End;
    }
    /// <summary>
    /// Accepts a cell only if it lies past the target, going from caster to target, judged by
    /// map-index differences: dir is target minus caster, dir2 is cell minus target, and the target
    /// cell itself always passes. Example: caster 10 and target 11 give dir 1, so cells 12 to 16
    /// pass and 17 fails; caster 4 and target 10 give dir 6, so any cell from 16 up passes. Any
    /// other dir lets only the target cell through.
    /// </summary>
    protected bool CheckDirection(int mapIndex)
    {
        // Without an identifier every cell is rejected.
        if (identifier == null) { return false; };
        int dir = targetMapIndex - identifier.MapIndex;
        int dir2 = mapIndex - targetMapIndex;
        if(dir2 == 0){return true;}

        if (dir == 1)
        {
            if (0 < dir2 && dir2 < 6){return true;}
        }
        else if(dir == -1)
        {
            if (-6 < dir2 && dir2 < 0){return true;}
        }
        else if (dir == 6)
        {
            if (6 <= dir2){return true;}
        }
        else if (dir == -6)
        {
            if (dir2 <= -6){return true;}
        }
        return false;
    }
}
