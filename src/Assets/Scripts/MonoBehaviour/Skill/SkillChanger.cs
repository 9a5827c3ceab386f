using UnityEngine;

/// <summary>
/// Replaces a target unit with a newly created one. Order: roulette, wait for the token, shrink the
/// old unit, swap map cells and labels, grow the new unit.
/// </summary>
public class SkillChanger : Skill
{
    // Sub status.
    protected enum SubState
    {
        // No processing.
        None = 0,
        // Process roulets wating token display,
        ProcessRoulette,
        // Process wait.
        ProcessWait,
        // Process reduse scale.
        ProcessReduceScale,
        // Actions change unit.
        ActionChangeUnit,
        // Process increase scale.
        ProcessIncreaseScale,
    }

    // Index of use value by obtaining from XML data.
    private enum ValueIndex
    {
        // Random.
        Random = 0,
        // Percent 01.
        Percent01,
        // Percent 02.
        Percent02,
    }

    // Reduction rate of scale applied to exchanged units.
    const float ReduceRate = 0.1f;
    // Expansion speed.
    const float Speed = 7.0f;

    // Elapsed time.
    protected float lapse = 0.0f;

    // Sub status.
    protected SubState subState = SubState.None;

    // Own status calculation referenced.
    protected Ability ability;

    // Respective token skills have a unique identifier.
    protected Identifier identifierChangeBefore;
    /// <summary>
    /// Set by CreateToken. It stays hidden on an inactive map index until OnActionChangeUnit swaps
    /// it in. Null means the token has not arrived yet.
    /// </summary>
    protected Identifier identifierChangeAfter;

    // Reference to the nacessary components.
    protected GameWnd gameWnd;
    protected Effect effect;
    protected EffectManager effectManager;
    protected UnitManager unitManager;
    protected PlayLogger playLogger;

    // Effect type.
    protected Effect.Type effectType = Effect.Type.ChangerSkill;

    protected override void SetType()
    {
        type = Skill.Type.Changer;
    }

    protected override void OnInit()
    {
        ability = GetComponent<Ability>();
        if (ability == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(1);
            return;
        }
        // Get TopWnd.
        TopWnd theTopWnd = MonoSingleton<UtilManager>.Instance.FindComponent<TopWnd>("TopWnd");
        if (theTopWnd == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(2);
            return;
        }
        gameWnd = theTopWnd.FindChild(WndType.Game) as GameWnd;
        if (gameWnd == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(3);
            return;
        }
        // Get components.
        effectManager = MonoSingleton<UtilManager>.Instance.FindComponent<EffectManager>("EffectManager");
        if (effectManager == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(4);
            return;
        }
        unitManager = MonoSingleton<UtilManager>.Instance.FindComponent<UnitManager>("UnitManager");
        if(unitManager == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(5);
            return;
        }
        playLogger = MonoSingleton<UtilManager>.Instance.FindComponent<PlayLogger>("PlayLogger");
        if (playLogger == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(6);
            return;
        }
    }

    // Get name.
    public override TextType GetNameTexType()
    {
        return TextType.SkillChanger_GetNameTexType;
    }

    protected override void SetArguments()
    {
        // 0: Skill itself(Identifier) // target.
        identifierChangeBefore = (Identifier)GetArgument(1);
        if (identifierChangeBefore == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog();
            return;
        }
    }

    // Process when skill button is pressed.
    protected override void OnFire()
    {
        if(effectManager == null || identifierChangeBefore == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(1);
            return;
        }
        // It will be processed next frame so that the preceding effect doesn't overlap.
        // You don't want to you the GetDeltatime for the Waiting time.
        if (identifierChangeAfter == null)
        {
            // Create the effect of creating a token.
            effect = effectManager.Create(Effect.Type.Token, identifierChangeBefore.transform, null, true, true);
            if (effect == null)
            {
                MonoSingleton<CLog>.Instance.ErrorLog(2);
                return;
            }
        }
        // Starts the 2 s roulette wait. OnProcessRoulette resets lapse, so the 10 s timeout in
        // OnProcessWait counts from the roulette's end.
        lapse = Time.time;
        // Substate change.
        SetSubStateInOnFire();
    }

    // Substate change.
    // Output from 'Roulette Processing' because child item needs to control roulette.
    protected virtual void SetSubStateInOnFire()
    {
        // Virtual so a subclass can start from another sub-state and skip the roulette.
        subState = SubState.ProcessRoulette;
    }

