/*
 * Drives a cannon token that attacks on command and explodes after a set number of turns.
 * SetAttackAction, called from outside, queues a rotate toward a unit target and an attack on it.
 * The update loop then waits for the attack action to start and finish, and checks whether the
 * turn counter has reached the Destroy value; if it has, the cannon explodes itself. Targets that
 * are not units skip straight to that check. OnFire instead fires the Skill01 weapon with the
 * cannon as both source and target and ends at once.
 */
using UnityEngine;

public class SkillPirateCannon : Skill
{
    enum SubState
    {
        None,
        ProcessActionStart,
        ProcessActionEnd,
        ActionCheckDestroy
    }

    /// <summary>
    /// Destroy reads Ability value 3, the turn on which the cannon explodes.
    /// </summary>
    enum ValueIndex { Destroy = 3 }

    /// <summary>
    /// Damage passed to SetAttackAction, exposed through RandomDamage.
    /// </summary>
    int randomDamage;

    SubState subState;

    Ability ability;
    WeaponManager weaponManager;
    PlayLogger playLogger;
    UnitManager unitManager;
    ActionManager actionManager;

    public SkillPirateCannon()
    {
    }

    public int RandomDamage
    {
        get { return randomDamage; }
    }
    
    protected override void SetType()
    {
        type = Type.PirateCannon;
    }

    protected override void OnInit()
    {
        ability = GetComponent<Ability>();

        if (ability == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(1);

            return;
        }

        weaponManager = MonoSingleton<UtilManager>.Instance.FindComponent<WeaponManager>("WeaponManager");

        if (weaponManager == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(2);            

            return;
        }

        playLogger = MonoSingleton<UtilManager>.Instance.FindComponent<PlayLogger>("PlayLogger");

        if (playLogger == null)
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

        actionManager = GetComponent<ActionManager>();

        if (actionManager == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(5);

            return;
        }
    }

    public override TextType GetNameTexType()
    {
        return TextType.SkillWall_GetNameTexType;
    }

    protected override void SetArguments()
    {
    }

    protected override void OnFire()
    {
        if (weaponManager == null || identifier == null || ability == null || playLogger == null)
        {
            return;
        }

        WeaponManager.ReturnValue returnValue = weaponManager.Fire(identifier, identifier, Weapon.Kind.Skill01, int.MaxValue);

        MonoSingleton<SoundManager>.Instance.Play(ability.GetSoundSkillFire());
        
        playLogger.LogAttack(identifier, returnValue.damage);

        state = State.End;
    }

    protected override void OnActionTurn()
    {
        // Only counts turns; the explosion itself is triggered from OnActionCheckDestroy after an
        // attack.
        turn++;
    }

    protected override void OnUpdate()
    {
        if (subState == SubState.ProcessActionStart)
        {
            OnProcessActionStart();
        }
        else if (subState == SubState.ProcessActionEnd)
        {
            OnProcessActionEnd();
        }
        else if (subState == SubState.ActionCheckDestroy)
        {
            OnActionCheckDestroy();
        }
    }

    void OnProcessActionStart()
    {
        if (actionManager == null)
        {
            return;
        }

        // The queued attack follows a rotate. Waiting for the attack to begin keeps the end check
        // from passing before the attack is running.
        if (actionManager.IsAction(ActionType.Attack) == false)
        {
            return;
        }

        subState = SubState.ProcessActionEnd;
    }

    void OnProcessActionEnd()
    {
        if (actionManager == null)
        {
            return;
        }

        if (actionManager.IsAction(ActionType.Attack))
        {
            return;
        }

        subState = SubState.ActionCheckDestroy;
    }

    void OnActionCheckDestroy()
    {
        if (ability == null || weaponManager == null || identifier == null || playLogger == null)
        {
            return;
        }

        // Before the Destroy turn, the sequence resets and ends without exploding; with Destroy 3,
        // only the attack checked at turn 3 explodes.
        if (turn != ability.GetValue((int)(ValueIndex.Destroy)))
        {
            subState = SubState.None;

            state = State.End;

            return;
        }

        WeaponManager.ReturnValue returnValue = weaponManager.Fire(identifier, identifier, Weapon.Kind.SkillExplosion01, int.MaxValue);

        playLogger.LogAttack(identifier, returnValue.damage);

        subState = SubState.None;

        state = State.End;
    }

    public void SetAttackAction(int targetId, int damage)
    {
        if (unitManager == null || actionManager == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(1);

            return;
        }

        Identifier target = unitManager.Id.Find(targetId);

        if (target == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(2);

            return;
        }

        // Non-unit targets get no rotate or attack and go straight to the destroy check.
        if (target.TheKind != Identifier.Kind.Unit)
        {
            subState = SubState.ActionCheckDestroy;

            return;
        }

        randomDamage = damage;

        // Each DoAction follows the arguments it uses: the position for Rotate, then the target
        // and 1 for Attack.
        actionManager.AddArgument(target.transform.position);
        actionManager.DoAction(ActionType.Rotate);
        actionManager.AddArgument(target);
        actionManager.AddArgument(1);
        actionManager.DoAction(ActionType.Attack);
        
        subState = SubState.ProcessActionStart;

        state = State.Firing;
    }

    public override int DieRemainTurn()
    {
        // Turns left before the explosion; with Destroy 3 and turn 1 this returns 2.
        return ability.GetValue((int)(ValueIndex.Destroy)) - turn;
    }
}
