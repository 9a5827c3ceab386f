/*
 * Splits a chosen unit into two token units with halved stats, which arc out from its spot after a
 * short effect. SetArguments takes the unit to split, OnFire plays the effect and starts a timer,
 * and CreateToken builds each token hidden and counts it. OnUpdate waits for the animation and for
 * both tokens, or for a 10-second timeout. It then shows the tokens at the original's spot, kills
 * the original and waits for the arc moves to finish. The count and both lists are shared across
 * these steps and reset so the skill can run again.
 */
using System.Collections.Generic;
using UnityEngine;

public class SkillSamurai : Skill
{
    private enum SubState
    {
        None = 0,
        ProcessPrepare,
        ActionChangeUnit,
        ProcessMove,
    }

    /// <summary>
    /// Number of tokens the unit splits into, and also the divisor for their stats.
    /// </summary>
    private const int ScarecrowCount = 2;
    private const float Speed = 5f;
    /// <summary>
    /// Normalized animation time, about a third of the current clip, that must pass before the
    /// split can go ahead.
    /// </summary>
    private const float deadTime = 0.33f;

    /// <summary>
    /// Tokens built by CreateToken and hidden so far; reset to 0 once they are revealed.
    /// </summary>
    private int count;
    /// <summary>
    /// Time.time at firing, used for the 10-second timeout in OnProcessPrepare.
    /// </summary>
    private float lapse;

    private SubState subState = SubState.None;

    private AnimatorUnit animatorUnit;

    private Identifier identifierChangeBefore;
    /// <summary>
    /// Tokens in creation order; index i pairs with arcMovers[i] in CheckCompleteMove.
    /// </summary>
    private List<Identifier> identifiersChangeAfter = new List<Identifier>();
    private List<ArcMover> arcMovers = new List<ArcMover>();

    private GameWnd gameWnd;
    private MapManager mapManager;
    private EffectManager effectManager;
    private UnitManager unitManager;
    private PlayLogger playLogger;

    public SkillSamurai() { }

    protected override void SetType()
    {
        type = Type.Samurai;
    }

    protected override void OnInit()
    {
        animatorUnit = GetComponent<AnimatorUnit>();
        if (animatorUnit == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(1);
            return;
        }

        TopWnd topWnd = MonoSingleton<UtilManager>.Instance.FindComponent<TopWnd>("TopWnd");
        if (topWnd == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(2);
            return;
        }
        gameWnd = topWnd.FindChild(WndType.Game) as GameWnd;
        if (gameWnd == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(3);
            return;
        }

        effectManager = MonoSingleton<UtilManager>.Instance.FindComponent<EffectManager>("EffectManager");
        if (effectManager == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(4);
            return;
        }

        mapManager = MonoSingleton<UtilManager>.Instance.FindComponent<MapManager>("MapManager");
        if (mapManager == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(5);
            return;
        }

        unitManager = MonoSingleton<UtilManager>.Instance.FindComponent<UnitManager>("UnitManager");
        if (unitManager == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(6);
            return;
        }

        playLogger = MonoSingleton<UtilManager>.Instance.FindComponent<PlayLogger>("PlayLogger");
        if (playLogger == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(7);
            return;
        }
    }

    public override TextType GetNameTexType() { return TextType.SkillSamurai_GetNameTexType; }

    protected override void SetArguments()
    {
        identifierChangeBefore = (Identifier)GetArgument(1);
        if (identifierChangeBefore == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog();
            return;
        }
    }

    protected override void OnFire()
    {
        if (effectManager == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog();
            return;
        }

        effectManager.Create(Effect.Type.SamuraiSkill, transform, null, true, true);

        lapse = Time.time;
        subState = SubState.ProcessPrepare;
    }

    protected override void OnUpdate()
    {
        if (subState == SubState.ProcessPrepare)
            OnProcessPrepare();
        else if (subState == SubState.ActionChangeUnit)
            OnActionChangeUnit();
        else if (subState == SubState.ProcessMove)
            OnProcessMove();
    }

    public override void CreateToken(int theAccount, int theId, Identifier.Type theType, int mapIndex, bool theLastToken)
    {
        if (unitManager == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(1);
            return;
        }

        Identifier identifier = unitManager.CreateUnit(theType, theAccount, mapIndex, theId);
        if (identifier == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(2);
            return;
        }

        // Each new token is hidden at once and counted; the second call hides index 1 and raises
        // count to 2, which lets OnProcessPrepare proceed.
        identifiersChangeAfter.Add(identifier);
        if (count >= 0 && count < identifiersChangeAfter.Count)
            MonoSingleton<UtilManager>.Instance.SetActiveObject(identifiersChangeAfter[count++].transform, false);
    }

    private void OnProcessPrepare()
    {
        if (unitManager == null || animatorUnit == null || identifierChangeBefore == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(1);
            return;
        }

        if (animatorUnit.GetCurrentNormalizedTime() < deadTime)
            return;

        var ability = identifierChangeBefore.GetComponent<Ability>();
        if (ability == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(2);
            return;
        }
        // Halving 1 health gives 0 per token, so a unit at 1 or less just dies and the skill ends
        // without a split.
        if (ability.CurrentHealth <= 1)
        {
            unitManager.DieUnit(identifierChangeBefore.Id);

            state = State.End;
            return;
        }

        if (count == ScarecrowCount)
        {
            subState = SubState.ActionChangeUnit;
            return;
        }
        // The split goes ahead after 10 seconds even if fewer than two tokens have arrived, using
        // whatever tokens exist.
        if (Time.time - lapse > 10f)
        {
            subState = SubState.ActionChangeUnit;
            return;
        }
    }

