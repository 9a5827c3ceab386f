/*
 * Names the skill lock animator's three states, Create, Idle and Destroy, and its single Destroy
 * parameter, which are the type arguments of its generic animator base.
 */
using UnityEngine;

//---------------------------------------------------------------------
public class AnimatorSkillLock : AnimatorBase<AnimatorSkillLock.Parameter, AnimatorSkillLock.State>
{
	//-------------------------------------------------------------------------------
	public enum State : int
	{
		Create,
		Idle,
		Destroy,
	}

	//-------------------------------------------------------------------------------
	public enum Parameter : int
	{
		Destroy,
	}
}
