using System;
using System.Collections.Generic;
using System.Linq;
using DALSATEC;
using SELSALIX;
using UnityEngine;
using Xunit;
using ZALLEREX_SHOP;

namespace Game.Tests
{
	/// <summary>
	/// The world map and its stages, the battle preparation with the party placement
	/// and the battle item shop, on the way from the village to the battle.
	/// </summary>
	public class FieldTests
	{
		GameServer.Server server;
		GameServer.User player;

		/// <summary>A registered player (hero 1001, level 1) who has finished the tutorial.</summary>
		GameServer.User SeedPlayer()
		{
			server = Boot.Server();
			LGExtension.GameFriends.Clear();
			LGExtension.LineFriends.Clear();
			player = server.State.AddPlayer(LGExtension.LoginMid, "Walker", 1001);
			return player;
		}

		/// <summary>
		/// The player logs in and goes from the village to the world map. Registering stored world 1
		/// as the last world seen (the seeded player skipped it, so the test stores it).
		/// </summary>
		Field EnterField()
		{
			if (server == null) SeedPlayer();
			Villiage village = Boot.Village();
			// Kept in a static for the whole run of the game: the first map of a run picks its world.
			UserInfo.isGameStart = false;
			FieldData.lastWorldNo = 1;
			village.gameObject.SendMessage("GoToField");
			Assert.True(Engine.RunUntil(() => Engine.CurrentScene == "Field", 300));
			Engine.RunSeconds(1f);
			return UnityEngine.Object.FindObjectOfType<Field>();
		}

		static FieldStageSlot StageSlot(Field field, int stageNo)
		{
			return field._currentWorld.stages.First(s => s.gameObject.activeSelf && s.data != null && s.data.stageNo == stageNo);
		}

		/// <summary>Taps the stage on the map, then the battle button of its info popup.</summary>
		static void GoBattle(Field field, int stageNo)
		{
			StageSlot(field, stageNo).OnClick();
			Engine.RunSeconds(0.5f);
			Assert.True(field.popupInfo.gameObject.activeSelf);
			field.popupInfo.SendMessage("GoBattle", (GameObject)null);
			Engine.RunSeconds(0.5f);
		}

		/// <summary>Taps through the stage dialogue; the lines shown, in order.</summary>
		static List<string> TapThroughDialogue()
		{
			List<string> lines = new List<string>();
			Assert.True(Engine.RunUntil(() => {
				Dialogue d = UnityEngine.Object.FindObjectOfType<Dialogue>();
				if (d && d.targetDataContainer.gameObject.activeSelf) {
					// The typewriter shows a line a letter at a time; a tap shows it whole, the next tap the next line.
					string text = d.targetDataContainer.LabelMent.text.Trim();
					string last = lines.Count > 0 ? lines[lines.Count - 1] : null;
					if (last != null && text.StartsWith(last)) lines[lines.Count - 1] = text;
					else if (text.Length > 0 && (last == null || !last.StartsWith(text))) lines.Add(text);
					d.SendMessage("OnClick");
				}
				return Engine.CurrentScene != "sceneLoaderStageDialogue";
			}, 3000));
			return lines;
		}

		/// <summary>From the map through the stage's battle button to the placement screen.</summary>
		BattlePlacement EnterPlacement(Field field, int stageNo)
		{
			GoBattle(field, stageNo);
			Assert.True(Engine.RunUntil(() => Engine.CurrentScene == "battlePlacement", 600));
			Engine.RunSeconds(1f);
			return UnityEngine.Object.FindObjectOfType<BattlePlacement>();
		}

		/// <summary>The placement's done button, then the battle item shop once it has loaded.</summary>
		static BattleShopMain EnterShop()
		{
			UnityEngine.Object.FindObjectOfType<ButtonDone>().OnClick();
			Assert.True(Engine.RunUntil(() => Engine.CurrentScene == "battleItemShop", 600));
			Engine.RunSeconds(1f);
			return UnityEngine.Object.FindObjectOfType<BattleShopMain>();
		}

