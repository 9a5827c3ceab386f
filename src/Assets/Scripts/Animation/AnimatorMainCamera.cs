/// <summary>
/// MainCamera Animator Controller 제어
/// </summary>
public partial class AnimatorMainCamera : AnimatorBase<AnimatorMainCamera.Parameter, AnimatorMainCamera.State>
{
	public enum State
	{
		Relocation,
		GameStart,
		MapVolcano,
		MapDarkForest,
		MapSpace,
		ZoomIn,
		ZoomIn01,
		ZoomIn02,
		ZoomIn03,
		ZoomIn04,
		LeaderDead01,
		LeaderDead02,
	};

	/// <summary>
	/// Uses the same lookup as the base: a state not in the enum table is ignored, and a known one
	/// restarts by name from normalized time 0.
	/// </summary>
	public override void PlayAnimation(State theState)
	{
		if(animationStates.ContainsKey(theState) == false)
			return;

		animator.Play(theState.ToString(), -1, 0.0f);
	}
}
