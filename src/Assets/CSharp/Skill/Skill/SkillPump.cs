/*
 * Counts turns for a unit, plays an Extra01 animation on a cycle read from its Ability values,
 * heals its team's leader at the end of each full cycle, and blows the unit up on a set turn.
 * OnActionTurn raises the turn count and OnActionPassive reads it to start the animation. OnUpdate
 * then waits for the animation to start, waits for it to end, and heals when the cycle is on a
 * heal turn. The end step recomputes the cycle from the same turn count, so the turn must not
 * change between the passive action and the end of the animation.
 */
using UnityEngine;

public class SkillPump : Skill
{
    /// <summary>
    /// Indexes passed to Ability.GetValue: the heal amount, the heal cycle length in turns, and the
    /// turn on which the unit destroys itself.
    /// </summary>
    private enum ValueIndex
    {
        Heal01   = 1,
        HealTurn = 2,
        Destroy  = 3,
    }

    /// <summary>
    /// Stages that OnUpdate steps through; None leaves the update idle until OnActionPassive starts
    /// a new animation.
    /// </summary>
    private enum SubState
    {
        None = 0,
        ProcessStartAnimation,
        ProcessEndAnimation,
        ActionHeal
    }

    private SubState            subState = 0;

    private Ability             ability;
    private AnimatorRobotCar    animator;
    private GameWnd             gameWnd;
    private UnitManager         unitManager;
    private UserManager         userManager;
    private EffectManager       effectManager;
    private WeaponManager       weaponManager;
    private PlayLogger          playLogger;

    public SkillPump() { }

    protected override void SetType()
    {
        type = Type.Pump;
    }

    protected override void OnInit()
    {
        // Each lookup must succeed before SetPassive is reached; the first failure logs its own
        // code (1 to 9) and returns, leaving the later fields unset.
        ability = GetComponent<Ability>();
        if (ability == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(1);
            return;
        }

        animator = GetComponentInChildren<AnimatorRobotCar>();
        if (animator == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(2);
            return;
        }

        TopWnd      topWnd = MonoSingleton<UtilManager>.Instance.FindComponent<TopWnd>("TopWnd");
        if (topWnd == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(3);
            return;
        }

        gameWnd = topWnd.FindChild(WndType.Game) as GameWnd;
        if (gameWnd == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(4);
            return;
        }

        unitManager = MonoSingleton<UtilManager>.Instance.FindComponent<UnitManager>("UnitManager");
        if (unitManager == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(5);
            return;
        }

        userManager = MonoSingleton<UtilManager>.Instance.FindComponent<UserManager>("UserManager");
        if (userManager == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(6);
            return;
        }

        effectManager = MonoSingleton<UtilManager>.Instance.FindComponent<EffectManager>("EffectManager");
        if (effectManager == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(7);
            return;
        }

        weaponManager = MonoSingleton<UtilManager>.Instance.FindComponent<WeaponManager>("WeaponManager");
        if (weaponManager == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(8);
            return;
        }

        playLogger = MonoSingleton<UtilManager>.Instance.FindComponent<PlayLogger>("PlayLogger");
        if (playLogger == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(9);
            return;
        }

        SetPassive();
    }

    protected override void OnInitBookUI(Ability theAbility)
    {
        // The book UI path takes the Ability it is given and skips the scene lookups, so the
        // animator and managers stay unset here.
        ability = theAbility;

        SetPassive();
    }

    public override TextType GetNameTexType() { return TextType.SkillPump_GetNameTexType; }

    protected override void SetArguments()
    {

    }

    protected override void OnFire()
    {

    }

    protected override void OnUpdate()
    {
        if (subState == SubState.ProcessStartAnimation)
            OnProcessStartAnimation();
        else if (subState == SubState.ProcessEndAnimation)
            OnProcessEndAnimation();
        else if (subState == SubState.ActionHeal)
            OnActionHeal();
    }

    private void OnProcessStartAnimation()
    {
        if (animator == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog();
            return;
        }

        // The animator must first enter Extra01; checking only for the end would pass before the
        // animation set in OnActionPassive has begun.
        if (animator.IsAnimation(AnimatorUnit.State.Extra01) == false)
            return;

        subState = SubState.ProcessEndAnimation;
    }

