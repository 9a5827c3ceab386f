/*
 * Plays a casting effect, then after Length seconds drops a trap item on the target's cell. OnFire
 * creates the effect and records the time. OnUpdate waits out the delay, creates the item for the
 * caster's team, copies the caster's rotation, turns it by the caster's account, hides the
 * opposing mark, stops the effect and ends. The item and effect types come from fields that
 * SetType fills in.
 */
using System; // DLL System
using System.Collections.Generic; // DLL System.Collections.Generic
using UnityEngine;

public class SkillTrapper : Skill
{
    // Constant
    protected const float Length = 0.5f;

    // Variable
    protected float lapse = 0;

    // Component
    protected Identifier identifierTarget = null;
    protected Effect effect = null;

    // Manager
    protected EffectManager effectManager = null;

    // Attributes
    protected Identifier.Type itemType = Identifier.Type.Max;
    /// <summary>
    /// Both types are set in SetType and stay Max until then.
    /// </summary>
    protected Effect.Type effectType = Effect.Type.Max;

    public SkillTrapper()
    {}

    protected override void SetType()
    {
        type = Type.Trapper;

        itemType = Identifier.Type.ItemTrapper;
        effectType = Effect.Type.TrapperSkill;
    }

    protected override void OnInit()
    {
        effectManager = UtilManager.Instance.FindComponent<EffectManager>("EffectManager");
        if (effectManager == null) { CLog.Instance.ErrorLog(); return; }
    }

    public override TextType GetNameTexType()
    {
        return TextType.SkillTrapper_GetNameTexType;
    }

    protected override void SetArguments()
    {
        identifierTarget = (Identifier)GetArgument(1);
        if (identifierTarget == null) { CLog.Instance.ErrorLog(); return; }
    }

    protected override void OnFire()
    {
        if (effectManager == null) { CLog.Instance.ErrorLog(1); return; }

        effect =
            effectManager.Create(effectType, transform, null, true, true);
        if (effect == null) { CLog.Instance.ErrorLog(2); return; }

        lapse = Time.time;
    }

    protected override void OnUpdate()
    {
        // A missing part returns without ending, so the check repeats on every update.
        if (itemManager == null || identifierTarget == null || identifier == null)
        { return; }

        if (Time.time - lapse < Length) { return; }

        ItemTrapper itemTrapper =
            itemManager.Create(
                itemType,
                identifierTarget.MapIndex,
                identifier.TheTeam,
                identifier.Id) as ItemTrapper;
        // A failed item creation still ends the skill.
        if (itemTrapper == null) { CLog.Instance.ErrorLog(); state = State.End; return; }

        itemTrapper.transform.eulerAngles = transform.eulerAngles;
        itemTrapper.RotateToSummon(identifier.Account);

        Skill.SetInactiveOppositeItemTeamMark(itemTrapper.gameObject, identifier.TheTeam);

        // The casting effect is marked not alive once the item exists.
        if (effect != null) { effect.Alive = false; }

        state = State.End;
    }
}