		/// <summary>The top bar's back button of the placement screen.</summary>
		static Field BackToField()
		{
			UnityEngine.Object.FindObjectOfType<BattlePlacement>().globalWindow.SendMessage("OnBackButtonClick");
			Assert.True(Engine.RunUntil(() => Engine.CurrentScene == "Field", 600));
			Engine.RunSeconds(1f);
			return UnityEngine.Object.FindObjectOfType<Field>();
		}

		static Popup OpenPopup()
		{
			return UnityEngine.Object.FindObjectsOfType<Popup>().FirstOrDefault(p => !p.isClosed);
		}

		static void ClickOk()
		{
			OpenPopup().OkClick();
			Engine.RunSeconds(0.5f);
		}

		List<GameServer.Request> Sent(int cmd)
		{
			lock (server.State)
				return server.Requests.Where(r => r.Cmd == cmd).ToList();
		}

		static List<string> ScenesSince(int before)
		{
			return Engine.RequestedScenes.Skip(before).ToList();
		}

		static void AssertNoExceptions()
		{
			Assert.True(Engine.Exceptions.Count == 0, string.Join("\n", Engine.Exceptions.Select(e => e.Message + e.StackTrace)));
		}

		// ---- the world map ----

		[Fact]
		public void PickingAStageOnTheMapPlaysItsDialogueThenOpensThePlacement()
		{
			SeedPlayer();
			server.State.ClearStage(player, 10101, 2);
			Field field = EnterField();

			Assert.Single(Sent(3005));
			Assert.Equal(1001, Sent(3000).Single().Int("field_info_no"));
			Assert.Equal(1, field._currentWorld.data.worldNo);
			Assert.Equal(1001, field._currentWorld.selectedField.data.fieldInfoNo);
			Assert.Equal(new[] { 10101, 10102, 10103 }, field._currentWorld.stages.Where(s => s.gameObject.activeSelf).Select(s => s.data.stageNo));
			FieldStageSlot cleared = StageSlot(field, 10101);
			Assert.True(cleared.isOpend);
			Assert.Equal(new[] { true, true, false }, cleared.stars.Select(s => s.gameObject.activeSelf));
			Assert.Equal("1", cleared.stageNo.text);
			Assert.True(StageSlot(field, 10102).isOpend);
			Assert.Equal("2", StageSlot(field, 10102).stageNo.text);
			Assert.False(StageSlot(field, 10103).isOpend);
			Assert.Equal("field_stage_locked_boss_bg", StageSlot(field, 10103).bg.spriteName);

			StageSlot(field, 10101).OnClick();
			Engine.RunSeconds(0.5f);
			PopupFieldInfo info = field.popupInfo;
			Assert.True(info.gameObject.activeSelf);
			Assert.Equal("草原の道", info.txtFieldName.text);
			Assert.Equal("通常", info.txtStageName.text);
			Assert.Equal("X3", info.txtAp.text);
			Assert.Equal("2", info.txtWave.text);

			int before = Engine.RequestedScenes.Count;
			info.SendMessage("GoBattle", (GameObject)null);
			Assert.True(Engine.RunUntil(() => Engine.CurrentScene == "sceneLoaderStageDialogue", 300));
			List<string> lines = TapThroughDialogue();
			Assert.Equal(new[] { "草原からインプがやって来ます！", "ここは任せろ。", "ギャギャッ！通さないぞ！" }, lines);
			Assert.True(Engine.RunUntil(() => Engine.CurrentScene == "battlePlacement", 300));
			Assert.Equal(new[] { "sceneLoaderStageDialogue", "battlePlacement" }, ScenesSince(before));
			Assert.Equal("Field", GlobalPlacement.Instance().backScene);
			Assert.Equal(10101, GlobalStageSetting.Instance().GetStage().stageNo);
			Assert.Equal(0, GlobalStageSetting.Instance().worldType);

			// Back on the map, the same stage starts without its dialogue: it plays once.
			Engine.RunSeconds(1f);
			field = BackToField();
			before = Engine.RequestedScenes.Count;
			EnterPlacement(field, 10101);
			Assert.Equal(new[] { "sceneLoader", "battlePlacement" }, ScenesSince(before));
			AssertNoExceptions();
		}

