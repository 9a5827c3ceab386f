/*
 * Makes a unit invisible: firing plays the skill effect and either fades the unit's model (own
 * team) or hides its model children and field-unit UI (other teams), and Clear reverses that. The
 * buff calls ClearLive when OnUpdate sees the unit start an attack action, or when Collide reports
 * that an attack has finished it. While active it refuses Confirm-style attack selection and
 * target selection, and asks to hide UI only for units that are not on the own team. OnInit caches
 * the components and windows that OnFire and Clear both use.
 */
using UnityEngine;

public class BuffInvisibleMan : Buff
{
    Transform transformObject;
    Identifier identifier;
    GameWnd gameWnd;
    ActionManager actionManager;
    EffectManager effectManager;

    public BuffInvisibleMan() : base() { }

    protected override void SetType()
    {
        type = Type.InvisibleMan;
    }

    protected override void OnInit()
    {
        identifier = base.GetComponent<Identifier>();
        if (identifier == null) { MonoSingleton<CLog>.Instance.ErrorLog(1); return; }

        TopWnd topWnd = MonoSingleton<UtilManager>.Instance.FindComponent<TopWnd>("TopWnd");
        if (topWnd == null) { MonoSingleton<CLog>.Instance.ErrorLog(2); return; }

        gameWnd = topWnd.FindChild(WndType.Game) as GameWnd;
        if (gameWnd == null) { MonoSingleton<CLog>.Instance.ErrorLog(3); return; }

        effectManager = MonoSingleton<UtilManager>.Instance.FindComponent<EffectManager>("EffectManager");
        if (effectManager == null) { MonoSingleton<CLog>.Instance.ErrorLog(4); return; }

        actionManager = base.GetComponent<ActionManager>();
        if (actionManager == null) { MonoSingleton<CLog>.Instance.ErrorLog(5); return; }

        transformObject = base.transform.FindChild("Object");
        if (transformObject == null) { MonoSingleton<CLog>.Instance.ErrorLog(6); return; }

        // Set only after every lookup above succeeds, so an early return leaves collideType at
        // whatever the base Buff holds.
        collideType = CollideType.DamagedNotFireBack;
    }

    protected override void SetArguments()
    {

    }

    public override Buff.CollideType Collide(int idAttacker, int damage, int fireBackCount, Weapon.Kind kind)
    {
        // Hits that IsEndAttacked does not count return DamagedNotFireBack and leave the buff
        // running; a counted hit calls ClearLive but returns the same type.
        if(IsEndAttacked(idAttacker, damage, fireBackCount, kind) == false) { return collideType; }
        ClearLive();

        return collideType;
    }

    public override string GetExplanation()
    {
        return string.Format(MonoSingleton<TextManager>.Instance.GetValue(TextType.BuffInvisibleMan_GetExplanation), live);
    }

    protected override void OnFire()
    {
        if (identifier == null || effectManager == null || gameWnd == null || transformObject == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog();
            return;
        }

        effectManager.Create(Effect.Type.InvisibleManSkill, base.transform);

        if (identifier.TheTeam != Identifier.Team.My) { gameWnd.TheFieldUnitWnd.SetActive(identifier.Id, false); }

        if (identifier.TheTeam == Identifier.Team.My)
        {
            MonoSingleton<UtilManager>.Instance.SetSemiTransparent(transformObject, true);
        }
        else
        {
            MonoSingleton<UtilManager>.Instance.SetActiveChilds(transformObject, false);
        }
    }

    protected override void OnUpdate()
    {
        if (actionManager == null) { MonoSingleton<CLog>.Instance.ErrorLog(); return; }

        // Checked on every update, so invisibility ends as soon as the unit's ActionManager
        // reports an Attack action.
        if(actionManager.IsAction(ActionType.Attack) == false) { return; }

        ClearLive();
    }

    public override void Clear()
    {
        // Returns before any restore when the unit's object is inactive in the hierarchy.
        if (gameObject.activeInHierarchy == false) { return; }
        if (transformObject == null || identifier == null || effectManager == null || gameWnd == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog();
            return;
        }

        if (identifier.TheTeam == Identifier.Team.My)
        {
            MonoSingleton<UtilManager>.Instance.SetSemiTransparent(transformObject, false);
        }
        else
        {
            MonoSingleton<UtilManager>.Instance.SetActiveChilds(transformObject, true);
        }

        if (identifier.TheTeam != Identifier.Team.My) { gameWnd.TheFieldUnitWnd.SetActive(identifier.Id, true); }

        // For dead units the reappearance effect is skipped, but the model and UI restore above
        // still runs.
        if (identifier.TheState == Identifier.State.Die) { return; }

        effectManager.Create(Effect.Type.InvisibleManSkill, base.transform);
    }

    public override bool IsCanAttacked(SelectType selectType)
    {
        // Only the Confirm selection is refused; other selection types may still target this unit
        // for an attack.
        if(selectType == SelectType.Confirm) { return false; }

        return true;
    }

    public override bool IsHideUI()
    {
        if(identifier == null) { MonoSingleton<CLog>.Instance.ErrorLog(); return false; }

        // Own-team units keep their UI; units of every other team have it hidden while the buff
        // lasts.
        if (identifier.TheTeam == Identifier.Team.My) { return false; }

        return true;
    }

    public override bool IsCanSelectTarget()
    {
        return false;
    }
}
