/*
 * Shows a summoned token for a targeting skill. Firing puts a placeholder Token effect on the
 * chosen target, and CreateToken, called separately, spawns the token unit hidden with the caster
 * as owner. OnUpdate then waits up to 10 seconds after firing for that unit. Once it exists,
 * OnUpdate removes the placeholder, turns the unit to the caster's rotation, shows it, plays its
 * Extra01 animation and builds its field label from its Ability. The skill ends on reveal or on
 * timeout.
 */
using UnityEngine;

public class SkillOffenseShaman : Skill
{
    float lapse;

    Identifier identifierTarget;
    Identifier identifierTotem;

    GameWnd gameWnd;
    Effect effect;
    EffectManager effectManager;
    UnitManager unitManager;
    PlayLogger playLogger;
    
    public SkillOffenseShaman()
    {
    }
    
    protected override void SetType()
    {
        type = Type.OffenseShaman;
    }

    /// <summary>
    /// Each lookup stops at the first failure and passes its own number to ErrorLog. Managers after
    /// the failing one stay null, so the null guards elsewhere skip their work.
    /// </summary>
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
        return TextType.SkillOffenseShaman_GetNameTexType;
    }

    protected override void SetArguments()
    {
        // Argument 1 is the target whose transform carries the placeholder effect.
        identifierTarget = (Identifier)GetArgument(1);

        if (identifierTarget == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog();

            return;
        }
    }

    protected override void OnFire()
    {
        if (effectManager == null || identifierTarget == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(1);

            return;
        }

        // The placeholder is only created while no token exists yet; if CreateToken already ran,
        // OnUpdate reveals the token on its first frame.
        if (identifierTotem == null)
        {
            effect = effectManager.Create(Effect.Type.Token, identifierTarget.transform);

            if (effect == null)
            {
                MonoSingleton<CLog>.Instance.ErrorLog(2);

                return;
            }
        }

        // Start of the 10-second wait that OnUpdate measures against.
        lapse = Time.time;
    }

    protected override void OnUpdate()
    {
        // The timeout is tested before the token, so a token arriving after 10 seconds is not
        // revealed by this skill.
        if (Time.time - lapse > 10.0f)
        {
            EffectOff();

            state = State.End;

            return;
        }

        if (identifierTotem == null)
        {
            return;
        }

        EffectOff();

        // The token takes the caster's rotation, not the target's.
        identifierTotem.transform.eulerAngles = transform.eulerAngles;

        // Activated before the animation, since Unity's Animator does not play on an inactive
        // GameObject.
        identifierTotem.gameObject.SetActive(true);

        PlayCreateAnimation();

        SetLabel();

        // Clearing the reference lets the next fire create a placeholder again instead of treating
        // the revealed token as pending.
        identifierTotem = null;

        state = State.End;
    }

    void EffectOff()
    {
        if (effect == null)
        {
            return;
        }

        // Marks the effect dead and hides it; the reference is kept, so repeated calls just repeat
        // this.
        effect.Alive = false;

        effect.gameObject.SetActive(false);
    }

    void PlayCreateAnimation()
    {
        if (identifierTotem == null)
        {
            return;
        }

        Animator Animator = identifierTotem.GetComponentInChildren<Animator>();

        if (Animator == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog();

            return;
        }

        Animator.Play("Extra01");
    }

    void SetLabel()
    {
        if (unitManager == null || gameWnd == null || identifierTotem == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog();

            return;
        }

        // The label takes the token's stats from the Ability registered for its Id.
        Ability Ability = unitManager.FindAbility(identifierTotem.Id);

        if (Ability == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog();

            return;
        }

        gameWnd.TheFieldUnitWnd.CreateLabel(identifierTotem.Id, Ability);
        gameWnd.TheFieldUnitWnd.SetAttackSprite(identifierTotem.Id, Ability.AttackRange);
        gameWnd.TheFieldUnitWnd.SetLabel(identifierTotem.Id, Ability.CurrentAttack, Ability.CurrentHealth);

        // The colour compares current attack with base attack: for Attack 3, a CurrentAttack of 3
        // is white, 5 is green and 2 is red.
        if (Ability.CurrentAttack == Ability.Attack)
        {
            gameWnd.TheFieldUnitWnd.SetLabelColor(identifierTotem.Id, Color.white);
        }
        else if (Ability.CurrentAttack > Ability.Attack)
        {
            gameWnd.TheFieldUnitWnd.SetLabelColor(identifierTotem.Id, Color.green);
        }
        else if (Ability.CurrentAttack < Ability.Attack)
        {
            gameWnd.TheFieldUnitWnd.SetLabelColor(identifierTotem.Id, Color.red);
        }

        gameWnd.TheFieldUnitWnd.SetPosition(identifierTotem.Id, identifierTotem.transform.position);
    }

    public override void CreateToken(int theAccount, int theId, Identifier.Type theType, int mapIndex, bool theLastToken)
    {
        if (unitManager == null || playLogger == null || identifier == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(1);

            return;
        }

        identifierTotem = unitManager.CreateUnit(theType, theAccount, mapIndex, theId);

        if (identifierTotem == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(2);

            return;
        }

        // The new token is owned by the caster's Id and stays hidden until OnUpdate reveals it.
        identifierTotem.SetOwnerId(identifier.Id);

        playLogger.LogTokenSummon(identifierTotem);

        identifierTotem.gameObject.SetActive(false);
    }
}
