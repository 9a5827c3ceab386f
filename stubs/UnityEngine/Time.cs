// Stand-in for UnityEngine.Time (the Unity engine can't be had here): the clock of Engine's frame loop.
namespace UnityEngine
{
	public static class Time
	{
		private static float frameTime;
		private static float frameDelta;
		private static bool inFixedStep;

		public static float fixedDeltaTime = 0.02f;
		public static float timeScale = 1f;

		public static float time { get { return inFixedStep ? fixedTime : frameTime; } }
		public static float deltaTime { get { return inFixedStep ? fixedDeltaTime : frameDelta; } }
		/// <summary>
		/// In this stub the unscaled values and realtimeSinceStartup all include timeScale, unlike
		/// Unity, where they ignore it.
		/// </summary>
		public static float unscaledDeltaTime { get { return frameDelta; } }
		public static float unscaledTime { get { return frameTime; } }
		public static float fixedTime { get; private set; }
		public static float realtimeSinceStartup { get { return frameTime; } }
		public static float timeSinceLevelLoad { get { return frameTime; } }
		public static int frameCount { get; private set; }

		internal static void Reset()
		{
			frameTime = 0f;
			frameDelta = 0f;
			fixedTime = 0f;
			frameCount = 0;
			inFixedStep = false;
		}

		internal static void BeginFrame(float delta)
		{
			frameDelta = delta * timeScale;
			frameTime += frameDelta;
			++frameCount;
		}

		internal static bool NextFixedStep()
		{
			if (fixedTime + fixedDeltaTime > frameTime + 1e-6f) return false;
			fixedTime += fixedDeltaTime;
			inFixedStep = true;
			return true;
		}

		internal static void EndFixedSteps()
		{
			inFixedStep = false;
		}
	}
}