		[Fact]
		public void FriendsShowOnTheStageTheyReachedAndGetAGiftFromTheirProfile()
		{
			SeedPlayer();
			server.State.ClearStage(player, 10101, 1);
			GameServer.User linda = server.State.AddPlayer("mid-linda", "Linda", 1002);
			linda.LineScore = 10102;
			LGExtension.GameFriends.Add(new KeyValuePair<string, string>("mid-linda", "Linda LINE"));
			try {
				Field field = EnterField();
				Assert.Single(Sent(50380));
				FieldFieldSlot[] fields = field._currentWorld.fields;
				Assert.True(fields[0].friendCountObj.activeSelf);
				Assert.Equal("1", fields[0].friendCountObj.GetComponentInChildren<UILabel>().text);
				Assert.False(fields[1].friendCountObj.activeSelf);
				// The player's own picture stands on the highest stage cleared, the friend's on theirs.
				Assert.Equal(1, StageSlot(field, 10101).line_me.transform.childCount);
				FieldStageSlot reached = StageSlot(field, 10102);
				Assert.Equal("mid-linda", reached.line_friends.transform.GetChild(0).name);

				reached.SendMessage("LookLineFriend");
				Engine.RunSeconds(0.5f);
				Assert.Equal("[\"mid-linda\"]", Sent(5100).Single()["platform_id"].ToJsonString());
				PopupFriendProfile profile = field.popupFriendProfile;
				Assert.True(profile.gameObject.activeSelf);
				Assert.Equal("Linda", profile.selectfriend.nickname.text);
				// A party without its hero placed shows the hero in the fifth spot.
				Assert.True(profile.selectfriend.avatarslot[4].IsHaveAvatar());
				Assert.Equal("friend_btn_present_up", profile.btnApSendBg.spriteName);

				profile.SendPresent();
				Engine.RunSeconds(0.5f);
				Assert.Equal(linda.UserNo, Sent(7030).Single().Long("recv_user_no"));
				Assert.Equal("LINEの友達にAPを送りました。お礼にポイントチケットを1個もらいました。", OpenPopup().txt.text);
				ClickOk();
				Assert.Single(linda.Mails);
				Assert.Equal("friend_btn_present_dis", profile.btnApSendBg.spriteName);

				// LINE friends who play help in battle from their own list.
				profile.SendMessage("Exit", (GameObject)null);
				BattlePlacement placement = EnterPlacement(field, 10102);
				Assert.Equal("[\"mid-linda\"]", Sent(5090).Single()["platform_id"].ToJsonString());
				Assert.Empty(placement.slotManager.friendSlots);
				placement.SendMessage("LineFriendMode");
				Engine.RunSeconds(0.5f);
				Assert.Equal(linda.UserNo, placement.linefriendSlots.Single().heroData.mUserNo);
				AssertNoExceptions();
			} finally {
				LGExtension.GameFriends.Clear();
				LGExtension.LineFriends.Clear();
			}
		}

		// ---- the battle preparation ----

