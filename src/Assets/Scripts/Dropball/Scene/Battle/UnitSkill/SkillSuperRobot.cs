/*
 * A spearman variant whose hit is timed to its own animation. It reuses the base initialisation,
 * the target index from SetArguments and CheckDirection. OnFire only spawns an effect on the
 * Object/Skill child and leaves the skill running. OnUpdate then waits until the Skill animation
 * reaches FireTime, hits the pattern once with SkillExplosion01 and ends the skill.
 */
using System; // DLL System
using System.Collections.Generic; // DLL System.Collections.Generic
using UnityEngine;

public class SkillSuperRobot : SkillSpearman
{
    // Constant
    private const float FireTime = 0.4f;

    private AnimatorUnit animatorUnit = null;

    public SkillSuperRobot()
    {
    }

    protected override void SetType()
    {
        type = Type.SuperRobot;
    }

    protected override void OnInit()
    {
        // --- Base start ---
        base.OnInit();
        // --- Base end ---

        animatorUnit = GetComponent<AnimatorUnit>();
        if (animatorUnit == null) { CLog.Instance.ErrorLog(); return; }

        // Area selection is set after the base init and is skipped if the animator is missing.
        selectType = SelectType.Area;
    }

    public override TextType GetNameTexType()
    {
        return TextType.SkillSuperRobot_GetNameTexType;
    }

    protected override void OnFire()
    {
        if (effectManager == null || ability == null || unitManager == null)
        { CLog.Instance.ErrorLog(1); return; }

        // Sequence align
        Transform transformSkill = transform.FindChild("Object/Skill");
        if (transformSkill == null) { CLog.Instance.ErrorLog(2); return; }

        effectManager.Create(Effect.Type.SuperRobotSkill, transformSkill, null, true, true);
    }

    protected override void OnUpdate()
    {
        if (animatorUnit == null || ability == null || unitManager == null ||
            weaponManager == null || identifier == null || playLogger == null)
        { CLog.Instance.ErrorLog(1); return; }

        // This is fall through, Avoid infinite loop
        if (animatorUnit.IsAnimation(AnimatorUnit.State.Skill) == false)
        { CLog.Instance.ErrorLog(2); state = State.End; return; }
        // Before FireTime the update returns and checks again next time.
        if (animatorUnit.GetCurrentNormalizedTime() < FireTime) { return; }

        // Align with the skill explosion of hearth
        IList<Coordinate> skillExplosionCoordinates =
            ability.GetSkillExplosionCoordinates();
        if (skillExplosionCoordinates == null) { CLog.Instance.ErrorLog(3); return; }

        Coordinate coordinate = new Coordinate();
        // Target map index
        coordinate.SetCoordinate(targetMapIndex);
        
        foreach (Coordinate theCoordinate in skillExplosionCoordinates)
        {
            int mapIndex = theCoordinate.PlusMapIndex(coordinate);
            if (MapManager.IsOutMap(theCoordinate.PlusX(coordinate.X),
                theCoordinate.PlusY(coordinate.Y)))
            {
                // An out-of-map coordinate is skipped and the rest of the pattern is still
                // checked.
                continue;
            }

            Identifier identifierTarget = unitManager.MapIndex.Find(mapIndex);
            if (identifierTarget == null) { continue; }

            if (identifierTarget.TheTeam == identifier.TheTeam) { continue; }
            // Only targets whose state is Field are hit.
            if (identifierTarget.TheState != Identifier.State.Field) { continue; }
            if(CheckDirection(mapIndex)==false){continue;}

            WeaponManager.ReturnValue returnValue =
                weaponManager.Fire(identifier, identifierTarget,
                Weapon.Kind.SkillExplosion01, int.MaxValue, null, WeaponManager.FireState.Immediate);

            playLogger.LogAttack(identifier, returnValue.damage);
        }

        // The hit is applied once, and ending here stops further updates from repeating it.
        state = State.End;
    }
}
