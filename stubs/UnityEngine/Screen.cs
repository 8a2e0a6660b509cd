// Stand-in for Unity's Screen: a fixed 1280x720 landscape screen with settings held as values.
namespace UnityEngine
{
	public enum ScreenOrientation
	{
		Unknown = 0,
		Portrait = 1,
		PortraitUpsideDown = 2,
		LandscapeLeft = 3,
		LandscapeRight = 4,
		AutoRotation = 5,
		Landscape = 3
	}

	public sealed class Screen
	{
		static int sWidth = 1280;
		static int sHeight = 720;

		public static int width { get { return sWidth; } }
		public static int height { get { return sHeight; } }
		/// <summary>
		/// Fixed here; Unity reports the display's real DPI, or 0 when unknown.
		/// </summary>
		public static float dpi { get { return 320f; } }
		public static bool fullScreen { get; set; } = true;
		public static int sleepTimeout { get; set; } = SleepTimeout.SystemSetting;
		public static ScreenOrientation orientation { get; set; } = ScreenOrientation.LandscapeLeft;
		public static bool autorotateToPortrait { get; set; }
		public static bool autorotateToPortraitUpsideDown { get; set; }
		public static bool autorotateToLandscapeLeft { get; set; } = true;
		public static bool autorotateToLandscapeRight { get; set; } = true;
		public static bool showCursor { get; set; } = true;

		public static void SetResolution(int width, int height, bool fullscreen)
		{
			sWidth = width;
			sHeight = height;
			fullScreen = fullscreen;
		}
	}

	public sealed class SleepTimeout
	{
		public const int NeverSleep = -1;
		public const int SystemSetting = -2;
	}
}
