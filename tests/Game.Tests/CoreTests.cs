/*
 * Checks that CLog's ErrorLog writes the calling class, method and error code into the log file
 * opened at a fresh temporary path.
 */
using System.IO;
using UnityEngine;
using Xunit;

public class CoreTests
{
	[Fact]
	public void ErrorLogWritesTheCallingMethodAndTheCode()
	{
		Engine.Reset();
		string path = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName(), "log", "log.txt");
		MonoSingleton<CLog>.Instance.Open(path);
		MonoSingleton<CLog>.Instance.ErrorLog(7);
		MonoSingleton<CLog>.Instance.Close();

		string log = File.ReadAllText(path);
		Assert.Contains("CoreTests.ErrorLogWritesTheCallingMethodAndTheCode 7", log);
	}
}
