// Stand-in for Unity's Application: LoadLevel through Engine (at the end of the frame), Quit, OpenURL, paths and platform.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
	public sealed class Application
	{
		public static string loadedLevelName { get { return Engine.CurrentScene ?? ""; } }
		public static int loadedLevel { get { return Engine.SceneIndex(Engine.CurrentScene); } }
		public static int levelCount { get { return Engine.SceneNames.Count; } }
		public static bool isEditor { get { return false; } }
		public static bool isPlaying { get { return true; } }
		public static bool isLoadingLevel { get { return Engine.PendingScene != null; } }
		/// <summary>
		/// Fixed in this stub whatever the host runs on, unlike Unity, which reports the real
		/// platform.
		/// </summary>
		public static RuntimePlatform platform { get { return RuntimePlatform.Android; } }
		public static string unityVersion { get { return "4.6.9f1"; } }
		public static int targetFrameRate { get; set; } = -1;
		public static bool runInBackground { get; set; }

		public static string dataPath { get { return Engine.TempFolder("data"); } }
		public static string persistentDataPath { get { return Engine.TempFolder("persistent"); } }
		public static string temporaryCachePath { get { return Engine.TempFolder("cache"); } }
		public static string streamingAssetsPath { get { return Engine.TempFolder("streaming"); } }

		// URLs handed to OpenURL, for tests to read.
		public static readonly List<string> OpenedUrls = new List<string>();

		public static void LoadLevel(string name)
		{
			Engine.RequestScene(name);
		}

		public static void LoadLevel(int index)
		{
			List<string> names = Engine.SceneNames;
			if (index < 0 || index >= names.Count)
			{
				Engine.RequestedScenes.Add("#" + index);
				Debug.LogError("Scene index " + index + " couldn't be loaded");
				return;
			}
			Engine.RequestScene(names[index]);
		}

		public static void Quit()
		{
			Engine.QuitRequested = true;
		}

		public static void OpenURL(string url)
		{
			// Only recorded and logged here, while Unity opens the URL.
			OpenedUrls.Add(url);
			Debug.Log("OpenURL: " + url);
		}
	}
}
