/*
 * Makes a dummy unit strike itself. OnFire fires the Skill01 weapon from the unit at itself with
 * int.MaxValue damage in the Suspend fire state, keeps the returned fire id and logs the damage.
 * Once live is no longer positive, OnActionTurn refires that id. Collide refreshes the unit's
 * label and uses IsEndAttacked to choose between None and NotFireBack. Each step first checks the
 * references cached by OnInit.
 */
using UnityEngine;

public class BuffHongGildongDummy : Buff {
    private Ability ability;
    private Identifier identifier;
    private Identifier identifierCaster;
    /// <summary>
    /// Holds -1 until OnFire stores the id from the weapon fire; OnActionTurn passes it to ReFire.
    /// </summary>
    private int fireId = -1;
    private WeaponManager weaponManager;
    private EffectManager effectManager;
    private PlayLogger playLogger;
    private GameWnd gameWnd;
    private ActionManager actionManager;

    public BuffHongGildongDummy() {
    }

    protected override void SetType() {
        type = Buff.Type.HongGildongDummy;
        identifierType = Identifier.Type.HongGildong;
    }

    protected override void OnInit() {
        ability = GetComponent<Ability>();
        if (ability == null) {
            MonoSingleton<CLog>.Instance.ErrorLog(1);
            return;
        }
        identifier = GetComponent<Identifier>();
        if (identifier == null) {
            MonoSingleton<CLog>.Instance.ErrorLog(2);
            return;
        }
        weaponManager = MonoSingleton<UtilManager>.Instance.FindComponent<WeaponManager>("WeaponManager");
        if (weaponManager == null) {
            MonoSingleton<CLog>.Instance.ErrorLog(3);
            return;
        }
        effectManager = MonoSingleton<UtilManager>.Instance.FindComponent<EffectManager>("EffectManager");
        if (effectManager == null) {
            MonoSingleton<CLog>.Instance.ErrorLog(4);
            return;
        }
        playLogger = MonoSingleton<UtilManager>.Instance.FindComponent<PlayLogger>("PlayLogger");
        if (playLogger == null) {
            MonoSingleton<CLog>.Instance.ErrorLog(5);
            return;
        }
        TopWnd topWnd = MonoSingleton<UtilManager>.Instance.FindComponent<TopWnd>("TopWnd");
        if (topWnd == null) {
            MonoSingleton<CLog>.Instance.ErrorLog(6);
            return;
        }
        gameWnd = topWnd.FindChild(WndType.Game) as GameWnd;
        if (gameWnd == null) {
            MonoSingleton<CLog>.Instance.ErrorLog(7);
            return;
        }
        actionManager = identifier.GetComponent<ActionManager>();
        if (actionManager == null) {
            MonoSingleton<CLog>.Instance.ErrorLog(8);
            return;
        }
    }

    protected override void SetArguments() {
        identifierCaster = (Identifier)GetArgument(0);
        if (identifierCaster == null) {
            MonoSingleton<CLog>.Instance.ErrorLog();
            return;
        }
    }

    public override string GetExplanation() {
        return MonoSingleton<TextManager>.Instance.GetValue(TextType.BuffHongGildongDummy_GetExplanation);
    }

    protected override void OnFire() {
        if (identifier == null ||
            weaponManager == null) {
            MonoSingleton<CLog>.Instance.ErrorLog();
            return;
        }
        // Caster and target are both this unit, so the skill is aimed at itself.
        WeaponManager.ReturnValue returnValue = weaponManager.Fire(identifier, identifier, Weapon.Kind.Skill01, int.MaxValue, null, WeaponManager.FireState.Suspend);
        fireId = returnValue.fireId;
        playLogger.LogAttack(identifier, returnValue.damage);
    }

    protected override void OnActionTurn() {
        if (weaponManager == null || identifier == null) {
            MonoSingleton<CLog>.Instance.ErrorLog();
            return;
        }
        // With live at 3, 2 or 1 nothing happens. At 0 or below, the suspended fire is resumed
        // with the saved id, and this repeats on every such turn.
        if (live > 0) {
            return;
        }
        weaponManager.ReFire(fireId, identifier, identifier);
    }

    public override Buff.CollideType Collide(int idAttacker, int damage, int fireBackCount, Weapon.Kind kind) {
        if (gameWnd == null ||
            identifier == null ||
            ability == null) {
            MonoSingleton<CLog>.Instance.ErrorLog();
            return CollideType.None;
        }
        gameWnd.TheFieldUnitWnd.SetLabel(identifier.Id, ability.CurrentAttack, ability.CurrentHealth);
        // The label is refreshed on every collision. The result is None when IsEndAttacked holds
        // and NotFireBack otherwise, and it is also stored in collideType.
        if (IsEndAttacked(idAttacker, damage, fireBackCount, kind)) {
            collideType = CollideType.None;
            return collideType;
        }
        collideType = CollideType.NotFireBack;
        return collideType;
    }

    public override bool IsHideUI() {
        if (identifier == null) {
            MonoSingleton<CLog>.Instance.ErrorLog();
            return false;
        }
        // The UI is hidden only for units not on the player's own team; if the identifier lookup
        // failed, the UI stays visible.
        if (identifier.TheTeam == Identifier.Team.My) {
            return false;
        }
        return true;
    }
}
