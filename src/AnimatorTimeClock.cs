/*
 * Gives the time clock animator a single Doing state and a single Idle parameter, which are the
 * type arguments of its generic animator base.
 */
using UnityEngine;

//---------------------------------------------------------------------
public class AnimatorTimeClock : AnimatorBase<AnimatorTimeClock.Parameter, AnimatorTimeClock.State>
{
	//-------------------------------------------------------------------------------
	public enum State : int
	{
		Doing,
	}

	//-------------------------------------------------------------------------------
	public enum Parameter : int
	{
		Idle,
	}
}