    private void OnActionChangeUnit()
    {
        if (identifierChangeBefore == null || mapManager == null || unitManager == null || identifiersChangeAfter == null || playLogger == null || gameWnd == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(1);
            return;
        }

        // Reset so a later use of the skill counts its own tokens from 0.
        count = 0;
        for (int i = 0; i < identifiersChangeAfter.Count; ++i)
        {
            Identifier currentIdentifier = identifiersChangeAfter[i];
            if (currentIdentifier == null)
            {
                MonoSingleton<CLog>.Instance.ErrorLog(2);
                return;
            }


            SetToken(currentIdentifier);
            SetArcMover(currentIdentifier);
        }

        // The original is removed only after every token has taken its stats and position, since
        // SetToken and SetArcMover read from it.
        unitManager.DieUnit(identifierChangeBefore.Id);

        subState = SubState.ProcessMove;
    }

    private void SetToken(Identifier currentIdentifier)
    {
        if (currentIdentifier == null || identifierChangeBefore == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(1);
            return;
        }

        MonoSingleton<UtilManager>.Instance.SetActiveObject(currentIdentifier.transform, true);
        playLogger.LogTokenSummon(currentIdentifier);

        var ability = currentIdentifier.GetComponent<Ability>();
        if (ability == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(2);
            return;
        }
        // The token starts with no recorded actions.
        ability.Acting.Clear();

        var scarecrowAbility = identifierChangeBefore.GetComponent<Ability>();
        if (scarecrowAbility == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(3);
            return;
        }

        // Integer halves of the original: max 7 gives 3, current 5 adds 2, attack 3 gives 1.
        ability.MaxHealth = scarecrowAbility.MaxHealth / ScarecrowCount;
        ability.AddHealth(scarecrowAbility.CurrentHealth / ScarecrowCount);
        ability.CurrentAttack = scarecrowAbility.CurrentAttack / ScarecrowCount;

        CreateLabel(currentIdentifier, ability);
    }
    private void CreateLabel(Identifier currentIdentifier, Ability newAbility)
    {
        if (currentIdentifier == null || newAbility == null || gameWnd == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog();
            return;
        }

        gameWnd.TheFieldUnitWnd.CreateLabel(currentIdentifier.Id, newAbility);
        gameWnd.TheFieldUnitWnd.SetAttackSprite(currentIdentifier.Id, newAbility.AttackRange);
        gameWnd.TheFieldUnitWnd.SetLabel(currentIdentifier.Id, newAbility.CurrentAttack, newAbility.CurrentHealth);

        // The color compares the halved attack with the token's base Attack; base 2 and current 1
        // shows red.
        if (newAbility.CurrentAttack == newAbility.Attack)
            gameWnd.TheFieldUnitWnd.SetLabelColor(currentIdentifier.Id, Color.white);
        else if (newAbility.CurrentAttack > newAbility.Attack)
            gameWnd.TheFieldUnitWnd.SetLabelColor(currentIdentifier.Id, Color.green);
        else if (newAbility.CurrentAttack < newAbility.Attack)
            gameWnd.TheFieldUnitWnd.SetLabelColor(currentIdentifier.Id, Color.red);
    }

    private void SetArcMover(Identifier currentIdentifier)
    {
        if (currentIdentifier == null || mapManager == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(1);
            return;
        }

        // Each token starts at the original's position and rotation and arcs from there to the
        // position of whatever MapManager returns for the token's own map index.
        currentIdentifier.transform.position = identifierChangeBefore.transform.position;
        currentIdentifier.transform.eulerAngles = identifierChangeBefore.transform.eulerAngles;

        ArcMover arcMover = new ArcMover();
        if (arcMover == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(2);
            return;
        }

        // Added before the target check, so arcMovers[i] stays paired with token i.
        arcMovers.Add(arcMover);

        var targetIdentifier = mapManager.FindIdentifier(currentIdentifier.MapIndex);
        if (targetIdentifier == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(3);
            return;
        }

        arcMover.SetInfo(currentIdentifier.transform, targetIdentifier.transform.position, Speed, false);
    }

    private void OnProcessMove()
    {
        if (CheckCompleteMove() == false)
            return;

        // Both lists are emptied so a later use starts fresh.
        arcMovers.Clear();
        identifiersChangeAfter.Clear();

        state = State.End;
    }

    private bool CheckCompleteMove()
    {
        bool isComplete = true;

        // Every mover is updated each frame with no early break, so all tokens move together; a
        // true result from Update counts as not yet finished.
        for (int i = 0; i < arcMovers.Count; ++i)
        {
            Identifier currentIdentifier = null;
            if (i >= 0 && i < identifiersChangeAfter.Count)
                currentIdentifier = identifiersChangeAfter[i];
            // A mover without a matching token keeps the wait going.
            if (currentIdentifier == null)
                return false;

            if (arcMovers[i].Update())
                isComplete = false;
        }

        return isComplete;
    }
}
