/// <summary>
/// Item Animator Controller 제어
/// </summary>
public class AnimatorItem : AnimatorBase<AnimatorItem.Parameter, AnimatorItem.State>
{
	/// <summary>
	/// Member names must match the controller's parameter and state names, since the base class
	/// hashes them.
	/// </summary>
	public enum Parameter
	{
		Acquire,
	};

	public enum State
	{
		Create,
		Idle,
		Acquire,
	};
}
