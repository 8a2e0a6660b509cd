// Stand-in for Unity's Handheld: vibration is counted, nothing else happens.
namespace UnityEngine
{
	public sealed class Handheld
	{
		public static int VibrateCount { get; private set; }

		public static void Vibrate() { VibrateCount++; }
	}
}
