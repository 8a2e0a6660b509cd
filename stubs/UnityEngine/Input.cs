// Stand-in for Unity's Input: no device, so nothing is ever pressed or touched.
namespace UnityEngine
{
	public enum TouchPhase
	{
		Began = 0,
		Moved = 1,
		Stationary = 2,
		Ended = 3,
		Canceled = 4
	}

	public struct Touch
	{
		public int fingerId;
		public Vector2 position;
		public Vector2 deltaPosition;
		public float deltaTime;
		public int tapCount;
		public TouchPhase phase;
	}

	public sealed class Input
	{
		public static bool GetKey(KeyCode key) { return false; }
		/// <summary>
		/// Unknown key names give false; Unity throws ArgumentException.
		/// </summary>
		public static bool GetKey(string name) { return false; }
		public static bool GetKeyDown(KeyCode key) { return false; }
		public static bool GetKeyDown(string name) { return false; }
		public static bool GetKeyUp(KeyCode key) { return false; }
		public static bool GetKeyUp(string name) { return false; }
		public static bool GetMouseButton(int button) { return false; }
		public static bool GetMouseButtonDown(int button) { return false; }
		public static bool GetMouseButtonUp(int button) { return false; }
		/// <summary>
		/// Undefined button or axis names give false or 0; Unity throws.
		/// </summary>
		public static bool GetButton(string buttonName) { return false; }
		public static bool GetButtonDown(string buttonName) { return false; }
		public static bool GetButtonUp(string buttonName) { return false; }
		public static float GetAxis(string axisName) { return 0f; }
		public static float GetAxisRaw(string axisName) { return 0f; }

		public static Vector3 mousePosition { get { return Vector3.zero; } }
		public static bool anyKey { get { return false; } }
		public static bool anyKeyDown { get { return false; } }
		public static string inputString { get { return ""; } }
		public static int touchCount { get { return 0; } }
		public static Touch[] touches { get { return new Touch[0]; } }
		/// <summary>
		/// Unity throws past touchCount; this returns a default Touch.
		/// </summary>
		public static Touch GetTouch(int index) { return new Touch(); }
		public static bool multiTouchEnabled { get; set; }
		public static Vector3 acceleration { get { return Vector3.zero; } }
	}
}