		[Fact]
		public void AutoPlacementSetsThePartyWithAHelperThenTheShopLeadsToTheBattle()
		{
			SeedPlayer();
			server.State.ClearStage(player, 10101, 3);
			long best = server.State.AddMercenary(player, 19986, 2).MercenaryNo;       // grade 5
			long second = server.State.AddMercenary(player, 19926, 9).MercenaryNo;     // grade 4, higher level
			long third = server.State.AddMercenary(player, 39976, 7).MercenaryNo;      // grade 4
			long fourth = server.State.AddMercenary(player, 411301, 10).MercenaryNo;   // grade 2, higher level
			server.State.AddMercenary(player, 22903, 3);                               // grade 2
			server.State.AddMercenary(player, 53005, 20);                              // grade 1
			GameServer.User helper = server.State.AddPlayer("kakao-helper", "Helper", 1002);

			Field field = EnterField();
			BattlePlacement placement = EnterPlacement(field, 10102);
			Assert.Single(Sent(5000));
			Assert.Single(Sent(5080));
			Assert.Equal(6, placement.slotManager.merSlots.Count);
			PlacementSlot helperSlot = placement.slotManager.friendSlots.Single();
			Assert.Equal(helper.UserNo, helperSlot.heroData.mUserNo);
			// Every page starts with the hero in the middle of the back row.
			LocationForm[] spots = placement.locManager.GetCurrentGroup().childs;
			Assert.NotNull(spots.Single(l => l.i == 1 && l.j == 1).hero);
			Assert.Equal("1/5", placement.locEaViewer.text);

			UnityEngine.Object.FindObjectOfType<ButtonAutoPlacement>().OnClick();
			Engine.RunSeconds(0.5f);
			// The helper takes the first free spot; then the own units by grade, then level, up to
			// five with the hero.
			Assert.Same(helperSlot, spots.Single(l => l.i == 0 && l.j == 0).slot);
			Assert.Equal(new long[] { best, second, third, fourth },
				new[] { spots[1], spots[2], spots[4], spots[5] }.Select(l => (long)l.slot.merData.mMerNo));
			Assert.Equal("5/5", placement.locEaViewer.text);

			int before = Engine.RequestedScenes.Count;
			BattleShopMain shop = EnterShop();
			Assert.Equal(new[] { "sceneLoader", "battleItemShop" }, ScenesSince(before));
			List<BattleLocationInfo> party = GlobalPlacement.Instance().GetLocations();
			Assert.Equal(6, party.Count);
			Assert.Equal(1001, party.Single(p => p.dataHero != null).dataHero.mHeroInfoNo);
			Assert.Equal(helper.UserNo, party.Single(p => p.dataFriend != null).dataFriend.mUserNo);
			Assert.Equal(new long[] { best, second, third, fourth }, party.Where(p => p.dataMer != null).Select(p => (long)p.dataMer.mMerNo));
			Assert.Equal("X3", shop.txtAp.text);

			before = Engine.RequestedScenes.Count;
			shop.SendMessage("GoBattle", (GameObject)null);
			Assert.True(Engine.RunUntil(() => Engine.RequestedScenes.Contains("battleMain"), 600));
			Assert.Equal(new[] { "sceneLoaderPPL", "battleMain" }, ScenesSince(before));
			AssertNoExceptions();
		}

		// ---- the battle item shop ----

		[Fact]
		public void BuyingABattleItemAndSlottingAPotionTakeThemIntoTheBattle()
		{
			SeedPlayer();
			server.State.ClearStage(player, 10101, 3);
			server.State.AddItem(player, 20001, 3);
			Field field = EnterField();
			EnterPlacement(field, 10102);
			BattleShopMain shop = EnterShop();

			Assert.Equal(5, Sent(51030).Last().Int("shop_type"));
			BattleShopList list = shop.shop;
			Assert.Equal("戦士のお守り", list.txtName.text);
			Assert.Equal("300", list.txtGold.text);
			Assert.Equal("battleshop_btn_use_up", list.btnBuy.spriteName);
			Assert.Equal(new[] { false, false, false, true, true }, shop.battleItems.Select(b => b.isExtndMode));

			list.SendMessage("OnBuy", (GameObject)null);
			Engine.RunSeconds(0.5f);
			Assert.Equal("戦士のお守りを300ゴールドで購入しますか？", OpenPopup().txt.text);
			ClickOk();
			Assert.Equal("battle.0001", Sent(3510).Single().Str("product_code"));
			Assert.Equal("戦士のお守りを1個購入しました。", OpenPopup().txt.text);
			ClickOk();
			Assert.Equal(9700, player.Gold);
			Assert.Equal(9700, GameInfo.Instance.mUserInfo.mGold);
			Assert.Equal(1, player.Items.Single(i => i.ItemInfoNo == 21001).Count);
			Assert.Equal(21001, GameInfo.Instance.mUserInfo.GetInventoryBattlePassive().Values.Single().mItemInfoNo);
			Assert.True(list.slots[0].isHaveItem);
			Assert.Equal("battleshop_btn_use_dis", list.btnBuy.spriteName);

			// A passive item held already is not sold again.
			list.SendMessage("OnBuy", (GameObject)null);
			Engine.RunSeconds(0.5f);
			Assert.Equal("すでに持っているアイテムです。次のバトルで使われます。", OpenPopup().txt.text);
			ClickOk();
			Assert.Single(Sent(3510));

			// The potion in the bag goes into the first battle slot, and only once.
			ItemSlot potion = shop.bag.GetComponentsInChildren<ItemSlot>().Single();
			Assert.Equal(20001, potion.item.mItemInfoNo);
			shop.SendMessage("OnItemSlotClick", potion);
			Engine.RunSeconds(0.2f);
			Assert.Same(potion.item, shop.battleItems[0].item);
			Assert.Equal(20001, PlayerPrefs.GetInt(PlayerPrefsString.GetBattleItem(0)));
			shop.SendMessage("OnItemSlotClick", potion);
			Engine.RunSeconds(0.5f);
			Assert.Equal("そのアイテムはすでにスロットに入っています。", OpenPopup().txt.text);
			ClickOk();
			Assert.Null(shop.battleItems[1].item);

			int before = Engine.RequestedScenes.Count;
			shop.SendMessage("GoBattle", (GameObject)null);
			Assert.True(Engine.RunUntil(() => Engine.RequestedScenes.Contains("battleMain"), 600));
			Assert.Equal(new[] { "sceneLoaderPPL", "battleMain" }, ScenesSince(before));
			ItemInfo[] taken = GlobalItemSetting.Instance().GetItems();
			Assert.Equal(20001, taken[0].mItemInfoNo);
			Assert.True(taken.Skip(1).All(i => i == null));
			AssertNoExceptions();
		}

