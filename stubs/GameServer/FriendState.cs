// Part of the game-server stand-in: the state the friend screen and the mailbox read (what an AP
// gift gives, friend slot extension, the LINE invite rewards and ranking scores; the gifts sent
// and their cool-down are FieldState's GiftSentAt and GiftSendSec).
using System.Collections.Generic;
using System.Text.Json.Nodes;

namespace GameServer
{
	public partial class State
	{
		/// <summary>Request 7030: the receiver gets GiftItemInfoNo by mail, the sender the point item
		/// (the cool-down is GiftSendSec).</summary>
		public int ApGiftItemCnt = 1;
		public string ApGiftMsg = "APのプレゼントです";
		public int ApSendRewardItemInfoNo = 10001;
		public int ApSendRewardItemCnt = 1;
		/// <summary>Request 460: slots added per extension, up to the maximum (405 beyond).</summary>
		public int FriendSlotExtendCnt = 5;
		public int FriendSlotMax = 50;
		/// <summary>Request 50330 rows; request 50320 gives a row's item when the invite count reaches it.</summary>
		public readonly List<InviteReward> InviteRewards = new List<InviteReward> {
			new InviteReward { InviteCnt = 1, ItemInfoNo = 10003, ItemCnt = 1 },
			new InviteReward { InviteCnt = 3, ItemInfoNo = 10001, ItemCnt = 10 },
			new InviteReward { InviteCnt = 5, ItemInfoNo = 10002, ItemCnt = 1 },
		};

		/// <summary>Ends the friendship of a and b on both sides.</summary>
		public void RemoveFriend(User a, User b)
		{
			a.FriendNos.Remove(b.UserNo);
			b.FriendNos.Remove(a.UserNo);
		}

		/// <summary>Seconds left before from can send AP to to again (0 = now).</summary>
		public int ApSendRemainSec(User from, User to)
		{
			int sent;
			if (!from.GiftSentAt.TryGetValue(to.UserNo, out sent)) return 0;
			int left = sent + GiftSendSec - Now;
			return left > 0 ? left : 0;
		}
	}

	public partial class User
	{
		/// <summary>Score of the LINE ranking (request 50380).</summary>
		public int LineScore;
	}

	public class InviteReward
	{
		public int InviteCnt;
		public int ItemInfoNo;
		public int ItemCnt;

		public JsonObject ToJson()
		{
			return new JsonObject { ["invite_cnt"] = InviteCnt, ["item_info_no"] = ItemInfoNo, ["item_cnt"] = ItemCnt };
		}
	}
}
