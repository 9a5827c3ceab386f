using UnityEngine;

public class SkillBarracks : Skill
{
    // Sub status.
    private enum SubState
    {
        None = 0,
        // Processes.
        ProcessWait,
        ProcessIncreaseScale,
        // Actions.
        ActionUpdate,
    }

    // Index of use value by obtaining from XML data.
    private enum ValueIndex
    {
        // Turns until the token is destroyed.
        Destroy = 0,
    }

    // Expansion speed.
    const float Speed = 2.0f;

    // Elapsed time.
    private float lapse = 0.0f;

    // Sub status.
    private SubState subState = SubState.None;

    // Own status calculation referenced.
    private Ability ability;

    // Reference to the nacessary components.
    private GameWnd gameWnd;
    private Effect effect;
    private EffectManager effectManager;
    private UnitManager unitManager;
    private PlayLogger playLogger;
    private AnimatorUnit animatorUnit;
    private WeaponManager weaponManager;

    // Respective token skills have a unique identifier.
    protected Identifier identifierToken;

    // Selection by argument from outside.
    protected Identifier identifierTarget;

    protected override void SetType()
    {
        type = Skill.Type.Barracks;
    }

    protected override void OnInit()
    {
        // Get TopWnd.
        TopWnd theTopWnd = MonoSingleton<UtilManager>.Instance.FindComponent<TopWnd>("TopWnd");
        if (theTopWnd == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(1);
            return;
        }
        gameWnd = theTopWnd.FindChild(WndType.Game) as GameWnd;
        if (gameWnd == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(2);
            return;
        }
        // Get components.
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
        weaponManager = MonoSingleton<UtilManager>.Instance.FindComponent<WeaponManager>("WeaponManager");
        if (weaponManager == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(7);
            return;
        }
    }

    // Get name.
    public override TextType GetNameTexType()
    {
        return TextType.SkillBarracks_GetNameTexType;
    }

    // Set argument.
    protected override void SetArguments()
    {
        // 0: SkillTarget.
        // 1: Attacker / target : Defender.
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
        if (identifierToken == null)
        {
            effect = effectManager.Create(Effect.Type.Token, identifierTarget.transform, null, true, true);
            if (effect == null)
            {
                MonoSingleton<CLog>.Instance.ErrorLog(2);
                return;
            }
        }

        // It will be processed next frame so that the preceding effect doesn't overlap.
        // You don't want to you the GetDeltatime for the Waiting time.
        lapse = Time.time;
        // You're done building a token, so proceed with the nest process.
        subState = SubState.ProcessWait;
    }

    protected override void OnUpdate()
    {
        if (subState == SubState.ProcessWait)
        {
            // Process wait.
            OnProcessWait();
        }
        else if (subState == SubState.ProcessIncreaseScale)
        {
            // Process increase scale.
            OnProcessIncreaseScale();
        }
        else if (subState == SubState.ActionUpdate)
        {
            // Action update.
            OnActionUpdate();
        }
    }

    public override void CreateToken(int theAccount, int theId, Identifier.Type theType, int mapIndex, bool theLastToken)
    {
        if (unitManager == null || playLogger == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(1);
            return;
        }

        // Create Identifier of the token.
        identifierToken = unitManager.CreateUnit(theType, theAccount, mapIndex, theId);
        if (identifierToken == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(2);
            return;
        }
        identifierToken.SetOwnerId(identifier.Id);

        // Make the create animation begin at minimum scale.
        identifierToken.transform.localScale *= 0.01f;

        // Create a non-action token mist by hiding it.
        identifierToken.transform.localPosition = transform.localPosition;

        // Face target position.
        identifierToken.transform.LookAt(MapManager.GetPosition(identifierToken.MapIndex));

        animatorUnit = identifierToken.GetComponentInChildren<AnimatorUnit>();
        if (animatorUnit == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(3);
            return;
        }
        
        // Token summon.
        playLogger.LogTokenSummon(identifierToken);
    }

    // Wait for an effect instance to be destroyed.
    private void OnProcessWait()
    {
        // Argument dependence check.
        if (identifierTarget == null || ability == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog();
            return;
        }

        // Processing done if 10 seconds or more pass.
        if (Time.time - lapse > 10.0f)
        {
            EffectOff();
            state = Skill.State.End;
            return;
        }
        if (identifierToken == null || animatorUnit == null)
        {
            return;
        }
        // If token has been constructed, effect off.
        EffectOff();

        // Animation.
        animatorUnit.SetAnimation(AnimatorUnit.Parameter.Move, true);

        // Token success.
        MonoSingleton<SoundManager>.Instance.Play(ability.GetSoundSkillFire(), 0);

        // Progress to the next stage.
        subState = SubState.ProcessIncreaseScale;
    }

