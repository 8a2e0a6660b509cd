/*
 * Builds the achievement list: one QuestSlot per shown achievement, with a toggle between
 * in-progress and completed entries and a receive-all button. Start makes sure the friend list is
 * loaded, querying the server and waiting for ResultFriend if it is null, before InitQuest clears
 * the grid and builds slots. MakeSlots reuses existing slots, fills them, and recomputes which
 * ones can be claimed. Receive-all claims slots one at a time. Each successful QuestSlot reply
 * calls CompleteRecieve, which claims the next queued slot or, when none is left, rebuilds the
 * list.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using LitJson;
using VELTATO;
using WELDAREL_ENUM;

namespace VELTATO
{
	public class Quest : SceneManager
	{
		public UIDraggablePanel dragPanel;
		public UISprite topBtn;
		public UIGrid grid;
		//--------------
		public UISprite btnAllRecieve;
		public GameObject prefabSlot;
		List<QuestSlot> slots;
		/// <summary>
		/// True shows incomplete entries, false shows completed ones.
		/// </summary>
		bool _progressMode = true;
		bool _isAllReceiveMode = false;
		/// <summary>
		/// Claimable slots, refilled by CheckRecievableList and drained by CompleteRecieve.
		/// </summary>
		Queue<QuestSlot> _receiveList = new Queue<QuestSlot>();

		void Start()
		{
			InitScene();
			if (GameInfo.Instance.mUserInfo.friends == null) {
				// load friend list
				Debug.Log("load friend list");
				JsonWriter jw = NetUtil.GetDefaultJsonWriter(5010);
				jw.WriteObjectEnd();
				ScreenLock.Instance.Lock();
				Connector.Instance.Query(jw.ToString(), gameObject, "ResultFriend", "ShowMessageRetry", true);
			} else {
				Debug.Log("skip friend list");
				InitQuest();
			}
		}
		void ResultFriend(Result res)
		{
			ScreenLock.Instance.UnLock();
			// On a non-200 status the list is not built.
			int status = (int)res.output ["status"];
			if (status != 200) {
				if (NetErrorManager.CheckCommonError(status)) {
					return;
				} else {
					Popup.Show(DataString.Get("NET_ERROR") + " ResultFriend  " + status.ToString());
					return;
				}
			}

			HeroUtil.ReadFriend(res);
			InitQuest();
		}
		void InitQuest()
		{
			foreach (Transform c in grid.transform) { 
				Destroy (c.gameObject);
			}
			// Destroy takes effect only later in the frame, so the children are detached now to
			// leave the grid empty for the new slots.
			grid.transform.DetachChildren();
			slots = new List<QuestSlot> ();
			MakeSlots ();
			ChatManager.Instance.Init();
		}
		void MakeSlots()
		{
			// Within a run of one type in enumeration order, every completed entry gets a slot,
			// and so does the first incomplete one; the rest of the run is then skipped. For
			// example, types 3,3,3 with all three incomplete give one slot. Types 22, 5, 6 and 8
			// never set prevType, so each of their entries gets a slot.
			int prevType = -1;
			AchieveManager mgr = GameInfo.Instance.mUserInfo.mAchieve;
			Dictionary<int, DataFormAchieve> achieveList = GameData.Instance.mAchieve.list;
			int count = slots.Count;
			int idx = 0;
			foreach (KeyValuePair<int, DataFormAchieve> p in achieveList) {
				if(prevType == p.Value.type ) {
					continue;
				}
				QuestSlot s = null;
				// Existing slots are reused by index; leftover ones get null data below and are
				// hidden by ChangeMode.
				if(count > idx) {
					s = slots[idx];
					idx++;
				} else {
					GameObject go = Instantiate(prefabSlot) as GameObject;
					s = go.GetComponent<QuestSlot>();
					go.transform.parent = grid.transform;
					go.transform.localScale = Vector3.one;
					go.transform.localPosition = Vector3.zero;
					slots.Add(s);
				}
				s.SetData(p.Value, mgr);
				s.main = this;
				if(p.Value.eventType == 1) {
					// Name is a prefix ("a" for event type 1, else "b"), 100 minus the percent
					// done as three digits, then the type. For example, 25% of an event
					// achievement of type 3 gives "a075_3", so an alphabetical sort puts event
					// entries first and more progress first.
					s.gameObject.name = "a" + (100 - (int)(s.gagePer.sliderValue * 100.0f)).ToString("000") + "_" + s.data.type;
				} else {
					s.gameObject.name = "b" + (100 - (int)(s.gagePer.sliderValue * 100.0f)).ToString("000") + "_" + s.data.type;
				}

				if (p.Value.isComplete || p.Value.type == 22
					|| p.Value.type == 5
					|| p.Value.type == 6
					|| p.Value.type == 8
					) {
					continue;
				}
				prevType = p.Value.type;
			}

			for (;idx < count; idx++) {
				slots[idx].SetData(null, null);
			}

			CheckRecievableList();
			// Pre-flips the mode because ChangeMode flips it again, so the current mode is kept
			// while visibility is refreshed.
			_progressMode = !_progressMode;
			ChangeMode(null);
		}
		public void CompleteRecieve()
		{
			// Rebuilds when not in receive-all mode or when the queue is empty; otherwise claims
			// the next slot, whose reply calls back here.
			if (_isAllReceiveMode == false || _receiveList.Count == 0) {
				MakeSlots();
				_isAllReceiveMode = false;
				return;
			}
			QuestSlot slot = _receiveList.Dequeue();
			slot.OnClickRecieve(null);
		}

		#region TopMenu

		void ChangeMode(GameObject go)
		{
			_progressMode = !_progressMode;
			if (_progressMode == true) {
				topBtn.spriteName = "achievement_btn_progress";
				// The receive-all button looks enabled only in progress mode with something
				// claimable.
				if (_receiveList.Count == 0) {
					btnAllRecieve.spriteName = "btn_all_accept_dis";
				} else {
					btnAllRecieve.spriteName = "btn_all_accept_up";
				}
			} else {
				btnAllRecieve.spriteName = "btn_all_accept_dis";
				topBtn.spriteName = "achievement_btn_complete";
			}

			foreach (QuestSlot q in slots) {
				if (q.data == null) {
					q.gameObject.SetActive(false);
					continue;
				}
				// Shows a slot only when its completion state matches the mode.
				q.gameObject.SetActive(q.data.isComplete == !_progressMode);
			}
			grid.Reposition();
			dragPanel.ResetPosition();
		}
		void AllRecive(GameObject go)
		{
			// Receive-all does nothing in completed mode.
			if (_progressMode == false) {
				return;
			}
			_isAllReceiveMode = true;
			if (_receiveList.Count == 0) {
				Popup.Show(DataString.Get("ACHIEVE_NO_HAVE_CMPT"));
				return;
			}
			CompleteRecieve();
		}

		/// <summary>
		/// A slot is claimable when it has data, is not complete, and reports isCanComplete.
		/// </summary>
		void CheckRecievableList()
		{
			_receiveList.Clear();
			foreach (QuestSlot q in slots) {
				if (q.data == null) {
					continue;
				}
				if (q.data.isComplete) {
					continue;
				}
				if (q.isCanComplete == false) {
					continue;
				}
				_receiveList.Enqueue(q);
			}
			if (_receiveList.Count == 0) {
				btnAllRecieve.spriteName = "btn_all_accept_dis";
			} else {
				btnAllRecieve.spriteName = "btn_all_accept_up";
			}
		}
		#endregion
	}
}
