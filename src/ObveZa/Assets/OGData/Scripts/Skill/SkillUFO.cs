/*
 * Runs a two-phase carry skill as a per-frame state machine driven by OnUpdate. In the first phase
 * it takes a target unit, plays an effect, pulls the target into the skill object while shrinking
 * it, then parks the target on an inactive map index, hides and suspends it, and ends the action.
 * In the second phase SetArguments supplies a destination map index and OnFire switches to
 * ActionReActing. The target is then shown again, moved and grown from the skill object to that
 * destination, and placed there. Move and SetScale share the start time, and subState returns to
 * ActionSetValue after landing.
 */
using UnityEngine;

public class SkillUFO : Skill
{
    private const float MoveSpeed = 0.5f;
    private const float ScaleSpeed = 0.5f;
    private const float distance = 1.0f;

    /// <summary>
    /// Time.time at which the current ride or landing began; Move and SetScale measure their
    /// progress from it, so it is reset before each animated step.
    /// </summary>
    private float start = 0.0f;
    /// <summary>
    /// Overwritten by Move and SetScale on every call; it only holds the duration used for the
    /// latest progress fraction.
    /// </summary>
    private float length = 0.0f;
    /// <summary>
    /// Destination map index: copied from the target in the first phase, then replaced by the
    /// argument's index in the second. ActionEffect compares it with the target's index to choose
    /// riding or landing.
    /// </summary>
    private int mapIndex = -1;
    private Transform skillTransform = null;
    private Identifier identifierTarget = null;
    private Ability ability = null;
    private Ability abilityTarget = null;
    /// <summary>
    /// Scale the target lands back at, taken from its scale before the ride and raised to one when
    /// its x is below one.
    /// </summary>
    private Vector3 targetScale = Vector3.one;

    private GameWnd gameWnd = null;
    private UnitManager unitManager = null;
    private MapManager mapManager = null;
    private EffectManager effectManager = null;

    /// <summary>
    /// ActionSetValue is the target-picking phase; GetNameTexType and SetArguments branch on it.
    /// </summary>
    private SubState subState = SubState.ActionSetValue;

    //////////////////////////////////////////////////

    public enum SubState
    {
        None,

        ActionSetValue,
        ActionEffect,
        ProcessRide,
        ActionFirstUpdate,
        ActionReActing,
        ProcessLand,
        ActionSecondUpdate,
    }

    /// <summary>
    /// Index into ability.GetValue: DelayEnergy (0) is the energy taken off after the ride.
    /// </summary>
    private enum ValueIndex
    {
        DelayEnergy,
    }

    //////////////////////////////////////////////////

    public SkillUFO()
    {
    }

    public SubState TheSubState
    {
        get { return subState; }
    }

    public int MapIndex
    {
        set { mapIndex = value; }
    }

    /// <summary>
    /// Lets outside code set the carried unit directly instead of through SetArguments.
    /// </summary>
    public Identifier IdentifierTarget
    {
        set { identifierTarget = value; }
    }

    /// <summary>
    /// Sets this sub state and the base state together, so outside code can resume the skill in a
    /// chosen phase.
    /// </summary>
    public void SetState(SubState theSubState, State theState)
    {
        subState = theSubState;
        state = theState;
    }

    public int GetTargetId()
    {
        // -1 stands for no target selected.
        if (identifierTarget == null) return -1;

        return identifierTarget.Id;      
    }

    //////////////////////////////////////////////////

    protected override void SetType()
    {
        type = Type.UFO;
    }

