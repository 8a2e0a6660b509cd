/*
 * Loads game assets either from Resources by a "folder/id" path or from asset bundle files on
 * local disk, through one lazily created singleton. A caller gets a new AssetLoader and runs
 * LoadAsset as a coroutine. It then checks isDone and error before pulling typed objects out with
 * ExtracT. Each loader holds at most one bundle and releases it when a new load starts.
 */
using UnityEngine;
using System.Collections;

public class ABManager : MonoBehaviour {

	public const string FOLDER_UI_LV1 = "UI_LV1";
	public const string FOLDER_ATLAS = "Atlas";
	public const string FOLDER_AVATAR3D = "avatar3d";
	public const string FOLDER_MAP = "Map";
	public const string FOLDER_AVATAR = "Avatar";
	public const string PLACEMENT_SLOT_MER = "PlacementSlotMer";
	public const string ITEM_SLOT4SHOP = "ItemSlot4Shop";
	public const string PLACEMENT_SLOT_FRIEND = "PlacementSlotFriend";
	public const string ITEM_SLOT = "ItemSlot";
	public const string FIELD_WORLD = "field_world";
	public const string AVATAR_BONE = "AvatarBone";
	public const string AVATAR_BONE_WIDTH_UI = "AvatarBoneWidthUI";
	public const string AVATAR_SLOT = "AvatarSlot";
	public const string BATTLESHOP_ITEM_SLOT = "ItemSlot4BattleShop";
	public const string MERSHOP_STAR_GACHA_SLOT = "mershopSlot";
	public const string ITEM_SLOT_BG = "ItemSlotBg";
	public const string SCREEN_LOCK = "ScreenLock";
	public const string DB = "db/";

	private static ABManager _this;
	/// <summary>
	/// On first access, creates a GameObject that persists across scene loads and attaches the
	/// singleton component to it.
	/// </summary>
	public static ABManager Instans {
		get {
			if (_this == null) {
				GameObject obj = new GameObject ("ABManager");
				DontDestroyOnLoad (obj);
				_this = obj.AddComponent<ABManager>();
			}
			return _this;
		}
	}

	/// <summary>
	/// AddComponent runs Awake before _this is assigned, so the first instance passes this check
	/// and any later ABManager throws.
	/// </summary>
	void Awake () {
		if (_this != null) {
			throw new System.Exception("error[ABManager]");
		}
	}

	public AssetLoader GetLoader() {
		return new AssetLoader();
	}

	public T Get <T>(string rootFolder, string id) where T : Object {
		// For example, Get<Sprite>("Atlas", "icon") loads "Atlas/icon"; the result is null if
		// nothing of type T is found there.
		return Resources.Load(rootFolder + "/" + id, typeof(T)) as T;
	}


	public class AssetLoader {
		public bool isDone;
		public string error;
		
		private AssetBundle asset;
		
		public IEnumerator LoadAsset(string assetName) {
			isDone = false;
			error = null;
			// Releases the previous bundle so the loader never holds two at once.
			Unload();

			string prefix = "file://";
			string path = prefix + Patcher.getBundlePath(assetName);
			WWW www = new WWW(path);

			yield return www;

			if(www.error != null){
				// isDone is set even on failure, so code waiting on it stops; asset stays null.
				isDone = true;
				error = www.error;
				yield break;
			}
			
			while (!www.isDone) {
				yield return 0;
			}
			
			asset = www.assetBundle;
			www = null;
			isDone = true;
		}

		public IEnumerator LoadAsset(string assetName, string type) {
			isDone = false;
			error = null;
			Unload();
			
			string prefix = "file://";
			// The type string is appended to the name with no separator.
			string path = prefix + Patcher.getBundlePath(assetName + type);
			WWW www = new WWW(path);
			
			yield return www;

			if(www.error != null){
				isDone = true;
				error = www.error;
				yield break;
			}
			while (!www.isDone) {
				yield return 0;
			}
			
			asset = www.assetBundle;
			www = null;
			isDone = true;
		}

		public void Unload() {
			if (asset != null) {
				// Passing false frees the bundle but keeps objects already extracted from it
				// alive.
				asset.Unload(false);
				asset = null;
			}
		}

		public T ExtracT<T>(string id) where T : Object {
			// Returns null before any load completes or after a failed load.
			if (asset == null) {
				return null;
			}
			
			T go = asset.Load(id, typeof(T)) as T;
			return go;
		}

		public AssetBundle getAssetBundle() {
			return asset;
		}
	}
}
