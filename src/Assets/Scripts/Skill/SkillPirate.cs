/*
 * Summons a pirate cannon token through timed sub-states. Firing puts a placeholder Token effect
 * on the target and starts ProcessWait, which waits up to 10 seconds for CreateToken to spawn the
 * cannon hidden. Once the cannon exists, the placeholder is removed, a PirateSkill effect plays on
 * the caster and the timer restarts. The explosion sound plays 0.4 seconds later. At 0.8 seconds
 * after the restart, the cannon is shown, turned to the caster's rotation and its Birth component
 * is fired, which ends the skill.
 */
using UnityEngine;

public class SkillPirate : Skill
{
    /// <summary>
    /// Seconds from the PirateSkill effect until the cannon appears, measured from the same
    /// timestamp as the 0.4-second sound delay.
    /// </summary>
    const float Length = 0.8f;

    /// <summary>
    /// None means idle; OnUpdate does nothing until OnFire sets ProcessWait.
    /// </summary>
    enum SubState
    {
        None,
        ProcessWait,

        ProcessPlaySound,
        ProcessEffectEnd
    }

    float lapse;
    
    SubState subState;

    Identifier identifierTarget;
    /// <summary>
    /// Set by CreateToken and cleared once revealed; its presence decides whether OnFire adds a
    /// placeholder and when ProcessWait moves on.
    /// </summary>
    IdentifierPirateCannon identifierPirateCannon;

    GameWnd gameWnd;
    Effect effect;
    EffectManager effectManager;
    UnitManager unitManager;
    PlayLogger playLogger;
    Ability ability;

    public SkillPirate()
    {
    }
    
    protected override void SetType()
    {
        type = Type.Pirate;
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
        
        ability = GetComponent<Ability>();

        if (ability == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(6);

            return;
        }
    }
    
    public override TextType GetNameTexType()
    {
        return TextType.SkillPirate_GetNameTexType;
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
            return;
        }
        
        // The placeholder is only added while the cannon does not exist yet; otherwise ProcessWait
        // advances on its first frame.
        if (identifierPirateCannon == null)
        {
            effect = effectManager.Create(Effect.Type.Token, identifierTarget.transform);

            if (effect == null)
            {
                MonoSingleton<CLog>.Instance.ErrorLog();

                return;
            }
        }

        lapse = Time.time;

        subState = SubState.ProcessWait;
    }

    protected override void OnUpdate()
    {
        if (subState == SubState.ProcessWait)
        {
            OnProcessWait();
        }
        else if (subState == SubState.ProcessPlaySound)
        {
            OnProcessPlaySound();
        }
        else if (subState == SubState.ProcessEffectEnd)
        {
            OnProcessEffectEnd();
        }
    }

    void OnProcessWait()
    {
        if (effectManager == null || identifierTarget == null)
        {
            return;
        }

        // The timeout is checked before the cannon, so after 10 seconds the skill ends without
        // revealing it.
        if (Time.time - lapse > 10.0f)
        {
            EffectOff();

            state = State.End;

            return;
        }

        if (identifierPirateCannon == null)
        {
            return;
        }

        EffectOff();
        
        effectManager.Create(Effect.Type.PirateSkill, transform);

        // Restarts the clock so both delays count from the PirateSkill effect: an effect at 5.0
        // gives the sound from 5.4 and the reveal from 5.8.
        lapse = Time.time;

        subState = SubState.ProcessPlaySound;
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
    
    public override void CreateToken(int theAccount, int theId, Identifier.Type theType, int mapIndex, bool theLastToken)
    {
        if (unitManager == null || playLogger == null || identifier == null)
        {
            return;
        }

        // A created unit that is not an IdentifierPirateCannon becomes null here, and nothing
        // further happens.
        identifierPirateCannon = unitManager.CreateUnit(theType, theAccount, mapIndex, theId) as IdentifierPirateCannon;

        if (identifierPirateCannon == null)
        {
            return;
        }

        identifierPirateCannon.SetOwnerId(identifier.Id);

        // Hidden until OnProcessEffectEnd shows it.
        identifierPirateCannon.gameObject.SetActive(false);

        playLogger.LogTokenSummon(identifierPirateCannon);
    }

    void OnProcessPlaySound()
    {
        if (ability == null)
        {
            return;
        }

        // After 0.4 seconds the sound plays once and the state moves on.
        if (Time.time - lapse < (0.4f))
        {
            return;
        }

        MonoSingleton<SoundManager>.Instance.Play(ability.GetSoundExplosionFire());

        subState = SubState.ProcessEffectEnd;
    }

    void OnProcessEffectEnd()
    {
        if (identifierPirateCannon == null || unitManager == null || gameWnd == null)
        {
            return;
        }

        if (Time.time - lapse < (Length))
        {
            return;
        }

        identifierPirateCannon.gameObject.SetActive(true);

        identifierPirateCannon.transform.eulerAngles = transform.eulerAngles;

        Birth birth = identifierPirateCannon.GetComponent<Birth>();

        if (birth == null)
        {
            // If Birth is missing, the cannon stays visible, the sub-state does not change and the
            // error is logged each frame.
            MonoSingleton<CLog>.Instance.ErrorLog();

            return;
        }

        birth.Fire();

        // Clearing the reference lets the next OnFire add a placeholder again.
        identifierPirateCannon = null;

        state = State.End;
    }
}
