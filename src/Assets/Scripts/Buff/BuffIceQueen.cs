/*
 * Freezes a unit. OnFire shows an ice effect, disables the AnimatorUnit and empties the Acting
 * list, and each action turn with live at least 1 empties Acting again. While frozen, the unit
 * cannot attack, be attacked, move, be pushed, take an action turn or select a target, and hits on
 * it do not fire back. Clear re-enables the animator and switches off the effect, each only if it
 * exists.
 */
using UnityEngine;

public class BuffIceQueen : Buff {
    private Effect effect;
    private EffectManager effectManager;
    private AnimatorUnit animatorUnit;
    private Ability ability;

    public BuffIceQueen() {
    }

    protected override void SetType() {
        type = Buff.Type.IceQueen;
    }

    protected override void OnInit() {
        effectManager = MonoSingleton<UtilManager>.Instance.FindComponent<EffectManager>("EffectManager");
        if (effectManager == null) {
            MonoSingleton<CLog>.Instance.ErrorLog(1);
            return;
        }
        animatorUnit = GetComponent<AnimatorUnit>();
        if (animatorUnit == null) {
            MonoSingleton<CLog>.Instance.ErrorLog(2);
            return;
        }
        ability = GetComponent<Ability>();
        if (ability == null) {
            MonoSingleton<CLog>.Instance.ErrorLog(3);
            return;
        }
        collideType = CollideType.NotFireBack;
    }

    protected override void SetArguments() {
    }

    public override string GetExplanation() {
        return string.Format(MonoSingleton<TextManager>.Instance.GetValue(TextType.BuffIceQueen_GetExplanation));
    }

    protected override void OnFire() {
        // If the effect cannot be created, the method returns before disabling the animator or
        // clearing Acting, so the unit is frozen neither visually nor in its actions.
        effect = effectManager.Create(Effect.Type.IceQueen, transform);
        if (effect == null) {
            MonoSingleton<CLog>.Instance.ErrorLog();
            return;
        }
        animatorUnit.SetEnabled(false);
        ability.Acting.Clear();
    }

    protected override void OnActionTurn() {
        if (live >= 1) {
            ability.Acting.Clear();
        }
    }

    public override void Clear() {
        // Each step is guarded separately, so a failed effect creation still lets the animator be
        // re-enabled.
        if (animatorUnit != null) {
            animatorUnit.SetEnabled(true);
        }
        if (effect != null) {
            effect.Alive = false;
        }
    }

    public override bool IsCanAttacked(SelectType selectType) {
        return false;
    }

    public override bool IsCanMove() {
        return false;
    }

    public override bool IsCanPush() {
        return false;
    }

    public override bool IsCanAttack() {
        return false;
    }

    public override bool IsCanActionTurn() {
        return false;
    }

    public override bool IsCanSelectTarget() {
        return false;
    }
}
