/*
 * Holds the item drop data for a dying unit and builds the die-action states, which run Death,
 * then DeathAfter, then Finish.
 */
using UnityEngine;

public class DieActionStateManager : StateManager<DieActionStateID, DieAction, DieActionStateManager> {
    private int itemType = 0;
    private int itemMapIndex = 0;

    public DieActionStateManager() { 
    }

    /// <summary>
    /// Item type to drop when the death completes; 0 means no item, as checked in
    /// DieActionDeathAfterState.CreateItem.
    /// </summary>
    public int ItemType {
        get {
            return this.itemType;
        }
        set {
            this.itemType = value;
        }
    }

    public int ItemMapIndex {
        get {
            return this.itemMapIndex;
        }
        set {
            this.itemMapIndex = value;
        }
    }

    protected override State<DieActionStateID, DieAction, DieActionStateManager> Create(DieActionStateID theID) {
        switch (theID) {
            case DieActionStateID.Death:
                return new DieActionDeathState();
            case DieActionStateID.DeathAfter:
                return new DieActionDeathAfterState();
            case DieActionStateID.Finish:
                return new DieActionFinishState();
        }
        // An ID outside the three handled cases is logged and yields null.
        MonoSingleton<CLog>.Instance.ErrorLog();
        return null;
    }
}
