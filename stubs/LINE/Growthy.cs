// Stand-in for the Growthy analytics SDK: records the tracked events in memory and logs them; nothing is sent.
using System.Collections.Generic;
using UnityEngine;

namespace Growthy
{
	public static class Growthy
	{
		public enum UserLoginType
		{
			UserLoginTypeGeust,
			UserLoginTypeLine,
		}

		public static readonly List<string> Events = new List<string>();
		public static int FlushCount;
		public static string LoginUser;
		public static UserLoginType LoginUserType;
		public static bool Started;

		public static void initialize(string appId, string secret)
		{
			Debug.Log("Growthy - initialize");
		}

		public static void start()
		{
			Started = true;
			Debug.Log("Growthy - start");
		}

		public static void setLoginUser(string userId, UserLoginType type)
		{
			LoginUser = userId;
			LoginUserType = type;
			Debug.Log("Growthy - setLoginUser " + userId + " " + type);
		}

		public static void trackSequentialEvent(string category, string action)
		{
			Events.Add(category + ":" + action);
			Debug.Log("Growthy - trackSequentialEvent " + category + " " + action);
		}

		public static void flushAllEvents()
		{
			FlushCount++;
			Debug.Log("Growthy - flushAllEvents (" + Events.Count + " tracked)");
		}
	}
}
