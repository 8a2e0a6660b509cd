/*
 * Checks the path from the CDN to the data tables. BootWithCdn points Patcher at the server's CDN
 * folder, and Patcher copies the files listed in bundles.txt into the cache, fetching again only
 * what is missing or older. GameData then reads each table from the cached db bundle through its
 * reader, one per frame. Other tests check the patch states and progress label, error states,
 * decimal parsing under a comma culture, and language switching. LoadBytes and DBReaderItem are
 * fed hand-built tables written by Strings.
 */
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	/// <summary>Patching the bundles from the CDN, loading the data tables of bundle db, switching language.</summary>
	public class DataTests
	{
		/// <summary>
		/// Filled on first use and kept for the whole test run.
		/// </summary>
		static string[] sListed;

		/// <summary>The bundle files that assets/bundles/bundles.txt lists (what the CDN offers).</summary>
		static string[] Listed {
			get {
				// Blank lines and lines starting with # are skipped. The first space-separated
				// field is the file name, and any version field after it is ignored here.
				if (sListed == null)
					sListed = File.ReadAllLines(Path.Combine(Boot.Assets, "bundles", "bundles.txt"))
						.Where(l => l.Trim().Length > 0 && !l.StartsWith("#")).Select(l => l.Split(' ')[0]).ToArray();
				return sListed;
			}
		}

		/// <summary>The CDN at the server stand-in, as IntroManager sets it from the login answer.</summary>
		static GameServer.Server BootWithCdn()
		{
			GameServer.Server server = Boot.Server();
			UnityEngine.Engine.Boot(Boot.Assets);
			// mUrl ends in the resource version folder, and bundles.txt and each file are fetched
			// relative to it.
			Patcher.mUrlRoot = "http://" + WWW.ServerAddress + "/";
			Patcher.mUrl = Patcher.mUrlRoot + "android/assets/" + Version.resVersion + "/";
			return server;
		}

		static bool Running(Patcher p)
		{
			// CHECK and PATCH are the in-progress states; any other state means the run has
			// finished or failed.
			return p.mState == Patcher.PatchState.CHECK || p.mState == Patcher.PatchState.PATCH;
		}

		static Patcher.PatchState RunPatch(Patcher p)
		{
			// Waits at most 300 frames and returns whatever state it reaches, so callers assert
			// success or the expected error.
			p.StartCoroutine(p.StartPatch());
			Engine.RunUntil(() => !Running(p), 300);
			return p.mState;
		}

		static Patcher PatchToCache()
		{
			// A new Patcher on its own GameObject, which must reach COMPLETE before tests read the
			// cache.
			Patcher p = new GameObject("Patcher").AddComponent<Patcher>();
			Assert.Equal(Patcher.PatchState.COMPLETE, RunPatch(p));
			return p;
		}

		static void LoadData()
		{
			GameData.Instance.Load();
			Assert.True(Engine.RunUntil(() => GameData.Instance.isLoaded, 100));
		}

		static void RunToEnd(IEnumerator routine)
		{
			// Steps the enumerator to its end within this call. Yielded values are ignored, so no
			// engine frame passes.
			while (routine.MoveNext()) { }
		}

		/// <summary>A table as GameData.LoadBytes reads it: BinaryWriter strings.</summary>
		static byte[] Strings(params string[] cells)
		{
			// BinaryWriter.Write(string) puts each string's length before it as a 7-bit encoded
			// integer.
			MemoryStream ms = new MemoryStream();
			BinaryWriter w = new BinaryWriter(ms);
			foreach (string c in cells)
				w.Write(c);
			w.Flush();
			return ms.ToArray();
		}

		[Fact]
		public void PatchFetchesEveryBundleFileIntoTheCacheAndASecondRunFetchesNothing()
		{
			BootWithCdn();
			PatchManager manager = new GameObject("PatchManager").AddComponent<PatchManager>();
			manager.mLabel = new GameObject("Label").AddComponent<UILabel>();
			// One frame lets the manager set up its label and Patcher.
			Engine.Frame();
			Assert.Equal("prepare", manager.mLabel.text);

			Patcher patcher = manager.mPatcher;
			manager.StartCoroutine(patcher.StartPatch());
			List<Patcher.PatchState> states = new List<Patcher.PatchState> { patcher.mState };
			List<string> shown = new List<string>();
			// Records each change of state and of label text, so the order of what was shown can
			// be checked afterwards.
			Engine.RunUntil(() => {
				if (states.Last() != patcher.mState) states.Add(patcher.mState);
				if (shown.Count == 0 || shown.Last() != manager.mLabel.text) shown.Add(manager.mLabel.text);
				return !Running(patcher) && manager.mLabel.text == "complete";
			}, 300);

			Assert.Equal(new[] { Patcher.PatchState.CHECK, Patcher.PatchState.PATCH, Patcher.PatchState.COMPLETE }, states);
			Assert.Equal("checking", shown[1]);
			Assert.Equal("complete", shown.Last());
			// Between "checking" and "complete" the label shows percentages. There must be more
			// than two, and each must be higher than the one before.
			List<int> percents = shown.Skip(2).Take(shown.Count - 3).Select(int.Parse).ToList();
			Assert.True(percents.Count > 2 && percents.SequenceEqual(percents.OrderBy(x => x).Distinct()), string.Join(",", shown));
			// GetPatchCount is " (fetched/total)"; here every listed file was fetched.
			Assert.Equal(" (" + Listed.Length + "/" + Listed.Length + ")", patcher.GetPatchCount());
			foreach (string name in Listed)
				Assert.Equal(File.ReadAllBytes(Path.Combine(Boot.Assets, "bundles", name)), File.ReadAllBytes(Patcher.getBundlePath(name)));

			// A second run against a full cache fetches only bundles.txt and counts (0/0).
			WWW.RequestLog.Clear();
			Assert.Equal(Patcher.PatchState.COMPLETE, RunPatch(patcher));
			Assert.Equal(new[] { Patcher.mUrl + "bundles.txt" }, WWW.RequestLog);
			Assert.Equal(" (0/0)", patcher.GetPatchCount());
			Assert.Empty(Engine.Exceptions);
		}

		[Fact]
		public void PatchResumesAfterAFailedFileRefetchesARaisedVersionAndStopsAtARefusingCdn()
		{
			GameServer.Server server = BootWithCdn();
			// The CDN's list is served from a folder of the test's; the files still come from assets/bundles.
			string cdn = Path.Combine(Application.temporaryCachePath, "cdn");
			Directory.CreateDirectory(cdn);
			server.Mount("/android/assets/" + Version.resVersion + "/", cdn);
			// Every file is listed at version 1. The extra zz_lost entry has no file behind it, so
			// its fetch fails and the run ends in PATCH_ERROR with one file missing.
			string[] lines = Listed.Select(n => n + " 1").ToArray();
			File.WriteAllLines(Path.Combine(cdn, "bundles.txt"), lines.Concat(new[] { "db/zz_lost.bytes 1" }));
			Patcher patcher = new GameObject("Patcher").AddComponent<Patcher>();

			Assert.Equal(Patcher.PatchState.PATCH_ERROR, RunPatch(patcher));
			Assert.Equal(" (" + Listed.Length + "/" + (Listed.Length + 1) + ")", patcher.GetPatchCount());

			// The retry fetches only what the cache lacks or holds in an older version.
			lines[0] = Listed[0] + " 2";
			File.WriteAllLines(Path.Combine(cdn, "bundles.txt"), lines);
			WWW.RequestLog.Clear();
			Assert.Equal(Patcher.PatchState.COMPLETE, RunPatch(patcher));
			Assert.Equal(new[] { Patcher.mUrl + "bundles.txt", Patcher.mUrl + Listed[0] }, WWW.RequestLog);

			// With the server stopped, bundles.txt cannot be fetched, so the run fails at the
			// check.
			server.Stop();
			Assert.Equal(Patcher.PatchState.CHECK_ERROR, RunPatch(patcher));
			Assert.Empty(Engine.Exceptions);
		}

		[Fact]
		public void ThumbnailLoaderBuildsItsAtlasesFromThePatchedArtBundles()
		{
			BootWithCdn();
			PatchToCache();
			// Clears atlases held in statics by earlier tests, so the atlases here come from this
			// cache.
			thumbnailLoader.UnLoadAll();
			thumbnailLoader loader = new GameObject("thumbnailLoader").AddComponent<thumbnailLoader>();
			loader.assetBundlePreLoad();
			Engine.RunFrames(5);
			Assert.Empty(Engine.Exceptions);

			UISprite face = null;
			// Both atlases use a material with separate colour and alpha textures, checked by name
			// below.
			thumbnailLoader.setFaceIcon(new[] { new GameObject("face").AddComponent<UISprite>() }, ref face, 2, -1f);
			Assert.Equal("mer_thumbnail_3_item_tex", face.atlas.spriteMaterial.GetTexture("_MainTex").name);
			Assert.Equal("mer_thumbnail_3_item_alpha", face.atlas.spriteMaterial.GetTexture("_AlphaTex").name);
			UISprite icon = new GameObject("icon").AddComponent<UISprite>();
			thumbnailLoader.setIconAtlas(ref icon);
			Assert.Equal("Icon_Dn_tex", icon.atlas.spriteMaterial.GetTexture("_MainTex").name);
		}

		[Fact]
		public void LoadReadsEveryTableFromThePatchedDbBundleOneAFrame()
		{
			BootWithCdn();
			PatchToCache();
			GameData data = GameData.Instance;
			data.Load();
			List<int> progress = new List<int>();
			// Progress is sampled every frame, so each reader's step shows as a distinct value.
			Assert.True(Engine.RunUntil(() => { progress.Add(data.progress); return data.isLoaded; }, 100));
			// 33 readers, one a frame: 0, 3, 6 ... 96 percent.
			Assert.Equal(33, progress.Distinct().Count());

			Assert.Equal("レオン", DataString.Get("HERO_NAME_1001"));
			DataFormHero hero = data.mHeros.GetHero(1001);
			Assert.Equal("レオン", hero.name);
			Assert.Equal(500, hero.baseHp);
			DataFormMercenary slime = data.mMercenaries.GetMercenary(411301);
			Assert.Equal("スライム", slime.name);
			Assert.Equal(2, slime.grade);
			Assert.Equal(2000f, slime.acquire_exp_rate);
			Assert.Equal("タイタンゴーレム", data.mMercenaries.GetMercenary(900001).name);
			DataFormStage stage = data.mStages.GetStage(10101);
			Assert.Equal(1001, stage.fieldNo);
			Assert.Equal(new[] { 101011, 101012, 0 }, stage.waves.Take(3));
			Assert.Equal(53005, data.mWaves.GetWave(101011).mons[0]);
			Assert.Equal("スライム", DataString.Get("MER_NAME_411301"));
			Assert.Equal(1.5f, data.mCutscene.Get(10103).invalue);
			Assert.Equal("斬撃", data.mSkills.Get(1001).name);
			Assert.Equal("ポイントチケット", data.mItems.Get(10001).name);
			Assert.StartsWith("ようこそ", data.mLangDialogue.GetDictionary()[101]);
			Assert.Contains("idiot", DataBadWord.words);
			Assert.Equal(DataString.Get("tip_0"), DataTIP.tips[0]);

			// Rows with status D are left out.
			Assert.Null(data.mHeros.GetHero(1003));
			Assert.Null(data.mMercenaries.GetMercenary(99901));
			Assert.Null(data.mStages.GetStage(10104));
			Assert.Null(data.mWaves.GetWave(999991));
			Assert.Null(data.mItems.Get(99999));
			Assert.Null(data.mSkills.Get(9999));
			Assert.Null(data.mCutscene.Get(10203));
			Assert.Null(data.mAchieve.Get(6));

			Assert.Empty(Engine.Exceptions);
			Assert.Equal(0, Engine.ErrorCount);
		}

		[Fact]
		public void LoadReadsTheTablesDecimalsOnADeviceThatWritesThemWithAComma()
		{
			CultureInfo culture = CultureInfo.CurrentCulture;
			// fr-FR writes decimals with a comma; the assert checks that the table's decimal still
			// reads as 1.5.
			CultureInfo.CurrentCulture = new CultureInfo("fr-FR");
			try
			{
				BootWithCdn();
				PatchToCache();
				LoadData();
				Assert.Equal(1.5f, GameData.Instance.mCutscene.Get(10103).invalue);
			}
			finally
			{
				// Restored in finally, because all tests share the process and run one at a time.
				CultureInfo.CurrentCulture = culture;
			}
		}

		[Fact]
		public void SwapLanguageReloadsEveryTableInTheOtherLanguage()
		{
			BootWithCdn();
			PatchToCache();
			LoadData();
			GameData data = GameData.Instance;

			// The swap clears isLoaded at once, and the tables reload over later frames.
			data.SwapLanguage(GameData.Language.english);
			Assert.False(data.isLoaded);
			Assert.True(Engine.RunUntil(() => data.isLoaded, 100));

			Assert.Equal("Leon", DataString.Get("HERO_NAME_1001"));
			Assert.Equal("Point Ticket", data.mItems.Get(10001).name);
			Assert.StartsWith("Welcome", data.mLangDialogue.GetDictionary()[101]);
			Assert.Equal(53005, data.mWaves.GetWave(101011).mons[0]);
			Assert.Empty(Engine.Exceptions);

			// Asking for the language in use loads nothing.
			data.SwapLanguage(GameData.Language.english);
			Assert.True(data.isLoaded);
			// No DBReaderManager is attached, which the test takes to mean no load began.
			Assert.Null(data.GetComponent<DBReaderManager>());
		}

		[Fact]
		public void LoadBytesReadsCountPlusOneRowsAndNullCellsReadAsZero()
		{
			UnityEngine.Engine.Boot(Boot.Assets);
			Dictionary<string, Dictionary<string, string>> table = new Dictionary<string, Dictionary<string, string>>();
			// Cells: first value 3, column count 3, three column names, then two rows of three.
			// Keys are row indexes "0" and "1", not the id values 7 and 8.
			GameData.LoadBytes(TextAsset.FromBytes(Strings("3", "3", "id", "rate", "name", "7", "1.5", "NULL", "8", "NULL", "x"), "t"), "id", ref table);

			Assert.Equal(new[] { "0", "1" }, table.Keys);
			Dictionary<string, string> first = table["0"], second = table["1"];
			Assert.Equal(7, GameData.GetInt(first, "id"));
			Assert.Equal(1.5f, GameData.GetFloat(first, "rate"));
			// A NULL cell reads as 0 through GetInt and GetFloat, but GetValue returns the text
			// "NULL".
			Assert.Equal(0f, GameData.GetFloat(second, "rate"));
			Assert.Equal("NULL", GameData.GetValue(first, "name"));
			Assert.Equal(0, GameData.GetInt(first, "name"));
			// A column that does not exist gives null from GetValue and 0 from GetInt.
			Assert.Null(GameData.GetValue(first, "missing"));
			Assert.Equal(0, GameData.GetInt(first, "missing"));
			Assert.Equal(0, Engine.ErrorCount);

			// A table shorter than its count keeps the rows read and reports the error.
			table.Clear();
			// The first value is 4 with one column, but only two cells follow. Both rows are kept,
			// and one error is logged.
			GameData.LoadBytes(TextAsset.FromBytes(Strings("4", "1", "id", "7", "8"), "short"), "id", ref table);
			Assert.Equal(2, table.Count);
			Assert.Equal(1, Engine.ErrorCount);
		}

		[Fact]
		public void ItemReaderMapsItsColumnsAndLeavesOutDeletedRows()
		{
			UnityEngine.Engine.Boot(Boot.Assets);
			// The bundle path is made a folder, and the asset loader reads item_info.bytes from
			// it.
			string bundle = Patcher.getBundlePath("items");
			Directory.CreateDirectory(bundle);
			string[] columns = { "status", "item_info_no", "name_id", "desc", "sale_gold", "resale_gold", "max_hp", "recover_sp", "item_info.int", "add1", "add_rate1", "add_value1", "add_turn1", "stat_up_battle_type", "target_type" };
			List<string> cells = new List<string> { "3", columns.Length.ToString() };
			cells.AddRange(columns);
			// Row 501 has status N and is kept. Row 502 has status D and is left out.
			cells.AddRange(new[] { "N", "501", "ITEM_NAME_501", "ITEM_DESC_501", "300", "30", "40", "50", "60", "12", "70", "80", "3", "2", "1" });
			cells.AddRange(new[] { "D", "502", "ITEM_NAME_502", "ITEM_DESC_502", "1", "1", "1", "1", "1", "1", "1", "1", "1", "1", "1" });
			File.WriteAllBytes(Path.Combine(bundle, "item_info.bytes"), Strings(cells.ToArray()));
			// name_id is looked up in DataString.list, so only 501's name resolves.
			DataString.list = new Dictionary<string, string> { { "ITEM_NAME_501", "Potion" } };

			ABManager.AssetLoader loader = ABManager.Instans.GetLoader();
			RunToEnd(loader.LoadAsset("items"));
			DataItem items = new DataItem();
			// Read reports success even though one row is dropped.
			Assert.True(new DBReaderItem(items).Read(loader));

			DataFormItem item = items.Get(501);
			Assert.Equal("Potion", item.name);
			Assert.Equal(300, item.buyGold);
			Assert.Equal(30, item.sellGold);
			Assert.Equal(40, item.hp);
			Assert.Equal(50, item.sp);
			Assert.Equal(60, item.intel);
			Assert.Equal(new[] { 12, 70, 80, 3 }, new[] { item.add1, item.add1_rate, item.add1_value, item.add1_turn });
			Assert.Equal(2, item.battleType);
			Assert.Equal(1, item.who);
			Assert.Null(items.Get(502));
			// DataString.list is static and shared, so it is cleared for later tests.
			DataString.list = null;
		}
	}
}
