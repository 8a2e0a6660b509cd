/*
 * Runs the friend screen, the invitation screen and the mailbox as the player would, against an
 * in-process game server, and checks both what the screens show and what the server then holds.
 * Each test calls SeedPlayer first, walks from the village into a scene, fires button handlers
 * through SendMessage and advances the engine clock so that requests and replies finish. Popups
 * are read and dismissed through TakePopup. A popup left open stays visible to the next OpenPopup
 * call. Some tests change static state (the LINE friend lists, the login type, PlayerPrefs), and
 * the LINE changes are undone in finally blocks.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using IXDARO;
using NORVEMEX;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	/// <summary>
	/// Friends and invitations with AP gifts, and the mailbox, both reached from the
	/// village.
	/// </summary>
	public class FriendTests
	{
		/// <summary>
		/// Set only by SeedPlayer, and every other helper reads it, so SeedPlayer must run at the
		/// start of each test.
		/// </summary>
		GameServer.Server server;
		/// <summary>
		/// The signed-in account, added under LGExtension.LoginMid, so the scenes load its data
		/// from the server.
		/// </summary>
		GameServer.User player;

		/// <summary>
		/// Boots a new server for each test, so no users, mails or request counts carry over from
		/// an earlier test.
		/// </summary>
		GameServer.User SeedPlayer()
		{
			server = Boot.Server();
			player = server.State.AddPlayer(LGExtension.LoginMid, "Me", 1001);
			return player;
		}

		/// <summary>
		/// The friendship is put on the server before any scene opens, so the friend list the scene
		/// requests already contains this user.
		/// </summary>
		GameServer.User AddFriend(string nick)
		{
			GameServer.User f = server.State.AddPlayer("kakao-" + nick, nick, 1002);
			server.State.AddFriend(player, f);
			return f;
		}

		/// <summary>The village's friend button, then the in-game tab.</summary>
		Friend OpenFriend(Villiage village = null)
		{
			if (village == null) village = Boot.Village();
			village.gameObject.SendMessage("GoToFriend");
			Assert.True(Engine.RunUntil(() => Engine.CurrentScene == "Friend", 600));
			Engine.RunSeconds(1f);
			Friend friend = UnityEngine.Object.FindObjectOfType<Friend>();
			friend.SetIngame();
			Engine.RunSeconds(0.5f);
			return friend;
		}

		/// <summary>Back to the village and into the friend screen again.</summary>
		Friend ReopenFriend()
		{
			Engine.LoadScene("village");
			Engine.RunSeconds(1f);
			return OpenFriend(UnityEngine.Object.FindObjectOfType<Villiage>());
		}

		/// <summary>
		/// Works like OpenFriend, but waits for the scene named "message" in lower case.
		/// </summary>
		Message OpenMessage()
		{
			Villiage village = Boot.Village();
			village.gameObject.SendMessage("GoToMessage");
			Assert.True(Engine.RunUntil(() => Engine.CurrentScene == "message", 600));
			Engine.RunSeconds(1f);
			return UnityEngine.Object.FindObjectOfType<Message>();
		}

		/// <summary>The rows a grid shows (slots of the current list).</summary>
		static List<T> Rows<T>(UIGrid grid) where T : Component
		{
			List<T> rows = new List<T>();
			foreach (Transform t in grid.transform)
			{
				T c = t.GetComponent<T>();
				if (c != null && t.gameObject.activeSelf) rows.Add(c);
			}
			return rows;
		}

		/// <summary>
		/// Returns null when every popup is closed. If several are open, FindObjectsOfType decides
		/// which one is returned.
		/// </summary>
		static Popup OpenPopup()
		{
			return UnityEngine.Object.FindObjectsOfType<Popup>().FirstOrDefault(p => !p.isClosed);
		}

		/// <summary>Text of the open popup, which is then closed with OK.</summary>
		static string TakePopup()
		{
			Popup popup = OpenPopup();
			Assert.NotNull(popup);
			string text = popup.txt.text;
			popup.OkClick();
			Engine.RunSeconds(0.5f);
			return text;
		}

		/// <summary>A button's handler, as the button delivers it (with the button's object).</summary>
		static void Tap(Component target, string handler)
		{
			target.SendMessage(handler, target.gameObject);
			Engine.RunSeconds(0.5f);
		}

		/// <summary>
		/// Counts the logged requests that carry this command number. The lock on server.State
		/// keeps the read from overlapping writes made by code that locks the same object.
		/// </summary>
		int Sent(int cmd)
		{
			lock (server.State)
				return server.Requests.Count(r => r.Cmd == cmd);
		}

		/// <summary>
		/// Packs the local date as a six-digit yyMMdd integer, the form in which the delete-limit
		/// date is stored in PlayerPrefs.
		/// </summary>
		static int Today()
		{
			return int.Parse(string.Format("{0:yyMMdd}", DateTime.Now));
		}

		/// <summary>
		/// On failure, the message lists each logged engine exception with its stack trace, one per
		/// line.
		/// </summary>
		static void AssertNoExceptions()
		{
			Assert.True(Engine.Exceptions.Count == 0, string.Join("\n", Engine.Exceptions.Select(e => e.Message + e.StackTrace)));
		}

		// ---- friends and invitations, AP gifts ----

		[Fact]
		public void SearchAPlayerByNickAndInviteThem()
		{
			SeedPlayer();
			GameServer.User other = server.State.AddPlayer("kakao-other", "Stranger", 1002);
			Friend friend = OpenFriend();
			// Opening the friend screen may already have sent this command, so the count is taken
			// as a baseline, and opening registration must add exactly one.
			int invitationLists = Sent(5015);

			Tap(friend, "OnFriendRegist");
			FriendRegist regist = friend.sceneRegist;
			Assert.True(regist.gameObject.activeInHierarchy);
			Assert.Equal(invitationLists + 1, Sent(5015));

			// Sets the input label directly, as typing into the field would.
			regist.txtInput.text = "Stranger";
			Tap(regist, "FindFriend");
			Assert.Equal("Stranger", regist.txtName.text);
			// The invite button turns to its up sprite only after a search finds someone.
			Assert.Equal("friend_btn_invite_up", regist.btnInvite.spriteName);

			Tap(regist, "InviteFriend");
			Assert.Equal("Strangerさんに友達申請を送りました。", TakePopup());
			Assert.Contains(player.UserNo, other.InviterNos);
			// After a successful invite the button is disabled and the found name is cleared, so
			// the same player cannot be invited again without a new search.
			Assert.Equal("friend_btn_invite_dis", regist.btnInvite.spriteName);
			Assert.Equal(string.Empty, regist.txtName.text);
			AssertNoExceptions();
		}

		[Fact]
		public void AcceptAnInvitationAndTheFriendIsInTheList()
		{
			SeedPlayer();
			GameServer.User inviter = server.State.AddPlayer("kakao-inviter", "Inviter", 1002);
			// The player is the one invited, which lights the new mark on the friend screen.
			server.State.AddInvitation(player, inviter);
			Friend friend = OpenFriend();
			Assert.Empty(Rows<FriendSlot>(friend.grid));
			Assert.True(friend.markNew.activeSelf);

			Tap(friend, "OnFriendRegist");
			FriendRegist regist = friend.sceneRegist;
			FriendInviteSlot invitation = Rows<FriendInviteSlot>(regist.grid).Single();
			Assert.Equal("Inviter", invitation.txtName.text);

			Tap(invitation, "Accept");
			Assert.Equal("Inviterさんと友達になりました。", TakePopup());
			Assert.Empty(Rows<FriendInviteSlot>(regist.grid));
			Assert.Contains(inviter.UserNo, player.FriendNos);
			Assert.Contains(player.UserNo, inviter.FriendNos);

			// Closing the invitations puts the new friend in the list at once.
			Tap(regist, "Exit");
			Assert.False(regist.gameObject.activeSelf);
			Assert.False(friend.markNew.activeSelf);
			Assert.Equal("Inviter", Rows<FriendSlot>(friend.grid).Single().txtName.text);

			// And the next visit has them from the server's list, with the days since they last
			// played.
			inviter.LastConnect = server.State.Now - 3 * 86400 - 60;
			friend = ReopenFriend();
			FriendSlot row = Rows<FriendSlot>(friend.grid).Single();
			Assert.Equal("Inviter", row.txtName.text);
			Assert.Equal("3日前", row.txtLastConnect.text);
			// Friends over slots: one friend out of the 20 slots a new player has here.
			Assert.Equal("1/20", friend.txtFriendCnt.text);
			AssertNoExceptions();
		}

		[Fact]
		public void SendApToAFriend()
		{
			SeedPlayer();
			GameServer.User buddy = AddFriend("Buddy");
			Friend friend = OpenFriend();
			FriendSlot slot = Rows<FriendSlot>(friend.grid).Single();
			// A friend who has never been sent AP can be sent AP, and the send-to-all button is
			// enabled.
			Assert.True(slot.IsApSendable);
			Assert.True(friend.autoSendBtn.isEnabled);

			Tap(slot, "SendAP");
			Assert.Equal("APを送りました。お礼にポイントチケットを1個もらいました。", TakePopup());
			// The friend finds the AP potion in their mailbox; the sender got the point ticket.
			GameServer.Mail mail = buddy.Mails.Single();
			Assert.Equal(player.UserNo, mail.SendUserNo);
			// The same item number the mailbox test claims as AP potions.
			Assert.Equal(10003, mail.ItemInfoNo);
			Assert.Equal(1, GameInfo.Instance.mUserInfo.GetItemByItemType(Types.ITEM_TYPE_POINT).mCount);
			// Sending a gift also raises the achievement counter.
			Assert.Equal(1, GameInfo.Instance.mUserInfo.mAchieve.giftSend);
			Assert.False(slot.IsApSendable);
			// Right after sending, the row shows the remaining cool-down, one hour, and the send
			// button is disabled.
			Assert.Equal("1時間", slot.txtApSendDt.text);
			Assert.Equal("friend_btn_present_dis", slot.btnApSendBg.spriteName);
			AssertNoExceptions();
		}

		[Fact]
		public void DeleteAFriend()
		{
			SeedPlayer();
			GameServer.User buddy = AddFriend("Buddy");
			AddFriend("Pal");
			Friend friend = OpenFriend();
			// Two friends, so after the delete the list can be checked for keeping only the other
			// one.
			FriendSlot slot = Rows<FriendSlot>(friend.grid).Single(s => s.txtName.text == "Buddy");

			// Selecting a friend shows their hero's details from the server.
			Tap(slot, "OnSelected");
			Assert.True(friend.infoBox.gameObject.activeSelf);
			Assert.True(friend.infoBox.goStatus.activeSelf);
			// Selecting a row asks the server for the friend's details exactly once.
			Assert.Equal(1, Sent(5020));
			Assert.True(friend.btnDelete.gameObject.activeSelf);
			Tap(friend, "DeleteFriend");
			Popup confirm = OpenPopup();
			Assert.Equal("Buddyさんを友達から削除しますか？", confirm.txt.text);
			confirm.OkClick();
			Engine.RunSeconds(0.5f);

			Assert.Equal("Pal", Rows<FriendSlot>(friend.grid).Single().txtName.text);
			Assert.DoesNotContain(buddy.UserNo, player.FriendNos);
			Assert.DoesNotContain(player.UserNo, buddy.FriendNos);
			// The daily delete count and its day live in PlayerPrefs on the client, not on the
			// server.
			Assert.Equal(1, PlayerPrefs.GetInt(PlayerPrefsString.GetFriendDeleteCnt()));
			Assert.Equal(Today(), PlayerPrefs.GetInt(PlayerPrefsString.GetFriendDeleteDt()));
			// After a delete no row is selected, so the delete button is shown disabled.
			Assert.Equal("friend_btn_frienddelete_dis", friend.btnDelete.spriteName);
			AssertNoExceptions();
		}

		// ---- the rules under friends and gifts ----

		[Fact]
		public void FriendDeletesAreLimitedToFivePerDayCountedOnlyWhenTheServerAgrees()
		{
			SeedPlayer();
			GameServer.User buddy = AddFriend("Buddy");
			Friend friend = OpenFriend();
			FriendSlot slot = Rows<FriendSlot>(friend.grid).Single();
			Tap(slot, "OnSelected");

			// Five today already: refused before asking the server.
			PlayerPrefs.SetInt(PlayerPrefsString.GetFriendDeleteDt(), Today());
			// Stored date is today and the count is 5, so the limit check fails.
			PlayerPrefs.SetInt(PlayerPrefsString.GetFriendDeleteCnt(), 5);
			Tap(friend, "DeleteFriend");
			// The first popup is the delete confirmation; the refusal comes as a second popup.
			OpenPopup().OkClick();
			Engine.RunSeconds(0.5f);
			Assert.Equal("友達の削除は1日5回までです。", TakePopup());
			// The refusal happens before any delete request is sent.
			Assert.Equal(0, Sent(5040));

			// The five were on another day: the count starts again; a delete the server refuses
			// (the friendship already ended on the other side) does not count.
			PlayerPrefs.SetInt(PlayerPrefsString.GetFriendDeleteDt(), 100101);
			// Ending the friendship on the server makes it answer the delete with 404, which the
			// client shows as a communication error.
			server.State.RemoveFriend(player, buddy);
			Tap(friend, "DeleteFriend");
			OpenPopup().OkClick();
			Engine.RunSeconds(0.5f);
			Assert.Equal("通信エラーが発生しました。 ResultFriendDelete  404", TakePopup());
			// The count was reset for the new day, and the failed delete did not increase it.
			Assert.Equal(0, PlayerPrefs.GetInt(PlayerPrefsString.GetFriendDeleteCnt()));
			Assert.Single(Rows<FriendSlot>(friend.grid));

			// Restoring the friendship lets the next delete succeed.
			server.State.AddFriend(player, buddy);
			Tap(friend, "DeleteFriend");
			OpenPopup().OkClick();
			Engine.RunSeconds(0.5f);
			Assert.Empty(Rows<FriendSlot>(friend.grid));
			Assert.Equal(1, PlayerPrefs.GetInt(PlayerPrefsString.GetFriendDeleteCnt()));
			Assert.Equal(Today(), PlayerPrefs.GetInt(PlayerPrefsString.GetFriendDeleteDt()));
			// A successful delete leaves no popup open.
			Assert.Null(OpenPopup());
			AssertNoExceptions();
		}

		[Fact]
		public void ApGoesToAFriendOncePerCoolDownAlsoAcrossVisitsAndWhenSentToAll()
		{
			SeedPlayer();
			// Pins the server clock so cool-down times can be moved exactly.
			int t0 = server.State.FixedTime = 1700000000;
			GameServer.User buddy = AddFriend("Buddy");
			GameServer.User pal = AddFriend("Pal");
			Friend friend = OpenFriend();
			FriendSlot buddySlot = Rows<FriendSlot>(friend.grid).Single(s => s.txtName.text == "Buddy");
			Tap(buddySlot, "SendAP");
			TakePopup();

			// A second gift within the cool-down is refused on the spot.
			Tap(buddySlot, "SendAP");
			Assert.Equal("Buddyさんには1時間後にAPを送れます。", TakePopup());
			// The second tap was refused on the client, so only one send request reached the
			// server.
			Assert.Equal(1, Sent(7030));

			// The next visit knows from the send history; sending to all skips Buddy.
			server.State.FixedTime = t0 + 1800;
			friend = ReopenFriend();
			buddySlot = Rows<FriendSlot>(friend.grid).Single(s => s.txtName.text == "Buddy");
			Assert.False(buddySlot.IsApSendable);
			Assert.Equal("30分", buddySlot.txtApSendDt.text);
			Assert.True(friend.autoSendBtn.isEnabled);
			// Called directly rather than through Tap.
			friend.OnSendGiftToAll();
			Engine.RunSeconds(1f);
			Assert.Equal("1人にAPを送りました。", TakePopup());
			Assert.False(friend.autoSendBtn.isEnabled);
			// Sending to all made a single further request, and Buddy still has only the first
			// mail.
			Assert.Equal(2, Sent(7030));
			Assert.Single(buddy.Mails);
			Assert.Single(pal.Mails);

			// Once the hour is over Buddy can have AP again.
			server.State.FixedTime = t0 + 3600;
			friend = ReopenFriend();
			buddySlot = Rows<FriendSlot>(friend.grid).Single(s => s.txtName.text == "Buddy");
			Assert.True(buddySlot.IsApSendable);
			Assert.Equal(string.Empty, buddySlot.txtApSendDt.text);
			AssertNoExceptions();
		}

		[Fact]
		public void AFullFriendListStopsInvitesAndAcceptsUntilMoreSlotsAreBought()
		{
			SeedPlayer();
			// One slot with one friend means the list is already full.
			player.FriendSlotCnt = 1;
			AddFriend("Buddy");
			GameServer.User stranger = server.State.AddPlayer("kakao-stranger", "Stranger", 1002);
			GameServer.User inviter = server.State.AddPlayer("kakao-inviter", "Inviter", 1002);
			server.State.AddInvitation(player, inviter);
			Friend friend = OpenFriend();
			Assert.Equal("1/1", friend.txtFriendCnt.text);

			Tap(friend, "OnFriendRegist");
			FriendRegist regist = friend.sceneRegist;
			FriendInviteSlot invitation = Rows<FriendInviteSlot>(regist.grid).Single();
			Tap(invitation, "Accept");
			// The full list refuses the accept, and the invitation stays both in the grid and on
			// the server.
			Assert.Equal("Meさん、友達リストがいっぱいです。", TakePopup());
			Assert.Single(Rows<FriendInviteSlot>(regist.grid));
			Assert.Contains(inviter.UserNo, player.InviterNos);

			regist.txtInput.text = "Stranger";
			Tap(regist, "FindFriend");
			Tap(regist, "InviteFriend");
			Assert.Equal("Meさん、友達リストがいっぱいです。", TakePopup());
			// The refused invite never reached the other player.
			Assert.Empty(stranger.InviterNos);
			Tap(regist, "Exit");

			// More slots for stars: the price comes from the shop list the loader fetched.
			int stars = GameInfo.Instance.mUserInfo.mStar;
			Tap(friend, "FriendSlotExtend");
			Popup ask = OpenPopup();
			Assert.Equal("スター10個で友達枠を増やしますか？", ask.txt.text);
			ask.OkClick();
			Engine.RunSeconds(0.5f);
			// Buying took the slot count from 1 to 6 and cost 10 stars, taken from both the
			// client's and the server's star count.
			Assert.Equal("友達枠が6になりました。", TakePopup());
			Assert.Equal("1/6", friend.txtFriendCnt.text);
			Assert.Equal(stars - 10, GameInfo.Instance.mUserInfo.mStar);
			Assert.Equal(stars - 10, player.Star);

			Tap(friend, "OnFriendRegist");
			invitation = Rows<FriendInviteSlot>(regist.grid).Single();
			Tap(invitation, "Accept");
			Assert.Equal("Inviterさんと友達になりました。", TakePopup());

			// The other side's list can be full too.
			stranger.FriendSlotCnt = 0;
			regist.txtInput.text = "Stranger";
			Tap(regist, "FindFriend");
			Tap(regist, "InviteFriend");
			Assert.Equal("Strangerさんの友達リストがいっぱいです。", TakePopup());
			AssertNoExceptions();
		}

		[Fact]
		public void FriendSlotsCannotBeBoughtWithoutTheStarsOrBeyondTheMaximum()
		{
			SeedPlayer();
			// 5 stars is below the price of 10 shown in the other test, so the shop prompt appears
			// instead of a purchase.
			player.Star = 5;
			Friend friend = OpenFriend();
			Tap(friend, "FriendSlotExtend");
			OpenPopup().OkClick();
			Engine.RunSeconds(0.5f);
			// Read with OpenPopup rather than TakePopup, so the shop prompt stays open until it is
			// cancelled below.
			Assert.Equal("スターが足りません。ショップへ移動しますか？", OpenPopup().txt.text);
			Assert.Equal(0, Sent(460));

			player.Star = 100;
			player.FriendSlotCnt = server.State.FriendSlotMax;
			// The client's star count is raised as well, to match the server's 100, so the next
			// attempt gets past the star check.
			GameInfo.Instance.mUserInfo.mStar = 100;
			OpenPopup().CancelClick();
			Engine.RunSeconds(0.5f);
			Tap(friend, "FriendSlotExtend");
			OpenPopup().OkClick();
			Engine.RunSeconds(0.5f);
			Assert.Equal("これ以上枠を増やせません。", TakePopup());
			Assert.Equal(100, player.Star);
			// The label still shows the slot count the screen loaded at opening, before
			// FriendSlotCnt was raised.
			Assert.Equal("0/20", friend.txtFriendCnt.text);
			AssertNoExceptions();
		}

		[Fact]
		public void SearchNeedsTwoLettersAndAKnownNickAndInvitesOnlyOnce()
		{
			SeedPlayer();
			GameServer.User other = server.State.AddPlayer("kakao-other", "Stranger", 1002);
			Friend friend = OpenFriend();
			Tap(friend, "OnFriendRegist");
			FriendRegist regist = friend.sceneRegist;

			// Inviting before any search has found someone is refused with a popup.
			Tap(regist, "InviteFriend");
			Assert.Equal("先にプレイヤーを検索してください。", TakePopup());

			regist.txtInput.text = "S";
			Tap(regist, "FindFriend");
			Assert.Equal("ニックネームを2文字以上入力してください。", TakePopup());
			// A one-letter nick is refused before any search request is sent.
			Assert.Equal(0, Sent(5070));

			regist.txtInput.text = "Nobody";
			Tap(regist, "FindFriend");
			Assert.Equal("Nobodyさんは見つかりませんでした。", TakePopup());
			// A failed search leaves the invite button disabled.
			Assert.Equal("friend_btn_invite_dis", regist.btnInvite.spriteName);

			regist.txtInput.text = "Stranger";
			Tap(regist, "FindFriend");
			Tap(regist, "InviteFriend");
			TakePopup();
			Tap(regist, "FindFriend");
			Tap(regist, "InviteFriend");
			// Inviting the same player a second time is refused, and the server holds only the
			// first invitation.
			Assert.Equal("Strangerさんにはすでに友達申請を送っています。", TakePopup());
			Assert.Single(other.InviterNos);
			AssertNoExceptions();
		}

		[Fact]
		public void AnInviteGoesToTheLastFoundPlayerThoughAnEarlierOneShowedAMercenary()
		{
			SeedPlayer();
			GameServer.User shownByMercenary = server.State.AddPlayer("kakao-merc", "Tamer", 1002);
			// Tamer has a selected mercenary, so the first search result shows a mercenary.
			shownByMercenary.SelectedMercenaryNo = (int)server.State.AddMercenary(shownByMercenary, 411301, 3).MercenaryNo;
			GameServer.User other = server.State.AddPlayer("kakao-other", "Stranger", 1002);
			Friend friend = OpenFriend();
			Tap(friend, "OnFriendRegist");
			FriendRegist regist = friend.sceneRegist;

			regist.txtInput.text = "Tamer";
			Tap(regist, "FindFriend");
			regist.txtInput.text = "Stranger";
			Tap(regist, "FindFriend");
			Tap(regist, "InviteFriend");
			Assert.Equal("Strangerさんに友達申請を送りました。", TakePopup());
			// Only the one confirmation popup appears, and the invitation goes to the last player
			// found.
			Assert.Null(OpenPopup());
			Assert.Single(other.InviterNos);
			Assert.Empty(shownByMercenary.InviterNos);
			AssertNoExceptions();
		}

		[Fact]
		public void RejectingAnInvitationAsksFirstAndAddsNoFriend()
		{
			SeedPlayer();
			GameServer.User inviter = server.State.AddPlayer("kakao-inviter", "Inviter", 1002);
			server.State.AddInvitation(player, inviter);
			Friend friend = OpenFriend();
			Tap(friend, "OnFriendRegist");
			FriendRegist regist = friend.sceneRegist;
			FriendInviteSlot invitation = Rows<FriendInviteSlot>(regist.grid).Single();

			Tap(invitation, "Reject");
			Popup ask = OpenPopup();
			Assert.Equal("Inviterさんの友達申請を断りますか？", ask.txt.text);
			// Reject asks for confirmation first, and no request is sent until OK.
			Assert.Equal(0, Sent(5060));
			ask.OkClick();
			Engine.RunSeconds(0.5f);
			Assert.Empty(Rows<FriendInviteSlot>(regist.grid));
			Assert.Empty(player.InviterNos);
			Assert.Empty(player.FriendNos);
			// Rejecting the only invitation also clears the village button's static new-invitation
			// flag.
			Assert.False(VilliageFriendBtn.hasNewInvitatiion);
			Tap(regist, "Exit");
			Assert.Empty(Rows<FriendSlot>(friend.grid));
			AssertNoExceptions();
		}

		// ---- LINE friends ----

		[Fact]
		public void LineFriendsWhoPlayAreListedApartAndTheOthersCanBeInvitedForRewards()
		{
			SeedPlayer();
			GameServer.User linda = server.State.AddPlayer("mid-linda", "Linda", 1002);
			GameServer.User lou = server.State.AddPlayer("mid-lou", "Lou", 1002);
			server.State.AddFriend(player, linda);
			server.State.AddInvitation(player, lou);
			// GameFriends holds the LINE friends who play, keyed by the same ids as the server
			// users. LineFriends holds every LINE friend, those players plus two who do not play.
			// Both are static, so the finally block empties them.
			LGExtension.GameFriends.Add(new KeyValuePair<string, string>("mid-linda", "Linda LINE"));
			LGExtension.GameFriends.Add(new KeyValuePair<string, string>("mid-lou", "Lou LINE"));
			LGExtension.LineFriends.AddRange(LGExtension.GameFriends);
			LGExtension.LineFriends.Add(new KeyValuePair<string, string>("mid-nora", "Nora"));
			LGExtension.LineFriends.Add(new KeyValuePair<string, string>("mid-ned", "Ned"));
			try
			{
				Villiage village = Boot.Village();
				village.gameObject.SendMessage("GoToFriend");
				Assert.True(Engine.RunUntil(() => Engine.CurrentScene == "Friend", 600));
				Engine.RunSeconds(1f);
				Friend friend = UnityEngine.Object.FindObjectOfType<Friend>();

				// The LINE tab: the friends who play, with their game data.
				Assert.Equal(new[] { "Linda", "Lou" }, Rows<LineFriendSlot>(friend.linegrid).Select(r => r.txtName.text).OrderBy(n => n));
				Assert.Equal("1 / 1", friend.linepageLabel.text);
				LineFriendSlot lindaSlot = Rows<LineFriendSlot>(friend.linegrid).Single(r => r.txtName.text == "Linda");
				Tap(lindaSlot, "SendAP");
				Assert.Equal("LINEの友達にAPを送りました。お礼にポイントチケットを1個もらいました。", TakePopup());
				Assert.Equal(10003, linda.Mails.Single().ItemInfoNo);
				Assert.False(lindaSlot.IsApSendable);
				// Sending to all on the LINE tab sends to its other friends.
				Assert.True(friend.autoSendBtn.isEnabled);
				friend.OnSendGiftToAll();
				Engine.RunSeconds(1f);
				// Send-to-all on the LINE tab reaches only Lou, because Linda already has AP from
				// this cool-down.
				Assert.Equal("1人にAPを送りました。", TakePopup());
				Assert.Single(lou.Mails);

				// An in-game friendship with a LINE friend is ended: they are only in the LINE list.
				friend.SetIngame();
				Engine.RunSeconds(0.5f);
				Assert.Empty(Rows<FriendSlot>(friend.grid));
				Assert.Empty(player.FriendNos);

				// A LINE friend's invitation is not shown and is dropped on the server.
				Tap(friend, "OnFriendRegist");
				Assert.Empty(Rows<FriendInviteSlot>(friend.sceneRegist.grid));
				Assert.Empty(player.InviterNos);
				Tap(friend.sceneRegist, "Exit");

				// The invite tab: the LINE friends who do not play yet, and the rewards by count.
				friend.SetInvite();
				Engine.RunSeconds(1f);
				// The first visit to the invite tab shows a notice popup, which must be dismissed
				// before the invite rows are used.
				Assert.Equal("LINEの友達には、あなたのLINEのプロフィール（名前と画像）が表示されます。", TakePopup());
				List<LineinviteSlot> invites = Rows<LineinviteSlot>(friend.lineinvitegrid);
				// Compared without sorting: the rows keep the order in which they were added to
				// LineFriends.
				Assert.Equal(new[] { "Nora", "Ned" }, invites.Select(r => r.txtName.text));
				Assert.Equal("招待した友達： 0", friend.inviteCountLabel.text);
				Assert.Equal("1人招待", friend.rewardList[0].friend_need.text);
				Assert.True(friend.rewardList[0].base_bg.activeSelf);

				invites[0].InviteFriend();
				Popup ask = OpenPopup();
				Assert.Equal("NoraさんをLINEで招待しますか？", ask.txt.text);
				ask.OkClick();
				Engine.RunSeconds(1f);
				Assert.Equal("Noraさんを招待しました。", TakePopup());
				// The server records the invited friend's id under the player.
				Assert.Equal(new[] { "mid-nora" }, player.Invited);
				Assert.True(invites[0].isInvited);
				Assert.Equal("linefriend_btn_invite_dis", invites[0].btninviteSendBg.spriteName);
				Assert.Equal("招待した友達： 1", friend.inviteCountLabel.text);
				// The first reward marker turns off and the next one turns on once one friend has
				// been invited.
				Assert.False(friend.rewardList[0].base_bg.activeSelf);
				Assert.True(friend.rewardList[1].base_bg.activeSelf);
				// The first reward (an AP potion) came with the first invite.
				Assert.Equal(1, GameInfo.Instance.mUserInfo.GetItemByItemType(Types.ITEM_TYPE_AP).mCount);

				// An invited friend cannot be asked again.
				invites[0].InviteFriend();
				// Tapping an already invited row opens no popup.
				Assert.Null(OpenPopup());
				AssertNoExceptions();
			}
			finally
			{
				// Emptied even when an assert fails, so later tests see no LINE friends.
				LGExtension.GameFriends.Clear();
				LGExtension.LineFriends.Clear();
			}
		}

		[Fact]
		public void AGuestGetsNoLineListsAndIsLedToTheLineLogin()
		{
			SeedPlayer();
			// Login type 0 makes the client treat the player as a guest, as the assert below
			// shows. It is set back to 1 in the finally block.
			LGExtension.LoginType = 0;
			try
			{
				Villiage village = Boot.Village();
				Assert.True(LGExtension.Instance.IsGuest);
				village.gameObject.SendMessage("GoToFriend");
				Assert.True(Engine.RunUntil(() => Engine.CurrentScene == "Friend", 600));
				Engine.RunSeconds(1f);
				Friend friend = UnityEngine.Object.FindObjectOfType<Friend>();
				Assert.Equal("LINEの友達はまだいません。", friend.noFriendMent.text);
				Assert.True(friend.buttonLogin.activeSelf);
				// For a guest the LINE friend list is never requested.
				Assert.Equal(0, Sent(5090));

				// The invite tab only shows the rewards, without asking LINE for anyone.
				int invitedLists = Sent(50310);
				friend.SetInvite();
				Engine.RunSeconds(1f);
				Assert.Null(OpenPopup());
				Assert.Equal(invitedLists, Sent(50310));
				// The reward list is still requested once, while the LINE friend request count is
				// unchanged.
				Assert.Equal(1, Sent(50330));
				Assert.True(friend.buttonLogin.activeSelf);

				Tap(friend, "OnClickLineLogin");
				Popup ask = OpenPopup();
				Assert.Equal("この機能はLINEでログインすると使えます。LINEでログインしますか？", ask.txt.text);
				ask.OkClick();
				// Confirming the LINE login takes the player to the intro scene.
				Assert.True(Engine.RunUntil(() => Engine.CurrentScene == "intro", 300));
				AssertNoExceptions();
			}
			finally
			{
				LGExtension.LoginType = 1;
			}
		}

		// ---- the mailbox ----

		[Fact]
		public void OpenTheMailboxAndClaimOneThenAll()
		{
			SeedPlayer();
			GameServer.User buddy = server.State.AddPlayer("kakao-buddy", "Buddy", 1002);
			// Two mails carry the same item number from a player and from the system, one letter
			// from a player carries no item, and the counts are 2, 5 and 1.
			server.State.AddMail(player, buddy, "AP for you", 10003, 2);
			server.State.AddMail(player, null, "Maintenance gift", 10001, 5);
			server.State.AddMail(player, buddy, "Hello");
			server.State.AddMail(player, null, "Another gift", 10003, 1);

			Message message = OpenMessage();
			AssertNoExceptions();
			List<MessageSlot> rows = Rows<MessageSlot>(message.grid);
			Assert.Equal(new[] { "AP for you", "Maintenance gift", "Hello", "Another gift" }, rows.Select(r => r.txtMsg.text));
			// The count label shows every mail, letters included.
			Assert.Equal("4", message.txtMsgcnt.text);
			Assert.True(rows[0].markNew.activeSelf);
			Assert.Equal("btn_all_accept_up", message.allReceiveBtn.spriteName);
			// Opening the mailbox clears the village's static new-mail flag.
			Assert.False(VilliageMsgBtn.hasNew);

			Tap(rows[0], "OnReceive");
			Assert.Equal("APポーションを2個受け取りました。", TakePopup());
			// Claiming one row adds its 2 potions and disables only that row.
			Assert.Equal(2, GameInfo.Instance.mUserInfo.GetItemByItemType(Types.ITEM_TYPE_AP).mCount);
			Assert.Equal("btn_accept_dis", rows[0].btnBg.spriteName);
			Assert.False(rows[0].itemBox.activeSelf);

			Tap(message, "ReciveItemAll");
			Assert.Equal("すべてのアイテムを受け取りました。", TakePopup());
			// Claiming all adds the remaining potion, for 3, and the 5 items of the other number,
			// which count as point tickets.
			Assert.Equal(3, GameInfo.Instance.mUserInfo.GetItemByItemType(Types.ITEM_TYPE_AP).mCount);
			Assert.Equal(5, GameInfo.Instance.mUserInfo.GetItemByItemType(Types.ITEM_TYPE_POINT).mCount);
			Assert.All(rows, r => Assert.Equal("btn_accept_dis", r.btnBg.spriteName));
			Assert.Equal("btn_all_accept_dis", message.allReceiveBtn.spriteName);
			// Only the letter without an item stays in the box.
			Assert.Equal("Hello", player.Mails.Single().Msg);
			Assert.Equal(3, player.Items.Single(i => i.ItemInfoNo == 10003).Count);

			Tap(message, "ReciveItemAll");
			Assert.Equal("受け取れるアイテムがありません。", TakePopup());
			// The second claim-all found nothing and sent nothing, so the request was sent only
			// once in all.
			Assert.Equal(1, Sent(7020));

			// Back in the village the mail badge is off.
			Engine.LoadScene("village");
			Engine.RunSeconds(1f);
			// The village's mail badge stays off after the mailbox has been visited.
			Assert.False(UnityEngine.Object.FindObjectOfType<Villiage>().btnMessage.markNew.activeSelf);
			AssertNoExceptions();
		}

		[Fact]
		public void MailRowsShowWhoSentThemAndHowOldAndOnlyItemsCanBeClaimed()
		{
			SeedPlayer();
			// Pins the server time so mail ages are measured from a fixed now. The second mail's
			// registration time is moved back two days.
			server.State.FixedTime = 1700000000;
			GameServer.User buddy = server.State.AddPlayer("kakao-buddy", "Buddy", 1002);
			server.State.AddMail(player, null, "Welcome");
			server.State.AddMail(player, buddy, "Old news").RegDt -= 2 * 86400;
			server.State.AddMail(player, buddy, "Fresh", 10003, 1);

			Message message = OpenMessage();
			List<MessageSlot> rows = Rows<MessageSlot>(message.grid);
			// A mail with no sender shows the system face; a player's mail shows the face of that
			// sender's hero, 1002.
			Assert.Equal("system_char_img", rows[0].face.spriteName);
			Assert.Equal("2日前", rows[1].labelDay.text);
			Assert.Equal("Buddy", rows[1].txtNick.text);
			Assert.Equal(GameData.Instance.mHeros.GetHero(1002).avaid, rows[1].face.spriteName);
			// A mail from the same day is labelled 今日 rather than as zero days ago.
			Assert.Equal("今日", rows[2].labelDay.text);
			Assert.False(rows[0].itemBox.activeSelf);
			Assert.Equal("btn_accept_dis", rows[0].btnBg.spriteName);
			Assert.Equal("btn_accept_up", rows[2].btnBg.spriteName);
			// The empty-box character stays hidden while there are mails.
			Assert.False(message.yuna.activeSelf);

			Tap(rows[1], "OnReceive");
			Assert.Equal("受け取れるアイテムがありません。", TakePopup());
			// Claiming a letter without an item is refused on the client. The mail stays on the
			// server, and opening the box marked every mail as no longer new.
			Assert.Equal(0, Sent(7010));
			Assert.Equal(3, player.Mails.Count);
			Assert.All(player.Mails, m => Assert.False(m.IsNew));
			AssertNoExceptions();
		}

		[Fact]
		public void AnEmptyMailboxShowsYunaClaimsNothingAndOpensTheOfferwall()
		{
			SeedPlayer();
			Message message = OpenMessage();
			Assert.Empty(Rows<MessageSlot>(message.grid));
			// The character is shown only when the box is empty.
			Assert.True(message.yuna.activeSelf);
			Assert.Equal("0", message.txtMsgcnt.text);
			Assert.Equal("btn_all_accept_dis", message.allReceiveBtn.spriteName);

			Tap(message, "ReciveItemAll");
			Assert.Equal("受け取れるアイテムがありません。", TakePopup());
			// An empty box refuses claim-all without sending a request.
			Assert.Equal(0, Sent(7020));

			Assert.True(message.btnCrossPromotion.activeSelf);
			// The offerwall counter is read first, so the check is that the tap opens the
			// offerwall exactly once.
			int opened = LineAdsSdkNativeBridgeAndroid.OfferwallOpened;
			Tap(message, "CrossPromotion");
			Assert.Equal(opened + 1, LineAdsSdkNativeBridgeAndroid.OfferwallOpened);
			AssertNoExceptions();
		}
	}
}
