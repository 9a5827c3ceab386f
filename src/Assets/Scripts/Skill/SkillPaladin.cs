/*
 * Fires a one-shot visual. OnInit looks up the EffectManager, and OnFire spawns a PaladinSkill
 * effect on the unit's transform and ends the skill in the same call. No arguments are read.
 */
using UnityEngine;

public class SkillPaladin : Skill
{
    EffectManager effectManager;

    public SkillPaladin()
    {
    }
    
    protected override void SetType()
    {
        type = Type.Paladin;
    }

    protected override void OnInit()
    {
        effectManager = MonoSingleton<UtilManager>.Instance.FindComponent<EffectManager>("EffectManager");

        if (effectManager == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog();

            return;
        }
    }

    public override TextType GetNameTexType()
    {
        return TextType.SkillPaladin_GetNameTexType;
    }

    protected override void SetArguments()
    {
    }

    protected override void OnFire()
    {
        if (effectManager == null)
        {
            return;
        }

        effectManager.Create(Effect.Type.PaladinSkill, identifier.transform);

        state = State.End;
    }
}