    /// <summary>
    /// Each lookup stops at the first failure with its own error code, so later references stay
    /// null; the per-step null checks below rely on that.
    /// </summary>
    protected override void OnInit()
    {
        //unit manager
        unitManager = MonoSingleton<UtilManager>.Instance.FindComponent<UnitManager>("UnitManager");
        if (unitManager == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(1);
            return;
        }

        //topwnd
        TopWnd findTopWnd = MonoSingleton<UtilManager>.Instance.FindComponent<TopWnd>("TopWnd");
        if (findTopWnd == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(2);
            return;
        }

        gameWnd = findTopWnd.FindChild(WndType.Game) as GameWnd;
        if (gameWnd == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(3);
            return;
        }

        //ability
        ability = GetComponent<Ability>();
        if (ability == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(4);
            return;
        }

        //effect manager
        effectManager = MonoSingleton<UtilManager>.Instance.FindComponent<EffectManager>("EffectManager");
        if (effectManager == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(5);
            return;
        }

        //map manager
        mapManager = MonoSingleton<UtilManager>.Instance.FindComponent<MapManager>("MapManager");
        if (mapManager == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(6);
            return;
        }
    }

    public override TextType GetNameTexType()
    {
        // Text 01 while a target is being chosen, text 02 for every later phase.
        if (subState == SubState.ActionSetValue)
        {
            return TextType.SkillUFO_GetNameTexType01;
        }

        return TextType.SkillUFO_GetNameTexType02;
	}

    protected override void SetArguments()
    {
        // Argument 1 is read as an Identifier; in the first phase it is the unit to carry, later
        // only its map index is kept as the landing cell.
        Identifier findIdentifier = (Identifier)GetArgument(1);
        if (findIdentifier == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog();
            return;
        }

        if (subState == SubState.ActionSetValue)
        {
            identifierTarget = findIdentifier;
        }
        else
        {
            mapIndex = findIdentifier.MapIndex;
        }
    }

    protected override void OnFire()
    {
        // Firing during the first phase changes nothing, since OnUpdate drives that phase;
        // afterwards a fire starts the drop-off.
        if (subState != SubState.ActionSetValue)
        {
            subState = SubState.ActionReActing;
        }
    }

    /// <summary>
    /// Each handler either returns early and is retried on the next update, or advances subState.
    /// </summary>
    protected override void OnUpdate()
    {
        if (subState == SubState.ActionSetValue)
        {
            OnActionSetValue();
        }
        else if (subState == SubState.ActionEffect)
        {
            OnActionEffect();
        }
        else if (subState == SubState.ProcessRide)
        {
            OnProcessRide();
        }
        else if (subState == SubState.ActionFirstUpdate)
        {
            OnActionFirstUpdate();
        }
        else if (subState == SubState.ActionReActing)
        {
            OnActionReActing();
        }
        else if (subState == SubState.ActionSecondUpdate)
        {
            OnActionSecondUpdate();
        }
        else if (subState == SubState.ProcessLand)
        {
            OnProcessLand();
        }
    }

    private void OnActionSetValue()
    {
        // Any null piece leaves subState at ActionSetValue, so this runs again next frame.
        if (identifierTarget == null || gameWnd == null) return;

        abilityTarget = identifierTarget.GetComponent<Ability>();
        if (abilityTarget == null) return;

        mapIndex = identifierTarget.MapIndex;

        targetScale = identifierTarget.transform.localScale;
        // Only x is compared: a target at (0.8, 0.8, 0.8) lands at (1, 1, 1), one at (1.5, 1.5,
        // 1.5) keeps its scale.
        if (targetScale.x < Vector3.one.x)
        {
            targetScale = Vector3.one;
        }

        skillTransform = transform.Find("Object/Skill");
        if (skillTransform == null) return;

        // Hides the target's field label while it is carried; OnActionSecondUpdate shows it again.
        gameWnd.TheFieldUnitWnd.SetActive(identifierTarget.Id, false);

        start = Time.time;

        subState = SubState.ActionEffect;
    }

    private void OnActionEffect()
    {
        if (effectManager == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(1);
            return;
        }

        effectManager.Create(Effect.Type.UFOSkill, skillTransform, null, true, true);

        // Right after OnActionSetValue the indices are equal, so the target rides; after
        // OnActionReActing it sits on a parked indexer and lands whenever that index differs from
        // mapIndex.
        if (identifierTarget.MapIndex == mapIndex)
        {
            subState = SubState.ProcessRide;
        }
        else
        {
            subState = SubState.ProcessLand;
        }
    }

