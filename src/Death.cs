/*
 * Base component for a unit's death behaviour, with one subclass per Death.Type. Init calls
 * SetType and then OnInit. Fire calls SetArguments, clears the argument list and then calls
 * OnFire. FixedUpdate forwards to OnUpdate only while state is Loop, and IsFiring is true for any
 * state other than End.
 */
using System.Collections;
using UnityEngine;

//---------------------------------------------------------------------
// 유닛이 죽을 때의 처리 (DieActionDeathAfterState 가 Fire 한다)
//---------------------------------------------------------------------
public abstract class Death : Basic
{
    //---------------------------------------------------------------------
    public enum Type : int
    {
        None,

        Leader,             /// 리더
        Frog,               /// 개구리
        Jason,              /// 제이슨
        UFO,                /// 유에프오
        WerewolfMan,        /// 늑대인간
        WerewolfBeast,      /// 늑대괴물
    }

    //---------------------------------------------------------------------
    public enum State : int
    {
        None,
        Loop,
        End,
    }

    //---------------------------------------------------------------------
    protected Death.Type type = Type.None;
    protected abstract void SetType();
    protected abstract void OnInit();
    protected abstract void SetArguments();
    protected abstract void OnFire();
    /// <summary>
    /// Filled through AddArgument and read by position with GetArgument. Fire empties it before
    /// OnFire runs.
    /// </summary>
    protected ArrayList arguments = new ArrayList();
    /// <summary>
    /// Starts at End, so IsFiring is false and FixedUpdate does nothing until a subclass sets Loop.
    /// </summary>
    protected Death.State state = Death.State.End;

    //---------------------------------------------------------------------
    public Death.Type TheType
    {
        get { return this.type; }
        set { this.type = value; }
    }

    //---------------------------------------------------------------------
    protected virtual void OnUpdate()
    {

    }

    //---------------------------------------------------------------------
    public void Fire()
    {
        this.SetArguments();
        this.arguments.Clear();
        this.OnFire();
    }

    //---------------------------------------------------------------------
    public bool IsFiring()
    {
        if (Death.State.End == this.state) return false;
        return true;
    }

    //---------------------------------------------------------------------
    private void FixedUpdate()
    {
        // Unity calls this every fixed step. Subclasses get OnUpdate only during Loop, so a death
        // that never sets Loop never updates.
        if (Death.State.Loop != this.state) return;

        this.OnUpdate();
    }

    //---------------------------------------------------------------------
    public override void Init()
    {
        this.SetType();
        this.OnInit();
    }

    //---------------------------------------------------------------------
    public void AddArgument(object argument)
    {
        this.arguments.Add(argument);
    }

    //---------------------------------------------------------------------
    protected object GetArgument(int array)
    {
        // An index outside 0 to Count-1 returns null instead of throwing. For example,
        // GetArgument(2) with two arguments stored gives null.
        if (array < 0) return null;
        if (array >= this.arguments.Count) return null;

        return this.arguments[array];
    }
}
