// Stand-in for Unity's scenes, prefabs and asset files: assets/scenes.txt entries built into objects, files read as assets, hosts.txt for WWW.
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;

namespace UnityEngine
{
	public static partial class Engine
	{
		// One line of scenes.txt: "name = RootClass[, NamedObject ...]". A named object is a name or
		// a path "a/b", optionally followed by ":Type" parts for components it carries
		// ("Camera:UnityEngine.Camera:UICamera"), "field=value" parts for inspector values of the
		// component before them (see SetSceneField; "active=false" before any component leaves the
		// object inactive, as a panel saved hidden) and a "#Tag" part for its tag ("#MainCamera");
		// the path "." is the root object itself; a type named twice gives the object two such
		// components ("TweenAlpha:TweenAlpha"). In a scene, a path that starts with
		// the root class's name ("RegisterManager/goStep2/mHeroList") is built under the root
		// object; a serialized field of the root (or of its blank objects) takes the named object of
		// its name below its owner. A component named here gets blank objects for its fields after
		// its "field=value" parts, so a field set there ("main=.") leaves no blank behind.
		class SceneEntry
		{
			public string Name;
			public string RootClass;
			public List<string> Named = new List<string>();
		}

		static readonly Dictionary<string, SceneEntry> sEntries = new Dictionary<string, SceneEntry>(StringComparer.OrdinalIgnoreCase);
		static readonly List<string> sSceneOrder = new List<string>();
		static readonly Dictionary<string, GameObject> sPrefabs = new Dictionary<string, GameObject>(StringComparer.OrdinalIgnoreCase);
		static readonly Dictionary<string, Type> sTypeCache = new Dictionary<string, Type>();
		static readonly List<KeyValuePair<string, string>> sHosts = new List<KeyValuePair<string, string>>();
		static Assembly sStubsAssembly = typeof(Engine).Assembly;

		// Scene names of scenes.txt in file order (entries whose name has no '/').
		public static List<string> SceneNames { get { return sSceneOrder; } }

		public static bool HasEntry(string name) { return name != null && sEntries.ContainsKey(name); }

		static void ReadScenes(string file)
		{
			sEntries.Clear();
			sSceneOrder.Clear();
			sPrefabs.Clear();
			if (!File.Exists(file))
			{
				Debug.LogWarning("No scenes file at " + file);
				return;
			}
			foreach (string raw in File.ReadAllLines(file))
			{
				string line = raw.Trim();
				if (line.Length == 0 || line.StartsWith("#") || line.StartsWith("//")) continue;
				int eq = line.IndexOf('=');
				if (eq <= 0) continue;
				SceneEntry e = new SceneEntry();
				e.Name = line.Substring(0, eq).Trim().Replace('\\', '/').Trim('/');
				string[] parts = line.Substring(eq + 1).Split(',');
				e.RootClass = parts[0].Trim();
				for (int i = 1; i < parts.Length; i++)
				{
					string n = parts[i].Trim();
					if (n.Length > 0) e.Named.Add(n);
				}
				if (!sEntries.ContainsKey(e.Name) && e.Name.IndexOf('/') < 0) sSceneOrder.Add(e.Name);
				sEntries[e.Name] = e;
			}
		}

		static void ReadHosts(string file)
		{
			sHosts.Clear();
			if (!File.Exists(file)) return;
			foreach (string raw in File.ReadAllLines(file))
			{
				string line = raw.Trim();
				if (line.Length == 0 || line.StartsWith("#") || line.StartsWith("//")) continue;
				int eq = line.IndexOf('=');
				string key = (eq < 0 ? line : line.Substring(0, eq)).Trim().ToLowerInvariant();
				string value = eq < 0 ? "server" : line.Substring(eq + 1).Trim();
				if (key.Length > 0) sHosts.Add(new KeyValuePair<string, string>(key, value));
			}
		}

