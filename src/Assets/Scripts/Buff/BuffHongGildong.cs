/*
 * Hides a unit among token units. The buff lasts while at least one token is still on the field,
 * and it ends at the first hit or once every token is gone. OnInit caches the unit's Ability,
 * Identifier and game window, which Clear uses to refresh the field label. IsHideUI returns true
 * for enemy units and false for units on the player's own team.
 */
using System;
using System.Collections.Generic;

public class BuffHongGildong : Buff {
    private List<Identifier> tokens = new List<Identifier>();
    private Ability ability;
    private Identifier identifier;
    private GameWnd gameWnd;

    public BuffHongGildong() {
    }

    /// <summary>
    /// Appends copies of the entries, so later changes to the caller's list do not affect this
    /// buff; calling it twice keeps both sets.
    /// </summary>
    public void SetTokens(List<Identifier> theTokens) {
        foreach (Identifier token in theTokens) {
            tokens.Add(token);
        }
    }

    protected override void SetType() {
        type = Buff.Type.HongGildong;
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
        TopWnd topWnd = MonoSingleton<UtilManager>.Instance.FindComponent<TopWnd>("TopWnd");
        if (topWnd == null) {
            MonoSingleton<CLog>.Instance.ErrorLog(3);
            return;
        }
        gameWnd = topWnd.FindChild(WndType.Game) as GameWnd;
        if (gameWnd == null) {
            MonoSingleton<CLog>.Instance.ErrorLog(4);
            return;
        }
    }

    protected override void SetArguments() {
    }

    protected override void OnUpdate() {
        // Null entries must be removed first, because the next filter reads TheState on every
        // entry.
        tokens.RemoveAll(x => x == null);
        tokens.RemoveAll(x => x.TheState != Identifier.State.Field);
        if (tokens.Count > 0) {
            return;
        }
        ClearLive();
    }

    public override string GetExplanation() {
        return MonoSingleton<TextManager>.Instance.GetValue(TextType.BuffHongGildong_GetExplanation);
    }

    protected override void OnFire() {
    }

    /// <summary>
    /// Any hit ends the buff, whatever the damage or weapon kind, and the current collide type is
    /// returned unchanged.
    /// </summary>
    public override Buff.CollideType Collide(int idAttacker, int damage, int fireBackCount, Weapon.Kind kind) {
        ClearLive();
        return collideType;
    }

    /// <summary>
    /// Replaces the base ActionTurn with an empty body.
    /// </summary>
    public override void ActionTurn() {
    }

    public override void Clear() {
        UpdateLabel();
    }

    private void UpdateLabel() {
        if (gameWnd == null ||
            identifier == null ||
            ability == null) {
            MonoSingleton<CLog>.Instance.ErrorLog();
            return;
        }
        gameWnd.TheFieldUnitWnd.SetLabel(identifier.Id, ability.CurrentAttack, ability.CurrentHealth);
    }

    public override bool IsHideUI() {
        if (identifier == null) {
            MonoSingleton<CLog>.Instance.ErrorLog();
            return false;
        }
        if (identifier.TheTeam == Identifier.Team.My) {
            return false;
        }
        return true;
    }
}
