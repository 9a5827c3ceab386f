/*
 * Passive transform skill for the beast form of a werewolf pair. OnActionTurn counts turns; once
 * ChangeTurn turns have passed and unitChangeManager lists this unit, OnActionPassive queues a
 * change and OnUpdate plays the Skill animation, waiting for it to start and then end. After the
 * animation the beast either swaps itself out for the man unit, handing its leftover turns to that
 * unit's SkillWerewolfMan, or, when the change came through PlusChangeCount, only re-inits acting
 * and plays any further queued animations. CreateToken prepares the hidden, suspended man unit
 * that the swap uses.
 */
using UnityEngine;

public class SkillWerewolfBeast : Skill
{
    ////////////////////////////////////////////////// private enum

    private enum SubState
    {
        None,

        ActionSetAnimation,
        ProcessStartAnimation,
        ProcessEndAnimation,

        ActionSetActive,
    }

    private enum ValueIndex
    {
        /// <summary>
        /// Index 0 into ability.GetValue: turns between changes.
        /// </summary>
        ChangeTurn,
    }

    ////////////////////////////////////////////////// private var

    private const float Speed = 5.0f;

    /// <summary>
    /// Changes still owed; each finished animation consumes one.
    /// </summary>
    private int changeCount = 0;
    /// <summary>
    /// Set by PlusChangeCount: the first animation after it ends without swapping to the man form.
    /// </summary>
    private bool changeAfter = false;

    /// <summary>
    /// The paired man unit that replaces this one in SetPosition; cleared after the hand-off.
    /// </summary>
    private Identifier identifierMan = null;

    private AnimatorUnit animatorBeast = null;

    private Ability ability = null;

    /// <summary>
    /// None means idle; OnActionPassive only starts an animation from None.
    /// </summary>
    private SubState subState = SubState.None;

    private GameWnd gameWnd = null;
    private EffectManager effectManager = null;
    private UnitManager unitManager = null;
    private AIEntityManager aiEntityManager = null;

    ////////////////////////////////////////////////// property
    
    public Identifier TheIdentifierMan
    {
        get { return identifierMan; }
        set { identifierMan = value; }
    }

    ////////////////////////////////////////////////// constructor-destructor

    public SkillWerewolfBeast()
    {
    }
    
    ////////////////////////////////////////////////// public, protected function

    protected override void SetType()
    {
        type = Type.WerewolfBeast;
    }

    protected override void OnInit()
    {
        ability = GetComponent<Ability>();
        if (ability == null)
        {
			MonoSingleton<CLog>.Instance.ErrorLog(1);
			return;
        }

        animatorBeast = GetComponent<AnimatorUnit>();
        if (animatorBeast == null)
        {
			MonoSingleton<CLog>.Instance.ErrorLog(2);
			return;
        }

        //topwnd
        TopWnd findTopWnd = MonoSingleton<UtilManager>.Instance.FindComponent<TopWnd>("TopWnd");
        if (findTopWnd == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(3);
            return;
        }

        gameWnd = findTopWnd.FindChild(WndType.Game) as GameWnd;
        if (gameWnd == null)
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

        //unit manager
        unitManager = MonoSingleton<UtilManager>.Instance.FindComponent<UnitManager>("UnitManager");
        if (unitManager == null)
        {
			MonoSingleton<CLog>.Instance.ErrorLog(6);
            return;
        }

        //ai entity manager
        aiEntityManager = MonoSingleton<UtilManager>.Instance.FindComponent<AIEntityManager>("AIEntityManager");
        if (aiEntityManager == null)
        {
			MonoSingleton<CLog>.Instance.ErrorLog(7);
            return;
        }

        // Reached only when every lookup succeeded, so the passive is registered in the Change
        // state only for a fully set-up unit.
        SetPassive();
        SetPassiveState(PassiveState.Change);
    }

    /// <summary>
    /// Book UI variant: takes the supplied ability when given and marks the passive without looking
    /// up scene managers.
    /// </summary>
    protected override void OnInitBookUI(Ability theAbility)
    {
        if (theAbility != null)
        {
            ability = theAbility;
        }

        SetPassive();
        SetPassiveState(PassiveState.Change);
    }

    public override TextType GetNameTexType()
    {
        return TextType.SkillWerewolfBeast_GetNameTexType;
    }

    protected override void SetArguments()
    {
    }

    protected override void OnFire()
    {
    }

