/*
 * Summons a turret unit through a chain of effects stepped by subState. OnFire marks the target
 * with a Token effect unless a turret is already held, records the start time and waits.
 * CreateToken builds the turret unit, sets its owner and logs it, keeping it hidden. Once the
 * turret exists, two effects play in turn, and when the second effect's animation passes
 * SummonTime the turret is shown with its field labels and the skill ends. If no turret exists ten
 * seconds after firing, the skill ends without summoning.
 */
using System;
using UnityEngine;

public class SkillTurretCaptain : Skill
{
    /// <summary>
    /// Time.time at fire, not an elapsed time; OnProcessWait subtracts it from the current time.
    /// </summary>
    float lapse;
    /// <summary>
    /// Normalized time of the second effect's animation at which the turret is shown.
    /// </summary>
    const float SummonTime = 0.7f;

    SubState subState;
    Identifier identifierTarget;
    /// <summary>
    /// Turret built by CreateToken; it is set from creation until it is shown, then cleared.
    /// </summary>
    IdentifierTurret identifierTurret;
    GameWnd gameWnd;
    Effect effect;
    Effect effectTurretCaptainSkill01;
    Animator animatorEffect;
    EffectManager effectManager;
    UnitManager unitManager;
    PlayLogger playLogger;
    
    protected override void SetType()
    {
        type = Skill.Type.TurretCaptain;
    }

    protected override void OnInit()
    {
        TopWnd topWnd = MonoSingleton<UtilManager>.Instance.FindComponent<TopWnd>("TopWnd");
        if (topWnd == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(1);
            return;
        }

        gameWnd = topWnd.FindChild(WndType.Game) as GameWnd;
        if (gameWnd == null)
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

        unitManager = MonoSingleton<UtilManager>.Instance.FindComponent<UnitManager>("UnitManager");
        if (unitManager == null)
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
    }

    public override TextType GetNameTexType()
    {
        return TextType.SkillTurretCaptain_GetNameTexType;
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
        if (effectManager == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(1);
            return;
        }

        // If CreateToken already ran, no marker is made and the wait ends on the next update.
        if (identifierTurret == null)
        {
            effect = effectManager.Create(Effect.Type.Token, identifierTarget.transform, null, true, true);
            if (effect == null)
            {
                MonoSingleton<CLog>.Instance.ErrorLog(2);
                return;
            }
        }

        lapse = Time.time;
        subState = SubState.ProcessWait;
    }

    protected override void OnUpdate()
    {
        // Each step's null checks log and return without changing subState, so the same step runs
        // again on the next OnUpdate call.
        if (subState == SubState.ProcessWait)
        {
            OnProcessWait();
        }
        else if (subState == SubState.ActionCreateEffectSkill01)
        {
            OnActionCreateEffectSkill01();
        }
        else if (subState == SubState.ProcessEffectEnd)
        {
            OnProcessEffectEnd();
        }
        else if (subState == SubState.ActionCreateEffectSkill02)
        {
            OnActionCreateEffectSkill02();
        }
        else if (subState == SubState.ProcessAnimationSkill02)
        {
            OnProcessAnimationSkill02();
        }
    }

    public override void CreateToken(int theAccount, int theId, Identifier.Type theType, int mapIndex, bool theLastToken)
    {
        if (unitManager == null ||
            playLogger == null ||
            identifier == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(1);
            return;
        }
        
        // A created unit that is not an IdentifierTurret gives null here, and nothing is logged as
        // summoned.
        identifierTurret = unitManager.CreateUnit(theType, theAccount, mapIndex, theId) as IdentifierTurret;
        if (identifierTurret == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(2);
            return;
        }
        
        identifierTurret.SetOwnerId(identifier.Id);

        playLogger.LogTokenSummon(identifierTurret);

        // Kept hidden until OnProcessAnimationSkill02 shows it, so it appears in step with the
        // second effect.
        identifierTurret.gameObject.SetActive(false);
    }

