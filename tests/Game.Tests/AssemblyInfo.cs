using System.IO;
using System.Runtime.CompilerServices;
using Xunit;

// The engine stand-in has one scene and one clock: the tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

static class TestSetup
{
	// The game's Assets folder, wherever the tests are built.
	[ModuleInitializer]
	internal static void FindAssets()
	{
		UnityEngine.Application.dataPath = Path.Combine(RepositoryRoot(), "Assets");
	}

	private static string RepositoryRoot([CallerFilePath] string file = "")
	{
		return Path.GetFullPath(Path.Combine(Path.GetDirectoryName(file), "..", ".."));
	}
}
