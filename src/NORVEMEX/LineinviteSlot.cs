/*
 * Shows one social friend who can be invited. LateUpdate hides the row's child content while the
 * row lies outside the parent panel's clip area and shows it again when the row comes back into
 * view. SetData fills in the row, InviteFriend asks for confirmation and then passes the id to
 * main, and SetInvitedState marks the row done once the id matches.
 */
using UnityEngine;
using LitJson;

namespace NORVEMEX {
	public class LineinviteSlot : MonoBehaviour {
		[HideInInspector] public Friend main;

		public UILabel txtName;
		public UISprite btninviteSendBg;
		public ProfileTexture userPicture;
		
		private SocialFriend invitefriend;

		public bool isInvited;

		public GameObject childObj;
		


		private Transform uiPanelTransform;
		private UIPanel uiPanel;
		private Collider cachedCollider;



		public SocialFriend Invitefriend { get{ return invitefriend;}}

		void Start() {
			// Needs the direct parent to carry a UIPanel; Start caches it along with the collider
			// used for the visibility check.
			uiPanel = transform.parent.GetComponent<UIPanel>();
			uiPanelTransform = uiPanel.transform;
			cachedCollider = collider;
		}

		void LateUpdate() {
			var bounds = cachedCollider.bounds;
			Vector3 myTop = uiPanelTransform.InverseTransformPoint(bounds.min);
			Vector3 myBottom = uiPanelTransform.InverseTransformPoint(bounds.max);
			 
			// clipRange is used as centre y and height w. For example, y 0 and w 400 give a range
			// of -200 to 200, and the children stay active while the collider's y span overlaps
			// it.
			float panelTop = uiPanel.clipRange.y - uiPanel.clipRange.w / 2f;
			float panelBottom = panelTop + uiPanel.clipRange.w;
			if (panelTop < myBottom.y && panelBottom > myTop.y) {
				// Toggles only on a change, so SetActive isn't called every frame.
				if( childObj.gameObject.activeSelf == false){
					SetChildrenActive(true);
				}
			}
			else {
				if(childObj.gameObject.activeSelf == true){
					SetChildrenActive(false);
				}
			}
		}

		void SetChildrenActive(bool active) {
			childObj.SetActive(active);
		}


		/// <summary>
		/// A null friend leaves the row unchanged.
		/// </summary>
		public void SetData(SocialFriend _friend) {
			if(_friend != null){
				invitefriend = _friend;
				txtName.text =  GameInfo.GetVaildString(invitefriend.DisplayName);
				isInvited = invitefriend.IsInvited;

				if(isInvited){
					btninviteSendBg.spriteName = "linefriend_btn_invite_dis";
				}

				userPicture.LoadPicture(invitefriend.PictureUrl);
			}

		}

		public void SetInvitedState(string uid){
			// A mismatched id logs an error and leaves the row as it is.
			if(invitefriend.Id != uid){
				Debug.LogError("SetInvitedState - user id is different invitefriend.Id:["+invitefriend.Id+"], uid["+uid+"]");	
				return;
			}
			isInvited = true;
			btninviteSendBg.spriteName = "linefriend_btn_invite_dis";
		}

		/// <summary>
		/// Does nothing once the row is invited; confirming the popup runs OnInvite.
		/// </summary>
		public void InviteFriend(){
			if(!isInvited)
			{
				Popup.Show(DataString.Get("LINE_FRIEND_INVITE_MENT", "<>NICK<>", GameInfo.GetVaildString(invitefriend.DisplayName)), Popup.Type.OKCANCEL).clickOk = OnInvite;
			}
		}

		void OnInvite() {
			main.InviteFriend(invitefriend.Id, invitefriend.DisplayName);
		}

	}

}
