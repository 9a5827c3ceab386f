// Stand-in for namespaces of the Unity engine that the game names in using-directives and takes nothing from.
namespace UnityEngine.SceneManagement
{
	internal static class Namespace
	{
	}
}

namespace UnityEngine.UI
{
	// The game names this namespace in using-directives but takes nothing from it (its UI is NGUI).
	internal static class Namespace
	{
	}
}
