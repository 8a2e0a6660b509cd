using System;
using System.Linq;
using FENVALIO;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	/// <summary>
	/// The action tutorial that leads a new player through the village, three scripted
	/// battles, the inn and the mercenary shop, and the page tutorials; story and stage dialogue
	/// and cut-scenes. Then the rules they rest on: the saved step and its resume, steps that
	/// may be passed over, the end reported to the server, the once-only stage dialogue.
	/// </summary>
	public class TutorialTests
	{
		GameServer.Server server;
		GameServer.User player;

		void SeedPlayer()
		{
			server = Boot.Server();
			player = server.State.AddPlayer(LGExtension.LoginMid, "Nick", 1001);
		}

		/// <summary>
		/// The player starts the game with the tutorial saved at step (1-based, 0 none) and logs in;
		/// the post-login load, once tapped, opens the scene the tutorial or the village asks for.
		/// </summary>
		void LogIn(int step, Action<string> onScene = null)
		{
			VilliageMsgBtn.Reset();
			VilliageFriendBtn.Reset();
			Message.msgList = null;
			GameInfo.mStartShowHelper = false;
			UserInfo.hiStageNo = 0;
			Boot.Engine("0_logo");
			if (onScene != null) Engine.SceneLoaded += onScene;
			PlayerPrefs.SetInt(player.UserNo + "_ActionTutorial", step);
			Assert.True(Engine.RunUntil(() => Engine.CurrentScene == "loading", 3000));
			TapThroughLoading();
		}

		static void TapThroughLoading()
		{
			LoadingManager loading = Find<LoadingManager>();
			Assert.True(Engine.RunUntil(() => {
				if (loading) loading.SendMessage("OnTouchScreen");
				return Engine.CurrentScene != "loading" && Engine.CurrentScene != "sceneLoader";
			}, 1000));
			Engine.RunSeconds(1f);
		}

		static T Find<T>() where T : UnityEngine.Object
		{
			return UnityEngine.Object.FindObjectOfType<T>();
		}

		static Popup OpenPopup()
		{
			return UnityEngine.Object.FindObjectsOfType<Popup>().LastOrDefault(p => !p.isClosed);
		}

		static int Step()
		{
			return GameInfo.Instance.GetStep();
		}

		/// <summary>Taps the dialogue window (a tap shows the page typed so far, the next one the next line) till it closes.</summary>
		static void TapThroughDialogue()
		{
			Assert.True(Engine.RunUntil(() => Find<Dialogue>() != null, 300));
			Assert.True(Engine.RunUntil(() => {
				Dialogue d = Find<Dialogue>();
				if (d) d.SendMessage("OnClick");
				return !d;
			}, 3000));
		}

		static void GoTo(string scene)
		{
			Assert.True(Engine.RunUntil(() => Engine.CurrentScene == scene, 600), scene);
			Engine.RunSeconds(1f);
		}

		int Sent(int cmd)
		{
			lock (server.State) return server.Requests.Count(r => r.Cmd == cmd);
		}

		static void AssertNoExceptions()
		{
			Assert.True(Engine.Exceptions.Count == 0, string.Join("\n", Engine.Exceptions.Select(e => e.Message + e.StackTrace)));
		}

		// ---- a new player's action tutorial ----

		/// <summary>
		/// The player does what the tutorial shows, a tap every half second: through the dialogue,
		/// on the marked button, else on the dimmed screen; on a battle's result "next", then
		/// "field"; out of the inn by its back button once its step is done. Until done holds.
		/// </summary>
		static void FollowTheTutorial(Func<bool> done)
		{
			ZALLEREX.BattleResultMain left = null;
			Assert.True(Engine.RunUntil(() => {
				if (done()) return true;
				if (Time.frameCount % 15 != 0) return false;
				Dialogue d = Find<Dialogue>();
				ATControler c = Find<ATControler>();
				// the marked button is lifted under the marks, beside their own parts
				Transform mark = c ? c.transform.Cast<Transform>().LastOrDefault(t => t != c.bg.transform && t.gameObject != c.goTxtBox && t.gameObject != c.goTouchMark) : null;
				ZALLEREX.BattleResultMain r = Find<ZALLEREX.BattleResultMain>();
				if (d) d.SendMessage("OnClick");
				else if (mark) UICamera.Click(mark.gameObject);
				else if (c) UICamera.Click(c.bg.gameObject);
				else if (r && r != left) {
					// step 1 or step 2 as the result shows it (both are up before its Start)
					if (r.goStep2.activeSelf && !r.goStep1.activeSelf) left = r;
					if (r.goStep1.activeSelf != r.goStep2.activeSelf) r.SendMessage(left == r ? "GoField" : "GoStep2", null);
				}
				else if (Engine.CurrentScene == "inn" && !ATManager.getInstance().IsTutorialPlaying())
					UICamera.Click(Find<SYVEVIO.Inn>().transform.Find("GlobalInfo/6 exit_Button").gameObject);
				return false;
			}, 30 * 600));
			AssertNoExceptions();
		}

		[Fact]
		public void ANewPlayersTutorialRunsFromRegistrationThroughWhatItShowsToItsGift()
		{
			MetaData.LOGIN_TYPE = 0;
			server = Boot.Server();
			Boot.Engine("0_logo");
			Assert.True(Engine.RunUntil(() => Engine.CurrentScene == "register", 1500));
			Engine.RunSeconds(1f);
			RegisterManager reg = Find<RegisterManager>();
			reg.mInputNick.SendMessage("OnInput", "Hanako");
			reg.SendMessage("onRegister");
			OpenPopup().OkClick();
			Assert.True(Engine.RunUntil(() => reg.goStep2.activeSelf, 300));
			Engine.RunSeconds(1f);
			reg.SendMessage("onCreateHero");
			Assert.True(Engine.RunUntil(() => OpenPopup() != null, 300));
			OpenPopup().OkClick();
			GoTo("loading");
			TapThroughLoading();

			// The load hands over to the first step: the guide talks in the village, then leads to
			// the field, which starts the first scripted battle.
			Assert.Equal("village", Engine.CurrentScene);
			Assert.Equal(1, Step());
			TapThroughDialogue();
			GoTo("battleMain");
			Assert.Equal(9990101, GlobalStageSetting.Instance().GetStage().stageNo);
			Assert.Equal(new[] { 455001, 455002, 455003, 455004, 455005 },
				GlobalPlacement.Instance().GetLocations().Where(l => l.dataMer != null).Select(l => l.dataMer.mForm.merInfoNo).OrderBy(n => n));
			Assert.True(Engine.RunUntil(() => ATManager.getInstance().IsTutorialPlaying(), 600));
			Assert.Equal(4, Step());

			// Each won battle's result goes back to the village, whose steps lead to the inn (a level
			// up, then an evolution), to the field's next battle and to the shop's draw; the last
			// step hands the field over and tells the server.
			int skip = Engine.SceneHistory.Count - 5;
			FollowTheTutorial(() => !ATManager.getInstance().IsTutorialMode());
			Assert.Equal(new[] { "village", "Field", "battleMain", "battleResult", "village", "inn", "village", "Field", "battleMain", "battleResult",
				"village", "inn", "village", "Field", "battleMain", "battleResult", "village", "MerShop", "village", "Field" },
				Engine.SceneHistory.Skip(skip).Where(n => !n.StartsWith("sceneLoader")));
			Assert.Equal(0, Step());
			int[] cmds = { 3040, 3060, 630, 650, 9020, 9010, 9030 };
			Assert.Equal(new[] { 3040, 3060, 630, 3040, 3060, 650, 3040, 3060, 9020, 9010 }, server.Requests.Select(r => r.Cmd).Where(cmds.Contains));
			Assert.All(server.Requests.Where(r => r.Cmd == 630 || r.Cmd == 650), r => Assert.Equal(1, r.Int("tuto_type")));
			player = server.State.FindByKakaoId(LGExtension.LoginMid);
			Assert.Contains(player.Mercenaries, m => m.MercenaryInfoNo == 29802);

			// Back in the village the guide's gift comes.
			Find<SELSALIX.Field>().globalWindow.SendMessage("OnBackButtonClick");
			GoTo("village");
			Assert.True(Engine.RunUntil(() => OpenPopup() != null, 300));
			Assert.StartsWith(DataString.Get("LINE_YUNA_TUTORIAL_GIFT_MENT"), OpenPopup().txt.text);
			Assert.Equal(1, Sent(9030));
			AssertNoExceptions();
		}

		// ---- story dialogue ----

		[Fact]
		public void TheGuidesStoryDialogueTypesEachLineWithItsSpeakersAndItsEndMovesTheTutorialOn()
		{
			SeedPlayer();
			LogIn(1);
			Assert.True(Engine.RunUntil(() => Find<DialogueContainer>() != null && Find<DialogueContainer>().gameObject.activeSelf, 300));
			Dialogue dialogue = Find<Dialogue>();
			DialogueContainer box = dialogue.targetDataContainer;
			// No log or skip while the tutorial leads.
			Assert.False(box.logGo.activeSelf);
			Assert.False(box.skipGo.activeSelf);

			// The first line: the guide alone in the middle.
			string[] lines = { "ようこそ、ヒーロー！案内役のユナです。", "……ここはどこだ？", "モンスターです！構えて！", "一緒に行きましょう！" };
			Assert.Equal("ユナ", box.LabelName.text);
			Assert.True(box.pcCenter.entryGo.activeSelf);
			Assert.False(box.pcLeft.entryGo.activeSelf || box.pcRight.entryGo.activeSelf);
			Assert.Equal(lines[0], box.LabelMent.text.TrimEnd('\n'));

			// A tap goes on to the next line, typed letter by letter; a tap while it types shows the
			// rest of the page. Two speakers face each other there, the one on the right talks.
			dialogue.SendMessage("OnClick");
			Engine.RunSeconds(0.1f);
			Assert.InRange(box.LabelMent.text.Length, 1, lines[1].Length - 1);
			Assert.StartsWith(box.LabelMent.text, lines[1]);
			Assert.False(box.nextGo.activeSelf);
			dialogue.SendMessage("OnClick");
			Assert.Equal(lines[1], box.LabelMent.text.TrimEnd('\n'));
			Engine.RunSeconds(0.1f);
			Assert.True(box.nextGo.activeSelf);
			Assert.True(box.pcLeft.entryGo.activeSelf && box.pcRight.entryGo.activeSelf);
			Assert.False(box.pcCenter.entryGo.activeSelf);
			Assert.Equal(Color.gray, box.pcLeft.portraitSprite.color);
			Assert.Equal(Color.white, box.pcRight.portraitSprite.color);
			for (int i = 2; i < lines.Length; i++)
			{
				dialogue.SendMessage("OnClick");
				Engine.RunSeconds(1f);
				Assert.Equal(lines[i], box.LabelMent.text.TrimEnd('\n'));
				Assert.Equal("ユナ", box.LabelName.text);
			}
			Assert.Equal(1, Step());

			// After the last line the window closes and the step goes on to the field.
			dialogue.SendMessage("OnClick");
			Engine.RunSeconds(0.5f);
			Assert.False(dialogue);
			Assert.Contains("Field", Engine.RequestedScenes);
			Assert.Equal(2, Step());
			AssertNoExceptions();
		}

		// ---- stage dialogue ----

		/// <summary>On the world map the player taps the stage and its battle button.</summary>
		static void TapStageBattle(int stageNo)
		{
			SELSALIX.Field field = Find<SELSALIX.Field>();
			field._currentWorld.stages.First(s => s.gameObject.activeSelf && s.data != null && s.data.stageNo == stageNo).OnClick();
			Engine.RunSeconds(0.5f);
			field.popupInfo.SendMessage("GoBattle", (GameObject)null);
		}

		[Fact]
		public void AStagesDialoguePlaysInItsLoaderBeforeThePlacementOnlyTheFirstTime()
		{
			SeedPlayer();
			Villiage village = Boot.Village();
			UserInfo.isGameStart = false;
			FieldData.lastWorldNo = 1;
			village.gameObject.SendMessage("GoToField");
			GoTo("Field");
			TapStageBattle(10101);
			GoTo("sceneLoaderStageDialogue");

			// The lines of story 501 in order; the loader waits on the last one.
			string[] lines = { "草原からインプがやって来ます！", "ここは任せろ。", "ギャギャッ！通さないぞ！" };
			Dialogue dialogue = Find<Dialogue>();
			DialogueContainer box = dialogue.targetDataContainer;
			for (int i = 0; i < lines.Length; i++)
			{
				if (i > 0)
				{
					dialogue.SendMessage("OnClick");
					Engine.RunSeconds(1f);
				}
				Assert.Equal(lines[i], box.LabelMent.text.TrimEnd('\n'));
				Assert.Equal("sceneLoaderStageDialogue", Engine.CurrentScene);
				// Outside the tutorial the player may skip or read the log.
				Assert.True(box.skipGo.activeSelf && box.logGo.activeSelf);
			}
			Assert.Equal("ファイアインプ", box.LabelName.text);
			dialogue.SendMessage("OnClick");
			GoTo("battlePlacement");
			Assert.False(dialogue);

			// Story 501 plays once: the next time the stage goes straight to the placement.
			Engine.LoadScene("Field");
			GoTo("Field");
			TapStageBattle(10101);
			GoTo("battlePlacement");
			Assert.Single(Engine.SceneHistory, s => s == "sceneLoaderStageDialogue");
			Assert.Null(Find<Dialogue>());
			AssertNoExceptions();
		}

		// ---- cut-scenes ----

		/// <summary>
		/// The player has won the battle of the stage: the result screen holds the clear the
		/// battle hands it (as the battle's end does), and the player taps its way back to the field.
		/// </summary>
		static CutScene ClearAndGoBackToTheField(int stageNo)
		{
			GlobalStageSetting.Instance().SetStage(GameData.Instance.mStages.GetStage(stageNo));
			ZALLEREX.BattleResultMain.battleReward = new ZALLEREX.RewardManager { isClear = true };
			Engine.LoadScene("battleResult");
			Engine.RunSeconds(1f);
			Find<ZALLEREX.BattleResultMain>().SendMessage("GoField", null);
			Engine.RunSeconds(0.5f);
			return Find<CutScene>();
		}

		[Fact]
		public void TheCutSceneOfABossStagePlaysItsFramesFadesOutAndEndsOnTheField()
		{
			SeedPlayer();
			Boot.Village();
			CutScene cut = ClearAndGoBackToTheField(10103);
			Assert.Equal("cutscene_01", cut.dataFormCutscene.resName);
			Assert.Equal(3, cut.frames.Length);

			// Its frames take their pictures from the cut-scene's own atlas and fade in one after
			// the other; the skip text shows once the second is in.
			Engine.RunSeconds(0.5f);
			UISprite frame1 = cut.frames[0].GetComponent<UISprite>();
			Assert.Equal("cutscene_011", frame1.spriteName);
			Assert.Equal("cutscene_01", frame1.atlas.name);
			Assert.False(cut.transform.Find("ment").gameObject.activeSelf);
			Engine.RunSeconds(2f);
			Assert.Equal(1f, frame1.alpha);
			Assert.True(cut.transform.Find("ment").gameObject.activeSelf);
			Assert.Equal("battleResult", Engine.CurrentScene);

			// After the last frame the picture fades out, then the field opens.
			Engine.RunSeconds(2f);
			Assert.True(cut);
			Assert.True(Engine.RunUntil(() => !cut, 300));
			Assert.Equal("battleResult", Engine.CurrentScene);
			GoTo("Field");
			AssertNoExceptions();
		}

		[Fact]
		public void ACutSceneIsSkippedOnlyOnceItsSkipTextShowsAndThenEndsAtOnce()
		{
			SeedPlayer();
			Boot.Village();
			CutScene cut = ClearAndGoBackToTheField(10103);
			Engine.RunSeconds(0.5f);
			cut.SendMessage("Exit");
			Engine.RunSeconds(0.5f);
			Assert.True(cut);

			Engine.RunSeconds(1.5f);
			Assert.True(cut.transform.Find("ment").gameObject.activeSelf);
			cut.SendMessage("Exit");
			Engine.RunFrames(1);
			Assert.False(cut);
			Assert.Null(CutSceneManager.instance.targetCutscene);
			GoTo("Field");
			Assert.Single(Engine.RequestedScenes, s => s == "Field");
			AssertNoExceptions();
		}

		// ---- the rules the tutorial rests on ----

		[Fact]
		public void ARestartResumesTheSavedStepWhoseMarkedButtonLeadsIntoTheNextStep()
		{
			// Back from the first battle: its first clear gave the Iron Golem, the capture a Fire Imp.
			SeedPlayer();
			server.State.AddMercenary(player, 29801);
			server.State.AddMercenary(player, 53005);
			LogIn(5);
			Assert.Equal("village", Engine.CurrentScene);
			TapThroughDialogue();

			// The mark lifts the inn button above the dimmed screen and points at it.
			ATControler marks = Find<ATControler>();
			Villiage village = Find<Villiage>();
			Assert.Same(marks.transform, village.btnInn.transform.parent);
			Assert.True(marks.goTouchMark.activeSelf);
			// A tap beside it does nothing.
			UICamera.Click(marks.bg.gameObject);
			Assert.Same(marks.transform, village.btnInn.transform.parent);
			Assert.Equal(5, Step());

			UICamera.Click(village.btnInn.gameObject);
			GoTo("inn");
			Assert.Equal(6, Step());
			TapThroughDialogue();
			SYVEVIO.Inn inn = Find<SYVEVIO.Inn>();
			SYVEVIO.InnMerSlot golem = inn._slots.Single(x => x.name == "AT_merSlot29801");
			Assert.Same(Find<ATControler>().transform, golem.transform.parent);
			AssertNoExceptions();
		}

		[Fact]
		public void ARestartInATutorialBattleGoesBackToTheFieldStepThatStartsIt()
		{
			SeedPlayer();
			int stepOnTheField = -1;
			LogIn(4, scene => { if (scene == "Field") stepOnTheField = Step(); });
			// The load went back to the field step, saved again, which starts the battle anew.
			Assert.Equal(2, stepOnTheField);
			GoTo("battleMain");
			Assert.Equal(9990101, GlobalStageSetting.Instance().GetStage().stageNo);
			Assert.True(Engine.RunUntil(() => ATManager.getInstance().IsTutorialPlaying(), 600));
			Assert.Equal(4, Step());
			Assert.Equal(1, Sent(3040));
			AssertNoExceptions();
		}

		[Fact]
		public void AShopStepThatMayBePassedOverIsPassedInTheVillageWhileTheHireStepWaitsForTheShop()
		{
			SeedPlayer();
			server.State.GachaMercenaries.Add(19926);
			LogIn(18);
			Assert.Equal("MerShop", Engine.CurrentScene);
			TapThroughDialogue();

			// Leaving before the hire: the village has no step of its own now, the hire waits.
			Engine.LoadScene("village");
			Engine.RunSeconds(2f);
			Assert.Null(Find<Dialogue>());
			Assert.Equal(18, Step());
			Find<Villiage>().SendMessage("GoToMerShop");
			GoTo("MerShop");
			TapThroughDialogue();
			CYTENEX.MerShop shop = Find<CYTENEX.MerShop>();
			shop.SendMessage("OnButtonClickRare", shop.gameObject);
			Engine.RunSeconds(8f);
			Assert.Equal(1, Sent(9020));
			// Saved past the shop steps at once, so a restart does not hire again.
			Assert.Equal(19, Step());
			UICamera.Click(Find<ATControler>().bg.gameObject);
			Engine.RunSeconds(0.5f);

			// The shop's closing step may be passed over: back in the village, its step starts.
			Engine.LoadScene("village");
			Engine.RunSeconds(2f);
			Assert.NotNull(Find<Dialogue>());
			Assert.Equal(20, Step());
			AssertNoExceptions();
		}

		[Fact]
		public void TheLastStepEndsTheTutorialAndTellsTheServerWhichKeepsAnotherDeviceFromReplayingIt()
		{
			SeedPlayer();
			LogIn(20);
			TapThroughDialogue();
			GoTo("Field");
			// The last step hands the field over: the tutorial is over, the server is told.
			Assert.False(ATManager.getInstance().IsTutorialMode());
			Assert.Equal(0, Step());
			Assert.Equal(1, Sent(9010));
			Assert.Equal(1, player.TutoStep);
			// The placement guide its battles skipped waits for the first placement, the village
			// for the tutorial gift.
			Assert.Equal(1, PlayerPrefs.GetInt(player.UserNo + "_UserGuide1"));
			Assert.True(GameInfo.mStartShowHelper);

			// A device that still holds a step asks the server first and drops it.
			LogIn(5);
			Assert.Equal(2, Sent(9000));
			Assert.Equal("village", Engine.CurrentScene);
			Assert.Equal(0, Step());
			Assert.Null(Find<Dialogue>());
			Assert.Null(Find<ATControler>());
			AssertNoExceptions();
		}

		// ---- the page tutorials ----

		[Fact]
		public void TheHelpButtonShowsTheScenesPagesOneByOneAndClosesAfterTheLast()
		{
			SeedPlayer();
			Villiage village = Boot.Village();
			village.globalInfo.SendMessage("OnTutorialClick", (GameObject)null);
			TutorialBase pages = Find<TutorialBase>();
			Assert.Equal(new[] { true, false }, pages.contents.Select(c => c.gameObject.activeSelf));
			pages.SendMessage("OnNextClick", (GameObject)null);
			Assert.Equal(new[] { false, true }, pages.contents.Select(c => c.gameObject.activeSelf));
			pages.SendMessage("OnNextClick", (GameObject)null);
			Engine.RunSeconds(0.5f);
			Assert.False(pages);
			Assert.Equal("village", Engine.CurrentScene);
			AssertNoExceptions();
		}

		// ---- the world story ----

		[Fact]
		public void AWorldsStoryOpensFromItsMapWithItsTitleAndTextAndCloses()
		{
			SeedPlayer();
			Villiage village = Boot.Village();
			UserInfo.isGameStart = false;
			FieldData.lastWorldNo = 1;
			village.gameObject.SendMessage("GoToField");
			GoTo("Field");
			SELSALIX.Field field = Find<SELSALIX.Field>();
			field._currentWorld.SendMessage("ShowWorldStory");
			SELSALIX.PopupWorldStory story = field.popupWorldStory;
			Assert.True(story.gameObject.activeSelf);
			Assert.Equal("緑の平原", story.txtStoryTitle.text);
			Assert.Equal("平和な平原にモンスターが現れ始めた。村を守るため、ヒーローは旅立つ。", story.txtStory.text);
			Assert.NotNull(story.dragLabel.GetComponent<BoxCollider>());
			story.SendMessage("Exit", (GameObject)null);
			Assert.False(story.gameObject.activeSelf);
			AssertNoExceptions();
		}
	}
}