    protected override void OnActionTurn()
    {
        ++turn;
    }

    protected override void OnActionPassive()
    {
        // Waits until turn reaches ChangeTurn and this unit's id is listed in unitChangeManager,
        // then removes that entry.
        if (turn < ability.GetValue((int)ValueIndex.ChangeTurn)) return;
        if (unitChangeManager.Have(identifier.Id) == false) return;

        unitChangeManager.Remove(identifier.Id);

        // Only ChangeTurn is subtracted, so extra turns carry over: ChangeTurn 3 and turn 4 leave
        // 1.
        turn -= ability.GetValue((int)ValueIndex.ChangeTurn);

        // A dead unit still consumes the turns and the entry but queues no change.
        if (ability.CurrentHealth <= 0) return;

        ++changeCount;
        // If an animation is already running, the extra count is left for it;
        // OnProcessEndAnimation and OnActionSetActive read changeCount.
        if (subState != SubState.None) return;

        subState = SubState.ActionSetAnimation;
    }
    
    protected override void OnUpdate()
    {
        if (subState == SubState.ActionSetAnimation)
        {
            OnActionSetAnimation();
        }
        else if (subState == SubState.ProcessStartAnimation)
        {
            OnProcessStartAnimation();
        }
        else if (subState == SubState.ProcessEndAnimation)
        {
            OnProcessEndAnimation();
        }
        else if (subState == SubState.ActionSetActive)
        {
            OnActionSetActive();
        }
    }

    /// <summary>
    /// Finds the man unit by id or creates it on the next inactive map indexer, then hides and
    /// suspends it with a hidden label so it waits off the board until SetPosition; it also starts
    /// the change animation.
    /// </summary>
    public override void CreateToken(int theAccount, int theId, Identifier.Type theType, int mapIndex, bool theLastToken)
    {
        if (unitManager == null || gameWnd == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(1);
            return;
        }

        identifierMan = unitManager.Id.Find( theId );
        if (identifierMan == null)
        {
            identifierMan = unitManager.CreateUnit(theType, theAccount, unitManager.GetNextInactiveMapIndexer(), theId);
        }

        if (identifierMan == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(2);
            return;
        }

        MonoSingleton<UtilManager>.Instance.SetActiveObject(identifierMan.transform, false); 
        identifierMan.TheState = Identifier.State.Suspend;

        Ability theAbility = unitManager.FindAbility(identifierMan.Id);
        if (theAbility == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(3);
            return;
        }

        gameWnd.TheFieldUnitWnd.CreateLabel(identifierMan.Id, theAbility); 
        gameWnd.TheFieldUnitWnd.SetAttackSprite(identifierMan.Id, theAbility.AttackRange);
        gameWnd.TheFieldUnitWnd.SetActive(identifierMan.Id, false);
        subState = SubState.ActionSetAnimation;
    }
    
    private void OnActionSetAnimation()
    {
        if (ability == null || animatorBeast == null) return;

        // Acting stays cleared during the animation; OnProcessEndAnimation re-inits it only on the
        // changeAfter path.
        ability.Acting.Clear();

        animatorBeast.SetAnimation(AnimatorUnit.Parameter.Skill);

        subState = SubState.ProcessStartAnimation;
    }

    private void OnProcessStartAnimation()
    {
        if (animatorBeast == null) return;

        // First wait for the animator to report the Skill state; without it, the end check could
        // pass before the animation has begun.
        bool start = animatorBeast.IsAnimation(AnimatorUnit.State.Skill);
        if (start == false) return;

        subState = SubState.ProcessEndAnimation;
    }

    private void OnProcessEndAnimation()
    {
        if (animatorBeast == null || ability == null) return;

        bool end = animatorBeast.IsAnimation(AnimatorUnit.State.Skill);
        if (end == true) return;

        --changeCount;
        // After PlusChangeCount with changeCount 2, the first end leaves 1, clears the flag and
        // replays; the second end leaves 0 and swaps to the man. With changeCount 1 the first end
        // leaves 0 and the beast stays idle.
        if (changeAfter == true)
        {
            ability.InitActing();
            changeAfter = false;

            if (changeCount > 0)
            {
                subState = SubState.ActionSetAnimation;
            }
            else
            {
                subState = SubState.None;
            }
        }
        else
        {
            subState = SubState.ActionSetActive;
        }
    }

