/// <summary>
/// MainCamera Animator Controller 파라미터 (메인 카메라는 상태만 재생한다)
/// </summary>
public partial class AnimatorMainCamera
{
	public enum Parameter
	{
	};
}
