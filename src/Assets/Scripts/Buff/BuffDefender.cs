/*
 * Protects a unit: it cannot attack or be targeted, and hits on it are marked not to fire back.
 * OnInit records the map cell the unit stands on. Each OnUpdate ends the buff once the unit leaves
 * that cell or leaves the field.
 */
using UnityEngine;

public class BuffDefender : Buff {
    private Identifier identifier;
    private int mapIndex = -1;

    public BuffDefender() {
    }

    protected override void SetType() {
        type = Buff.Type.Defender;
    }

    protected override void OnInit() {
        identifier = GetComponent<Identifier>();
        if (identifier == null) {
            MonoSingleton<CLog>.Instance.ErrorLog();
            return;
        }
        // If the Identifier is missing, mapIndex stays -1 and OnUpdate returns early, so the buff
        // never ends itself.
        mapIndex = identifier.MapIndex;
        collideType = CollideType.NotFireBack;
    }

    protected override void SetArguments() {
    }

    public override string GetExplanation() {
        return MonoSingleton<TextManager>.Instance.GetValue(TextType.BuffDefender_GetExplanation);
    }

    protected override void OnFire() {
    }

    protected override void OnUpdate() {
        if (identifier == null) {
            return;
        }
        // Any change of cell, even to a neighbouring one, ends the protection.
        if (mapIndex != identifier.MapIndex) {
            ClearLive();
            return;
        }
        if (identifier.TheState != Identifier.State.Field) {
            ClearLive();
            return;
        }
    }

    public override bool IsCanAttack() {
        return false;
    }

    public override bool IsCanAttacked(SelectType selectType) {
        return false;
    }
}