    private void OnActionSetActive()
    {
        if (identifierMan == null || ability == null || identifier == null) return;

        SetPosition();

        SkillWerewolfMan value = identifierMan.GetComponent<SkillWerewolfMan>();
        if (value == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog();
            return;
        }

        // Carries unspent progress to the man: each queued change counts as a full ChangeTurn plus
        // the leftover turn, e.g. ChangeTurn 3, changeCount 1, turn 1 gives 4.
        int turnPass = (changeCount * ability.GetValue((int)ValueIndex.ChangeTurn)) + turn;
        value.PlusChangeCount(turnPass);

        // Reset after the hand-off, since this unit is now off the board.
        turn = 0;
        changeCount = 0;

        identifierMan = null;

        subState = SubState.None;
    }

    /// <summary>
    /// Saves the beast's map index, position and rotation, parks the beast on an inactive indexer,
    /// hides it with its label, clears its live buffs and suspends it, then gives the man that
    /// index and transform, activates it and hands the AI entity over. The beast must vacate its
    /// index before the man is moved onto it.
    /// </summary>
    private void SetPosition()
    {
        if (identifier == null || unitManager == null || gameWnd == null || aiEntityManager == null || buffManager == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(1);
            return;
        }

        int currentWerewolfBeastMapIndex = identifier.MapIndex;
        Vector3 currentWerewolfBeastPosition = identifier.transform.position;
        Vector3 currentWerewolfBeastEulerAngles = identifier.transform.eulerAngles;

        if (unitManager.MapIndex.Change(identifier.MapIndex, unitManager.GetNextInactiveMapIndexer()) == false)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(2);
            return;
        }

        identifier.UpdateDepartureMapIndex();

        MonoSingleton<UtilManager>.Instance.SetActiveObject(identifier.transform, false);
        gameWnd.TheFieldUnitWnd.SetActive(identifier.Id, false);
        buffManager.ClearLiveBuffs(identifier.Id);
        identifier.TheState = Identifier.State.Suspend;

        unitManager.MapIndex.Change(identifierMan.MapIndex, currentWerewolfBeastMapIndex);
        identifierMan.UpdateDepartureMapIndex();
        identifierMan.transform.position = currentWerewolfBeastPosition;
        identifierMan.transform.eulerAngles = currentWerewolfBeastEulerAngles;
        MonoSingleton<UtilManager>.Instance.SetActiveObject(identifierMan.transform, true);
        identifierMan.TheState = Identifier.State.Field;
        identifierMan.UpdateDepartureMapIndex();

        aiEntityManager.Change(identifier, identifierMan);
    }

    /// <summary>
    /// Receives turns carried over from the man form. Whole ChangeTurn blocks become queued changes
    /// and one more is added for the change back itself: ChangeTurn 3, turn 0, turnPass 4 leaves
    /// turn 1 and changeCount 1, then 2.
    /// </summary>
    public void PlusChangeCount(int turnPass)
    {
        if (ability == null || gameWnd == null) return;

        turn += turnPass;
        while (turn >= ability.GetValue((int)ValueIndex.ChangeTurn))
        {
            turn -= ability.GetValue((int)ValueIndex.ChangeTurn);
            ++changeCount;
        }

        ++changeCount;
        changeAfter = true;

        // Refreshes and shows this unit's label at its position, colored white, green or red by
        // current versus base attack.
        gameWnd.TheFieldUnitWnd.SetLabel(identifier.Id, ability.CurrentAttack, ability.CurrentHealth);
        if (ability.CurrentAttack == ability.Attack)
        {
            gameWnd.TheFieldUnitWnd.SetLabelColor(identifier.Id, Color.white);
        }
        else if (ability.CurrentAttack > ability.Attack)
        {
            gameWnd.TheFieldUnitWnd.SetLabelColor(identifier.Id, Color.green);
        }
        else if (ability.CurrentAttack < ability.Attack)
        {
            gameWnd.TheFieldUnitWnd.SetLabelColor(identifier.Id, Color.red);
        }

        gameWnd.TheFieldUnitWnd.SetPosition(identifier.Id, transform.position);
        gameWnd.TheFieldUnitWnd.SetActive(identifier.Id, true);
        subState = SubState.ActionSetAnimation;
    }

    /// <summary>
    /// Turns left until the next change: ChangeTurn 3 and turn 1 give 2.
    /// </summary>
    public override int RemainTurn()
    {
        return ability.GetValue((int)ValueIndex.ChangeTurn) - turn;
    }
}
