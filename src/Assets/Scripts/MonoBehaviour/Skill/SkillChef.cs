using UnityEngine;

/// <summary>
/// Shows a Chef effect, then adds a Chef buff to the target or fires the suspended one already
/// there.
/// </summary>
public class SkillChef : Skill
{
    private Identifier identifierTarget;
    // Reference to the nacessary components.
    Effect effect;
    EffectManager effectManager;
    // Own status calculation referenced.
    Ability ability;

    protected override void SetType()
    {
        type = Skill.Type.Chef;
    }

    protected override void OnInit()
    {
        ability = GetComponent<Ability>();
        if (ability == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(1);
            return;
        }
        effectManager = MonoSingleton<UtilManager>.Instance.FindComponent<EffectManager>("EffectManager");
        if (effectManager == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(2);
            return;
        }
    }

    protected override void SetArguments()
    {
        // 0: SkillTarget(Identifier).
        // 1: Attacker / target : Defender.
        identifierTarget = (Identifier)GetArgument(1);
        if (identifierTarget == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog();
            return;
        }
    }

    // Get name.
    public override TextType GetNameTexType()
    {
        return TextType.SkillChef_GetNameTexType;
    }

    // Process when effect button is pressed.
    protected override void OnFire()
    {
        if (effectManager == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(1);
            return;
        }
        // Add effect.
        effect = effectManager.Create(Effect.Type.Chef, transform, null, true, true);
        if (effect == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(2);
            return;
        }
    }

    /// <summary>
    /// Waits while the effect reference is non-null. A destroyed Unity object compares equal to
    /// null, so this proceeds once the effect object is destroyed.
    /// </summary>
    protected override void OnUpdate()
    {
        // Waiting because the skill is ongoing.
        if (SkillAnimating())
        {
            return;
        }

        // Cooking effect.
        if (buffManager == null || identifierTarget == null || identifier == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog();
            return;
        }

        // Checking whether cook re-application.
        BuffChef buff = buffManager.FindSuspend(identifierTarget.Id, Buff.Type.Chef) as BuffChef;
        // No suspended Chef buff on the target yet. Add one and return without ending, so a later
        // frame looks again.
        if (buff == null)
        {
            // If Cook doesn't exist, create a new one.
            buffManager.Add<BuffChef>(identifier, identifierTarget.gameObject, false);
            return;
        }
        else
        {
            // Even if Chef exists, if a new cook is destroyed (it does not apply), remove it unconditionally.
            buff.Fire();

            // It is dead even if it is cooked, so you should remove the movement information.
            if (identifierTarget.Moved())
            {
                // The target already moved, so its Move acting is removed.
                Ability ability = identifierTarget.GetComponent<Ability>();
                if (ability != null)
                {
                    ability.Acting.Remove(AbilityActing.ActingType.Move);
                }
            }
        }

        // Reached only on the path that fired an existing buff.
        state = Skill.State.End;
    }

    private bool SkillAnimating()
    {
        if (effect != null)
        {
            return true;
        }
        return false;
    }
}
