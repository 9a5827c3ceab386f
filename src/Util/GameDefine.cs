/// <summary>
/// Groups string constants: ObjectName re-exposes TagManager's tag strings under these names, and
/// ClassMethod holds method names that are called by name, here "Play".
/// </summary>
public class GameDefine
{
	// 씬 오브젝트의 태그
	public class ObjectName
	{
		public const string TopWnd				= TagManager.TopWnd;
		public const string UnitManager			= TagManager.UnitManager;
		public const string WeaponManager		= TagManager.WeaponManager;
		public const string EffectManager		= TagManager.EffectManager;
		public const string PlayLogger			= TagManager.PlayLogger;
		public const string AIEntityManager		= TagManager.AIEntityManager;
	}

	// 애니메이션 이벤트가 부르는 메소드 이름
	public class ClassMethod
	{
		public const string Play				= "Play";
	}
}
