/*
 * Abstract base for spell units: Init collects the unit's Identifier and two managers, then calls
 * the subclass SetType and OnInit. Callers queue values with AddArgument and call Fire, which
 * hands them to SetArguments and enters the Update state. FixedUpdate runs OnUpdate until the
 * subclass calls End; on the next tick OnClear removes the unit through UnitManager.DieUnit.
 */
using System.Collections;
using UnityEngine;

public abstract class Magic : Basic {

    public enum Type {
        None = 0,
        
        Bomber,
        Shield,
        AcidRain,
        PainSharing,
        Portal,
        Duplication,
        Potion,
        Rats,
        Silence,
        Healing,
        Sinking,
        Inflation,
        Slowing,
        Relocation,
        Repay,
        AttackUp,
        RandomArrow,
        Arrow,
        Recovery,
        GoBack,
    }

    public enum State {
        None = 0,
        Update,
        End,
    }

    protected Type type;
    protected State state;

    protected UnitManager unitManager;
    protected Identifier identifier;

    protected SelectType selectType;

    /// <summary>
    /// Filled before Fire and emptied by it, so each fire reads only the arguments queued since the
    /// previous one.
    /// </summary>
    protected System.Collections.ArrayList arguments = new System.Collections.ArrayList();

    private SendActionManager sendActionManager;

    public Type TheType {
        get {
            return type;
        }
    }

    protected abstract void SetType();
    protected abstract void OnInit();
    protected abstract void SetArguments();
    protected abstract void OnFire();

    protected virtual void OnUpdate() {
    }

    protected virtual void OnEnd() {
    }

    public virtual void CreateToken(int theAccount, int theId, Identifier.Type theType, int mapIndex, bool theLastToken) {
    }

    public void Fire() {
        // SetArguments has to read the list before it is cleared.
        SetArguments();
        arguments.Clear();

        state = State.Update;
        OnFire();
    }

    private void FixedUpdate() {
        if (state == State.Update) {
            OnUpdate();
        } else if (state == State.End) {
            OnClear();
        }
    }

    public override void Init() {
        identifier = GetComponent<Identifier>();
        // A missing dependency logs and returns before SetType and OnInit, leaving the subclass
        // uninitialized.
        if (identifier == null) {
            MonoSingleton<CLog>.Instance.ErrorLog(1);
            return;
        }

        unitManager = MonoSingleton<UtilManager>.Instance.FindComponent<UnitManager>("UnitManager");
        if (unitManager == null) {
            MonoSingleton<CLog>.Instance.ErrorLog(2);
            return;
        }

        sendActionManager = MonoSingleton<UtilManager>.Instance.FindComponent<SendActionManager>("SendActionManager");
        if (sendActionManager == null) {
            MonoSingleton<CLog>.Instance.ErrorLog(3);
            return;
        }

        SetType();

        OnInit();
    }

    public void AddArgument(object argument) {
        arguments.Add(argument);
    }

    protected object GetArgument(int array) {
        // Out-of-range indices return null rather than throwing.
        if (array < 0) {
            return null;
        }

        if (array >= arguments.Count) {
            return null;
        }

        return arguments[array];
    }

    protected void End() {
        state = State.End;
        OnEnd();
    }

    protected void OnClear() {
        if (unitManager == null) {
            return;
        }

        // Reset to None first so later ticks do not remove the unit again.
        state = State.None;
        unitManager.DieUnit(identifier.Id);
    }

    public bool IsFiring() {
        if (state == State.Update) {
            return true;
        }

        return false;
    }

    /// <summary>
    /// Sends the unit id then the map index, in that order, as one ClientSyncUnit packet.
    /// </summary>
    protected void SendSyncUnit(int id, int mpaIndex) {
        if (sendActionManager == null) {
            MonoSingleton<CLog>.Instance.ErrorLog();
            return;
        }

        sendActionManager.AddArgument(id);
        sendActionManager.AddArgument(mpaIndex);
        sendActionManager.Do(ClientPacketID.ClientSyncUnit);
    }
}
