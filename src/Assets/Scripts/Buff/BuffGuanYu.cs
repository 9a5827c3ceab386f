/*
 * Stuns a unit. OnFire empties the Ability's Acting list and shows a damaged effect, and each
 * action turn with live at least 1 empties Acting again. The unit cannot move, be pushed or
 * attack. Clear only switches off the effect.
 */
using UnityEngine;

public class BuffGuanYu : Buff {
    private Ability ability;
    private Effect effect;
    private EffectManager effectManager;

    public BuffGuanYu() {
    }

    protected override void SetType() {
        type = Buff.Type.GuanYu;
    }

    protected override void OnInit() {
        ability = GetComponent<Ability>();
        if (ability == null) {
            MonoSingleton<CLog>.Instance.ErrorLog(1);
            return;
        }
        effectManager = MonoSingleton<UtilManager>.Instance.FindComponent<EffectManager>("EffectManager");
        if (effectManager == null) {
            MonoSingleton<CLog>.Instance.ErrorLog(2);
            return;
        }
    }

    protected override void SetArguments() {
    }

    public override string GetExplanation() {
        return string.Format(MonoSingleton<TextManager>.Instance.GetValue(TextType.BuffGuanYu_GetExplanation));
    }

    protected override void OnFire() {
        if (ability == null ||
            effectManager == null) {
            return;
        }
        ability.Acting.Clear();
        // The effect is stored so that Clear can switch it off; if creation fails, there is
        // nothing to clear.
        effect = effectManager.Create(Effect.Type.GuanYuSkillDamaged, transform);
        if (effect == null) {
            MonoSingleton<CLog>.Instance.ErrorLog();
            return;
        }
    }

    protected override void OnActionTurn() {
        // Acting is emptied only while live is 1 or more; at 0 it is left untouched.
        if (live >= 1) {
            ability.Acting.Clear();
        }
    }

    public override void Clear() {
        if (effect != null) {
            effect.Alive = false;
        }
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
}
