/*
 * Shows one invite-reward tier: SetData stores how many invites the tier needs and sets the item
 * sprite's atlas, and SetComplete swaps the base background for the completed one.
 */
using UnityEngine;
using LitJson;

namespace NORVEMEX {
	public class LineInviteRewardSlot : MonoBehaviour {
		[HideInInspector] public Friend main;
		public GameObject base_bg;
		public GameObject complete_bg;
		public UISprite item_image;
		public UILabel item_reward_count;
		public UILabel item_reward_name;
		public UILabel friend_need;
		public int needinviteNum;

		public void SetData(int _needcnt) {
			thumbnailLoader.setIconAtlas(ref item_image);
			needinviteNum = _needcnt;
		}

		public void SetComplete() {
			base_bg.SetActive(false);
			complete_bg.SetActive(true);
		}
	}
}