		// ---- the rules they rest on ----

		[Fact]
		public void StagesOpenAfterTheirPreviousStageAndAtTheHerosLevel()
		{
			SeedPlayer();
			foreach (int stage in new[] { 10101, 10102, 10103 })
				server.State.ClearStage(player, stage, 3);
			// The first map of a run moves on to the field after the highest cleared boss stage.
			Field field = EnterField();
			Assert.Equal(1002, field._currentWorld.selectedField.data.fieldInfoNo);
			Assert.Equal(1002, FieldData.lastFieldNo);

			// 10201 follows the cleared 10103 but wants a level 3 hero; 10202 follows 10201.
			FieldStageSlot levelLocked = StageSlot(field, 10201);
			Assert.False(levelLocked.isOpend);
			Assert.Equal("field_stage_locked_bg", levelLocked.bg.spriteName);
			Assert.Equal(string.Empty, levelLocked.stageNo.text);
			levelLocked.OnClick();
			Engine.RunSeconds(0.5f);
			Assert.Equal("ヒーローのレベルが3以上必要です。", OpenPopup().txt.text);
			ClickOk();
			StageSlot(field, 10202).OnClick();
			Engine.RunSeconds(0.5f);
			Assert.Equal("前のステージをクリアすると開放されます。", OpenPopup().txt.text);
			ClickOk();
			Assert.False(field.popupInfo.gameObject.activeSelf);

			// Field 2001 opens with the boss stage 10203, not cleared yet.
			FieldData progress = GameInfo.Instance.mUserInfo.mField;
			Assert.True(progress.IsOpenField(GameData.Instance.mField.Get(1002)));
			Assert.False(progress.IsOpenField(GameData.Instance.mField.Get(2001)));
			Assert.Equal(10103, progress.highestStageNo);
			Assert.Equal(1001, progress.highestFieldNo);

			// A clear in the next field moves the highest field on at the next visit.
			server.State.ClearStage(player, 10201, 3);
			Engine.LoadScene("village");
			Engine.RunSeconds(1f);
			UnityEngine.Object.FindObjectOfType<Villiage>().gameObject.SendMessage("GoToField");
			Assert.True(Engine.RunUntil(() => Engine.CurrentScene == "Field", 300));
			Engine.RunSeconds(1f);
			Assert.Equal(1002, progress.highestFieldNo);
			AssertNoExceptions();
		}