    protected override void OnUpdate()
    {
        if (subState == SubState.ProcessRoulette)
        {
            // Process roulette.
            OnProcessRoulette();
        }
        else if (subState == SubState.ProcessWait)
        {
            // Process wait.
            OnProcessWait();
        }
        else if (subState == SubState.ProcessReduceScale)
        {
            // Process reduce scale.
            OnProcessReduceScale();
        }
        else if (subState == SubState.ActionChangeUnit)
        {
            // Action change unit.
            OnActionChangeUnit();
        }
        else if (subState == SubState.ProcessIncreaseScale)
        {
            // Process increase scale.
            OnProcessIncreaseScale();
        }
    }

    // At the beginning of the token effect, proceed to the next step.
    private void OnProcessRoulette()
    {
        // Token appearance time.
        if (Time.time - lapse < 2.0f)
        {
            // The same 2 s is the duration passed to StartRoulette in CreateToken.
            return;
        }
        // Out from process roulette.
        lapse = Time.time;

        subState = SubState.ProcessWait;
    }

    // At the beginning of the token effect, proceed to the next step.
    protected virtual void OnProcessWait()
    {
        if (effectManager == null || identifierChangeBefore == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog();
            return;
        }
        // Processing done if 10 seconds or more pass.
        if (Time.time - lapse > 10.0f)
        {
            // No token within 10 s of the roulette ending: hide the effect and end without
            // changing any unit.
            EffectOff();
            state = Skill.State.End;
            return;
        }
        if (identifierChangeAfter == null)
        {
            // Still waiting for CreateToken to set identifierChangeAfter.
            return;
        }
        // If token has been constructed, effect off.
        EffectOff();

		// Create a token effect.
		effectManager.Create(effectType, identifierChangeBefore.transform, null, true, true);

        // The effect type chosen by effectType is shown on the old unit before it starts
        // shrinking.
        subState = SubState.ProcessReduceScale;
    }

    // Effect off.
    protected void EffectOff()
    {
        if (effect == null)
        {
            return;
        }
        effect.Alive = false;
        effect.gameObject.SetActive(false);
    }

    // When the token is created, it is created in this method.
    public override void CreateToken(int theAccount, int theId, Identifier.Type theType, int mapIndex, bool theLastToken)
    {
        if(unitManager == null || playLogger == null || gameWnd == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(1);
            return;
        }
        // Create Identifier of the token.
        identifierChangeAfter = unitManager.CreateUnit(theType, theAccount, unitManager.GetNextInactiveMapIndexer(), theId);
        // The new unit is placed on the next inactive map index and hidden, so it neither shows
        // nor acts until the swap.
        if(identifierChangeAfter == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(2);
            return;
        }
        // Create a non-action token mist by hiding it.
        MonoSingleton<UtilManager>.Instance.SetActiveObject(identifierChangeAfter.transform, false);

        // Token summon.
        playLogger.LogTokenSummon(identifierChangeAfter);

        // Process roulette.
        gameWnd.TheRandomSkillWnd.Show();
        // Adds two Golem and two Chicken cards, four in all, before the roulette starts.
        for (int i = 0; i < 2; ++i)
        {
            gameWnd.TheRandomSkillWnd.AddCardItem(Identifier.Type.Golem);
            gameWnd.TheRandomSkillWnd.AddCardItem(Identifier.Type.Chicken);
        }
        // The roulette is given the type that was actually created.
        gameWnd.TheRandomSkillWnd.StartRoulette(identifierChangeAfter.TheType, 4, 2.0f);
    }

    // Reducing the scale of the token being changed.
    protected void OnProcessReduceScale()
    {
        if (identifierChangeBefore == null)
        {
            return;
        }

        // Scale of shrunk tokens.
        Vector3 targetScale = Vector3.one * ReduceRate;
        // Check whether token is being reduced.
        if (ChangeScale(identifierChangeBefore, targetScale))
        {
            // Still shrinking. Check again next frame.
            return;
        }
        // Out of action lower process.
        subState = SubState.ActionChangeUnit;
    }

    // You must respond if the return value is true.
    protected bool ChangeScale(Identifier theIdentifier, Vector3 targetScale)
    {
        // Lerp covers deltaTime * Speed of the remaining gap each frame, about 0.117 at 60 fps
        // with Speed 7. The approach is asymptotic, so it ends only through IsEqual's tolerance
        // and the snap below. Returns true while still changing.
        if (theIdentifier == null)
        {
            return false;
        }
        // Wait for scale changes. 
        Vector3 scale = Vector3.Lerp(theIdentifier.transform.localScale, targetScale, Time.deltaTime * Speed);
        // Whether it is changed.
        if (!MonoSingleton<UtilManager>.Instance.IsEqual(scale, targetScale))
        {
            // Applying changes.
            theIdentifier.transform.localScale = scale;
            return true;
        }
        // Complete appling changes.
        theIdentifier.transform.localScale = targetScale;
        return false;
    }

