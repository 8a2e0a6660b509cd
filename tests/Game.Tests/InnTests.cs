/*
 * Drives the inn scene end to end against an in-process game server. Each test seeds a fresh
 * server and player, creates mercenaries and items directly in the server state, enters the inn
 * through the village, and then fires UI handlers by SendMessage or clicks. After each action the
 * tests compare three things that must agree: the requests the server logged (by command number),
 * the server's player and mercenary records, and the client's GameInfo and on-screen labels.
 * Helpers run the engine clock after taps so popups and scene changes settle before the next
 * lookup, and every test ends by asserting the engine recorded no exceptions.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using SYVEVIO;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	/// <summary>
	/// The inn: the mercenary list and what is done to a mercenary there: level up by
	/// feeding, evolve, dismiss, merge into essence, stat and LP items, revival, skill up, the
	/// representative, more slots; then the rules they rest on.
	/// </summary>
	public class InnTests
	{
		/// <summary>
		/// Replaced by SeedPlayer in every test, so no server state carries over between tests;
		/// Sent reads its request log.
		/// </summary>
		GameServer.Server server;
		/// <summary>
		/// The server-side player record; tests change its gold, stars and selected mercenary
		/// directly to set up cases the client does not yet know of.
		/// </summary>
		GameServer.User player;

		/// <summary>
		/// Must run before Mer, Sent or EnterInn, since they all read server or player; every test
		/// calls it first.
		/// </summary>
		void SeedPlayer()
		{
			server = Boot.Server();
			player = server.State.AddPlayer(LGExtension.LoginMid, "Innkeeper", 1001);
		}

		/// <summary>A mercenary of the player (mercenary_info: 411301 slime ★2, 411302 king slime
		/// ★3, 29801 iron golem ★1, 22903 rock turtle ★2, 53005 fire imp ★1, 52302 spirit stone,
		/// 30001 commander, 19986 dragon ★5, 19926 holy knight ★4).</summary>
		GameServer.Mercenary Mer(int infoNo, int level = 1, int lp = 5)
		{
			// The mercenary is created only in the server state. Every test calls Mer before
			// EnterInn, so the mercenaries already exist when the login and inn entry happen.
			GameServer.Mercenary m = server.State.AddMercenary(player, infoNo, level);
			// LP defaults to 5; tests pass 0 for a downed mercenary (revival) or a low value as
			// the start of an LP refill.
			m.Lp = lp;
			return m;
		}

		/// <summary>The player logs in, and taps the inn in the village.</summary>
		Inn EnterInn()
		{
			// Boot.Village performs the login and returns the village, from which GoToInn enters
			// the inn.
			return GoToInn(Boot.Village());
		}

		/// <summary>Out of the inn by its back button, and back in from the village.</summary>
		static Inn ReenterInn()
		{
			// The Inn is looked up live rather than passed in, and callers keep the returned one,
			// as the lock test does by reassigning its variable after each re-entry.
			UICamera.Click(UnityEngine.Object.FindObjectOfType<Inn>().transform.Find("GlobalInfo/6 exit_Button").gameObject);
			// Fails the test if the village scene does not load within RunUntil's limit of 600;
			// the extra second lets it settle before its Villiage object is looked up.
			Assert.True(Engine.RunUntil(() => Engine.CurrentScene == "village", 600));
			Engine.RunSeconds(1f);
			return GoToInn(UnityEngine.Object.FindObjectOfType<Villiage>());
		}

		static Inn GoToInn(Villiage village)
		{
			// Calls the village's own GoToInn handler by message, then waits the same way for the
			// inn scene.
			village.SendMessage("GoToInn");
			Assert.True(Engine.RunUntil(() => Engine.CurrentScene == "inn", 600));
			Engine.RunSeconds(1f);
			return UnityEngine.Object.FindObjectOfType<Inn>();
		}

		/// <summary>The open message popup saying text, after a short wait.</summary>
		static Popup PopupSaying(string text)
		{
			// The wait lets a popup opened by the previous step be created and given its text
			// before the search.
			Engine.RunSeconds(0.3f);
			// Only open popups with exactly this text match, so a closed popup still in the scene
			// with the same text is not found again; FirstOrDefault yields null when none matches.
			Popup popup = UnityEngine.Object.FindObjectsOfType<Popup>().FirstOrDefault(p => !p.isClosed && p.txt.text == text);
			// On failure the message lists the text of every open popup, showing what appeared
			// instead of the expected one.
			Assert.True(popup != null, "no popup \"" + text + "\"; open: " + string.Join(" | ",
				UnityEngine.Object.FindObjectsOfType<Popup>().Where(p => !p.isClosed).Select(p => p.txt.text)));
			return popup;
		}

		static void Ok(string text)
		{
			// Confirms with the OK button, then gives the resulting request and UI update 0.3
			// seconds before the test reads any state.
			PopupSaying(text).OkClick();
			Engine.RunSeconds(0.3f);
		}

		static void Tap(Component c, string handler)
		{
			// Passes the component's own object as the message argument, then runs 0.3 seconds so
			// the handler's popup or panel is up.
			c.SendMessage(handler, c.gameObject);
			Engine.RunSeconds(0.3f);
		}

		static void Click(InnMerSlot slot)
		{
			// No engine time runs after the click, so tests read its direct effects at once, such
			// as the info box name; anything that needs frames is waited for by the next Ok or
			// PopupSaying.
			slot.SendMessage("OnClick");
		}

		static InnMerSlot SlotOf(IEnumerable<InnMerSlot> slots, GameServer.Mercenary m)
		{
			// Slots are matched by mercenary number, not position, so list order does not matter;
			// the result is null when the mercenary is not listed, which the level-up test uses to
			// show a mercenary is left out.
			return slots.FirstOrDefault(s => s.mer.mMerNo == m.MercenaryNo);
		}

		static List<InnMerSlot> SlotsUnder(UIGrid grid)
		{
			// Reads the grid's children directly, so slots whose objects are inactive are
			// included; tests check activeSelf to tell a filtered-out mercenary from a shown one.
			List<InnMerSlot> list = new List<InnMerSlot>();
			foreach (Transform t in grid.transform)
				list.Add(t.GetComponent<InnMerSlot>());
			return list;
		}

		/// <summary>The digits a row of number sprites shows ("ui_base_status_2" ... -> "025").</summary>
		static string Digits(UISprite[] nos)
		{
			// Inactive digit sprites are skipped and each active one adds the last character of
			// its sprite name: sprites ending in 0, 2 and 5 give "025", so "020" means three
			// active sprites.
			return string.Concat(nos.Where(n => n.gameObject.activeSelf).Select(n => n.spriteName.Substring(n.spriteName.Length - 1)));
		}

		List<GameServer.Request> Sent(int cmd)
		{
			// Filters under a lock on the state object and copies the matches with ToList, so
			// assertions work on a snapshot that later requests do not change.
			lock (server.State)
				return server.Requests.Where(r => r.Cmd == cmd).ToList();
		}

		static List<long> Nos(GameServer.Request req, string name)
		{
			// The named field must hold a JSON array; each element goes through Request.ToLong, so
			// the list compares directly with MercenaryNo values.
			return ((System.Text.Json.Nodes.JsonArray)req[name]).Select(n => GameServer.Request.ToLong(n)).ToList();
		}

		static void AssertNoExceptions()
		{
			// Joins each exception message with its stack trace so a failing test shows where the
			// engine threw.
			Assert.True(Engine.Exceptions.Count == 0, string.Join("\n", Engine.Exceptions.Select(e => e.Message + e.StackTrace)));
		}

		// ---- what the inn does ----

		[Fact]
		public void InnListsTheMercenariesWithTheirSlotCount()
		{
			SeedPlayer();
			GameServer.Mercenary slime = Mer(411301, 7);
			GameServer.Mercenary golem = Mer(29801, 3);
			player.SelectedMercenaryNo = (int)golem.MercenaryNo;
			Inn inn = EnterInn();

			Assert.Equal("inn", Engine.CurrentScene);
			// With no sort chosen, the names here appear in the order the mercenaries were seeded.
			Assert.Equal(new[] { "スライム", "アイアンゴーレム" }, inn._slots.Select(s => s.txtName.text));
			// Two mercenaries give "002"; "020" is the starting slot maximum, which the
			// slot-extend test raises to "025".
			Assert.Equal("002", Digits(inn.nosMserSlotCnt));
			Assert.Equal("020", Digits(inn.nosMserSlotMaxCnt));
			// The representative is the one chosen and shown.
			Assert.True(SlotOf(inn._slots, golem).isRepresent);
			Assert.Same(SlotOf(inn._slots, golem), inn.currentSlot);
			Assert.Equal("アイアンゴーレム", inn.infoBox.statTxtName.text);

			// A slot tap switches the info box to that mercenary with no engine time needed.
			Click(SlotOf(inn._slots, slime));
			Assert.Equal("スライム", inn.infoBox.statTxtName.text);
			AssertNoExceptions();
		}

		[Fact]
		public void LevelUpByFeedingUsesUpTheChosenMercenaries()
		{
			SeedPlayer();
			GameServer.Mercenary slime = Mer(411301);
			GameServer.Mercenary golem = Mer(29801);
			GameServer.Mercenary slime2 = Mer(411301);
			Inn inn = EnterInn();
			Click(SlotOf(inn._slots, slime));
			Tap(inn, "OnLevel");
			PopupMerLevelUp lv = inn.sceneLv;
			Assert.True(lv.gameObject.activeSelf);
			// Two candidates: the slime being fed is not offered as its own material.
			Assert.Equal(2, lv._slots.Count);

			// A golem of another battle type gives half its exp (25), a slime all (100): past the
			// 120 of level 1, for 2 x grade 2 x 10 gold.
			Click(SlotOf(lv._slots, golem));
			Click(SlotOf(lv._slots, slime2));
			Assert.Equal("125/120", lv.txtExp1_plus.text);
			// Cost is material count × grade × 10: 2 × 2 × 10 = 40.
			Assert.Equal("40", lv.txtCost.text);
			Tap(lv, "LevelUp");
			Ok("スライムを成長させますか？素材の傭兵はいなくなります。");
			Engine.RunSeconds(0.5f);

			// Command 630 is the level-up request; Single also proves the confirmation sent it
			// only once.
			GameServer.Request req = Sent(630).Single();
			Assert.Equal(slime.MercenaryNo, req.Long("mercenary_no"));
			Assert.Equal(new[] { golem.MercenaryNo, slime2.MercenaryNo }, Nos(req, "stuff_mercenary_no"));
			Assert.Equal(2, slime.Level);
			Assert.Equal(125, slime.Exp);
			// The starting 10,000 gold less the 40 cost.
			Assert.Equal(9960, player.Gold);
			// Both materials are deleted on the server, leaving only the fed slime.
			Assert.Single(player.Mercenaries);

			Assert.True(lv.popupResult.gameObject.activeSelf);
			Assert.Equal("成功！レベルが上がりました！", lv.popupResult.txtDesc.text);
			// The client's gold matches the server's once the response is handled, before the
			// result popup is dismissed.
			Assert.Equal(9960, GameInfo.Instance.mUserInfo.mGold);
			Assert.Single(inn._slots);
			Assert.Equal("001", Digits(inn.nosMserSlotCnt));

			// Confirmed after the animation: the fed ones leave the level-up list too.
			Engine.RunSeconds(3f);
			Tap(lv.popupResult, "OnDone");
			Assert.False(lv.popupResult.gameObject.activeSelf);
			Assert.True(lv.gameObject.activeSelf);
			Assert.Empty(SlotsUnder(lv.grid));
			// 125 exp minus the 120 used for level 1 leaves 5 toward level 2's 264.
			Assert.Equal("5/264", lv.txtExp1.text);
			AssertNoExceptions();
		}

		[Fact]
		public void EvolveTurnsTheMercenaryIntoItsEvolutionAndKeepsItRepresentative()
		{
			SeedPlayer();
			// Level 5 is the least that may evolve, as the evolution rules test shows with a
			// level-4 slime.
			GameServer.Mercenary slime = Mer(411301, 5, 7);
			GameServer.Mercenary stone = Mer(52302);
			player.SelectedMercenaryNo = (int)slime.MercenaryNo;
			Inn inn = EnterInn();
			Click(SlotOf(inn._slots, slime));
			Tap(inn, "OnEvo");
			PopupMerEvo evo = inn.sceneEvo;
			Assert.True(evo.gameObject.activeSelf);
			Assert.Equal("キングスライム", evo.statTxtName2.text);
			// The 1,500 shown here is what takes the gold from 10,000 to 8,500 below.
			Assert.Equal("1,500", evo.txtCost.text);
			Assert.Equal("スピリットストーン", evo.mat1.txtName.text);
			Assert.True(evo.iconOkBg2.gameObject.activeSelf);

			Tap(evo, "OnEvo");
			Ok("スライムを進化させますか？素材の傭兵はいなくなります。");
			Engine.RunSeconds(0.5f);

			GameServer.Request req = Sent(650).Single();
			Assert.Equal(stone.MercenaryNo, req.Long("mercenary_no1"));
			// Only one material is used, so the second material field is sent as 0.
			Assert.Equal(0, req.Long("mercenary_no2"));
			GameServer.Mercenary king = player.Mercenaries.Single();
			Assert.Equal(411302, king.MercenaryInfoNo);
			Assert.Equal(8, king.Lp);
			Assert.Equal(8500, player.Gold);
			// The representative moves to the evolved one (request 530 for it).
			Assert.Equal(king.MercenaryNo, Sent(530).Single().Long("char_no"));
			Assert.Equal(king.MercenaryNo, player.SelectedMercenaryNo);

			Assert.True(evo.result.gameObject.activeSelf);
			// The result text is checked only after three seconds, once the result animation has
			// run.
			Engine.RunSeconds(3f);
			Assert.Equal("キングスライムに進化しました！", evo.result.txtDesc.text);
			Assert.True(evo.result.txtDesc.gameObject.activeSelf);
			Tap(evo.result, "Exit");
			Assert.False(evo.gameObject.activeSelf);
			Assert.Equal(new[] { "キングスライム" }, inn._slots.Select(s => s.txtName.text));
			Assert.True(inn._slots[0].isRepresent);
			Assert.Equal((int)king.MercenaryNo, GameInfo.Instance.mUserInfo.mSelectedMercenaryNo);
			Assert.Equal(8500, GameInfo.Instance.mUserInfo.mGold);
			AssertNoExceptions();
		}

		[Fact]
		public void FireDismissesTheChosenMercenariesForTheirGold()
		{
			SeedPlayer();
			GameServer.Mercenary slime = Mer(411301, 5);
			GameServer.Mercenary golem = Mer(29801);
			GameServer.Mercenary turtle = Mer(22903);
			Inn inn = EnterInn();
			Tap(inn, "OnFire");
			PopupMerFire fire = inn.sceneFire;
			Assert.True(fire.gameObject.activeSelf);
			Click(SlotOf(SlotsUnder(fire.grid), golem));
			Click(SlotOf(SlotsUnder(fire.grid), turtle));
			// Golem 100 plus turtle 200; the golem's 100 is what the last-mercenary test receives.
			Assert.Equal("300", fire.txtCost.text);
			// Sent with no engine time after it, and the request is already in the log on the next
			// line.
			fire.SendMessage("OnFire");

			Assert.Equal(new[] { golem.MercenaryNo, turtle.MercenaryNo }, Nos(Sent(610).Single(), "mercenary_no"));
			Ok("300ゴールドを受け取りました。");
			Assert.Equal(10300, player.Gold);
			Assert.Equal(new[] { slime }, player.Mercenaries);
			Assert.False(fire.gameObject.activeSelf);
			Assert.Equal(new[] { "スライム" }, inn._slots.Select(s => s.txtName.text));
			Assert.Equal("001", Digits(inn.nosMserSlotCnt));
			Assert.Equal(10300, GameInfo.Instance.mUserInfo.mGold);
			// The achievement counter counts the two dismissed mercenaries.
			Assert.Equal(2, GameInfo.Instance.mUserInfo.mAchieve.merFire);
			AssertNoExceptions();
		}

		[Fact]
		public void FiringTheLastMercenarySendsThePlayerBackToTheVillage()
		{
			SeedPlayer();
			GameServer.Mercenary golem = Mer(29801);
			Inn inn = EnterInn();
			Tap(inn, "OnFire");
			Click(SlotOf(SlotsUnder(inn.sceneFire.grid), golem));
			inn.sceneFire.SendMessage("OnFire");
			Ok("100ゴールドを受け取りました。");
			// The list empties before the second popup, which then sends the player back to the
			// village.
			Assert.Empty(inn._slots);
			Ok("傭兵がいません。村に戻ります。");
			Assert.True(Engine.RunUntil(() => Engine.CurrentScene == "village", 600));
			AssertNoExceptions();
		}

		[Fact]
		public void EssenceSynthMergesMercenariesIntoAnOrbUsingTheChosenScroll()
		{
			SeedPlayer();
			GameServer.Mercenary slime = Mer(411301);
			GameServer.Mercenary[] dragons = { Mer(19986), Mer(19986), Mer(19986) };
			// Two scrolls of item 23001, one of which the synthesis uses up.
			GameServer.Item scroll = server.State.AddItem(player, 23001, 2);
			Inn inn = EnterInn();
			inn.SendMessage("OnSynth");
			Engine.RunSeconds(0.3f);
			PopupMerSynth synth = inn.sceneSynth;
			Assert.True(synth.gameObject.activeSelf);
			// Three five-star dragons: 38 points each, 1000 gold each.
			foreach (GameServer.Mercenary d in dragons)
				Click(SlotOf(SlotsUnder(synth.grid), d));
			// 38 points × 3 dragons = 114, past the 100 needed.
			Assert.Equal("114", Digits(synth.nosPoint));
			Assert.Equal("3,000", synth.txtGold.text);
			synth.SendMessage("OnSynth");
			Ok("傭兵を合成しますか？合成した傭兵はいなくなります。");

			PopupMerSynthItem pick = synth.popupItem;
			Assert.True(pick.gameObject.activeSelf);
			HeroItemSlot scrollSlot = pick.itemGrid.transform.GetChild(0).GetComponent<HeroItemSlot>();
			Assert.Equal("2", scrollSlot.txtCount.text);
			scrollSlot.SendMessage("OnClick");
			Assert.Equal("btn_synthesis_use_up", pick.btnScroll.spriteName);
			pick.SendMessage("OnSynth");
			Engine.RunSeconds(0.3f);

			GameServer.Request req = Sent(735).Single();
			Assert.Equal(dragons.Select(d => d.MercenaryNo), Nos(req, "mercenary_list"));
			Assert.Equal(23001, req.Int("item_info_no"));
			// 10,000 less 1,000 for each of the three dragons.
			Assert.Equal(7000, player.Gold);
			Assert.Equal(1, scroll.Count);
			// Item 22001 is the orb the synthesis produces.
			Assert.Equal(1, player.Items.Single(i => i.ItemInfoNo == 22001).Count);

			Ok("清らかな魔法の玉を1個受け取りました。");
			Assert.False(pick.gameObject.activeSelf);
			// The merged dragons are gone from the synthesis grid; the slime stays.
			Assert.Empty(SlotsUnder(synth.grid).Where(s => s.mer.mForm.merInfoNo == 19986));
			UserInfo user = GameInfo.Instance.mUserInfo;
			Assert.Equal(1, user.GetItemByItemType(Types.ITEM_TYPE_LB).mCount);
			Assert.Equal(1, user.GetItemByItemType(Types.ITEM_TYPE_LB_SCROLL).mCount);
			Assert.Equal(7000, user.mGold);
			Tap(synth, "Exit");
			Assert.False(synth.gameObject.activeSelf);
			Assert.Equal(new[] { "スライム" }, inn._slots.Select(s => s.txtName.text));
			AssertNoExceptions();
		}

		[Fact]
		public void StatItemRaisesTheMercenarysStats()
		{
			SeedPlayer();
			GameServer.Mercenary slime = Mer(411301);
			GameServer.Item card = server.State.AddItem(player, 90001, 1);
			Inn inn = EnterInn();
			Tap(inn, "OnItem");
			SceneMerItem scene = inn.sceneItem;
			Assert.True(scene.gameObject.activeSelf);
			// Base strength 25; after the card it shows 26 and the mercenary's added strength is
			// 1.
			Assert.Equal("25", scene.statStr.txtValue.text);
			HeroItemSlot slot = scene.inven.grid.transform.GetChild(0).GetComponent<HeroItemSlot>();
			slot.SendMessage("OnClick");
			Assert.True(scene.addStr.gameObject.activeSelf);
			Tap(scene, "UseItem");
			Ok("パワーカードを使いますか？");

			GameServer.Request req = Sent(640).Single();
			Assert.Equal(card.ItemNo, req.Long("item_no"));
			Assert.Equal(1, slime.Str);
			Assert.Empty(player.Items.Where(i => i.ItemInfoNo == 90001));

			Assert.NotNull(UnityEngine.Object.FindObjectOfType<PopupItemUsed>());
			Assert.Equal("26", scene.statStr.txtValue.text);
			Assert.Equal(1, inn.currentSlot.mer.mAddStr);
			// The only stat item is used up: its slot goes and the empty-bag hint shows.
			Assert.Equal(0, scene.inven.SlotCount());
			Assert.True(scene.no_item_yuna.activeSelf);
			AssertNoExceptions();
		}

		[Fact]
		public void LpItemRefillsLpAndAFullMercenaryNeedsNone()
		{
			SeedPlayer();
			GameServer.Mercenary slime = Mer(411301, 1, 3);
			GameServer.Mercenary golem = Mer(29801, 1, 6);
			server.State.AddItem(player, 12001, 2);
			Inn inn = EnterInn();
			Click(SlotOf(inn._slots, golem));
			Tap(inn, "OnRevival");
			// The golem at LP 6 is refused before the LP popup opens.
			PopupSaying("LPはすでに満タンです。").OkClick();
			Assert.False(inn.sceneLp.gameObject.activeSelf);

			Click(SlotOf(inn._slots, slime));
			Tap(inn, "OnRevival");
			PopupMerLpUp lp = inn.sceneLp;
			Assert.True(lp.gameObject.activeSelf);
			// The slime's LP of 3 is shown with a leading zero.
			Assert.Equal("03", Digits(lp.nosLp));
			lp.inven.grid.transform.GetChild(0).SendMessage("OnClick");
			Assert.Equal("傭兵のLPを3回復します。", lp.txtDesc.text);
			Tap(lp, "UseItem");
			Ok("LPポーションを使いますか？");

			GameServer.Request req = Sent(3570).Single();
			Assert.Equal(slime.MercenaryNo, req.Long("mercenary_no"));
			// 3 LP plus the potion's 3 gives 6 on the server.
			Assert.Equal(6, slime.Lp);
			PopupSaying("スライムのLPが6になりました。");
			Assert.False(lp.gameObject.activeSelf);
			Assert.Equal(6, inn.currentSlot.mer.mLp);
			// Two potions were seeded and one is used.
			Assert.Equal(1, GameInfo.Instance.mUserInfo.GetItemByItemType(Types.ITEM_TYPE_LP).mCount);
			AssertNoExceptions();
		}

		[Fact]
		public void RevivalWithGoldCountsDownAndWithStarsIsAtOnce()
		{
			SeedPlayer();
			// The game's clock runs from the server's time of the login (request 100).
			server.State.FixedTime = 1700000000;
			// A 60-second revival time, so the 60 engine seconds run below are exactly enough to
			// end the countdown.
			server.State.RevivalSeconds = 60;
			GameServer.Mercenary slime = Mer(411301, 1, 0);
			GameServer.Mercenary golem = Mer(29801, 1, 0);
			Inn inn = EnterInn();
			Click(SlotOf(inn._slots, slime));
			Assert.Equal("mer_btn_rebirht_up", inn.btnRevival.spriteName);
			Tap(inn, "OnRevival");
			PopupMerRevival revival = inn.sceneRevival;
			Assert.True(revival.gameObject.activeSelf);
			// The star price shown is 5, the amount the star revival later takes.
			Assert.Equal("5", revival.txtStar.text);

			Tap(revival, "OnRevivalGold");
			Ok("ゴールドでスライムを復活させますか？");
			Assert.Single(Sent(680));
			// Gold revival costs 1,000: 10,000 becomes 9,000.
			Assert.Equal(9000, player.Gold);
			Assert.Equal(7, slime.Lp);
			Assert.False(revival.gameObject.activeSelf);
			InnMerSlot slimeSlot = SlotOf(inn._slots, slime);
			Assert.Equal("mer_btn_lpcharge_dis", inn.btnRevival.spriteName);
			Assert.True(slimeSlot.txtRevivalTime.gameObject.activeSelf);
			// Nothing to do while it comes back.
			Tap(inn, "OnRevival");
			Assert.False(revival.gameObject.activeSelf);
			// After 60 engine seconds the countdown label hides and the button changes to its
			// charge state.
			Engine.RunSeconds(60f);
			Assert.False(slimeSlot.txtRevivalTime.gameObject.activeSelf);
			Assert.Equal("mer_btn_lpcharge_up", inn.btnRevival.spriteName);

			Click(SlotOf(inn._slots, golem));
			Tap(inn, "OnRevival");
			Tap(revival, "OnRevivalStar");
			Ok("スター5個でアイアンゴーレムをすぐに復活させますか？");
			Assert.Single(Sent(690));
			// 100 stars less the 5 shown.
			Assert.Equal(95, player.Star);
			Assert.Equal(6, golem.Lp);
			Assert.Equal(95, GameInfo.Instance.mUserInfo.mStar);
			Assert.Equal(6, inn.currentSlot.mer.mLp);
			Assert.Equal("mer_btn_lpcharge_up", inn.btnRevival.spriteName);
			AssertNoExceptions();
		}

		[Fact]
		public void SkillUpUsesMercenariesOfTheSameKindToRaiseItsSkills()
		{
			SeedPlayer();
			GameServer.Mercenary slime = Mer(411301);
			GameServer.Mercenary[] stuff = { Mer(411301), Mer(411301) };
			// A golem of another kind, seeded so it is kept out of the material list.
			Mer(29801);
			Inn inn = EnterInn();
			// Its button opens it for the chosen mercenary.
			Click(SlotOf(inn._slots, slime));
			UICamera.Click(inn.transform.Find("btnSkillUp").gameObject);
			PopupMerSkillUp skillUp = inn.sceneSkillUp;
			Assert.True(skillUp.gameObject.activeSelf);
			List<InnMerSlot> listed = SlotsUnder(skillUp.grid);
			// Only the two other slimes are listed, in seeding order; the chosen slime and the
			// golem are not.
			Assert.Equal(stuff.Select(m => m.MercenaryNo), listed.Select(s => (long)s.mer.mMerNo));
			Assert.Equal("LV1", skillUp.Skills[1].lvLabel.text);
			skillUp.Skills[1].SendMessage("OnClick");
			Assert.Equal("LV1", skillUp.txtSkillLv.text);

			foreach (InnMerSlot s in listed) Click(s);
			Assert.True(skillUp.goItems[1].activeSelf);
			Tap(skillUp, "OnSkillUp");
			Ok("スライムのスキルを強化しますか？素材の傭兵はいなくなります。");
			Engine.RunSeconds(0.3f);

			Assert.Equal(stuff.Select(m => m.MercenaryNo), Nos(Sent(750).Single(), "stuff_mercenary_no"));
			// Both material slimes are gone; the golem remains second.
			Assert.Equal(new[] { slime.MercenaryNo, player.Mercenaries[1].MercenaryNo }, player.Mercenaries.Select(m => m.MercenaryNo));
			MercenaryInfo mer = inn.currentSlot.mer;
			// Its two skills (table slots 1 and 2) rose, one by each stuff mercenary.
			Assert.Equal(new[] { 2, 2, 1 }, new[] { 0, 1, 2 }.Select(mer.GetSkillLevel));
			PopupMerSkillUpResult result = skillUp.popupResult;
			Assert.True(result.gameObject.activeSelf);
			Assert.True(result.Skills[0].shine.activeSelf && result.Skills[1].shine.activeSelf);
			Engine.RunSeconds(3f);
			Tap(result, "OnDone");
			Assert.False(result.gameObject.activeSelf);
			Assert.Equal(new[] { "LV2", "LV2" }, new[] { skillUp.Skills[0].lvLabel.text, skillUp.Skills[1].lvLabel.text });

			Tap(skillUp, "Exit");
			Assert.Equal(new[] { "スライム", "アイアンゴーレム" }, inn._slots.Select(s => s.txtName.text));
			AssertNoExceptions();
		}

		[Fact]
		public void RepresentativeIsSetAndClearedAgain()
		{
			SeedPlayer();
			Mer(411301);
			GameServer.Mercenary golem = Mer(29801);
			Inn inn = EnterInn();
			InnMerSlot slot = SlotOf(inn._slots, golem);
			Click(slot);
			Tap(inn, "OnRepresent");
			// The first time, a word on what a representative is.
			PopupSaying("代表傭兵はフレンドの冒険に同行します。");
			GameServer.Request req = Sent(530).Single();
			Assert.Equal(golem.MercenaryNo, req.Long("char_no"));
			Assert.Equal(2, req.Int("char_type"));
			Assert.Equal((int)golem.MercenaryNo, player.SelectedMercenaryNo);
			Ok("アイアンゴーレムを代表傭兵にしました。");
			Assert.True(slot.isRepresent);
			Assert.Equal((int)golem.MercenaryNo, GameInfo.Instance.mUserInfo.mSelectedMercenaryNo);
			// Becoming representative also puts the mercenary on the lock list, which the lock
			// test relies on.
			Assert.Contains((int)golem.MercenaryNo, inn.lockMerList);

			// Again on the representative: it is cleared (char_no 0).
			Tap(inn, "OnRepresent");
			// The clearing request is the second 530 logged.
			Assert.Equal(0, Sent(530)[1].Long("char_no"));
			PopupSaying("アイアンゴーレムを代表傭兵から外しました。");
			Assert.Equal(0, player.SelectedMercenaryNo);
			Assert.False(slot.isRepresent);
			Assert.Equal(0, GameInfo.Instance.mUserInfo.mSelectedMercenaryNo);
			AssertNoExceptions();
		}

		[Fact]
		public void SlotExtendBuysMoreSlotsWithStars()
		{
			SeedPlayer();
			Mer(411301);
			Inn inn = EnterInn();
			Tap(inn, "SlotExtendClick");
			Ok("スター10個で傭兵の枠を増やしますか？");
			Assert.Single(Sent(430));
			// 20 slots plus 5 for 10 stars; stars fall from 100 to 90.
			Assert.Equal(25, player.MercenaryCnt);
			Assert.Equal(90, player.Star);
			PopupSaying("傭兵の枠が25になりました。");
			Assert.Equal("025", Digits(inn.nosMserSlotMaxCnt));
			Assert.Equal(90, GameInfo.Instance.mUserInfo.mStar);
			AssertNoExceptions();
		}

		// ---- the rules they rest on ----

		/// <summary>The slots of a grid in the order it lays them out.</summary>
		static List<string> Shown(UIGrid grid)
		{
			// Negated y puts the top row first, since y grows upward in local space; x then orders
			// each row left to right.
			return SlotsUnder(grid).OrderBy(s => -s.transform.localPosition.y).ThenBy(s => s.transform.localPosition.x)
				.Select(s => s.txtName.text).ToList();
		}

		[Fact]
		public void SortButtonsOrderTheListByLevelGradeOrType()
		{
			SeedPlayer();
			Mer(411301, 3);
			Mer(29801, 7);
			Mer(19926, 2);
			Mer(22903, 5);
			Inn inn = EnterInn();
			inn.sortBtns[0].SendMessage("OnClick");
			Engine.RunSeconds(0.2f);
			// Level descending: 7, 5, 3, 2.
			Assert.Equal(new[] { "アイアンゴーレム", "ロックタートル", "スライム", "ホーリーナイト" }, Shown(inn.grid));
			Assert.Equal("uil_btn_level_up", inn.sortBtns[0].btnSprite.spriteName);
			inn.sortBtns[1].SendMessage("OnClick");
			Engine.RunSeconds(0.2f);
			// Grade descending: the ★4 holy knight first, the ★1 golem last.
			Assert.Equal(new[] { "ホーリーナイト", "ロックタートル", "スライム", "アイアンゴーレム" }, Shown(inn.grid));
			// Pressing another sort button turns the level button's sprite to its off state.
			Assert.Equal("uil_btn_level_dis", inn.sortBtns[0].btnSprite.spriteName);
			// Defence (2) before recovery (3).
			inn.sortBtns[2].SendMessage("OnClick");
			Engine.RunSeconds(0.2f);
			Assert.Equal(new[] { "アイアンゴーレム", "ロックタートル", "ホーリーナイト", "スライム" }, Shown(inn.grid));
			AssertNoExceptions();
		}

		[Fact]
		public void LockListSurvivesReentryAndKeepsLockedMercenariesOutOfWhatUsesThemUp()
		{
			SeedPlayer();
			GameServer.Mercenary slime = Mer(411301);
			GameServer.Mercenary golem = Mer(29801);
			GameServer.Mercenary turtle = Mer(22903);
			Inn inn = EnterInn();
			// The representative is locked.
			Click(SlotOf(inn._slots, golem));
			Tap(inn, "OnRepresent");
			Ok("アイアンゴーレムを代表傭兵にしました。");

			inn = ReenterInn();
			// After re-entry the lock list holds exactly the golem.
			Assert.Equal(new[] { (int)golem.MercenaryNo }, inn.lockMerList);
			Click(SlotOf(inn._slots, slime));
			Tap(inn, "OnLevel");
			// The locked golem still has a slot, but it is inactive.
			Assert.False(SlotOf(inn.sceneLv._slots, golem).gameObject.activeSelf);
			Assert.True(SlotOf(inn.sceneLv._slots, turtle).gameObject.activeSelf);
			Tap(inn.sceneLv, "Exit");
			Tap(inn, "OnFire");
			Assert.False(SlotOf(SlotsUnder(inn.sceneFire.grid), golem).gameObject.activeSelf);
			Assert.True(SlotOf(SlotsUnder(inn.sceneFire.grid), turtle).gameObject.activeSelf);
			inn.sceneFire.SendMessage("Exit");
			inn.SendMessage("OnSynth");
			Engine.RunSeconds(0.3f);
			Assert.False(SlotOf(SlotsUnder(inn.sceneSynth.grid), golem).gameObject.activeSelf);

			// Unlocked, it is back in the lists after the next visit too.
			inn.DelLockMerList((int)golem.MercenaryNo);
			inn = ReenterInn();
			Assert.Empty(inn.lockMerList);
			Tap(inn, "OnFire");
			Assert.True(SlotOf(SlotsUnder(inn.sceneFire.grid), golem).gameObject.activeSelf);
			AssertNoExceptions();
		}

		[Fact]
		public void EvolutionNeedsTheLevelThenAnUnlockedMaterialThenTheGold()
		{
			SeedPlayer();
			GameServer.Mercenary young = Mer(411301, 4);
			GameServer.Mercenary slime = Mer(411301, 5);
			GameServer.Mercenary stone = Mer(52302);
			GameServer.Mercenary imp = Mer(53005, 10);
			Inn inn = EnterInn();
			PopupMerEvo evo = inn.sceneEvo;

			Click(SlotOf(inn._slots, young));
			Tap(inn, "OnEvo");
			// Level 4 is below the 5 required, so both indicators stay off.
			Assert.False(evo.iconOk.gameObject.activeSelf);
			Assert.False(evo.iconOkBg2.gameObject.activeSelf);
			Tap(evo, "OnEvo");
			Ok("レベル5以上が必要です。");
			evo.SendMessage("Exit");

			// A locked spirit stone is no material.
			inn.SaveLockMerList((int)stone.MercenaryNo);
			Click(SlotOf(inn._slots, slime));
			Tap(inn, "OnEvo");
			Assert.True(evo.iconOk.gameObject.activeSelf);
			// goNoMer shows the material slot as empty.
			Assert.True(evo.mat1.goNoMer.activeSelf);
			Tap(evo, "OnEvo");
			Ok("素材の傭兵が足りません。");
			evo.SendMessage("Exit");

			inn.DelLockMerList((int)stone.MercenaryNo);
			// One gold short of the 1,500 cost.
			GameInfo.Instance.mUserInfo.mGold = 1499;
			Tap(inn, "OnEvo");
			Assert.False(evo.mat1.goNoMer.activeSelf);
			Tap(evo, "OnEvo");
			PopupSaying("ゴールドが足りません。ショップへ移動しますか？").CancelClick();
			evo.SendMessage("Exit");

			// A fire imp has no evolution.
			Click(SlotOf(inn._slots, imp));
			Tap(inn, "OnEvo");
			PopupSaying("ファイアインプはこれ以上進化できません。");
			Assert.False(evo.gameObject.activeSelf);
			// None of these refusals sent an evolve request.
			Assert.Empty(Sent(650));
			AssertNoExceptions();
		}

		[Fact]
		public void LevelUpFeedsOnlyUsableMercenariesTenAtMostForItsGold()
		{
			SeedPlayer();
			GameServer.Mercenary slime = Mer(411301);
			GameServer.Mercenary commander = Mer(30001);
			GameServer.Mercenary knight = Mer(19926);
			// Eleven golems, one more than the ten allowed.
			GameServer.Mercenary[] golems = Enumerable.Range(0, 11).Select(i => Mer(29801)).ToArray();
			Inn inn = EnterInn();
			// The commander (max level 1) cannot grow.
			Click(SlotOf(inn._slots, commander));
			Tap(inn, "OnLevel");
			Ok("この傭兵はすでに最大レベルです。");
			Assert.False(inn.sceneLv.gameObject.activeSelf);

			Click(SlotOf(inn._slots, slime));
			Tap(inn, "OnLevel");
			PopupMerLevelUp lv = inn.sceneLv;
			// Not itself, not the commander; four stars only once the filter is off.
			Assert.Null(SlotOf(lv._slots, slime));
			Assert.Null(SlotOf(lv._slots, commander));
			Assert.False(SlotOf(lv._slots, knight).gameObject.activeSelf);
			lv.CheckFilter();
			Assert.True(SlotOf(lv._slots, knight).gameObject.activeSelf);

			for (int i = 0; i < 10; i++) Click(SlotOf(lv._slots, golems[i]));
			Click(SlotOf(lv._slots, golems[10]));
			Ok("これ以上選べません。");
			Assert.False(SlotOf(lv._slots, golems[10]).isSelected);
			// 10 × grade 2 × 10 = 200; the refused eleventh adds nothing.
			Assert.Equal("200", lv.txtCost.text);

			// One gold short of the 200 cost.
			GameInfo.Instance.mUserInfo.mGold = 199;
			Tap(lv, "LevelUp");
			PopupSaying("ゴールドが足りません。ショップへ移動しますか？").CancelClick();
			Assert.Empty(Sent(630));
			AssertNoExceptions();
		}

		[Fact]
		public void EssenceSynthNeedsAHundredPointsAndTheGold()
		{
			SeedPlayer();
			GameServer.Mercenary slime = Mer(411301);
			GameServer.Mercenary golem = Mer(29801);
			GameServer.Mercenary[] dragons = { Mer(19986), Mer(19986), Mer(19986) };
			Inn inn = EnterInn();
			inn.SendMessage("OnSynth");
			Engine.RunSeconds(0.3f);
			PopupMerSynth synth = inn.sceneSynth;
			Click(SlotOf(SlotsUnder(synth.grid), golem));
			synth.SendMessage("OnSynth");
			// The golem alone is below 100 points.
			Ok("合成ポイントが100に足りません。");

			foreach (GameServer.Mercenary d in dragons)
				Click(SlotOf(SlotsUnder(synth.grid), d));
			// The dragons' 114 plus 1 point from the golem.
			Assert.Equal("115", Digits(synth.nosPoint));
			Click(SlotOf(SlotsUnder(synth.grid), slime));
			Ok("合成ポイントはすでに100以上です。");
			Assert.False(SlotOf(SlotsUnder(synth.grid), slime).isSelected);

			// Below the cost of the four selected mercenaries, three of which cost 1,000 each.
			GameInfo.Instance.mUserInfo.mGold = 3999;
			synth.SendMessage("OnSynth");
			PopupSaying("ゴールドが足りません。ショップへ移動しますか？").CancelClick();
			Assert.False(synth.popupItem.gameObject.activeSelf);
			Assert.Empty(Sent(735));
			AssertNoExceptions();
		}

		[Fact]
		public void FireAsksBeforeFourStarsAndStarBoxesPickByGrade()
		{
			SeedPlayer();
			Mer(411301);
			GameServer.Mercenary knight = Mer(19926);
			Mer(29801);
			Mer(53005);
			Inn inn = EnterInn();
			Tap(inn, "OnFire");
			PopupMerFire fire = inn.sceneFire;
			Assert.False(SlotOf(SlotsUnder(fire.grid), knight).gameObject.activeSelf);
			fire.CheckFilter();
			Click(SlotOf(SlotsUnder(fire.grid), knight));
			fire.SendMessage("OnFire");
			// Cancelling sends no dismissal request.
			PopupSaying("★4以上の傭兵が選ばれています。解雇しますか？").CancelClick();
			Assert.Empty(Sent(610));

			// The one-star box picks both one-star mercenaries (100 gold each).
			fire.checkBoxOneStar.SendMessage("OnClick");
			// The knight stays selected; the box adds the golem and imp at 100 each, so 600 means
			// the knight is worth 400.
			Assert.Equal("600", fire.txtCost.text);
			fire.checkBoxOneStar.SendMessage("OnClick");
			// Unchecking takes both one-star mercenaries off again, down 200.
			Assert.Equal("400", fire.txtCost.text);
			AssertNoExceptions();
		}

		[Fact]
		public void StarsShortSendNothingAndOfferTheShop()
		{
			SeedPlayer();
			Mer(411301, 1, 0);
			Inn inn = EnterInn();
			// Only the client's stars drop, to 4, below both the 10 for slots and the 5 for
			// revival; the server still holds 100.
			GameInfo.Instance.mUserInfo.mStar = 4;

			Tap(inn, "SlotExtendClick");
			Ok("スター10個で傭兵の枠を増やしますか？");
			// The client's own check refuses, so the shop is offered and nothing is sent.
			Ok("スターが足りません。ショップへ移動しますか？");
			Assert.NotNull(UnityEngine.Object.FindObjectOfType<PopupCashShop>());
			Assert.Empty(Sent(430));

			Tap(inn, "OnRevival");
			Tap(inn.sceneRevival, "OnRevivalStar");
			PopupSaying("スターが足りません。ショップへ移動しますか？");
			Assert.Empty(Sent(690));
			AssertNoExceptions();
		}

		[Fact]
		public void ServerRefusalsShowTheirMessageAndChangeNothing()
		{
			SeedPlayer();
			// Equal to the starting maximum of 20, so the server refuses any extension with code
			// 405.
			server.State.MaxMercenarySlots = 20;
			// A cap of 0 makes any stat item fail with code 407.
			server.State.MerStatUpMax = 0;
			GameServer.Mercenary slime = Mer(411301, 1, 0);
			server.State.AddItem(player, 90001, 1);
			Inn inn = EnterInn();

			// No more slots (405).
			Tap(inn, "SlotExtendClick");
			Ok("スター10個で傭兵の枠を増やしますか？");
			PopupSaying("これ以上枠を増やせません。").OkClick();
			Assert.Equal("020", Digits(inn.nosMserSlotMaxCnt));
			// The refusal leaves the stars at 100.
			Assert.Equal(100, GameInfo.Instance.mUserInfo.mStar);

			// The gold spent elsewhere meanwhile (403).
			player.Gold = 999;
			Tap(inn, "OnRevival");
			Tap(inn.sceneRevival, "OnRevivalGold");
			Ok("ゴールドでスライムを復活させますか？");
			PopupSaying("ゴールドが足りません。ショップへ移動しますか？").CancelClick();
			Assert.Equal(0, inn.currentSlot.mer.mLp);
			// On refusal the revival popup stays open and the LP stays at 0.
			Assert.True(inn.sceneRevival.gameObject.activeSelf);
			Tap(inn.sceneRevival, "Exit");

			// Stats already at their cap (407): the item stays.
			Tap(inn, "OnItem");
			inn.sceneItem.inven.grid.transform.GetChild(0).SendMessage("OnClick");
			Tap(inn.sceneItem, "UseItem");
			Ok("パワーカードを使いますか？");
			PopupSaying("これ以上能力を上げられません。");
			Assert.Equal(0, inn.currentSlot.mer.mAddStr);
			// The card is not consumed: its slot remains in the client bag and on the server.
			Assert.Equal(1, inn.sceneItem.inven.SlotCount());
			Assert.Equal(1, player.Items.Single(i => i.ItemInfoNo == 90001).Count);
			AssertNoExceptions();
		}
	}
}