		public static int SceneIndex(string name)
		{
			return name == null ? -1 : sSceneOrder.FindIndex(s => string.Equals(s, name, StringComparison.OrdinalIgnoreCase));
		}

		// What Application.LoadLevel does: records the request; the load happens at the end of the
		// current frame.
		internal static void RequestScene(string name)
		{
			RequestedScenes.Add(name);
			PendingScene = name;
		}

		// Loads a scene of scenes.txt now: destroys every object not kept with DontDestroyOnLoad,
		// builds the scene's objects (Awake/OnEnable run; Start comes with the next frame).
		public static bool LoadScene(string name)
		{
			if (PendingScene == name) PendingScene = null;
			SceneEntry e;
			if (name == null || !sEntries.TryGetValue(name, out e))
			{
				Debug.LogError("Level '" + name + "' (-1) couldn't be loaded because it has not been added to the build settings.");
				return false;
			}
			UnloadScene();
			CurrentScene = e.Name;
			SceneHistory.Add(e.Name);
			sLevelLoadTime = Time.sTime;
			BuildEntry(e, false);
			Action<string> handler = SceneLoaded;
			if (handler != null) handler(e.Name);
			int index = SceneIndex(e.Name);
			foreach (MonoBehaviour mb in sBehaviours.ToArray())
			{
				if (!mb.mLive || mb.mDestroyed) continue;
				MethodInfo m = Messages.FindMethod(mb.GetType(), "OnLevelWasLoaded", index, true);
				if (m != null && m.GetParameters().Length == 1) Messages.Invoke(mb, m, index, true);
			}
			return true;
		}

		static void UnloadScene()
		{
			foreach (GameObject go in sObjects.ToArray())
			{
				if (go.mDestroyed || go.mIsAsset || go.mTransform.mParent != null || go.mDontDestroyOnLoad) continue;
				// Objects kept with DontDestroyOnLoad under a destroyed parent stay, at the root.
				foreach (GameObject kept in KeptDescendants(go)) kept.mTransform.SetParent(null, true);
				DestroyGameObject(go);
			}
		}

		static List<GameObject> KeptDescendants(GameObject go)
		{
			List<GameObject> list = new List<GameObject>();
			foreach (Transform ch in go.mTransform.mChildren)
			{
				if (ch.mGameObject.mDontDestroyOnLoad) list.Add(ch.mGameObject);
				else list.AddRange(KeptDescendants(ch.mGameObject));
			}
			return list;
		}

		// The inactive template of a prefab entry of scenes.txt (built once per Boot), or null.
		internal static GameObject GetPrefab(string path)
		{
			if (string.IsNullOrEmpty(path)) return null;
			path = path.Replace('\\', '/').Trim('/');
			GameObject t;
			if (sPrefabs.TryGetValue(path, out t) && !t.mDestroyed) return t;
			SceneEntry e;
			if (!sEntries.TryGetValue(path, out e)) return null;
			t = BuildEntry(e, true);
			sPrefabs[path] = t;
			return t;
		}

