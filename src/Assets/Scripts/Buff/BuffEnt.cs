/*
 * Keeps a unit from acting while the buff lasts. OnFire and every action turn empty the unit's
 * Acting list, and OnFire also stops the shared Selector's aimer. Hits on the unit take damage
 * without fire back, and the unit cannot move or be pushed. Clear restores acting through
 * InitActing, but only while the object is still active.
 */
using UnityEngine;

public class BuffEnt : Buff {
    private Identifier identifier;
    private Ability ability;
    private Selector selector;

    public BuffEnt() {
    }

    protected override void SetType() {
        type = Buff.Type.Ent;
    }

    protected override void OnInit() {
        identifier = GetComponent<Identifier>();
        if (identifier == null) {
            MonoSingleton<CLog>.Instance.ErrorLog(1);
            return;
        }
        ability = GetComponent<Ability>();
        if (ability == null) {
            MonoSingleton<CLog>.Instance.ErrorLog(2);
            return;
        }
        selector = MonoSingleton<UtilManager>.Instance.FindComponent<Selector>("Selector");
        if (selector == null) {
            MonoSingleton<CLog>.Instance.ErrorLog(3);
            return;
        }
        collideType = CollideType.DamagedNotFireBack;
    }

    protected override void SetArguments() {
    }

    public override string GetExplanation() {
        return string.Format(MonoSingleton<TextManager>.Instance.GetValue(TextType.BuffEnt_GetExplanation));
    }

    protected override void OnFire() {
        if (ability == null || selector == null) {
            MonoSingleton<CLog>.Instance.ErrorLog();
            return;
        }
        // Emptying Acting here, and again on each turn in OnActionTurn, keeps it empty for the
        // whole life of the buff.
        ability.Acting.Clear();
        selector.StopAimer();
    }

    protected override void OnActionTurn() {
        if (ability == null) {
            MonoSingleton<CLog>.Instance.ErrorLog();
            return;
        }
        ability.Acting.Clear();
    }

    public override void Clear() {
        // Inactive objects are skipped, so a unit that has been removed is not reinitialised.
        if (!gameObject.activeInHierarchy) {
            return;
        }
        if (ability == null) {
            MonoSingleton<CLog>.Instance.ErrorLog();
            return;
        }
        ability.InitActing();
    }

    public override bool IsCanMove() {
        return false;
    }

    public override bool IsCanPush() {
        return false;
    }
}
