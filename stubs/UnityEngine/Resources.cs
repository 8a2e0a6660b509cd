// Stand-in for Unity's Resources: prefab templates from assets/scenes.txt and files under assets/Resources.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
	public sealed class Resources
	{
		internal static readonly Dictionary<string, Object> sFileCache = new Dictionary<string, Object>(StringComparer.OrdinalIgnoreCase);

		public static Object Load(string path) { return Load(path, typeof(Object)); }

		public static T Load<T>(string path) where T : Object { return Load(path, typeof(T)) as T; }

		public static Object Load(string path, Type systemTypeInstance)
		{
			if (string.IsNullOrEmpty(path)) return null;
			Type type = systemTypeInstance ?? typeof(Object);
			path = path.Replace('\\', '/').Trim('/');

			if (type == typeof(Object) || type == typeof(GameObject) || typeof(Component).IsAssignableFrom(type))
			{
				GameObject template = Engine.GetPrefab(path);
				if (template != null)
				{
					if (type == typeof(Object) || type == typeof(GameObject)) return template;
					return template.GetComponent(type);
				}
				if (type != typeof(Object)) return null;
			}

			string file = Engine.FindAssetFile(Path.Combine(Engine.AssetsPath ?? "", "Resources"), path);
			if (file == null) return null;
			Object asset;
			string key = path + "|" + type.FullName;
			if (!sFileCache.TryGetValue(key, out asset))
			{
				asset = Engine.LoadFileAsset(file, type);
				sFileCache[key] = asset;
			}
			return asset;
		}

		public static Object[] LoadAll(string path) { return LoadAll(path, typeof(Object)); }

		public static Object[] LoadAll(string path, Type systemTypeInstance)
		{
			List<Object> list = new List<Object>();
			string dir = Path.Combine(Engine.AssetsPath ?? "", "Resources", path ?? "");
			if (Directory.Exists(dir))
			{
				foreach (string f in Directory.GetFiles(dir))
				{
					Object o = Load(Path.Combine(path ?? "", Path.GetFileNameWithoutExtension(f)), systemTypeInstance);
					if (o != null && !list.Contains(o)) list.Add(o);
				}
			}
			return list.ToArray();
		}

		/// <summary>
		/// Does nothing here; Unity frees the asset's memory.
		/// </summary>
		public static void UnloadAsset(Object assetToUnload) { }

		public static AsyncOperation UnloadUnusedAssets() { return new AsyncOperation(); }
	}

	public class AsyncOperation : YieldInstruction
	{
		/// <summary>
		/// Always finished here, while Unity's operations report progress until done.
		/// </summary>
		public bool isDone { get { return true; } }
		public float progress { get { return 1f; } }
		public int priority { get; set; }
		public bool allowSceneActivation { get; set; } = true;
	}
}
