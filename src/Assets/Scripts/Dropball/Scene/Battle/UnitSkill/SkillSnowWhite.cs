/*
 * Summons a batch of hidden dwarf tokens for the caster, then reveals them together behind a beam
 * effect. OnFire records the start time and enters the wait step, while the caller feeds units in
 * through CreateToken, each created inactive, given a numbered texture, logged and queued in
 * tokens. When the call flagged as the last one has arrived, or Length seconds pass, one effect
 * per queued token is spawned from the caster to that token. Once every effect reports End, the
 * tokens are shown, their field labels are built and the skill ends. The tokens, count and
 * lastToken fields are shared between CreateToken and the update steps.
 */
using System; // DLL System
using System.Collections.Generic; // DLL System.Collections.Generic
using UnityEngine;

public class SkillSnowWhite : Skill
{
    // Types
    private enum SubState : int
    {
        None = 0,
        ProcessWait,
        ActionCreateEffect,
        ProcessEffectEnd,
        ActionUpdate
    }

    // Constant
    public const float Length = 10.0f;
    private const float Speed = 5.0f;

    // Variable
    private List<Identifier> tokens = new List<Identifier>();
    /// <summary>
    /// One effect per queued token, polled until all of them have ended.
    /// </summary>
    private List<EffectSnowWhiteSkill> effects = new List<EffectSnowWhiteSkill>();
    /// <summary>
    /// Copied from the latest CreateToken call and consumed by the wait step.
    /// </summary>
    private bool lastToken = false;
    /// <summary>
    /// Tokens created since the last reset; the next token gets texture number count + 1.
    /// </summary>
    private int count = 0;
    /// <summary>
    /// Time.time when the skill fired, measured against Length.
    /// </summary>
    private float lapse = 0;

    // Component
    private Ability ability = null;
    private Identifier identifierTarget = null;

    // State
    private SubState subState = SubState.None;

    // Manager
    private GameWnd gameWnd = null;
    private EffectManager effectManager = null;
    private UnitManager unitManager = null;
    private PlayLogger playLogger = null;

    public SkillSnowWhite()
    {
    }

    protected override void SetType()
    {
        type = Type.SnowWhite;
    }

    protected override void OnInit()
    {
        ability = GetComponent<Ability>();
        if (ability == null) { CLog.Instance.ErrorLog(1); return; }

        TopWnd topWnd = UtilManager.Instance.FindComponent<TopWnd>("TopWnd");
        if (topWnd == null) { CLog.Instance.ErrorLog(2); return; }

        gameWnd = topWnd.FindChild(WndType.Game) as GameWnd;
        if (gameWnd == null) { CLog.Instance.ErrorLog(3); return; }

        effectManager = UtilManager.Instance.FindComponent<EffectManager>("EffectManager");
        if (effectManager == null) { CLog.Instance.ErrorLog(4); return; }

        unitManager = UtilManager.Instance.FindComponent<UnitManager>("UnitManager");
        if (unitManager == null) { CLog.Instance.ErrorLog(5); return; }

        playLogger = UtilManager.Instance.FindComponent<PlayLogger>("PlayLogger");
        if (playLogger == null) { CLog.Instance.ErrorLog(6); return; }
    }

    public override TextType GetNameTexType()
    {
        return TextType.SkillSnowWhite_GetNameTexType;
    }

    protected override void SetArguments()
    {
        // Argument 1 is the target unit; the effect step refuses to run without it.
        identifierTarget = (Identifier)GetArgument(1);
        if (identifierTarget == null) { CLog.Instance.ErrorLog(); return; }
    }

    protected override void OnFire()
    {
        lapse = Time.time;
        subState = SubState.ProcessWait;
    }

    /// <summary>
    /// True for a null identifier or for one whose Id matches a queued token.
    /// </summary>
    private bool IsCanCount(Identifier theIdentifier)
    {
        if (theIdentifier == null) { return true; }

        if (tokens.Exists(x => { return x.Id == theIdentifier.Id; }) == true) { return true; }

        return false;
    }

    protected override void OnUpdate()
    {
        if (subState == SubState.ProcessWait)
        {
            OnProcessWait();
        }
        else if (subState == SubState.ActionCreateEffect)
        {
            OnActionCreateEffect();
        }
        else if (subState == SubState.ProcessEffectEnd)
        {
            OnProcessEffectEnd();
        }
        else if (subState == SubState.ActionUpdate)
        {
            OnActionUpdate();
        }
    }

