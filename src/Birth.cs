/*
 * Base class for a spawn action attached to a unit. Init calls SetType and then OnInit, while Fire
 * calls SetArguments, empties the argument list, and then calls OnFire. A subclass that needs to
 * keep working sets state to Loop in OnFire; FixedUpdate then calls OnUpdate on every fixed step
 * until Close runs or the subclass sets End. IsFiring reports whether that loop is still running.
 */
using System.Collections;
using UnityEngine;

//---------------------------------------------------------------------
public abstract class Birth : Basic
{
    //---------------------------------------------------------------------
    public enum Type : int
    {
        None,

        ZombieInfectee,     /// 좀비 감염자
        Pump,               /// 펌프
        Discounter,         /// 할인원
        Tombstone,          /// 비석
        PirateCannon,       /// 해적 대포
        RobotCar,			/// 로봇 자동차
        JasonTomb,			/// 제이슨 무덤
    }

    //---------------------------------------------------------------------
    public enum State : int
    {
        None,
        Loop,
        End,
    }

    //---------------------------------------------------------------------
    protected Birth.Type type = Type.None;
    protected abstract void SetType();
    protected abstract void OnInit();
    protected abstract void SetArguments();
    protected abstract void OnFire();
    /// <summary>
    /// Filled by AddArgument before Fire, so only SetArguments can read the arguments; Fire clears
    /// the list before OnFire runs.
    /// </summary>
    protected ArrayList arguments = new ArrayList();
    /// <summary>
    /// Starts as End, so IsFiring returns false and OnUpdate is not called until a subclass sets
    /// Loop.
    /// </summary>
    protected Birth.State state = Birth.State.End;

    //---------------------------------------------------------------------
    public Birth.Type TheType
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
        if (Birth.State.End == this.state) return false;
        return true;
    }

    //---------------------------------------------------------------------
    private void FixedUpdate()
    {
        if (Birth.State.Loop != this.state) return;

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
        // Returns null for any index outside the list, such as -1 or Count, instead of throwing.
        if (array < 0) return null;
        if (array >= this.arguments.Count) return null;

        return this.arguments[array];
    }

    //---------------------------------------------------------------------
    public void Close()
    {
        this.state = Birth.State.End;
    }
}