    private void OnProcessRide()
    {
        bool isMovedIdentifier = Move(identifierTarget, skillTransform.position, MoveSpeed); 
        bool isScaledIdentifier = SetScale(identifierTarget, identifierTarget.transform.localScale, Vector3.one * 0.1f); 
        // Both the move and the shrink must report done; the one that finishes first is snapped
        // and stays there while the other continues.
        if (isMovedIdentifier == false || isScaledIdentifier == false) return;

        subState = SubState.ActionFirstUpdate;
    }

    /// <summary>
    /// Eases the unit toward arrivePosition by lerping from its current position with a fraction
    /// growing over 1 / speed seconds since start. With speed 0.5 the fraction is (now - start) /
    /// 2, so at 0.5 s each frame covers a quarter of the remaining gap and at 2 s Lerp reaches the
    /// target. Returns true only once the positions compare equal, after snapping exactly.
    /// </summary>
    private bool Move(Identifier theIdentifier, Vector3 arrivePosition, float speed)
    {
        length = 1.0f / speed;

        float time = (Time.time - start) / length;
        theIdentifier.transform.position = Vector3.Lerp(theIdentifier.transform.position, arrivePosition, time);

        if (MonoSingleton<UtilManager>.Instance.IsEqual(theIdentifier.transform.position, arrivePosition) == false) return false;

        theIdentifier.transform.position = arrivePosition;
        return true;
    }

    /// <summary>
    /// Same easing for scale over a fixed 2 seconds from start; the targetScale parameter hides the
    /// field, and callers pass the current scale as nowScale so each frame lerps from where the
    /// last left off.
    /// </summary>
    private bool SetScale(Identifier theIdentifier, Vector3 nowScale, Vector3 targetScale)
    {
        length = 2.0f;

        float time = (Time.time - start) / length;
        theIdentifier.transform.localScale = Vector3.Lerp(nowScale, targetScale, time);

        if (MonoSingleton<UtilManager>.Instance.IsEqual(theIdentifier.transform.localScale, targetScale) == false) return false;

        theIdentifier.transform.localScale = targetScale;
        return true;
    }

    private void OnActionFirstUpdate()
    {
        if (ability == null || abilityTarget == null || identifierTarget == null || unitManager == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(1);
            return;
        }

        StartEnergy();
        energy -= ability.GetValue((int)ValueIndex.DelayEnergy);

        // Restores full size before hiding so the unit is not left at the shrunk 0.1 scale;
        // OnActionReActing shrinks it again when it reappears.
        identifierTarget.transform.localScale = Vector3.one;

        // A target caught mid-move loses its pending Move action.
        if (identifierTarget.Moved() == true)
        {
            abilityTarget.Acting.Remove(AbilityActing.ActingType.Move);
        }

        // Parks the target on the next inactive map indexer so its board cell is freed while
        // carried; on failure the step is retried next frame.
        if (unitManager.MapIndex.Change(identifierTarget.MapIndex, unitManager.GetNextInactiveMapIndexer()) == false)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(2);
            return;
        }

        identifierTarget.UpdateDepartureMapIndex();

        MonoSingleton<UtilManager>.Instance.SetActiveObject(identifierTarget.transform, false);
        identifierTarget.TheState = Identifier.State.Suspend;