		// Builds the objects of an entry. A scene gets its root object (named after the root class)
		// and its named objects at the root; a prefab template is one inactive object (named after
		// the last part of its path) with the named objects as children.
		static GameObject BuildEntry(SceneEntry e, bool template)
		{
			Type rootType = string.IsNullOrEmpty(e.RootClass) || e.RootClass == "-" ? null : FindType(e.RootClass);
			if (rootType == null && !string.IsNullOrEmpty(e.RootClass) && e.RootClass != "-")
				Debug.LogError("scenes.txt: class '" + e.RootClass + "' of '" + e.Name + "' not found");
			string rootName = template ? e.Name.Substring(e.Name.LastIndexOf('/') + 1) : (rootType != null ? rootType.Name : e.Name);

			List<GameObject> built = new List<GameObject>();
			HashSet<GameObject> outerNamed = new HashSet<GameObject>(sNamedBuilt);
			sNamedBuilt.Clear();
			GameObject root = new GameObject(rootName, true);
			root.mIsAsset = template;
			try
			{
				foreach (string n in e.Named)
				{
					string[] parts = n.Split(':');
					string path = parts[0].Trim().Trim('/');
					if (path.Length == 0) continue;
					bool underRoot = !template && path.StartsWith(rootName + "/", StringComparison.Ordinal);
					GameObject named = path == "." ? root : template ? MakePath(root, path, null)
						: underRoot ? MakePath(root, path.Substring(rootName.Length + 1), null) : MakePath(null, path, built);
					Component last = null;
					// A component added here gets its blank objects after its "field=value" parts, so a
					// field set there (a back reference "main=.") leaves no blank behind.
					Component toFill = null;
					Dictionary<Type, int> listed = new Dictionary<Type, int>();
					for (Transform t = named.mTransform; t != null && t != root.mTransform; t = t.mParent) sNamedBuilt.Add(t.mGameObject);
					for (int i = 1; i < parts.Length; i++)
					{
						if (parts[i].Trim().StartsWith("#")) { named.tag = parts[i].Trim().Substring(1); continue; }
						if (last == null && parts[i].Trim() == "active=false") { named.mActiveSelf = false; continue; }
						if (parts[i].Contains("=")) { SetSceneField(last, parts[i], root, e.Name); continue; }
						Type ct = FindType(parts[i].Trim());
						if (ct == null) { Debug.LogError("scenes.txt: class '" + parts[i].Trim() + "' of '" + e.Name + "' not found"); continue; }
						if (toFill != null) FillFields(toFill, named, 0, RootChain(root, rootType));
						toFill = null;
						// The Nth mention of a type on one object is its Nth component of that type.
						int nth;
						listed.TryGetValue(ct, out nth);
						listed[ct] = nth + 1;
						Component[] have = named.GetComponents(ct);
						last = have.Length > nth ? have[nth] : null;
						if (last != null) continue;
						toFill = last = named.AddComponentInternal(ct, false);
					}
					if (toFill != null) FillFields(toFill, named, 0, RootChain(root, rootType));
				}
				// The root class named on "." already (to be referred to by "field=." parts) is not added twice.
				if (rootType != null && root.GetComponent(rootType) == null)
				{
					Component c = root.AddComponentInternal(rootType, false);
					if (c != null) FillFields(c, root, 0);
				}
			}
			finally
			{
				sNamedBuilt.Clear();
				sNamedBuilt.UnionWith(outerNamed);
				if (!template)
				{
					foreach (GameObject go in built) go.mHidden = false;
					root.mHidden = false;
				}
			}
			if (!template)
			{
				foreach (GameObject go in built) go.RefreshActiveState();
				root.RefreshActiveState();
			}
			return root;
		}

		// Finds or creates the object at path "a/b/c" under parent (or at the root of the scene,
		// where new roots are built hidden and collected in builtRoots).
		static GameObject MakePath(GameObject parent, string path, List<GameObject> builtRoots)
		{
			GameObject cur = parent;
			foreach (string part in path.Split('/'))
			{
				if (part.Length == 0) continue;
				GameObject next = null;
				if (cur != null)
				{
					Transform t = cur.mTransform.Find(part);
					if (t != null) next = t.mGameObject;
				}
				else
				{
					foreach (GameObject r in builtRoots)
						if (r.name == part) { next = r; break; }
				}
				if (next == null)
				{
					next = new GameObject(part, true);
					if (cur != null)
					{
						next.mTransform.AttachTo(cur.mTransform);
						next.mHidden = false;
					}
					else builtRoots.Add(next);
				}
				cur = next;
			}
			return cur;
		}

		static bool IsObjectType(Type t)
		{
			return t == typeof(GameObject) || (typeof(Component).IsAssignableFrom(t) && !t.IsAbstract);
		}

