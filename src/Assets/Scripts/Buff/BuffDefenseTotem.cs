/*
 * A variant of the offense totem buff that changes the unit's current attack by the table value at
 * index AttackDown. It reuses the ability and game window references inherited from
 * BuffOffenseTotem. OnFire adds the value and Clear subtracts it, and each then refreshes the
 * field label.
 */
using UnityEngine;

public class BuffDefenseTotem : BuffOffenseTotem {
    private enum ValueIndex {
        AttackDown
    }

    public BuffDefenseTotem() {
    }

    protected override void SetType() {
        type = Buff.Type.DefenseTotem;
    }

    public override string GetExplanation() {
        return string.Format(MonoSingleton<TextManager>.Instance.GetValue(TextType.BuffDefenseTotem_GetExplanation), GetValue((int)ValueIndex.AttackDown));
    }

    protected override void OnFire() {
        if (ability == null || gameWnd == null) {
            return;
        }
        ability.CurrentAttack += GetValue((int)ValueIndex.AttackDown);
        gameWnd.TheFieldUnitWnd.SetLabel(id, ability.CurrentAttack, ability.CurrentHealth);
        // Compares current attack with base attack: above is green, below is red, equal is white.
        // For example, base 5 with current 3 shows red.
        if (ability.CurrentAttack > ability.Attack) {
            gameWnd.TheFieldUnitWnd.SetLabelColor(id, Color.green);
        } else if (ability.CurrentAttack < ability.Attack) {
            gameWnd.TheFieldUnitWnd.SetLabelColor(id, Color.red);
        } else {
            gameWnd.TheFieldUnitWnd.SetLabelColor(id, Color.white);
        }
    }

    public override void Clear() {
        if (ability == null || gameWnd == null) {
            return;
        }
        // Removes the same table value that OnFire added, then recolours the label using the same
        // rule.
        ability.CurrentAttack -= GetValue((int)ValueIndex.AttackDown);
        gameWnd.TheFieldUnitWnd.SetLabel(id, ability.CurrentAttack, ability.CurrentHealth);
        if (ability.CurrentAttack > ability.Attack) {
            gameWnd.TheFieldUnitWnd.SetLabelColor(id, Color.green);
        } else if (ability.CurrentAttack < ability.Attack) {
            gameWnd.TheFieldUnitWnd.SetLabelColor(id, Color.red);
        } else {
            gameWnd.TheFieldUnitWnd.SetLabelColor(id, Color.white);
        }
    }
}
