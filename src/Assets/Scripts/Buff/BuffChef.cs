/*
 * Raises a unit's current attack by a set amount while the buff lasts, and takes the same amount
 * off again when it is cleared. OnInit caches the unit's Ability, the game window and the effect
 * manager, logging a distinct error code at the first one it cannot find. OnFire and Clear both
 * need those references, and each refreshes the field label after changing attack. The bonus and
 * the lifetime are set only through SetAttackAndLive, so that call must come before OnFire or the
 * bonus stays zero.
 */
using UnityEngine;

public class BuffChef : Buff {
    private Identifier identifierCaster;
    private Ability ability;
    private GameWnd gameWnd;
    private int attack;
    private EffectManager effectManager;

    public BuffChef() {
    }

    protected override void SetType() {
        type = Buff.Type.Chef;
    }

    protected override void OnInit() {
        ability = GetComponent<Ability>();
        if (ability == null) {
            MonoSingleton<CLog>.Instance.ErrorLog(1);
            return;
        }
        TopWnd topWnd = MonoSingleton<UtilManager>.Instance.FindComponent<TopWnd>("TopWnd");
        if (topWnd == null) {
            MonoSingleton<CLog>.Instance.ErrorLog(2);
            return;
        }
        gameWnd = topWnd.FindChild(WndType.Game) as GameWnd;
        if (gameWnd == null) {
            MonoSingleton<CLog>.Instance.ErrorLog(3);
            return;
        }
        effectManager = MonoSingleton<UtilManager>.Instance.FindComponent<EffectManager>("EffectManager");
        if (effectManager == null) {
            MonoSingleton<CLog>.Instance.ErrorLog(4);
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
        return string.Format(MonoSingleton<TextManager>.Instance.GetValue(TextType.BuffChef_GetExplanation), attack);
    }

    /// <summary>
    /// Returns without effect if any OnInit lookup failed. Otherwise it plays the effect, adds the
    /// bonus and colours the label against base Attack. For example, with base 4, current 3 and
    /// bonus 2, attack becomes 5 and the label turns green.
    /// </summary>
    protected override void OnFire() {
        if (ability == null ||
            gameWnd == null ||
            effectManager == null) {
            return;
        }
        effectManager.Create(Effect.Type.AttackUp, transform);
        int frontAttack = ability.CurrentAttack;
        ability.CurrentAttack += attack;
        gameWnd.TheFieldUnitWnd.SetLabel(id, ability.CurrentAttack, ability.CurrentHealth);
        if (ability.CurrentAttack == ability.Attack) {
            gameWnd.TheFieldUnitWnd.SetLabelColor(id, Color.white);
        } else if (ability.CurrentAttack > ability.Attack) {
            gameWnd.TheFieldUnitWnd.SetLabelColor(id, Color.green);
        } else if (ability.CurrentAttack < ability.Attack) {
            gameWnd.TheFieldUnitWnd.SetLabelColor(id, Color.red);
        }
        // The floating number is current attack minus the value saved before the bonus, so in the
        // example above it shows 2.
        gameWnd.TheAttackJudgementWnd.CreateLabel(AttackJudgementWnd.Label.LabelAttack, transform.position, ability.CurrentAttack - frontAttack, "@+", 0.0f);
        MonoSingleton<SoundManager>.Instance.Play((Sound.Type)GetXml().soundBuffFire, 0);
    }

    public override void Clear() {
        // Inactive units are skipped. Otherwise Clear removes exactly the amount OnFire added and
        // recolours the label using the same white, green and red rule.
        if (!gameObject.activeInHierarchy) {
            return;
        }
        if (ability == null || gameWnd == null) {
            MonoSingleton<CLog>.Instance.ErrorLog();
            return;
        }
        ability.CurrentAttack -= attack;
        gameWnd.TheFieldUnitWnd.SetLabel(id, ability.CurrentAttack, ability.CurrentHealth);
        if (ability.CurrentAttack == ability.Attack) {
            gameWnd.TheFieldUnitWnd.SetLabelColor(id, Color.white);
        } else if (ability.CurrentAttack > ability.Attack) {
            gameWnd.TheFieldUnitWnd.SetLabelColor(id, Color.green);
        } else if (ability.CurrentAttack < ability.Attack) {
            gameWnd.TheFieldUnitWnd.SetLabelColor(id, Color.red);
        }
    }

    /// <summary>
    /// Sets both the attack bonus used by OnFire, Clear and GetExplanation and the inherited live
    /// counter.
    /// </summary>
    public void SetAttackAndLive(int theAttack, int theLive) {
        attack = theAttack;
        live = theLive;
    }
}