    private void OnProcessEndAnimation()
    {
        if (animator == null || ability == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog();
            return;
        }

        if (animator.IsAnimation(AnimatorUnit.State.Extra01))
            return;

        // Same split as in OnActionPassive. With HealTurn 3, turn 1 gives quotient 0 and remainder
        // 1, so the layer toggles on and the skill goes idle. Turn 3 gives quotient 1 and
        // remainder 0, so the layer toggles off and the heal follows.
        var   healTurn   = turn / ability.GetValue((int)ValueIndex.HealTurn);
        var   remainTurn = turn % ability.GetValue((int)ValueIndex.HealTurn);

        if (remainTurn == 1)
        {
            animator.SetToggleLayer(true);
            animator.PlayAnimation(AnimatorUnit.State.Idle);

            subState = SubState.None;
        }
        else if (healTurn != 0 && remainTurn == 0)
        {
            animator.SetToggleLayer(false);
            animator.PlayAnimation(AnimatorUnit.State.Idle);

            subState = SubState.ActionHeal;
        }
    }

    private void OnActionHeal()
    {
        if (identifier == null || unitManager == null || ability == null || effectManager == null || gameWnd == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(1);
            return;
        }

        // The heal goes to the team leader, not to this unit: the leader's map index comes from
        // the team and UnitManager resolves it to a unit.
        int     leaderIndex       = MapManager.GetLeaderMapIndex(identifier.TheTeam);
        var     leaderIdentifier  = unitManager.MapIndex.Find(leaderIndex);
        if (leaderIdentifier == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(2);
            return;
        }

        var     leaderAbility     = leaderIdentifier.GetComponent<Ability>();
        if (leaderAbility == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(3);
            return;
        }

        // Health is read before and after AddHealth so the popup shows the change actually
        // applied; 5 before and 8 after shows 3, and no change shows no popup.
        int     beforeHealth    = leaderAbility.CurrentHealth;
        leaderAbility.AddHealth(ability.GetValue((int)ValueIndex.Heal01));

        effectManager.Create(Effect.Type.HealerSkill, leaderIdentifier.transform, null, true, true);
        gameWnd.TheFieldUnitWnd.SetLabel(leaderIdentifier.Id, leaderAbility.CurrentAttack, leaderAbility.CurrentHealth);

        if (leaderAbility.CurrentHealth - beforeHealth != 0)
        {
            gameWnd.TheAttackJudgementWnd.CreateLabel
            (
                AttackJudgementWnd.Label.LabelHealth, 
                leaderIdentifier.transform.position, 
                leaderAbility.CurrentHealth - beforeHealth, 
                "@+", 
                0
            );
        }

        MonoSingleton<SoundManager>.Instance.Play(ability.GetSoundSkillFire(), 0);

        // Back to idle until the next passive trigger.
        subState = SubState.None;
    }

    protected override void OnActionTurn()
    {
        // The only place the counter advances; the cycle check and the destroy check in
        // OnActionPassive read it.
        ++turn;
    }
    protected override void OnActionPassive()
    {
        if (animator == null || ability == null || weaponManager == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog();
            return;
        }

        // The animation starts on the first turn of each cycle (remainder 1) and on each completed
        // cycle (remainder 0, quotient not 0); turn 0 matches neither. With HealTurn 1 the
        // remainder stays 0, so every turn from 1 on heals.
        var healTurn   = turn / ability.GetValue((int)ValueIndex.HealTurn);
        var remainTurn = turn % ability.GetValue((int)ValueIndex.HealTurn);

        if (remainTurn == 1)
        {
            animator.SetAnimation(AnimatorUnit.Parameter.Extra01);

            subState = SubState.ProcessStartAnimation;
        }
        else if (healTurn != 0 && remainTurn == 0)
        {
            animator.SetAnimation(AnimatorUnit.Parameter.Extra01);

            subState = SubState.ProcessStartAnimation;
        }

        // Only on exactly the Destroy turn, the unit fires SkillExplosion01 at once with itself as
        // both source and target, passing int.MaxValue, and logs the damage returned.
        if (turn == ability.GetValue((int)ValueIndex.Destroy))
        {
            WeaponManager.ReturnValue returnWeapon = weaponManager.Fire
            (
                identifier,
                identifier,
                Weapon.Kind.SkillExplosion01,
                int.MaxValue,
                null,
                WeaponManager.FireState.Immediate
            );
            playLogger.LogAttack(identifier, returnWeapon.damage);
        }
    }

    /// <summary>
    /// Counts from the start, not per cycle: HealTurn 3 at turn 1 gives 2.
    /// </summary>
    public override int RemainTurn() { return ability.GetValue((int)ValueIndex.HealTurn) - turn; }

    /// <summary>
    /// Reaches 0 on the turn the self-destruct in OnActionPassive fires; Destroy 5 at turn 2 gives
    /// 3.
    /// </summary>
    public override int DieRemainTurn() { return ability.GetValue((int)ValueIndex.Destroy) - turn; }
}