		// Fills the null serialized fields (public or [SerializeField], declared in the game's
		// code) of a GameObject or component type with blank objects: a child object named after
		// the field, carrying the component. Arrays and lists that are null become empty; null
		// entries of arrays that have a size get blank objects too. Game components made this way
		// are filled in turn, a few levels deep.
		static void FillFields(Component comp, GameObject owner, int depth)
		{
			FillFields(comp, owner, depth, new List<Type>());
		}

		// chain: the component types being filled above this one; a field of one of those types (a
		// back or self reference) is left null.
		static void FillFields(Component comp, GameObject owner, int depth, List<Type> chain)
		{
			chain.Add(comp.GetType());
			foreach (FieldInfo f in Cloner.AllInstanceFields(comp.GetType()))
			{
				if (f.DeclaringType.Assembly == sStubsAssembly) continue;
				if (!Cloner.IsSerializedField(f) || f.IsDefined(typeof(HideInInspector), false)) continue;
				if (sLeftEmpty.Contains(new KeyValuePair<Component, FieldInfo>(comp, f))) continue;
				Type ft = f.FieldType;
				object v = f.GetValue(comp);
				if (IsObjectType(ft) && (InChain(ft, chain) || IsSceneRoot(ft))) continue;
				if (IsObjectType(ft))
				{
					if (v == null || ((Object)v).mDestroyed)
					{
						Object blank = MakeBlank(ft, f.Name, owner, depth, chain);
						if (blank != null) f.SetValue(comp, blank);
					}
				}
				else if (ft.IsArray && ft.GetArrayRank() == 1 && IsObjectType(ft.GetElementType()))
				{
					Type et = ft.GetElementType();
					if (v == null) f.SetValue(comp, Array.CreateInstance(et, 0));
					else
					{
						Array a = (Array)v;
						for (int i = 0; i < a.Length && !InChain(et, chain); i++)
							if (a.GetValue(i) == null) a.SetValue(MakeBlank(et, f.Name + i, owner, depth, chain), i);
					}
				}
				else if (ft.IsGenericType && ft.GetGenericTypeDefinition() == typeof(List<>) && v == null
					&& (IsObjectType(ft.GetGenericArguments()[0]) || typeof(Object).IsAssignableFrom(ft.GetGenericArguments()[0])))
				{
					f.SetValue(comp, Activator.CreateInstance(ft));
				}
			}
		}

		// Once the root class is on the root (named on "."), a field of its type in a named object's
		// blank objects is a back reference to the root, left null like those of the root's own.
		static List<Type> RootChain(GameObject root, Type rootType)
		{
			List<Type> chain = new List<Type>();
			if (rootType != null && root.GetComponent(rootType) != null) chain.Add(rootType);
			return chain;
		}

		// Named objects of the entry being built (and the objects on their paths).
		static readonly HashSet<GameObject> sNamedBuilt = new HashSet<GameObject>();

		// A named object of the entry being built called name, anywhere below parent; null if none.
		static GameObject FindNamedBelow(Transform parent, string name)
		{
			foreach (Transform ch in parent.mChildren)
			{
				if (ch.mGameObject.name == name && sNamedBuilt.Contains(ch.mGameObject)) return ch.mGameObject;
				GameObject found = FindNamedBelow(ch, name);
				if (found != null) return found;
			}
			return null;
		}

		// A field of a scene's root class (a prefab's or a popup's "main") refers to the scene the
		// object is used in: it gets no blank, which would run that scene's code a second time.
		static bool IsSceneRoot(Type t)
		{
			if (!typeof(MonoBehaviour).IsAssignableFrom(t)) return false;
			foreach (string scene in sSceneOrder)
			{
				SceneEntry e;
				if (sEntries.TryGetValue(scene, out e) && e.RootClass != "-" && FindType(e.RootClass) == t) return true;
			}
			return false;
		}

		static bool InChain(Type t, List<Type> chain)
		{
			if (t == typeof(GameObject) || t == typeof(Transform) || t == typeof(Component)) return false;
			foreach (Type c in chain)
				if (t.IsAssignableFrom(c) || c.IsAssignableFrom(t)) return true;
			return false;
		}

