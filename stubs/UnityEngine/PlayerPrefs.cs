// Stand-in for Unity's PlayerPrefs: an in-memory dictionary (Engine.Boot and DeleteAll empty it).
using System.Collections.Generic;

namespace UnityEngine
{
	public sealed class PlayerPrefs
	{
		static readonly Dictionary<string, object> sValues = new Dictionary<string, object>();

		public static int GetInt(string key) { return GetInt(key, 0); }

		public static int GetInt(string key, int defaultValue)
		{
			object v;
			return sValues.TryGetValue(key, out v) && v is int ? (int)v : defaultValue;
		}

		public static float GetFloat(string key) { return GetFloat(key, 0f); }

		public static float GetFloat(string key, float defaultValue)
		{
			object v;
			return sValues.TryGetValue(key, out v) && v is float ? (float)v : defaultValue;
		}

		public static string GetString(string key) { return GetString(key, ""); }

		public static string GetString(string key, string defaultValue)
		{
			object v;
			return sValues.TryGetValue(key, out v) && v is string ? (string)v : defaultValue;
		}

		public static void SetInt(string key, int value) { sValues[key] = value; }
		public static void SetFloat(string key, float value) { sValues[key] = value; }
		public static void SetString(string key, string value) { sValues[key] = value ?? ""; }
		public static bool HasKey(string key) { return sValues.ContainsKey(key); }
		public static void DeleteKey(string key) { sValues.Remove(key); }
		public static void DeleteAll() { sValues.Clear(); }
		/// <summary>
		/// Writes nothing to disk, unlike Unity; values vanish with the process.
		/// </summary>
		public static void Save() { }
	}
}
