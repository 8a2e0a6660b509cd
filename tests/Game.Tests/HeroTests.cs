/*
 * Drives the hero screen end to end against an in-process game server. Each test seeds a player on
 * the server, opens the hero screen from the village, and clicks through the UI. It then checks
 * three things: the requests the client sent (filtered by command number), the server's stored
 * player and hero state, and the client's cached user info and labels. The helpers share the
 * server and player fields, so SeedPlayer must run before Sent or any server-state access.
 * EnterHeroSelect seeds on its own only when no server exists yet. Every test ends by asserting
 * that the engine logged no exceptions.
 */
using System;
using System.Linq;
using ELROVIO;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	/// <summary>
	/// Hero management: the hero screen reached from the village; choosing the
	/// representative hero, buying a hero with stars, hero skills, the leader skills and limit
	/// breaks.
	/// </summary>
	public class HeroTests
	{
		/// <summary>
		/// Set by SeedPlayer. xUnit builds a fresh class instance for each fact, so no test sees
		/// another's server.
		/// </summary>
		GameServer.Server server;
		GameServer.User player;

		/// <summary>A registered player whose first hero (1001) is the representative.</summary>
		GameServer.User SeedPlayer()
		{
			// Boots a new server and registers the player with hero 1001, the hero every test
			// treats as the starting representative.
			server = Boot.Server();
			player = server.State.AddPlayer(LGExtension.LoginMid, "Hero", 1001);
			return player;
		}

		/// <summary>From the village, the hero button opens the hero screen.</summary>
		HeroSelect EnterHeroSelect()
		{
			// Seeds only on first entry, so a test can call this again later without wiping the
			// heroes, items or limit breaks it has already added.
			if (server == null) SeedPlayer();
			Villiage village = Boot.Village();
			village.gameObject.SendMessage("GoToHeroSelect");
			// Fails the test if the scene never switches within the bounded wait. The extra second
			// that follows lets the screen finish loading its hero and skill data before the
			// caller asserts on it.
			Assert.True(Engine.RunUntil(() => Engine.CurrentScene == "heroSelect", 300));
			Engine.RunSeconds(1f);
			return UnityEngine.Object.FindObjectOfType<HeroSelect>();
		}

		static GameObject Child(Component c, string path)
		{
			// Asserting here makes a missing child path fail as a test assertion instead of a
			// NullReferenceException further on.
			Transform t = c.transform.Find(path);
			Assert.NotNull(t);
			return t.gameObject;
		}

		static void Click(GameObject go)
		{
			UICamera.Click(go);
			// The half-second run gives the click's handlers and any reply from the server time to
			// land before the caller asserts.
			Engine.RunSeconds(0.5f);
		}

		/// <summary>The open popup asks text; the player says yes.</summary>
		static void Confirm(string text)
		{
			Popup ask = OpenPopup();
			// The text is checked before OK is pressed, so a different question fails the test
			// instead of being accepted.
			Assert.Equal(text, ask.txt.text);
			ask.OkClick();
			Engine.RunSeconds(0.5f);
		}

		static Popup OpenPopup()
		{
			// Returns null when every popup is closed, which the tests rely on to prove a tap
			// opened nothing. If several are open, any one of them may be returned.
			return UnityEngine.Object.FindObjectsOfType<Popup>().FirstOrDefault(p => !p.isClosed);
		}

		GameServer.Request[] Sent(int cmd)
		{
			// The request log is read under the same lock object as the server state, and is
			// copied to an array so the caller keeps a stable snapshot.
			lock (server.State)
				return server.Requests.Where(r => r.Cmd == cmd).ToArray();
		}

		static void AssertNoExceptions()
		{
			// The failure message joins each logged exception with its stack trace.
			Assert.True(Engine.Exceptions.Count == 0, string.Join("\n", Engine.Exceptions.Select(e => e.Message + e.StackTrace)));
		}

		// ---- choose the representative hero and go back to the village ----

		[Fact]
		public void ChosenHeroBecomesTheRepresentativeOnTheWayBackToTheVillage()
		{
			SeedPlayer();
			GameServer.Hero second = server.State.AddHero(player, 1002);
			server.State.AddHeroSkill(second, 1101, 2);
			HeroSelect screen = EnterHeroSelect();
			Assert.True(screen.btnHeroUpgrade.activeSelf);
			Assert.False(screen.btnHeroBuy.activeSelf);

			// Moving to hero 1002 fetches its skills at once, but the representative choice is not
			// sent yet.
			Click(screen.btnRight.gameObject);
			Assert.Equal(second.HeroNo, Sent(540).Last().Long("hero_no"));
			Assert.Equal((int)second.HeroNo, GameInfo.Instance.mUserInfo.mSelectedHeroNo);
			Assert.Equal("Lv2", screen.skillIcons[0].txtLv.text);
			// No command 530 request exists until the player leaves the screen.
			Assert.Empty(Sent(530));

			// A plain UICamera click with a scene wait, because a half-second delay is not enough
			// for a scene change.
			UICamera.Click(Child(screen, "GlobalInfo/btnBack"));
			Assert.True(Engine.RunUntil(() => Engine.CurrentScene == "village", 300));
			// Single proves leaving sends exactly one change, carrying the hero last shown.
			GameServer.Request change = Sent(530).Single();
			Assert.Equal(1, change.Int("char_type"));
			Assert.Equal((int)second.HeroNo, player.SelectedHeroNo);
			AssertNoExceptions();
		}

		[Fact]
		public void HeroNotOwnedShowsItsPriceAndTableSkillsButStaysOutOfTheChoice()
		{
			SeedPlayer();
			GameServer.Hero first = player.Heroes[0];
			HeroSelect screen = EnterHeroSelect();
			int skillRequests = Sent(540).Length;

			Click(screen.btnRight.gameObject);
			// 300 stars: the shop list's price of hero 1002, drawn with one sprite a digit.
			Assert.Equal(new[] { "global_info_type_3", "global_info_type_0", "global_info_type_0" }, screen.nosHeroBuyCose.Select(n => n.spriteName));
			// For a hero not owned, the skill button gets this sprite and not the owned one.
			Assert.Equal("ui_hero_btn_set_dis", screen.skillSetBtn.spriteName);
			Assert.Equal(new[] { "Lv0", "Lv0", "Lv0" }, screen.skillIcons.Take(3).Select(i => i.txtLv.text));
			// An unchanged count shows that browsing a hero not owned sends no command 540
			// request.
			Assert.Equal(skillRequests, Sent(540).Length);
			Assert.Equal((int)first.HeroNo, GameInfo.Instance.mUserInfo.mSelectedHeroNo);

			// Its skills can be looked at, not learned.
			SceneSkillSet skills = OpenSkills(screen);
			Click(skills.skillIcons[0].gameObject);
			// No buy popup opens for a hero not owned; only the info popup shows its level 0.
			Assert.Empty(UnityEngine.Object.FindObjectsOfType<PopupSkillBuy>());
			PopupSkillInfo info = UnityEngine.Object.FindObjectOfType<PopupSkillInfo>();
			Assert.Equal("Lv 0", info.txtLv.text);
			info.OnExitClick(null);
			UICamera.Click(Child(screen, "GlobalInfo/btnBack"));
			Assert.True(Engine.RunUntil(() => Engine.CurrentScene == "village", 300));
			// The hero not owned was never chosen, so the change sent on leaving still names hero
			// 1001.
			Assert.Equal((int)first.HeroNo, Sent(530).Single().Int("char_no"));
			AssertNoExceptions();
		}

		// ---- buy a hero with stars ----

		[Fact]
		public void HeroNotOwnedIsBoughtWithStarsAndComesWithItsSkillsToLearn()
		{
			SeedPlayer().Star = 500;
			HeroSelect screen = EnterHeroSelect();
			Click(screen.btnRight.gameObject);
			Assert.True(screen.btnHeroBuy.activeSelf);

			Click(screen.btnHeroBuy);
			Confirm("アリアをスター300個で仲間にしますか？");

			// Single proves one purchase request only, sent with the shop's product code.
			GameServer.Request buy = Sent(510).Single();
			Assert.Equal("hero.0003", buy.Str("product_code"));
			GameServer.Hero bought = player.Heroes.Single(h => h.HeroInfoNo == 1002);
			// 500 stars minus the 300-star price leaves 200, on the server and in the client
			// cache.
			Assert.Equal(200, player.Star);
			Assert.Equal(200, GameInfo.Instance.mUserInfo.mStar);
			Assert.Equal("アリアが仲間になりました！", OpenPopup().txt.text);
			Assert.True(screen.btnHeroUpgrade.activeSelf);
			Assert.False(screen.btnHeroBuy.activeSelf);
			// The hero is now the one chosen, and its skills come from the server, not yet learned.
			Assert.Equal((int)bought.HeroNo, GameInfo.Instance.mUserInfo.mSelectedHeroNo);
			// After the purchase the client fetches the new hero's skills with its server-assigned
			// number.
			Assert.Equal(bought.HeroNo, Sent(540).Last().Long("hero_no"));
			Assert.Equal(new[] { "Lv0", "Lv0", "Lv0" }, screen.skillIcons.Take(3).Select(i => i.txtLv.text));
			Assert.Contains(GameInfo.Instance.mUserInfo.mHeros, h => h.mHeroNo == bought.HeroNo);
			AssertNoExceptions();
		}

		[Fact]
		public void HeroCostingMoreStarsThanThePlayerHasOffersTheStarShopInstead()
		{
			// 299 is one star below the 300 price.
			SeedPlayer().Star = 299;
			HeroSelect screen = EnterHeroSelect();
			Click(screen.btnRight.gameObject);
			Click(screen.btnHeroBuy);
			// The first OK accepts the purchase question unchecked. The client then finds the
			// stars short, so the next popup offers the shop.
			OpenPopup().OkClick();
			Engine.RunSeconds(0.5f);

			Confirm("スターが足りません。ショップへ移動しますか？");
			Assert.NotNull(UnityEngine.Object.FindObjectOfType<PopupCashShop>());
			// No command 510 request and still one hero: the shortage stops the purchase on the
			// client.
			Assert.Empty(Sent(510));
			Assert.Single(player.Heroes);
			AssertNoExceptions();
		}

		// ---- hero skills, learned and raised with gold ----

		/// <summary>The hero's skill screen, from the hero screen's button.</summary>
		static SceneSkillSet OpenSkills(HeroSelect screen)
		{
			Click(screen.skillSetBtn.gameObject);
			// The skill scene is a child of the hero screen, toggled active, not a separate scene.
			Assert.True(screen.sceneSkillSet.gameObject.activeInHierarchy);
			return screen.sceneSkillSet;
		}

		static PopupSkillBuy TapSkill(SceneSkillSet skills, int slot)
		{
			Click(skills.skillIcons[slot].gameObject);
			// Single among the open buy popups, so any earlier one must be closed before the next
			// tap.
			return UnityEngine.Object.FindObjectsOfType<PopupSkillBuy>().Single(p => !p.isClosed);
		}

		[Fact]
		public void SkillIsRaisedOneLevelForTheGoldOfItsNextLevel()
		{
			SeedPlayer();
			GameServer.Hero hero = player.Heroes[0];
			server.State.AddHeroSkill(hero, 1001, 1);
			SceneSkillSet skills = OpenSkills(EnterHeroSelect());
			Assert.Equal("Lv1", skills.skillIcons[0].txtLv.text);

			PopupSkillBuy buy = TapSkill(skills, 0);
			// Raising level 1 to 2 costs 2,000 gold, shown with a thousands separator in the popup
			// and without one in the confirmation.
			Assert.Equal("強化費用 2,000ゴールド", buy.txtBuyInfo.text);
			Click(buy.btnUpgrade.gameObject);
			Confirm("2000ゴールドで斬撃を強化しますか？");

			GameServer.Request up = Sent(565).Single();
			Assert.Equal(hero.HeroNo, up.Long("hero_no"));
			Assert.Equal(1001, up.Int("skill_info_no"));
			Assert.Equal(2, hero.Skills[0].Level);
			// The 2,000 charge leaves 8,000 gold on the server and in the client.
			Assert.Equal(8000, player.Gold);
			Assert.Equal(8000, GameInfo.Instance.mUserInfo.mGold);
			PopupSkillUpgradeSucces done = UnityEngine.Object.FindObjectOfType<PopupSkillUpgradeSucces>();
			Assert.Equal("斬撃がレベル2になりました！", done.txtSuccess.text);
			// A success closes the buy popup, and the icon is relabelled from the server's new
			// level.
			Assert.True(buy.isClosed);
			Assert.Equal("Lv2", skills.skillIcons[0].txtLv.text);
			AssertNoExceptions();
		}

		[Fact]
		public void SkillNotLearnedIsBoughtAtLevelOneShortGoldOffersTheShopAndTheTopLevelCannotBeRaised()
		{
			SeedPlayer().Gold = 1500;
			GameServer.Hero hero = player.Heroes[0];
			// Slots 0 to 2 are filled at levels 0, 1 and 10 to cover learning, a gold shortfall
			// and the top level.
			server.State.AddHeroSkill(hero, 1001, 0);
			server.State.AddHeroSkill(hero, 1002, 1);
			server.State.AddHeroSkill(hero, 1003, 10);
			SceneSkillSet skills = OpenSkills(EnterHeroSelect());

			PopupSkillBuy buy = TapSkill(skills, 0);
			Assert.Equal("習得費用 1,000ゴールド", buy.txtBuyInfo.text);
			Assert.Equal("ui_popup_btn_buy_up", buy.btnUpgradeImg.spriteName);
			Click(buy.btnUpgrade.gameObject);
			Confirm("1000ゴールドで斬撃を習得しますか？");
			Assert.Equal(1, hero.Skills[0].Level);
			// 1,500 gold minus the 1,000 learning cost leaves 500, below the 2,000 that level 2
			// costs.
			Assert.Equal(500, GameInfo.Instance.mUserInfo.mGold);
			PopupSkillUpgradeSucces done = UnityEngine.Object.FindObjectOfType<PopupSkillUpgradeSucces>();
			Assert.Equal("斬撃を習得しました！", done.txtSuccess.text);
			Assert.Equal("Lv1", skills.skillIcons[0].txtLv.text);
			done.OnExitClick(null);
			Engine.RunSeconds(0.5f);

			// Level 2 costs 2,000 gold: the shop is offered and nothing is sent.
			buy = TapSkill(skills, 1);
			Click(buy.btnUpgrade.gameObject);
			// OK on the cost question; the client then compares 500 gold with 2,000 and asks about
			// the shop.
			OpenPopup().OkClick();
			Engine.RunSeconds(0.5f);
			Confirm("ゴールドが足りません。ショップへ移動しますか？");
			Assert.NotNull(UnityEngine.Object.FindObjectOfType<PopupCashShop>());
			// Still only the learning request from slot 0.
			Assert.Single(Sent(565));
			Assert.Equal(1, hero.Skills[1].Level);
			// Closing this popup keeps TapSkill's Single from seeing two open buy popups.
			buy.ClosePopup();
			Engine.RunSeconds(0.5f);

			// A skill at level 10 has nothing to raise: the button is off.
			buy = TapSkill(skills, 2);
			Assert.Equal("このスキルは最大レベルです。", buy.txtBuyInfo.text);
			// At level 10 the cost label reads 0, and the button opens no popup and sends nothing.
			Assert.Equal("0", buy.txtGold.text);
			Click(buy.btnUpgrade.gameObject);
			Assert.Null(OpenPopup());
			Assert.Single(Sent(565));
			AssertNoExceptions();
		}

		[Fact]
		public void LearnedLeaderSkillIsMountedInTheFirstFreeSlotAndTakenOffFromIt()
		{
			SeedPlayer();
			GameServer.Hero hero = player.Heroes[0];
			// Slots 0-9 hold the active and passive skills, 10-12 the leader skills.
			foreach (int no in new[] { 1001, 1002, 1003, 2001, 2002, 2003, 2004, 2005, 2006, 2007 })
				server.State.AddHeroSkill(hero, no, 1);
			// Because ten skills fill slots 0 to 9, this leader skill is the first icon of the
			// leader scene.
			server.State.AddHeroSkill(hero, 80001, 1);
			HeroSelect screen = EnterHeroSelect();
			Click(screen.specialSkillSetBtn.gameObject);
			SceneLeaderSkillSet leader = screen.sceneLeaderSkillSet;
			Assert.True(leader.gameObject.activeInHierarchy);
			Assert.Equal("Lv MAX", leader.skillIcons[0].txtLv.text);
			Assert.False(leader.mountedSlots[0].typeColor.gameObject.activeSelf);

			Click(leader.skillIcons[0].gameObject);
			GameServer.Request mount = Sent(570).Single();
			Assert.Equal(80001, mount.Int("skill_info_no"));
			// The request numbers slots from 1, while the hero's Specials array starts at 0.
			Assert.Equal(1, mount.Int("slot_no"));
			Assert.Equal(80001, hero.Specials[0]);
			Assert.Equal(80001, leader.mountedSlots[0].skill.mSkillInfoNo);
			Assert.True(leader.mountedSlots[0].typeColor.gameObject.activeSelf);
			// A mounted leader skill's icon on the hero screen is drawn white, and any other
			// colour once it is taken off.
			Assert.Equal(Color.white, screen.specialSkillIcon[0].icon.color);

			// Tapping it again only shows it; the mounted slot offers to take it off.
			Click(leader.skillIcons[0].gameObject);
			Assert.Single(Sent(570));
			UnityEngine.Object.FindObjectOfType<PopupSkillInfo>().OnExitClick(null);
			Click(leader.mountedSlots[0].skillIcon.gameObject);
			PopupSpecialSkillUnmout unmount = UnityEngine.Object.FindObjectOfType<PopupSpecialSkillUnmout>();
			unmount.OnMountClick(null);
			Engine.RunSeconds(0.5f);
			GameServer.Request off = Sent(570).Last();
			// Taking a skill off sends the same command with skill number 0 for the same slot.
			Assert.Equal(0, off.Int("skill_info_no"));
			Assert.Equal(1, off.Int("slot_no"));
			Assert.Equal(0, hero.Specials[0]);
			Assert.True(unmount.isClosed);
			Assert.Null(leader.mountedSlots[0].skill);
			Assert.NotEqual(Color.white, screen.specialSkillIcon[0].icon.color);
			AssertNoExceptions();
		}

		[Fact]
		public void StatItemRaisesTheHerosStatUntilTheServerSaysNoMore()
		{
			SeedPlayer();
			GameServer.Hero hero = player.Heroes[0];
			server.State.AddItem(player, 90001, 2);
			// The server allows one stat gain in all, so the second card must be refused.
			server.State.HeroStatUpMax = 1;
			HeroSelect screen = EnterHeroSelect();
			string str = screen.statStr.txtValue.text;
			Click(screen.btnHeroUpgrade);
			SceneHeroItem items = screen.sceneItem;
			Assert.True(items.gameObject.activeInHierarchy);
			Assert.False(items.no_item_yuna.activeSelf);

			UICamera.Click(items.inven.grid.GetComponentInChildren<HeroItemSlot>().gameObject);
			// Choosing the card previews +1 strength and hides the HP preview.
			Assert.Equal("(+1)", items.addStr.txtPlus.text);
			Assert.False(items.addHp.gameObject.activeSelf);
			items.SendMessage("UseItem", items.gameObject);
			Engine.RunSeconds(0.5f);
			Confirm("パワーカードを使いますか？");
			GameServer.Request use = Sent(550).Single();
			Assert.Equal(hero.HeroNo, use.Long("hero_no"));
			Assert.Equal(1, hero.Added.Str);
			Assert.Equal(1, player.Items.Single(i => i.ItemInfoNo == 90001).Count);
			Assert.Equal("+1", screen.statStr.txtAdd.text);
			// The strength label is the base value plus the gain, parsed back from the text read
			// before the card was used.
			Assert.Equal((int.Parse(str) + 1).ToString(), screen.statStr.txtValue.text);
			Assert.Equal("1", items.inven.currentSlot.txtCount.text);

			// A second card would pass the most a stat may gain: nothing is used.
			foreach (PopupBase p in UnityEngine.Object.FindObjectsOfType<PopupBase>()) p.ClosePopup();
			Engine.RunSeconds(0.5f);
			items.SendMessage("UseItem", items.gameObject);
			Engine.RunSeconds(0.5f);
			// The question is accepted. The refusal comes from the server's limit, so strength
			// stays 1 and the card count stays 1.
			OpenPopup().OkClick();
			Engine.RunSeconds(0.5f);
			Assert.Equal("これ以上能力を上げられません。", OpenPopup().txt.text);
			Assert.Equal(1, hero.Added.Str);
			Assert.Equal(1, GameInfo.Instance.mUserInfo.GetItemByItemType(Types.ITEM_TYPE_STAT_UPGRADE).mCount);
			AssertNoExceptions();
		}

		// ---- limit break and its reset ----

		/// <summary>The limit-break screen of the hero shown, from its button on the hero screen.</summary>
		static PopupLimitBreakItem OpenLimitBreak(HeroSelect screen)
		{
			Click(screen.btnLimitBreaker);
			return UnityEngine.Object.FindObjectsOfType<PopupLimitBreakItem>().Single(p => !p.isClosed);
		}

		[Fact]
		public void LimitBreakWithAnOrbAndGoldRaisesTheStatsAndTheResetTakesThemBackForStars()
		{
			SeedPlayer();
			GameServer.Hero hero = player.Heroes[0];
			// Two orbs, so one remains after a single break.
			server.State.AddItem(player, 10010, 2);
			HeroSelect screen = EnterHeroSelect();
			string str = screen.statStr.txtValue.text;

			PopupLimitBreakItem items = OpenLimitBreak(screen);
			// This reset sprite shows while the hero has no break.
			Assert.Equal("btn_limit_reset_dis", items.btnReset.spriteName);
			HeroItemSlot orb = items.itemGrid.GetComponentsInChildren<HeroItemSlot>().Single();
			Assert.Equal("2", orb.txtCount.text);
			UICamera.Click(orb.gameObject);
			items.SendMessage("Use");
			Engine.RunSeconds(0.5f);
			PopupLimitBreak limitBreak = UnityEngine.Object.FindObjectOfType<PopupLimitBreak>();
			// The break costs 5,000 gold and leaves 5 breaks before it.
			Assert.Equal("5,000", limitBreak.txtGold.text);
			Assert.Equal("残り限界突破回数：5回", limitBreak.txtLimitCntMent.text);
			limitBreak.SendMessage("Done");
			Engine.RunSeconds(1f);

			GameServer.Request sent = Sent(585).Single();
			Assert.Equal(hero.HeroNo, sent.Long("hero_no"));
			Assert.Equal(10010, sent.Int("item_info_no"));
			Assert.Single(hero.LimitBreaks);
			// 5,000 gold spent leaves 5,000 in the client's gold.
			Assert.Equal(5000, GameInfo.Instance.mUserInfo.mGold);
			Assert.Equal(1, GameInfo.Instance.mUserInfo.GetItemByItemType(Types.ITEM_TYPE_LB).mCount);
			Assert.Equal("限界突破に成功しました！", OpenPopup().txt.text);
			// Each break adds 3 strength, shown both in the total and in the limit-break label.
			Assert.Equal((int.Parse(str) + 3).ToString(), screen.statStr.txtValue.text);
			Assert.Equal("+3", screen.statStr.txtLB.text);

			// The success popup is dismissed, then the screen is opened again to reach the reset
			// button.
			OpenPopup().OkClick();
			items = OpenLimitBreak(screen);
			Assert.NotEqual("btn_limit_reset_dis", items.btnReset.spriteName);
			Click(items.btnReset.gameObject);
			// Tapping reset sends a command 51030 request with shop type 111 before the question
			// is shown.
			Assert.Contains(Sent(51030), r => r.Int("shop_type") == 111);
			Confirm("スター20個で限界突破をリセットしますか？");

			Assert.Equal(hero.HeroNo, Sent(590).Single().Long("hero_no"));
			Assert.Empty(hero.LimitBreaks);
			// The reset charges 20 stars, leaving 80.
			Assert.Equal(80, player.Star);
			Assert.Equal(80, GameInfo.Instance.mUserInfo.mStar);
			Assert.True(items.isClosed);
			// The reset brings strength back to its first value and hides the limit-break label.
			Assert.Equal(str, screen.statStr.txtValue.text);
			Assert.False(screen.statStr.txtLB.gameObject.activeSelf);
			AssertNoExceptions();
		}

		[Fact]
		public void LimitBreakWantsAnOrbChosenGoldAndABreakLeftAndTheResetWantsABreakAndStars()
		{
			// 4,999 gold is one below the 5,000 break cost, and 19 stars is one below the 20-star
			// reset.
			SeedPlayer().Gold = 4999;
			player.Star = 19;
			GameServer.Hero hero = player.Heroes[0];
			server.State.AddItem(player, 10010, 1);
			HeroSelect screen = EnterHeroSelect();

			// No break yet: the reset does nothing.
			PopupLimitBreakItem items = OpenLimitBreak(screen);
			Click(items.btnReset.gameObject);
			Assert.DoesNotContain(Sent(51030), r => r.Int("shop_type") == 111);
			// With no break, reset sends no command 51030 request and opens no popup.
			Assert.Null(OpenPopup());

			items.SendMessage("Use");
			Engine.RunSeconds(0.5f);
			// Using the screen before picking an orb is refused with a prompt.
			Assert.Equal("アイテムを選んでください。", OpenPopup().txt.text);
			OpenPopup().OkClick();
			UICamera.Click(items.itemGrid.GetComponentInChildren<HeroItemSlot>().gameObject);
			items.SendMessage("Use");
			Engine.RunSeconds(0.5f);
			PopupLimitBreak limitBreak = UnityEngine.Object.FindObjectOfType<PopupLimitBreak>();
			limitBreak.SendMessage("Done");
			Engine.RunSeconds(0.5f);
			// The gold check happens on the client after Done, so no command 585 request is sent.
			Assert.Equal("ゴールドが足りません。ショップへ移動しますか？", OpenPopup().txt.text);
			Assert.Empty(Sent(585));

			// Five breaks (the most for hero 1001) done before this log-in.
			for (int i = 0; i < 5; i++) hero.LimitBreaks.Add(server.State.LimitBreakGain.Copy());
			screen = EnterHeroSelect();
			// The hero screen is entered again to reload the hero. Five breaks at +3 each show as
			// +15.
			Assert.Equal("+15", screen.statStr.txtLB.text);
			items = OpenLimitBreak(screen);
			items.SendMessage("Use");
			Engine.RunSeconds(0.5f);
			Assert.Equal("限界突破は5回までです。", OpenPopup().txt.text);
			OpenPopup().OkClick();

			Click(items.btnReset.gameObject);
			// OK on the reset question; 19 stars is below 20, so the shop is offered and all five
			// breaks remain.
			OpenPopup().OkClick();
			Engine.RunSeconds(0.5f);
			Assert.Equal("スターが足りません。ショップへ移動しますか？", OpenPopup().txt.text);
			Assert.Empty(Sent(590));
			Assert.Equal(5, hero.LimitBreaks.Count);
			AssertNoExceptions();
		}
	}
}