		[Fact]
		public void AStageWantsItsApAndAnApMaximumThatHoldsIt()
		{
			SeedPlayer();
			player.Ap = 2;
			Field field = EnterField();
			int before = Engine.RequestedScenes.Count;
			GoBattle(field, 10101);
			Popup popup = OpenPopup();
			Assert.Equal("APが足りません。APを回復しますか？", popup.txt.text);
			Assert.True(popup.typeOKCANCEL.activeSelf);
			Assert.Equal("OnApButtonClick", popup.clickOk.Method.Name);
			popup.CancelClick();
			Engine.RunSeconds(0.5f);
			Assert.Empty(ScenesSince(before));

			// A stage costing more than the maximum is refused even with the AP refilled.
			player.Ap = 2;
			player.ApMax = 2;
			field = EnterField();
			before = Engine.RequestedScenes.Count;
			GoBattle(field, 10101);
			Assert.Equal("最大APが足りないため、このステージには入れません。", OpenPopup().txt.text);
			Assert.Empty(ScenesSince(before));
			AssertNoExceptions();
		}

		[Fact]
		public void APlacementIsKeptAndAutoPlacementAddsOnlyAHelperThatIsFree()
		{
			SeedPlayer();
			server.State.ClearStage(player, 10101, 3);
			long low = server.State.AddMercenary(player, 53005, 1).MercenaryNo;
			long high = server.State.AddMercenary(player, 19986, 1).MercenaryNo;
			GameServer.User helper = server.State.AddPlayer("kakao-helper", "Helper", 1002);
			// A friend taken into a battle lately waits before helping again.
			GameServer.User buddy = server.State.AddPlayer("kakao-buddy", "Buddy", 1003);
			server.State.AddFriend(player, buddy);
			server.State.UseFriendHelper(player, buddy);
			Field field = EnterField();
			BattlePlacement placement = EnterPlacement(field, 10102);
			Assert.Single(Sent(5080).Single().Reply["data"]["list"].AsArray());
			Assert.Equal(helper.UserNo, placement.slotManager.friendSlots.Single().heroData.mUserNo);
			UnityEngine.Object.FindObjectOfType<ButtonAutoPlacement>().OnClick();
			Engine.RunSeconds(0.5f);
			Assert.True(placement.locManager.GetCurrentGroup().childs[0].slot.isFriend);

			field = BackToField();
			placement = EnterPlacement(field, 10102);
			LocationForm[] spots = placement.locManager.GetCurrentGroup().childs;
			// Own units come back where they stood; the helper's spot is free again.
			Assert.Null(spots[0].slot);
			Assert.Equal(high, spots[1].slot.merData.mMerNo);
			Assert.Equal(low, spots[2].slot.merData.mMerNo);
			Assert.NotNull(spots[3].hero);
			Assert.Equal("3/5", placement.locEaViewer.text);

			// Units already standing are not placed twice; only the helper is added.
			UnityEngine.Object.FindObjectOfType<ButtonAutoPlacement>().OnClick();
			Engine.RunSeconds(0.5f);
			Assert.True(spots[0].slot.isFriend);
			Assert.Equal(high, spots[1].slot.merData.mMerNo);
			Assert.Equal(low, spots[2].slot.merData.mMerNo);
			Assert.Null(spots[4].slot);
			Assert.Null(spots[5].slot);
			Assert.Equal("3/5", placement.locEaViewer.text);
			AssertNoExceptions();
		}

