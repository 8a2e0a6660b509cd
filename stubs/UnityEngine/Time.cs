// Stand-in for Unity's Time: a simulated clock advanced by Engine.Frame in fixed steps of 1/30 s.
namespace UnityEngine
{
	public sealed class Time
	{
		public const float Step = 1f / 30f;

		internal static double sTime;
		internal static double sRealTime;
		internal static int sFrameCount;
		static float sTimeScale = 1f;

		internal static void Reset()
		{
			sTime = 0;
			sRealTime = 0;
			sFrameCount = 0;
			sTimeScale = 1f;
		}

		// Scaled by timeScale, as in Unity.
		public static float deltaTime { get { return Step * sTimeScale; } }
		public static float smoothDeltaTime { get { return deltaTime; } }
		public static float unscaledDeltaTime { get { return Step; } }
		public static float time { get { return (float)sTime; } }
		public static float timeSinceLevelLoad { get { return (float)(sTime - Engine.sLevelLoadTime); } }
		public static float unscaledTime { get { return (float)sRealTime; } }
		public static float realtimeSinceStartup { get { return (float)sRealTime; } }
		public static float fixedTime { get { return (float)sTime; } }
		public static int frameCount { get { return sFrameCount; } }
		public static float fixedDeltaTime { get; set; } = Step;
		public static float maximumDeltaTime { get; set; } = 1f / 3f;

		public static float timeScale
		{
			get { return sTimeScale; }
			set { sTimeScale = value < 0f ? 0f : value; }
		}
	}
}
