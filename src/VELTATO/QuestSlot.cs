/*
 * Displays one achievement in the Quest list and claims its reward. SetData fills the labels and
 * progress bar. A completed entry shows the clear mark at full progress. A claimable one is tinted
 * green at the required count. Any other shows its current count. OnClickRecieve sends the claim.
 * ResultComplete marks the data complete, adds any returned item to the inventory, and calls
 * Quest.CompleteRecieve, waiting for the item popup's OK when one is shown. LateUpdate hides the
 * child widgets while the slot lies outside the parent panel's clip area.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using LitJson;
using System;
using WELDAREL_ENUM;

namespace VELTATO
{
	public class QuestSlot : MonoBehaviour
	{
		public UISprite icon;
		public UISprite clearMark;
		public GameObject clearMark2;
		public UILabel txtName;
		public UILabel txtDesc;
		public UISlider gagePer;
		public UILabel txtPer;
		public UISprite itemIcon;
		public UILabel itemEa;
		public UISprite btnRecieve;
		public UISprite bg;
		[HideInInspector]
		public Quest main;

		public bool isCanComplete {
			get {
				return _isCanComplete;
			}
		}
		public DataFormAchieve data {
			get {
				return _data;
			}
		}

		private bool _isCanComplete;
		private DataFormAchieve _data;
		private Transform uiPanelTransform;
		private UIPanel uiPanel;
		private Collider cachedCollider;

		public void SetData(DataFormAchieve data, AchieveManager mgr)
		{
			_data = data;
			// With null data the old widgets are left as they are; Quest hides such slots.
			if (_data == null) {
				return;
			}
			txtName.text = data.name;
			txtDesc.text = data.desc;
			icon.spriteName = data.icon;
			thumbnailLoader.setIconAtlas(ref icon);
			itemIcon.spriteName = GameData.Instance.mItems.Get(data.itemInfoNo).icon;
			itemIcon.MakePixelPerfect ();
			itemEa.text = data.itemCnt.ToString();

			int needCnt = DataAchieve.GetNeedCnt(_data);
			if (_data.isComplete) {
				MakeCompleteVisual();
			} else {
				clearMark2.SetActive(false);
				_isCanComplete = DataAchieve.IsCanComplete(_data, mgr);
				int completeCnt;
				if (_isCanComplete) {
					btnRecieve.spriteName = "btn_accept_up";
					clearMark.spriteName = "new_label";
					clearMark.gameObject.SetActive(true);
					completeCnt = needCnt;
					bg.color = new Color(0.7f, 1.0f, 0.4f);
				} else {
					btnRecieve.spriteName = "btn_accept_dis";
					if (data.eventType == 1) {
						clearMark.gameObject.SetActive(true);
						clearMark.spriteName = "event_label";
					} else {
						clearMark.gameObject.SetActive(false);
					}
					completeCnt = DataAchieve.GetCompleteCnt(_data, mgr);
					bg.color = Color.white;
				}
				// For example, 3 of 10 gives a slider value of 0.3 and the text "3/10".
				gagePer.sliderValue = (float)completeCnt / (float)needCnt;
				txtPer.text = completeCnt + "/" + needCnt;
			}
		}
		void MakeCompleteVisual()
		{
			clearMark2.SetActive(true);
			bg.color = Color.white;
			clearMark.gameObject.SetActive(true);
			clearMark.spriteName = "clear_label";
			btnRecieve.spriteName = "btn_accept_dis";
			int needCnt = DataAchieve.GetNeedCnt(_data);
			gagePer.sliderValue = 1;
			txtPer.text = needCnt + "/" + needCnt;
		}
		public void OnClickRecieve(GameObject go)
		{
			if (_data.isComplete) {
				Popup.Show(DataString.Get("ACHIEVE_ALREADY_DONE"));
				return;
			}
			if (_isCanComplete == false) {
				Popup.Show(DataString.Get("ACHIEVE_NO_CMPT"));
				return;
			}
			// Sends claim request 8020 with the achievement's info number and locks the screen
			// until ResultComplete runs.
			JsonWriter jw = NetUtil.GetDefaultJsonWriter(8020);
			jw.WritePropertyName("achieve_info_no");
			jw.Write(_data.infoNo);
			jw.WriteObjectEnd();
			ScreenLock.Instance.Lock();
			Connector.Instance.Query(jw.ToString(), gameObject, "ResultComplete", "ShowMessageRetryIgnore", true);
		}
		void ResultComplete(Result res)
		{
			ScreenLock.Instance.UnLock();
			int status = (int)res.output ["status"];
			if (status != 200) {
				if (NetErrorManager.CheckCommonError(status)) {
					return;
				} else {
					Popup.Show(DataString.Get("NET_ERROR") + " ResultComplete  " + status.ToString());
					return;
				}
			}
			// Local state is marked complete and drawn before CompleteRecieve, because the rebuild
			// reads these flags and may give this slot another quest.
			_isCanComplete = false;
			_data.isComplete = true;
			MakeCompleteVisual();
			// The reply carries an item only sometimes.
			if (((IDictionary)res.output ["data"]).Contains("item")) {
				int item_no = (int)res.output["data"]["item"]["item_no"];
				int item_info_no = (int)res.output["data"]["item"]["item_info_no"];
				int add_cnt = (int)res.output["data"]["item"]["add_cnt"];
				ItemInfo ii = new ItemInfo(item_no, item_info_no);
				ii.mCount = add_cnt;
				GameInfo.Instance.mUserInfo.AddItem(ii);
				Popup pop = Popup.Show(DataString.Get("RECIVE_ITEM", "<>ITEM<>", ii.mForm.name, "<>EA<>", add_cnt));
				// With an item, the list continues only after the popup's OK is pressed.
				pop.clickOk = new PopupBase.ResultHandler(main.CompleteRecieve);
			} else {
				main.CompleteRecieve();
			}
		}

		void OnClickItem(GameObject go)
		{
			PopupItemInfo.Show(GameData.Instance.mItems.Get(_data.itemInfoNo));
		}

		void Start()
		{
			// Requires the parent object (the grid) to carry a UIPanel.
			uiPanel = transform.parent.GetComponent<UIPanel>();
			uiPanelTransform = uiPanel.transform;
			cachedCollider = collider;
		}
		
		void LateUpdate() {
			Bounds b = cachedCollider.bounds;
			Vector3 localMin = uiPanelTransform.InverseTransformPoint(b.min);
			Vector3 localMax = uiPanelTransform.InverseTransformPoint(b.max);
			// clipRange holds the center in x,y and the size in z,w, so these are the bottom and
			// top edges. With center 0 and height 400, a slot spanning 210 to 290 is outside and
			// gets hidden.
			float prevY = uiPanel.clipRange.y - uiPanel.clipRange.w / 2f;
			float curY = prevY + uiPanel.clipRange.w;
			if (prevY < localMax.y && curY > localMin.y) {
				// txtName's state stands for the whole group, so widgets are toggled only when
				// visibility changes.
				if (txtName.gameObject.activeSelf == false) {
					SetChildrenActive(true);
				}
			} else {
				if (txtName.gameObject.activeSelf == true) {
					SetChildrenActive(false);
				}
			}
		}
		/// <summary>
		/// Toggles only the content widgets; the background and clear marks stay as they are.
		/// </summary>
		void SetChildrenActive(bool active)
		{
			icon.gameObject.SetActive(active);
			txtName.gameObject.SetActive(active);
			txtDesc.gameObject.SetActive(active);
			gagePer.gameObject.SetActive(active);
			txtPer.gameObject.SetActive(active);
			itemIcon.gameObject.SetActive(active);
			itemEa.gameObject.SetActive(active);
			btnRecieve.gameObject.SetActive(active);
		}
	}	
}