    private void OnProcessWait()
    {
        // Timeout path: the reveal starts with whatever tokens exist, and count is left as it is.
        if (Time.time - lapse > Length)
        {
            subState = SubState.ActionCreateEffect;
            return;
        }

        if (lastToken == false) { return; }

        // Clearing the flag and the count lets the next batch number its textures from 1 again.
        lastToken = false;

        count = 0;

        subState = SubState.ActionCreateEffect;
    }

    public override void CreateToken(int theAccount, int theId, Identifier.Type theType, int mapIndex, bool theLastToken)
    {
        if (unitManager == null || playLogger == null) { CLog.Instance.ErrorLog(1); return; }

        // The flag is stored before the unit is created, so a failed creation still ends the wait.
        lastToken = theLastToken;

        Identifier identifier = unitManager.CreateUnit(theType, theAccount, mapIndex, theId);
        if (identifier == null) { CLog.Instance.ErrorLog(2); return; }

        // Example: the first token after a reset has count 0 and loads Dwarf/Dwarf01, the second
        // loads Dwarf/Dwarf02.
        SetTexture(count + 1, identifier);

        // Kept hidden until the effects have finished and OnActionUpdate shows it.
        UtilManager.Instance.SetActiveObject(identifier.transform, false);
        playLogger.LogTokenSummon(identifier);
        tokens.Add(identifier);

        ++count;
    }

    private void SetTexture(int number, Identifier identifierDwarf)
    {
        if (identifierDwarf == null) { CLog.Instance.ErrorLog(1); return; }

        // Needs an Object/Body child with a SkinnedMeshRenderer; any missing piece logs and leaves
        // the default texture.
        Transform transformBody = identifierDwarf.transform.FindChild("Object/Body");
        if (transformBody == null) { CLog.Instance.ErrorLog(2); return; }

        SkinnedMeshRenderer skinnedMeshRenderer =
            transformBody.GetComponent<SkinnedMeshRenderer>();
        if (skinnedMeshRenderer == null) { CLog.Instance.ErrorLog(3); return; }

        Texture texture = Resources.Load("Dwarf/Dwarf0" + number) as Texture;
        if (texture == null) { CLog.Instance.ErrorLog(4); return; }

        skinnedMeshRenderer.material.mainTexture = texture;
    }

    private void OnActionCreateEffect()
    {
        if (effectManager == null || identifier == null || identifierTarget == null)
        { CLog.Instance.ErrorLog(1); return; }

        // Cleared first: if one creation fails, the method returns before the state changes, so
        // the next update rebuilds the whole list.
        effects.Clear();
        foreach (Identifier token in tokens)
        {
            // Each effect runs from the caster's transform to the token's transform.
            EffectSnowWhiteSkill effect=
                effectManager.Create(
                    Effect.Type.SnowWhiteSkill,
                    identifier.transform,
                    token.transform, true, true) as EffectSnowWhiteSkill;
            if (effect == null) { CLog.Instance.ErrorLog(2); return; }
            effects.Add(effect);
        }

        subState = SubState.ProcessEffectEnd;
    }

    private void OnProcessEffectEnd()
    {
        // Any unfinished effect keeps this step for another update; an empty list passes at once.
        foreach (EffectSnowWhiteSkill effect in effects) {
            if (effect.End == false) { return; }
        }
        subState = SubState.ActionUpdate;
    }

    private void OnActionUpdate()
    {
        if (unitManager == null || gameWnd == null) { CLog.Instance.ErrorLog(1); return; }

        foreach (Identifier identifier in tokens)
        {
            UtilManager.Instance.SetActiveObject(identifier.transform, true);

            // A missing ability returns before tokens is cleared, so the next update repeats from
            // the first token.
            Ability ability = unitManager.FindAbility(identifier.Id);
            if (ability == null) { CLog.Instance.ErrorLog(2); return; }

            // Sequence align
            gameWnd.TheFieldUnitWnd.CreateLabel(identifier.Id, ability);
            gameWnd.TheFieldUnitWnd.SetAttackSprite(identifier.Id, ability.AttackRange);
            gameWnd.TheFieldUnitWnd.SetLabel(identifier.Id, ability.CurrentAttack, ability.CurrentHealth);
            // The colour compares current attack with base attack: white when equal, green when
            // higher, red when lower.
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
            gameWnd.TheFieldUnitWnd.SetPosition(identifier.Id, identifier.transform.position);
        }
        // Emptying the queue before ending keeps these tokens out of the next use of the skill.
        tokens.Clear();

        subState = SubState.None;
        state = State.End;
    }
}
