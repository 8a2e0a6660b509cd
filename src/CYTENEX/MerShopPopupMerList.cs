/*
 * Fetches and shows the mercenaries that the star-stone gacha can give. LoadStarGachaMerList
 * clears the grid, locks the screen and sends command 50400 with the user's id, number and
 * session. The reply comes back to ResultStarGachaMerList, which unlocks the screen, turns each
 * returned info number into a MercenaryInfo in merlist and calls RefeshStarGachaList to build one
 * slot per entry under the grid. This code only appends to merlist, so once it is filled, later
 * loads return early.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using LitJson;
namespace CYTENEX {
	public class MerShopPopupMerList : MonoBehaviour {

		public UIGrid grid;

		public List<MercenaryInfo> merlist = new List<MercenaryInfo>();

		List<MerShopSlot> _starGachaSlots = new List<MerShopSlot>(); 
		/// <summary>
		/// 별석뽑기 에서 나오는 용병 후보군
		/// </summary>
		public void LoadStarGachaMerList()
		{
			// A filled list is kept: the request is skipped and the grid is left as it is.
			if(merlist.Count != 0){
				return;
			}
			foreach( Transform child in grid.transform) {
				GameObject.Destroy(child.gameObject);
			}
			UserInfo userInfo = GameInfo.Instance.mUserInfo;
			JsonWriter jw = new JsonWriter ();
			jw.WriteObjectStart ();
			
			jw.WritePropertyName("cmd");	// protocol
			jw.Write(50400);
			
			jw.WritePropertyName("kakao_id");	// user id
			jw.Write(userInfo.mKakaoId);
			
			jw.WritePropertyName("user_no");	// user number
			jw.Write(userInfo.mUserNo);
			
			jw.WritePropertyName ("session");	// session
			jw.Write (userInfo.mSession);
			
			jw.WriteObjectEnd ();
			
			ScreenLock.Instance.Lock ();
			// The reply handlers are passed as method names, so they must match the methods in
			// this class.
			Connector.Instance.Query (jw.ToString (), gameObject, "ResultStarGachaMerList", "ShowMessageRetry", true);
		}

		void ResultStarGachaMerList(Result res)
		{
			ScreenLock.Instance.UnLock ();
			Debug.Log ("ResultStarGachaMerList :" + res.data.ToString ());
			int status = (int)res.output ["status"];
			if (status != 200) {
				// Common errors are left to NetErrorManager; any other status gets a generic
				// popup.
				if(NetErrorManager.CheckCommonError(status)) return;
				
				Popup.Show("error ResultStarGachaMerList "+status.ToString(), Popup.Type.OK);
			} else {
				UserInfo userInfo = GameInfo.Instance.mUserInfo;
				JsonData data = res.output ["data"] ["mercenary_list"];
				for(int i =0,max = data.Count; i <max; ++i){
					int info_no = (int)data[i]["mercenary_info_no"];
					// Each entry gets a zero first value and the game-data record for its info
					// number.
					MercenaryInfo mercenary = new MercenaryInfo((SecInt)0, GameData.Instance.mMercenaries.GetMercenary(info_no));
					merlist.Add(mercenary);
				}
				RefeshStarGachaList();
			}
		}

		public void RefeshStarGachaList(){
			UserInfo userInfo = GameInfo.Instance.mUserInfo;
			// Slots are appended without clearing the grid, so a second call shows each mercenary
			// twice.
			foreach(MercenaryInfo mercenary in merlist){
				GameObject slot = AddChild(ABManager.Instans.Get<GameObject>("UI_LV1","mershopSlot"));
				slot.transform.parent = grid.transform;
				slot.transform.localScale = Vector3.one;
				slot.transform.localPosition = new Vector3(0, 0, -60);
				MerShopSlot mershopslot = slot.GetComponent<MerShopSlot>();
				mershopslot.SetData(mercenary);
				mershopslot.name = "MerList"+mercenary.mMerInfoNo;
				_starGachaSlots.Add(mershopslot);
			}
			// Tells UIGrid to lay out the newly added children.
			grid.repositionNow = true;
		}

		public GameObject AddChild(GameObject go){
			return Instantiate(go) as GameObject;
		}
		/// <summary>
		/// Hides the popup without clearing merlist, so reopening it skips the request.
		/// </summary>
		void Exit() {
			gameObject.SetActive(false);
		}
	}
}