    void OnProcessWait()
    {
        if (effectManager == null || identifierTarget == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog();
            return;
        }
        
        // Ten seconds after firing with no turret, the marker is removed and the skill ends.
        if (Time.time - lapse > 10.0f)
        {
            EffectOff();
            state = State.End;
            return;
        }
        
        // Still waiting for CreateToken.
        if (identifierTurret == null)
        {
            return;
        }
        
        EffectOff();
        subState = SubState.ActionCreateEffectSkill01;
    }
    
    void EffectOff()
    {
        if (effect == null)
        {
            return;
        }
        
        effect.Alive = false;
        effect.gameObject.SetActive(false);
    }

    void OnActionCreateEffectSkill01()
    {
        if (effectManager == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(1);
            return;
        }
        
        // The first effect is attached to the child at path Object/Effect of this object.
        Transform transformTarget = transform.FindChild("Object/Effect");
        if (transformTarget == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(2);
            return;
        }
        
        effectTurretCaptainSkill01 = effectManager.Create(Effect.Type.TurretCaptainSkill01, transformTarget.transform, null, true, true);
        if (effectTurretCaptainSkill01 == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(3);
            return;
        }

        subState = SubState.ProcessEffectEnd;
    }

    void OnProcessEffectEnd()
    {
        // Waits until the effect reference compares equal to null, which for a Unity object
        // includes after it has been destroyed; nothing in this class clears it.
        if (effectTurretCaptainSkill01 != null)
        {
            return;
        }

        subState = SubState.ActionCreateEffectSkill02;
    }

    void OnActionCreateEffectSkill02()
    {
        if (effectManager == null || identifier == null || identifierTurret == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(1);
            return;
        }

        // The second effect is created on the owner, with the turret's transform passed as the
        // second transform.
        Effect effectTurretCaptainSkill02 = effectManager.Create(Effect.Type.TurretCaptainSkill02, identifier.transform, identifierTurret.transform, true, true);
        if (effectTurretCaptainSkill02 == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(2);
            return;
        }

        animatorEffect = effectTurretCaptainSkill02.GetComponentInChildren<Animator>();
        if (animatorEffect == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(3);
            return;
        }
        
        subState = SubState.ProcessAnimationSkill02;
    }

    void OnProcessAnimationSkill02()
    {
        if (animatorEffect == null || gameWnd == null || identifierTurret == null || unitManager == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(1);
            return;
        }
        
        // normalizedTime counts loops in its integer part, so 0.7 means 70% through the first pass
        // of layer 0's current state.
        if (animatorEffect.GetCurrentAnimatorStateInfo(0).normalizedTime < SummonTime)
        {
            return;
        }
        
        // The turret takes this object's rotation before it is shown.
        identifierTurret.transform.eulerAngles = transform.eulerAngles;
        identifierTurret.gameObject.SetActive(true);
        
        Ability abilityToken = unitManager.FindAbility(identifierTurret.Id);
        if (abilityToken == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(3);
            return;
        }
        
        // Field labels come from the turret's own ability: attack range, current attack and
        // health, placed at its position.
        gameWnd.TheFieldUnitWnd.CreateLabel(identifierTurret.Id, abilityToken);
        gameWnd.TheFieldUnitWnd.SetAttackSprite(identifierTurret.Id, abilityToken.AttackRange);
        gameWnd.TheFieldUnitWnd.SetLabel(identifierTurret.Id, abilityToken.CurrentAttack, abilityToken.CurrentHealth);
        gameWnd.TheFieldUnitWnd.SetPosition(identifierTurret.Id, identifierTurret.transform.position);

        // Cleared so a later OnFire shows the marker again and waits for a new turret.
        identifierTurret = null;

        state = State.End;
    }

    enum SubState
    {
        None,
        
        ProcessWait,
        ActionCreateEffectSkill01,
        ProcessEffectEnd,
        ActionCreateEffectSkill02,
        ProcessAnimationSkill02,
    }
}
