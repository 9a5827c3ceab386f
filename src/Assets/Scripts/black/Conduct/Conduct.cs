/*
 * Base for unit behaviours driven by fixed steps: a caller queues values with AddArgument, then Do
 * copies them into the subclass through SetArguments, clears the queue and calls Entering. While
 * the state is Active, FixedUpdate calls OnUpdate, which runs Reason and then Act. Subclasses
 * advance their own sub-state there and call Stop once it reaches completion, which marks the
 * conduct Inactive and calls Leaving.
 */
using System;
using System.Collections;
using System.Linq;
using UnityEngine;

public abstract class Conduct : Basic
{
	public enum Type
	{
		None,

		Attack,
		Move,
		Skill,
		Summon,
		Magic
	}

	protected enum State
	{
		None,

		Active,
		Inactive,
	}

	#region Local Variables
	protected Conduct.Type type;

	protected State state;

	protected Identifier identifier;

	protected Ability ability;

	protected ArrayList arguments
		= new ArrayList ();
    #endregion
    #region Get, Set
    public Conduct.Type TheType
	{
		get{ return type; }
	}
	#endregion
	#region Virtual Functions
	/// <summary>
	/// Requires Identifier and Ability on the same object; if either is missing the error is logged
	/// and neither SetType nor OnInit runs, so the type stays None.
	/// </summary>
	public override void Init ()
	{
		identifier = GetComponent<Identifier> ();
		if (identifier == null) {
            MonoSingleton<CLog>.Instance.ErrorLog(1);
			return;
		}

		ability = GetComponent<Ability> ();
		if (ability == null) {
            MonoSingleton<CLog>.Instance.ErrorLog(2);
			return;
		}

		SetType ();
		OnInit ();
	}
	protected virtual void Entering(){}
	protected virtual void Leaving(){}
    #endregion

    #region Local Functions
	public void Do()
	{
		// A second Do while active is ignored, but its queued arguments are dropped so they can't
		// leak into a later call.
		if (state == State.Active) {
			arguments.Clear ();
			return;
		}

		state = State.Active;

		SetArguments ();

		arguments.Clear ();

		Entering ();
	}
	public void Stop()
	{
		state = State.Inactive;

		Leaving ();
	}
	protected virtual void OnUpdate()
	{
		if (state != State.Active)
			return;

		Reason ();

		Act ();
	}
    #endregion
    #region Virtual Functions
    #endregion
    #region Unity Function
	private void FixedUpdate()
	{
		OnUpdate ();
	}
    #endregion
    #region Protected Clases.
    protected abstract void SetType();
	protected abstract void OnInit();
	protected abstract void SetArguments ();
	protected abstract void Reason();
	protected abstract void Act();
	protected abstract void Send();
    #endregion
    #region Local Functions
    public void AddArgument(object argument)
	{
        arguments.Add(argument);
	}
	/// <summary>
	/// Out-of-range indices yield null rather than throwing.
	/// </summary>
	protected object GetArgument(int array)
	{
		if (array < 0)
			return (null);
		if (array >= arguments.Count)
			return (null);

		return (arguments[array]);
	}
	public bool IsActive()
	{
		if (state == State.Active)
			return (true);

		return (false);
	}
    #endregion
}
