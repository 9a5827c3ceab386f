// Stand-in for UnityEngine's Application, Screen, QualitySettings and SystemInfo (the Unity engine can't be had
// here): the player's settings, paths and platform on this machine.
using System;
using System.IO;

namespace UnityEngine
{
	public enum RuntimePlatform
	{
		OSXEditor = 0,
		OSXPlayer = 1,
		WindowsPlayer = 2,
		WindowsEditor = 7,
		IPhonePlayer = 8,
		Android = 11,
		LinuxPlayer = 13,
		LinuxEditor = 16
	}

	public enum SystemLanguage
	{
		Afrikaans, Arabic, Basque, Belarusian, Bulgarian, Catalan, Chinese, Czech, Danish, Dutch, English, Estonian,
		Faroese, Finnish, French, German, Greek, Hebrew, Icelandic = 19, Indonesian, Italian, Japanese, Korean, Latvian,
		Lithuanian, Norwegian, Polish, Portuguese, Romanian, Russian, SerboCroatian, Slovak, Slovenian, Spanish, Swedish,
		Thai, Turkish, Ukrainian, Vietnamese, ChineseSimplified, ChineseTraditional, Unknown, Hungarian = 18
	}

	public static class Application
	{
		private static string persistentPath;
		private static string assetsPath;

		public static int targetFrameRate = -1;
		public static SystemLanguage systemLanguage = SystemLanguage.English;
		public static string bundleIdentifier = "com.Galridex.VirtueTactics";
		public static string version = "1.0";

		// The player stands in for the Android device the game is made for.
		public static RuntimePlatform platform { get { return RuntimePlatform.Android; } }
		public static bool isPlaying { get { return true; } }
		public static bool isEditor { get { return false; } }

		// The folder the player writes its files to; the Player and tests set it.
		public static string persistentDataPath
		{
			get
			{
				if (persistentPath == null) persistentPath = Path.Combine(Directory.GetCurrentDirectory(), "run", "data");
				Directory.CreateDirectory(persistentPath);
				return persistentPath;
			}
			set { persistentPath = Path.GetFullPath(value); }
		}

		// The game's Assets folder (Resources/ and the plain bundle files): found upward from the program's folder.
		public static string dataPath
		{
			get
			{
				if (assetsPath == null) assetsPath = FindAssets();
				return assetsPath;
			}
			set { assetsPath = Path.GetFullPath(value); }
		}

		private static string FindAssets()
		{
			foreach (string start in new[] { Directory.GetCurrentDirectory(), AppContext.BaseDirectory })
			{
				for (DirectoryInfo dir = new DirectoryInfo(start); dir != null; dir = dir.Parent)
				{
					string candidate = Path.Combine(dir.FullName, "Assets");
					if (Directory.Exists(Path.Combine(candidate, "Resources"))) return candidate;
				}
			}
			return Path.Combine(Directory.GetCurrentDirectory(), "Assets");
		}

		// URLs the game asked to open (a store page, a web page); nothing opens here.
		public static string LastOpenedURL { get; private set; }

		public static void OpenURL(string url)
		{
			LastOpenedURL = url;
			Debug.Log("OpenURL " + url);
		}

		public static void Quit()
		{
			Engine.Quit();
		}
	}

	public static class Screen
	{
		public static int width = 1280;
		public static int height = 720;
		public static int sleepTimeout;
	}

	public static class SleepTimeout
	{
		public const int NeverSleep = -1;
		public const int SystemSetting = -2;
	}

	public static class QualitySettings
	{
		public static int vSyncCount;
	}

	public static class SystemInfo
	{
		public static string deviceModel { get { return "Player"; } }
		public static string operatingSystem { get { return Environment.OSVersion.ToString(); } }
		public static string deviceUniqueIdentifier { get { return Environment.MachineName; } }
	}
}
