// Stand-in for Unity's AssetBundle: a bundle is a folder (or a zip file) whose files load by name without extension.
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;

namespace UnityEngine
{
	public partial class AssetBundle : Object
	{
		string mBundleName;
		string mFolder;
		Dictionary<string, byte[]> mZipEntries;
		readonly Dictionary<string, Object> mLoaded = new Dictionary<string, Object>(StringComparer.OrdinalIgnoreCase);
		bool mUnloaded;

		AssetBundle() { }

		public static AssetBundle LoadFromFolder(string path)
		{
			if (string.IsNullOrEmpty(path) || !Directory.Exists(path)) return null;
			AssetBundle b = new AssetBundle();
			b.mFolder = Path.GetFullPath(path);
			b.mBundleName = Path.GetFileName(b.mFolder.TrimEnd('/', '\\'));
			b.name = b.mBundleName;
			return b;
		}

		public static AssetBundle LoadFromFile(string path)
		{
			if (Directory.Exists(path)) return LoadFromFolder(path);
			if (!File.Exists(path)) return null;
			AssetBundle b = CreateFromMemoryImmediate(File.ReadAllBytes(path));
			if (b != null) b.SetBundleName(Path.GetFileNameWithoutExtension(path));
			return b;
		}

		public static AssetBundle CreateFromFile(string path) { return LoadFromFile(path); }

		// Reads a zip archive held in memory.
		public static AssetBundle CreateFromMemoryImmediate(byte[] binary)
		{
			// Only zip data starting with PK is read here, and other bytes give null, whereas
			// Unity reads its own bundle format.
			if (binary == null || binary.Length < 4 || binary[0] != 'P' || binary[1] != 'K') return null;
			try
			{
				AssetBundle b = new AssetBundle();
				b.mZipEntries = new Dictionary<string, byte[]>(StringComparer.OrdinalIgnoreCase);
				using (ZipArchive zip = new ZipArchive(new MemoryStream(binary), ZipArchiveMode.Read))
				{
					foreach (ZipArchiveEntry e in zip.Entries)
					{
						if (e.FullName.EndsWith("/")) continue;
						using (Stream s = e.Open())
						using (MemoryStream ms = new MemoryStream())
						{
							s.CopyTo(ms);
							b.mZipEntries[e.FullName.Replace('\\', '/')] = ms.ToArray();
						}
					}
				}
				b.mBundleName = "";
				return b;
			}
			catch (InvalidDataException)
			{
				return null;
			}
		}

		internal void SetBundleName(string bundleName)
		{
			mBundleName = bundleName;
			name = bundleName;
		}

		/// <summary>
		/// Always null in this stub, unlike Unity, which gives the bundle's main asset.
		/// </summary>
		public Object mainAsset { get { return null; } }

		public bool Contains(string name) { return FindEntry(name) != null || Engine.GetPrefab(PrefabKey(name)) != null; }

		public Object Load(string name) { return Load(name, typeof(Object)); }

		public T Load<T>(string name) where T : Object { return Load(name, typeof(T)) as T; }

		public Object Load(string name, Type type)
		{
			if (mUnloaded || string.IsNullOrEmpty(name)) return null;
			type = type ?? typeof(Object);
			if (type == typeof(Object) || type == typeof(GameObject) || typeof(Component).IsAssignableFrom(type))
			{
				// A prefab in a bundle is the scenes.txt entry "<bundle>/<name>".
				GameObject template = Engine.GetPrefab(PrefabKey(name));
				if (template != null)
					return type == typeof(Object) || type == typeof(GameObject) ? (Object)template : template.GetComponent(type);
				if (type != typeof(Object)) return null;
			}
			string entry = FindEntry(name);
			if (entry == null) return null;
			string key = entry + "|" + type.FullName;
			Object asset;
			if (!mLoaded.TryGetValue(key, out asset))
			{
				asset = mFolder != null ? Engine.LoadFileAsset(entry, type) : Engine.LoadBytesAsset(mZipEntries[entry], entry, type);
				mLoaded[key] = asset;
			}
			return asset;
		}

		public Object LoadAsset(string name, Type type) { return Load(name, type); }
		public T LoadAsset<T>(string name) where T : Object { return Load(name, typeof(T)) as T; }

		public Object[] LoadAll() { return LoadAll(typeof(Object)); }

		public Object[] LoadAll(Type type)
		{
			List<Object> list = new List<Object>();
			IEnumerable<string> names = mFolder != null ? Directory.GetFiles(mFolder, "*", SearchOption.AllDirectories) : (IEnumerable<string>)mZipEntries.Keys;
			foreach (string f in names)
			{
				Object o = Load(Path.GetFileNameWithoutExtension(f), type);
				if (o != null && !list.Contains(o)) list.Add(o);
			}
			return list.ToArray();
		}

		public void Unload(bool unloadAllLoadedObjects)
		{
			// The argument is ignored here, so assets already handed out stay usable, while Unity
			// destroys them when it is true.
			mUnloaded = true;
			mLoaded.Clear();
		}

		string PrefabKey(string name) { return (mBundleName ?? "") + "/" + name; }

		// The path (folder) or entry name (zip) of the file called name, matched without extension
		// and ignoring case, searched in subfolders too.
		string FindEntry(string name)
		{
			name = name.Replace('\\', '/');
			if (mFolder != null)
			{
				string f = Engine.FindAssetFile(mFolder, name);
				if (f != null) return f;
				string wanted = Path.GetFileName(name);
				foreach (string file in Directory.GetFiles(mFolder, "*", SearchOption.AllDirectories))
					if (string.Equals(Path.GetFileNameWithoutExtension(file), wanted, StringComparison.OrdinalIgnoreCase)) return file;
				return null;
			}
			string best = null;
			foreach (string e in mZipEntries.Keys)
			{
				string stem = e.Contains(".") ? e.Substring(0, e.LastIndexOf('.')) : e;
				if (string.Equals(stem, name, StringComparison.OrdinalIgnoreCase)) return e;
				if (best == null && string.Equals(Path.GetFileName(stem), Path.GetFileName(name), StringComparison.OrdinalIgnoreCase)) best = e;
			}
			return best;
		}
	}
}