        // Ends with subState still ActionFirstUpdate, not ActionSetValue, so the next SetArguments
        // stores a destination and the next OnFire starts ActionReActing.
        state = State.End;
    }

    private void OnActionReActing()
    {
        if (unitManager == null || identifierTarget == null || identifier == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(1);
            return;
        }

        // Moves the carried unit to another inactive indexer before it is made visible, so it
        // still holds no board cell during the landing.
        if (unitManager.MapIndex.Change(identifierTarget.MapIndex, unitManager.GetNextInactiveMapIndexer()) == false)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(2);
            return;
        }

        identifierTarget.UpdateDepartureMapIndex();

        MonoSingleton<UtilManager>.Instance.SetActiveObject(identifierTarget.transform, true);
        identifierTarget.TheState = Identifier.State.Field;
        // Reappears at the skill object at the same 0.1 scale the ride ended with; OnProcessLand
        // grows it back.
        identifierTarget.transform.position = skillTransform.position;
        identifierTarget.transform.localScale = Vector3.one * 0.1f;

        // Turns the carrying unit to face the landing cell.
        identifier.transform.LookAt(MapManager.GetPosition(mapIndex));

        AnimatorUnit animatorUnit = identifier.GetComponent<AnimatorUnit>();
        if (animatorUnit == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(3);
            return;
        }

        ActionManager actionManager = identifier.GetComponent<ActionManager>();
        if (actionManager == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(4);
            return;
        }

        // Starts the skill animation only if no skill action is already running for this unit.
        if (actionManager.IsAction(ActionType.Skill) == false)
        {
            animatorUnit.SetAnimation(AnimatorUnit.Parameter.Skill);
        }

        // Resets the timer for the landing and reuses ActionEffect to play the effect again and
        // pick the landing branch.
        start = Time.time;
        subState = SubState.ActionEffect;
    }

    private void OnProcessLand()
    {
        if (identifier == null || identifierTarget == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog();
            return;
        }

        Vector3 arrivePosition = MapManager.GetPosition(mapIndex);

        bool isMovedIdentifier = Move(identifierTarget, arrivePosition, MoveSpeed);
        // Grows back to the scale saved in OnActionSetValue.
        bool isScaledIdentifier = SetScale( identifierTarget, identifierTarget.transform.localScale, targetScale);
        if (isMovedIdentifier == false || isScaledIdentifier == false) return;

        subState = SubState.ActionSecondUpdate;
    }

    private void OnActionSecondUpdate()
    {
        if (abilityTarget == null || identifierTarget == null || unitManager == null || gameWnd == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(1);
            return;
        }

        // If the carrier itself stands on the landing cell, it is moved to an inactive indexer
        // first so the target can take that index.
        if (identifier.MapIndex == mapIndex)
        {
            if (unitManager.MapIndex.Change(identifier.MapIndex, unitManager.GetNextInactiveMapIndexer()) == false)
            {
                MonoSingleton<CLog>.Instance.ErrorLog(2);
                return;
            }

            identifier.UpdateDepartureMapIndex();
        }

        if (unitManager.MapIndex.Change(identifierTarget.MapIndex, mapIndex) == false)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(3);
            return;
        }

        identifierTarget.UpdateDepartureMapIndex();

        gameWnd.TheFieldUnitWnd.SetLabel(identifierTarget.Id, abilityTarget.CurrentAttack, abilityTarget.CurrentHealth);
        // Label color compares current and base attack: white when equal, green above, red below.
        if (abilityTarget.CurrentAttack == abilityTarget.Attack)
        {
            gameWnd.TheFieldUnitWnd.SetLabelColor(identifierTarget.Id, Color.white);
        }
        else if (abilityTarget.CurrentAttack > abilityTarget.Attack)
        {
            gameWnd.TheFieldUnitWnd.SetLabelColor(identifierTarget.Id, Color.green);
        }
        else if (abilityTarget.CurrentAttack < abilityTarget.Attack)
        {
            gameWnd.TheFieldUnitWnd.SetLabelColor(identifierTarget.Id, Color.red);
        }

        gameWnd.TheFieldUnitWnd.SetPosition(identifierTarget.Id, identifierTarget.transform.position);
        gameWnd.TheFieldUnitWnd.SetActive(identifierTarget.Id, true);

        // Clearing the target and returning to ActionSetValue readies the skill for a new carry.
        identifierTarget = null;

        subState = SubState.ActionSetValue;
        state = State.End;
    }

    /// <summary>
    /// Each turn the cached target's acting is reinitialized; abilityTarget keeps the last carried
    /// unit after landing.
    /// </summary>
    protected override void OnActionTurn()
    {
        if (abilityTarget == null) return;

        abilityTarget.InitActing();
    }
}