		static Object MakeBlank(Type t, string name, GameObject owner, int depth, List<Type> chain)
		{
			// A named object already there under that name is used.
			Transform existing = owner.mTransform.Find(name);
			GameObject go = existing != null && existing.mParent == owner.mTransform ? existing.mGameObject : FindNamedBelow(owner.mTransform, name);
			if (go == null)
			{
				go = new GameObject(name, true);
				go.mTransform.AttachTo(owner.mTransform);
				go.mHidden = false;
			}
			if (t == typeof(GameObject)) return go;
			Component have = go.GetComponent(t);
			if (have != null) return have;
			if (t == typeof(Transform) || t == typeof(Component)) return go.mTransform;
			Component c = go.AddComponentInternal(t, false);
			if (c != null && depth < 3 && t.Assembly != sStubsAssembly) FillFields(c, go, depth + 1, new List<Type>(chain));
			return c;
		}

		// ---- types ----

		// A type by full name (namespace included, nested types with '+' or '.'), else by short
		// name, over every loaded assembly (and the assemblies next to the program).
		public static Type FindType(string name)
		{
			if (string.IsNullOrEmpty(name)) return null;
			Type t;
			if (sTypeCache.TryGetValue(name, out t)) return t;
			t = SearchType(name);
			if (t == null)
			{
				LoadSiblingAssemblies();
				t = SearchType(name);
			}
			if (t != null) sTypeCache[name] = t;
			return t;
		}

		static Type SearchType(string name)
		{
			Assembly[] asms = AppDomain.CurrentDomain.GetAssemblies();
			foreach (Assembly a in asms)
			{
				Type t = a.GetType(name, false);
				if (t != null) return t;
			}
			Type byShort = null;
			foreach (Assembly a in asms)
			{
				if (a.IsDynamic) continue;
				foreach (Type t in SafeTypes(a))
				{
					if (t.FullName == null) continue;
					if (t.FullName.Replace('+', '.') == name) return t;
					if (byShort == null && t.Name == name && typeof(Component).IsAssignableFrom(t)) byShort = t;
				}
			}
			return byShort;
		}

		static Type[] SafeTypes(Assembly a)
		{
			try
			{
				return a.GetTypes();
			}
			catch (ReflectionTypeLoadException e)
			{
				return Array.FindAll(e.Types, t => t != null);
			}
		}

		static bool sSiblingsLoaded;

		static void LoadSiblingAssemblies()
		{
			if (sSiblingsLoaded) return;
			sSiblingsLoaded = true;
			HashSet<string> loaded = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
			foreach (Assembly a in AppDomain.CurrentDomain.GetAssemblies()) loaded.Add(a.GetName().Name);
			foreach (string dll in Directory.GetFiles(AppContext.BaseDirectory, "*.dll"))
			{
				string n = Path.GetFileNameWithoutExtension(dll);
				if (loaded.Contains(n) || n.StartsWith("System") || n.StartsWith("Microsoft") || n.StartsWith("xunit") || n.StartsWith("testhost")) continue;
				try
				{
					Assembly.Load(new AssemblyName(n));
				}
				catch (Exception) { }
			}
		}

		// ---- asset files ----

		static readonly string[] sTextFirst = { ".txt", ".bytes", ".json", ".csv", ".xml", ".tsv" };