    // Effect off.
    private void EffectOff()
    {
        if (effect == null)
        {
            return;
        }
        effect.Alive = false;
        effect.gameObject.SetActive(false);
    }

    private void OnProcessIncreaseScale()
    {
        if (identifierToken == null || animatorUnit == null)
        {
            state = Skill.State.End;
            return;
        }

        // Expansion Scale.
        bool scaleChanging = UpdateScale();
        // Token is moving.
        bool moveChanging = UpdateMove();

        // I'm still expanding the token.
        if (scaleChanging || moveChanging)
        {
            return;
        }
        animatorUnit.SetAnimation(AnimatorUnit.Parameter.Move, false);

        // We are done expanding tokens.
        subState = SubState.ActionUpdate;
    }

    // Expansion token.
    private bool UpdateScale()
    {
        if (identifierToken == null)
        {
            return false;
        }

        if (identifierToken.transform.localScale == Vector3.one)
        {
            // No need to expand.
            return false;
        }

        // It's waiting to expand.
        Vector3 scale = Vector3.MoveTowards(identifierToken.transform.localScale, Vector3.one, Time.deltaTime * Speed);
        // Are the tokens enlarging?
        if (!MonoSingleton<UtilManager>.Instance.IsEqual(scale, Vector3.one))
        {
            identifierToken.transform.localScale = scale;
            return true;
        }
        // Processing done when the trailing end.
        identifierToken.transform.localScale = Vector3.one;
        return false;
    }

    // Token move.
    private bool UpdateMove()
    {
        if (identifierToken == null)
        {
            return false;
        }

        // Whether the token arrived at the destination.
        if (identifierToken.transform.localPosition == MapManager.GetPosition(identifierToken.MapIndex))
        {
            // No need to move.
            return false;
        }

        // Wait for the token to move.
        Vector3 position = Vector3.MoveTowards(identifierToken.transform.localPosition, MapManager.GetPosition(identifierToken.MapIndex), Time.deltaTime);
        // Moving tokens.
        if (!MonoSingleton<UtilManager>.Instance.IsEqual(position, MapManager.GetPosition(identifierToken.MapIndex)))
        {
            identifierToken.transform.localPosition = position;
            return true;
        }
        // Processing done when the trailing end.
        identifierToken.transform.localPosition = MapManager.GetPosition(identifierToken.MapIndex);
        return false;
    }

    private void OnActionUpdate()
    {
        // The token of skill was removed from the battle.
        // Argument dependence check.
        if (identifierToken == null || gameWnd == null)
        {
            state = Skill.State.End;
            return;
        }
        if (identifierToken.TheState != Identifier.State.Field)
        {
            identifierToken = null;

            state = Skill.State.End;
            return;
        }

        // Getting Ability.
        Ability ability = unitManager.FindAbility(identifierToken.Id);
        if (ability == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog();
            return;
        }

        // Updating unit's ATK and HP.
        ability.Acting.Clear();

        // UI
        gameWnd.TheFieldUnitWnd.CreateLabel(identifierToken.Id, ability);
        gameWnd.TheFieldUnitWnd.SetAttackSprite(identifierToken.Id, ability.AttackRange);
        gameWnd.TheFieldUnitWnd.SetLabel(identifierToken.Id, ability.CurrentAttack, ability.CurrentHealth);
        if (ability.CurrentAttack == ability.Attack)
        {
            // White when normal.
            gameWnd.TheFieldUnitWnd.SetLabelColor(identifierToken.Id, Color.white);
        }
        else if (ability.CurrentAttack > ability.Attack)
        {
            // Buffed with green
            gameWnd.TheFieldUnitWnd.SetLabelColor(identifierToken.Id, Color.green);
        }
        else if (ability.CurrentAttack < ability.Attack)
        {
            // Debuffed with red
            gameWnd.TheFieldUnitWnd.SetLabelColor(identifierToken.Id, Color.red);
        }
        // Indicator position resetting.
        // The reason for using the transform position, not the map index position. Since position changes when the token is king.
        gameWnd.TheFieldUnitWnd.SetPosition(identifierToken.Id, identifierToken.transform.position);

        // Skill information.
        identifierToken = null;

        state = Skill.State.End;
    }

    protected override void OnActionTurn()
    {
        // Argument dependence check.
        if (weaponManager == null || ability == null || identifier == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog();
            return;
        }

        turn++;
        if (turn == ability.GetValue((int)ValueIndex.Destroy))
        {
            // Skill attack, immediate.
            WeaponManager.ReturnValue ret = weaponManager.Fire(identifier, identifier, Weapon.Kind.SkillExplosion01, int.MaxValue, null, WeaponManager.FireState.Immediate);

            // Report to PlayLoger.
            playLogger.LogAttack(identifier, ret.damage);
        }
    }

    public override int DieRemainTurn()
    {
        return ability.GetValue((int)ValueIndex.Destroy) - turn;
    }
}