    // Actual token substitution, action.
    protected void OnActionChangeUnit()
    {
        if (identifierChangeBefore == null || unitManager == null || identifierChangeAfter == null || playLogger == null || gameWnd == null || buffManager == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(1);
            return;
        }
        // Memory map index of the before token for use when exchanging tokens.
        int mapIndex = identifierChangeBefore.MapIndex;
        // Save unit map index to Inactive area.
        if (!unitManager.MapIndex.Change(identifierChangeBefore.MapIndex, unitManager.GetNextInactiveMapIndexer()))
        {
            // The old unit must leave its cell first, to the inactive area, so the second Change
            // can put the new unit into the freed cell.
            MonoSingleton<CLog>.Instance.ErrorLog(2);
            return;
        }
        // Setting the map index of the previous token to the map index of the token being shown.
        if (!unitManager.MapIndex.Change(identifierChangeAfter.MapIndex, mapIndex))
        {
            // mapIndex was saved before the first Change moved the old unit's index.
            MonoSingleton<CLog>.Instance.ErrorLog(3);
            return;
        }

        // Updating departure index.
        identifierChangeBefore.UpdateDepartureMapIndex();
        // Both departure indices are refreshed after the swap, so each records its new cell.
        identifierChangeAfter.UpdateDepartureMapIndex();

        // Setting the after token.
        identifierChangeAfter.transform.position = identifierChangeBefore.transform.position; // Position.
        identifierChangeAfter.transform.eulerAngles = identifierChangeBefore.transform.eulerAngles; // Facing direction.
        // Matches the old unit's shrunk scale, so the new unit grows from the same size the old
        // one shrank to.
        identifierChangeAfter.transform.localScale = Vector3.one * ReduceRate; // Minimum scale for change.
        MonoSingleton<UtilManager>.Instance.SetActiveObject(identifierChangeAfter.transform, true);

        // Token summon.
        playLogger.LogTokenSummon(identifierChangeAfter);

        // Getting Ability.
        Ability ability = identifierChangeAfter.GetComponent<Ability>();
        if (ability == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(4);
            return;
        }

        // Updating unit's ATK and HP.
        ability.Acting.Clear();
        // Acting is cleared before the subclass hook, so the hook starts from a cleared state.
        SetNewAbilityStats(ability);

        // UI
        gameWnd.TheFieldUnitWnd.RemoveLabel(identifierChangeBefore.Id);
        gameWnd.TheFieldUnitWnd.CreateLabel(identifierChangeAfter.Id, ability);
        gameWnd.TheFieldUnitWnd.SetAttackSprite(identifierChangeAfter.Id, ability.AttackRange);
        gameWnd.TheFieldUnitWnd.SetLabel(identifierChangeAfter.Id, ability.CurrentAttack, ability.CurrentHealth);
        // The three branches cover every comparison of current against base attack: white when
        // equal, green above, red below.
        if (ability.CurrentAttack == ability.Attack)
        {
            // White when normal.
            gameWnd.TheFieldUnitWnd.SetLabelColor(identifierChangeAfter.Id, Color.white);
        }
        else if (ability.CurrentAttack > ability.Attack)
        {
            // Buffed with green
            gameWnd.TheFieldUnitWnd.SetLabelColor(identifierChangeAfter.Id, Color.green);
        }
        else if (ability.CurrentAttack < ability.Attack)
        {
            // Debuffed with red
            gameWnd.TheFieldUnitWnd.SetLabelColor(identifierChangeAfter.Id, Color.red);
        }
        // Indicator position resetting.
        // The reason for using the transform position, not the map index position. Since position changes when the token is king.
        gameWnd.TheFieldUnitWnd.SetPosition(identifierChangeAfter.Id, identifierChangeAfter.transform.position);

        // Clean up. 
        // Removing buffs and debuffs of the token to be changed and then returning them to the pool.
        buffManager.ClearLiveBuffs(identifierChangeBefore.Id);
        // Death of token to be changed. It further clears its Acting. 
        unitManager.DieUnit(identifierChangeBefore.Id);

        // Enter the next stage. 
        subState = SubState.ProcessIncreaseScale;
    }

    // Sets the settings to the newly appearing ability, using this method, depending on effect type. Baby changer, for example.
    protected virtual void SetNewAbilityStats(Ability theNewAbility)
    {
    }

    // Expanding scale of token. 
    protected void OnProcessIncreaseScale()
    {
        // You must respond if the return value is true.
        if (ChangeScale(identifierChangeAfter, Vector3.one))
        {
            // Still growing. Check again next frame.
            return;
        }

        // Offing effect.
        if (effect != null)
        {
            effect.Alive = false;
        }

        // For exchange token, memory can be returned to the pool because information retained.
        identifierChangeAfter = null;

        // The skill only ends after the new unit reaches full scale.
        state = Skill.State.End;
    }
}