		// The file for path (no extension, or with its extension) under dir, names matched ignoring
		// case; null when there is none.
		internal static string FindAssetFile(string dir, string path)
		{
			if (string.IsNullOrEmpty(dir) || path == null || !Directory.Exists(dir)) return null;
			path = path.Replace('\\', '/').Trim('/');
			string exact = Path.Combine(dir, path);
			if (File.Exists(exact)) return exact;
			string folder = dir;
			string[] parts = path.Split('/');
			for (int i = 0; i < parts.Length - 1; i++)
			{
				string next = null;
				foreach (string d in Directory.GetDirectories(folder))
				{
					string dn = Path.GetFileName(d);
					if (dn == parts[i]) { next = d; break; }
					if (next == null && string.Equals(dn, parts[i], StringComparison.OrdinalIgnoreCase)) next = d;
				}
				if (next == null) return null;
				folder = next;
			}
			string stem = parts[parts.Length - 1];
			string best = null;
			int bestRank = int.MaxValue;
			foreach (string f in Directory.GetFiles(folder))
			{
				if (f.EndsWith(".meta", StringComparison.OrdinalIgnoreCase)) continue;
				string fs = Path.GetFileNameWithoutExtension(f);
				if (!string.Equals(fs, stem, StringComparison.OrdinalIgnoreCase)) continue;
				int rank = Array.IndexOf(sTextFirst, Path.GetExtension(f).ToLowerInvariant());
				if (rank < 0) rank = sTextFirst.Length;
				if (fs != stem) rank += 100;
				if (rank < bestRank) { best = f; bestRank = rank; }
			}
			return best;
		}

		internal static Object LoadFileAsset(string file, Type type)
		{
			return LoadBytesAsset(File.ReadAllBytes(file), file, type);
		}

		static bool IsImage(string ext) { return ext == ".png" || ext == ".jpg" || ext == ".jpeg"; }

		// An asset of the asked type from file bytes: TextAsset, Texture2D (images), or a blank
		// object of another asset type; null for GameObject and component types.
		internal static Object LoadBytesAsset(byte[] bytes, string file, Type type)
		{
			string stem = Path.GetFileNameWithoutExtension(file);
			string ext = Path.GetExtension(file).ToLowerInvariant();
			if (type == null) type = typeof(Object);
			if (type == typeof(GameObject) || typeof(Component).IsAssignableFrom(type)) return null;
			if (type == typeof(TextAsset) || (type == typeof(Object) && !IsImage(ext)))
				return TextAsset.FromBytes(bytes, stem);
			if (type == typeof(Object) || type == typeof(Texture) || type == typeof(Texture2D))
			{
				Texture2D tex = new Texture2D(2, 2);
				tex.LoadImage(bytes);
				tex.name = stem;
				return tex;
			}
			if (type.IsAbstract || !typeof(Object).IsAssignableFrom(type)) return null;
			Object o = CreateInstance(type) as Object;
			if (o != null) o.name = stem;
			return o;
		}

		// ---- hosts ----

		static bool IsLoopback(string host)
		{
			host = host.Trim('[', ']').ToLowerInvariant();
			return host == "localhost" || host == "::1" || host.StartsWith("127.");
		}

		// "host:port" to send a request for uri to, or null when the host may not be reached:
		// loopback goes as is, a host named in hosts.txt goes to WWW.ServerAddress (or to the
		// loopback address the line names), anything else is refused.
		internal static string ResolveHost(Uri uri)
		{
			string host = uri.Host.ToLowerInvariant();
			if (IsLoopback(host)) return (host.Contains(":") ? "[" + host.Trim('[', ']') + "]" : host) + ":" + uri.Port;
			foreach (KeyValuePair<string, string> h in sHosts)
			{
				string key = h.Key;
				int port = -1;
				int colon = key.LastIndexOf(':');
				if (colon > 0 && int.TryParse(key.Substring(colon + 1), out port)) key = key.Substring(0, colon);
				else port = -1;
				bool match = key == "*" || key == host || (key.StartsWith("*.") && host.EndsWith(key.Substring(1)));
				if (!match || (port >= 0 && port != uri.Port)) continue;
				string target = h.Value;
				if (target.Length == 0 || string.Equals(target, "server", StringComparison.OrdinalIgnoreCase)) return WWW.ServerAddress;
				string targetHost = target.Contains(":") && !target.StartsWith("[") ? target.Substring(0, target.LastIndexOf(':')) : target;
				return IsLoopback(targetHost) ? target : null;
			}
			return null;
		}
	}
}
