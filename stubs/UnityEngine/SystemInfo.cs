// Stand-in for Unity's SystemInfo: a fixed device description; the unique identifier is stable for the run.
using System;

namespace UnityEngine
{
	public sealed class SystemInfo
	{
		/// <summary>
		/// Changes every run, unlike Unity's per-device identifier.
		/// </summary>
		static readonly string sDeviceId = Guid.NewGuid().ToString("N");

		public static string deviceUniqueIdentifier { get { return sDeviceId; } }
		public static string deviceModel { get { return "StandIn Device"; } }
		public static string deviceName { get { return "standin"; } }
		public static string operatingSystem { get { return "Android OS 4.4.2 / API-19"; } }
		public static int systemMemorySize { get { return 2048; } }
		public static int processorCount { get { return Environment.ProcessorCount; } }
		public static string processorType { get { return "StandIn CPU"; } }
		public static string graphicsDeviceName { get { return "StandIn GPU"; } }
		public static int graphicsMemorySize { get { return 512; } }
		public static bool supportsVibration { get { return true; } }
	}
}
