/*
 * Lists the unit animator's states and parameters as two enums with matching members in the same
 * order, so a state and its parameter share a value; for example, Extra01 is 6 in both.
 */
using UnityEngine;

//---------------------------------------------------------------------
public class AnimatorUnit : AnimatorBase<AnimatorUnit.Parameter, AnimatorUnit.State>
{
	//-------------------------------------------------------------------------------
	public enum State : int
	{
		Idle,
		Move,
		Attack,
		Damaged,
		Dead,
		Skill,

		Extra01,
		Extra02,
		Extra03,
		Extra04,
		Extra05,
	}

	//-------------------------------------------------------------------------------
	public enum Parameter : int
	{
		Idle,
		Move,
		Attack,
		Damaged,
		Dead,
		Skill,

		Extra01,
		Extra02,
		Extra03,
		Extra04,
		Extra05,
	}
}