		[Fact]
		public void TheDailyFieldCountsItsEntriesAndSellsOneMore()
		{
			SeedPlayer();
			server.State.SpecialFields.Add(new GameServer.SpecialField { FieldInfoNo = 3001, FieldIcon = "field_icon_3001", Name = "試練の洞窟", EndDt = server.State.Now + 7200 });
			Field field = EnterField();
			field.SendMessage("GoLeftWorldType");
			Engine.RunSeconds(1f);
			Assert.Equal(200, field._currentWorld.worldType);
			Assert.Single(Sent(3090));
			Assert.Equal(3001, field._currentWorld.selectedField.data.fieldInfoNo);
			Assert.Equal(new[] { 30101, 30102 }, field._currentWorld.stages.Where(s => s.gameObject.activeSelf).Select(s => s.data.stageNo));

			// No entry open: the first one is asked for.
			int before = Engine.RequestedScenes.Count;
			GoBattle(field, 30101);
			Assert.Equal("試練の洞窟に入場しますか？（1日3回まで）", OpenPopup().txt.text);
			ClickOk();
			Assert.Single(Sent(3095));
			Assert.Equal(1, player.FieldJoinCount);
			Assert.True(Engine.RunUntil(() => Engine.CurrentScene == "battlePlacement", 600));
			Assert.Equal(new[] { "sceneLoader", "battlePlacement" }, ScenesSince(before));

			// The day's three entries are used and the last one is over: one more is sold for stars.
			player.FieldJoinCount = 3;
			player.FieldTimeLimit = server.State.Now - 60;
			Engine.RunSeconds(1f);
			field = BackToField();
			field.SendMessage("GoLeftWorldType");
			Engine.RunSeconds(1f);
			GoBattle(field, 30101);
			Assert.Equal("本日の入場回数を使い切りました。スター10個で入場回数を1回増やしますか？", OpenPopup().txt.text);
			ClickOk();
			Assert.Single(Sent(3097));
			Assert.Equal("入場回数が1回増えました。", OpenPopup().txt.text);
			ClickOk();
			Assert.Equal(90, player.Star);
			Assert.Equal(90, GameInfo.Instance.mUserInfo.mStar);
			Assert.Equal("1/3", field._currentWorld.selectedField.txtJoinLimit.text);
			before = Engine.RequestedScenes.Count;
			field.popupInfo.SendMessage("GoBattle", (GameObject)null);
			Engine.RunSeconds(0.5f);
			ClickOk();
			Assert.Equal(2, Sent(3095).Count);
			Assert.True(Engine.RunUntil(() => Engine.CurrentScene == "battlePlacement", 600));

			// With both extensions of the day bought, nothing more is offered.
			player.FieldJoinCount = 5;
			player.FieldExtendCount = 2;
			player.FieldTimeLimit = server.State.Now - 60;
			Engine.RunSeconds(1f);
			field = BackToField();
			field.SendMessage("GoLeftWorldType");
			Engine.RunSeconds(1f);
			before = Engine.RequestedScenes.Count;
			GoBattle(field, 30101);
			Assert.Equal("本日の入場回数（3回）を使い切りました。", OpenPopup().txt.text);
			ClickOk();
			Assert.Single(Sent(3097));
			Assert.Empty(ScenesSince(before));
			AssertNoExceptions();
		}

		[Fact]
		public void ABattleItemSlotIsAddedForStars()
		{
			SeedPlayer();
			server.State.ClearStage(player, 10101, 3);
			player.Star = 15;
			Field field = EnterField();
			EnterPlacement(field, 10102);
			BattleShopMain shop = EnterShop();

			shop.SendMessage("OnBattleItemClick", shop.battleItems[3]);
			Engine.RunSeconds(0.5f);
			Assert.Equal("スター10個でバトルアイテムスロットを1つ増やしますか？", OpenPopup().txt.text);
			ClickOk();
			Assert.Single(Sent(440));
			Assert.Equal("バトルアイテムスロットが4個になりました。", OpenPopup().txt.text);
			ClickOk();
			Assert.Equal(4, player.BattleItemSlotCnt);
			Assert.Equal(5, player.Star);
			Assert.Equal(new[] { false, false, false, false, true }, shop.battleItems.Select(b => b.isExtndMode));

			// Five stars left do not pay for the next one: the star shop is offered instead.
			shop.SendMessage("OnBattleItemClick", shop.battleItems[4]);
			Engine.RunSeconds(0.5f);
			ClickOk();
			Popup popup = OpenPopup();
			Assert.Equal("スターが足りません。ショップへ移動しますか？", popup.txt.text);
			Assert.Equal("ShowStar", popup.clickOk.Method.Name);
			Assert.Single(Sent(440));
			AssertNoExceptions();
		}
	}
}
