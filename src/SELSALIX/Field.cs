/*
 * Runs the field-selection scene. On Start it sends query 3005 for the player's cleared stages,
 * rebuilds field progress, groups field definitions into per-world data and instantiates one world
 * panel per world in a draggable grid, with a synthetic special world in slot 0. Each world is
 * tagged type 200 (special), 100 (world number 100 or above) or 0 (normal) and gets a running sort
 * index within its type. The type buttons cycle among these three groups and hide the others,
 * while the arrow buttons step within a group. Picking a stage opens an info popup, and
 * GoBattleWithCheck checks AP, required items and daily limits before loading the battle or
 * placement scene.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using mySQLOOBridge;
using System.Linq;
using LitJson;
using Latale;

namespace SELSALIX
{
	/// <summary>
	/// Most handlers depend on _worldSlots, _currentWorld and the three sort-index counters, which
	/// exist only after ResultFieldList has run MakeWorld successfully.
	/// </summary>
	public class Field : SceneManager 
	{
		public UILabel stateLabel;		
		public int _myWorldNo = 0;
		public int _myFieldNo = 0;
		public UIGrid grid;
		public UIDraggablePanel drag;
		public UICenterOnChild4ETM uiCenter;
		public PopupFieldInfo popupInfo;
		public UISprite btnLeftBg ;
		public UISprite btnRightBg;	
		public UISprite btnLeftWorldType;
		public UISprite btnRightWorldType;
		public GlobalInfoWindow globalWindow;
				
		private UserInfo _userInfo;
		/// <summary>
		/// One entry per world number, taken from field records of fieldType 1 or 5, in the order
		/// the field table enumerates them.
		/// </summary>
		private List<FieldWorldData> _worldDatas;
		/// <summary>
		/// Instantiated world panels. Position 0 is the special world and the rest follow
		/// _worldDatas. Each FieldWorld.index equals its position here, which OnLeft and OnRight
		/// use to find neighbours.
		/// </summary>
		private List<FieldWorld> _worldSlots;

		public PopupWorldStory popupWorldStory;
		[HideInInspector]
		public FieldWorld _currentWorld;
		[HideInInspector]
		public bool isFirstLoading = true;
		
		/// <summary>
		/// 0 is special, 1 is normal and 2 is extreme. GoLeftWorldType and GoRightWorldType wrap
		/// this through 0..2.
		/// </summary>
		private int _currentWorldTypeIndex = 1;
		
		/// <summary>
		/// Each counter is incremented by InsertWorld. It serves as the next sortIndex for its
		/// type, as the count of worlds of that type, and as the upper bound for the arrow buttons.
		/// </summary>
		private int sortIndexNormal = 0;
		private int sortIndexSpecial = 0;
		private int sortIndexExtreme = 0;
		
		private DataFormStage _selectedStage;
		
		public PopupFriendProfile popupFriendProfile;
		public GameObject[] weather;

		public GameObject specialTimeBtn;
		public GameObject specialTimeLine;
		public GameObject sepcialTimeChild;
		public UISprite specialTimeBG;		
		public GameObject touch_markGo;
		
		/// <summary>
		/// Both dictionaries are filled by ResultRankingList.
		/// </summary>
		public Dictionary<string, SocialFriend> _lineFriends;
		public Dictionary<int,List<string>>  _lineFriendsRanks;

		/// <summary>
		/// Cleared when a ranking request starts. Set again on success or failure, so it signals
		/// completion, not success.
		/// </summary>
		private bool isDownloadedRanking = false;
		public bool IsDownloadedRanking {
			get { return this.isDownloadedRanking; }
		}
		
		/// <summary>
		/// In tutorial mode base.Awake is skipped and the camera fade is applied instead.
		/// </summary>
		protected override void Awake()
		{			
			if(touch_markGo != null){
				this.touch_markGo.SetActive(false);
			}
			
			if(ATManager.getInstance().IsTutorialMode())
			{					
				Debug.Log("IS TUTORIAL MODE");
				Utils.CameraUtils.FadeCamera(1, 1,0);			
			}
			else
			{
				base.Awake();		
			}	
		}		
		/// <summary>
		/// The screen stays locked from the 3005 query until ResultFieldList runs, so the world
		/// grid is built only from that callback.
		/// </summary>
		private void Start() 
		{
			EAvatar.ResetAvatarData();			
			InitScene();			
			this.FadeOutImmediate();
			_userInfo = GameInfo.Instance.mUserInfo;
			
			JsonWriter queryString = NetUtil.GetDefaultJsonWriter(3005);
			// No properties beyond the writer's defaults are sent for this request.
			queryString.WriteObjectEnd();
			ScreenLock.Instance.Lock();				
			Connector.Instance.Query(queryString.ToString(), gameObject, "ResultFieldList", "ShowMessageRetry", true);
			
			ChatManager.Instance.Init();		
			
			ESoundManager.Instance.PlayBgm("bgm_4");
			// Warns when the mercenary list has reached or passed the slot limit.
			if(_userInfo.mMaxMercenary <= _userInfo.mMercenaries.Count){
				Popup.Show(DataString.Get("MAX_MER_SLOT_MENT"));
			}
			
			ATManager.getInstance().Show("Field", this);
		}
		
		private void ShowTutorial(){
			TutorialBase.Show("Field");
		}
		
		/// <summary>
		/// On a non-200 status nothing is built, so _worldSlots and _currentWorld stay unset. On
		/// success, progress is reset with Format and refilled with each cleared stage number
		/// before SetHighField computes the highest records that SelectLastHistory reads.
		/// </summary>
		private void ResultFieldList(Result res)		
		{
			ScreenLock.Instance.UnLock();	
			int status = (int)res.output["status"];
			Debug.Log("ResultFieldList:[" + status + "]");
			if (status != 200) {
				if (NetErrorManager.CheckCommonError(status))
					return;
				
				Popup.Show("error ResultFieldList "+status.ToString(), Popup.Type.OK);
				
				return;
			}
			FieldData fieldData = GameInfo.Instance.mUserInfo.mField;
			fieldData.Format();
			
			JsonData jstages = res.output["data"]["stages"];						
			for (int i = 0, imax = jstages.Count; i < imax; ++i)
			{
				fieldData.AddClearStage((int)jstages[i]);
			}
			
			_userInfo.mField.SetHighField();
			
			MakeFieldData();
			MakeWorld();
			
			SelectLastHistory();
				
			if(!ATManager.getInstance().IsTutorialMode())
			{						
				// Maps the chosen world's type to the type-button index, e.g. worldType 100 gives
				// index 2. Tutorial mode skips this and leaves the grid unfiltered.
				if(_currentWorld.worldType == 200)
					_currentWorldTypeIndex = 0;
				else if(_currentWorld.worldType == 0)
					_currentWorldTypeIndex = 1;
				else
					_currentWorldTypeIndex = 2;
			
				SelectWorldType(_currentWorld.worldType);	
			}			
		}
		
		

		/// <summary>
		/// Chooses _currentWorld from the remembered field. The static UserInfo.isGameStart makes
		/// the reset block run only once per session. That block clears the special-field memory
		/// and jumps to the field after the highest cleared one, or otherwise to the highest field
		/// and world.
		/// </summary>
		private void SelectLastHistory()
		{
			if(ATManager.getInstance().IsTutorialMode())
			{
				return;
			}

			if(!UserInfo.isGameStart)
			{
				UserInfo.isGameStart = true;
								
				FieldData.lastSpecialFieldNo = 0;
				if(!GetNextFieldWorld())
				{				
					// A zero highest value means no record, so the previously stored number is
					// kept.
					FieldData.lastFieldNo = (_userInfo.mField.highestFieldNo == 0)? FieldData.lastFieldNo : _userInfo.mField.highestFieldNo;
					FieldData.lastWorldNo = (_userInfo.mField.highestWorldNo == 0)? FieldData.lastWorldNo : _userInfo.mField.highestWorldNo;
				}
			}			
			
			int worldNo = 0;
			int focusFieldNo = 0;
			
			// A remembered special field takes priority and selects the first slot of type 200,
			// which is the synthetic slot 0.
			if(FieldData.lastSpecialFieldNo != 0) {
				focusFieldNo = FieldData.lastSpecialFieldNo;
				DataFormField specialField = GameData.Instance.mField.Get(focusFieldNo);
				worldNo = specialField.worldNo;
				for(int jj=0;jj<_worldSlots.Count;jj++){
					if(_worldSlots[jj].worldType == 200){
						_currentWorld = _worldSlots[jj];  break;
					}
				}
				if(_currentWorld == null)
					_currentWorld = _worldSlots[0];
			}
			else {
				worldNo = FieldData.lastWorldNo;
				focusFieldNo = FieldData.lastFieldNo;			
				
				// Search order: a slot whose world number matches lastWorldNo, then any slot
				// containing lastFieldNo, then slot 1.
				for(int ii=0;ii<_worldSlots.Count;ii++) {
					if (_worldSlots[ii].data.worldNo == worldNo)
					{
						_currentWorld = _worldSlots[ii]; 
						break;
					}
				}
				
				if(_currentWorld == null) 
				{					 
					foreach (var w in _worldSlots)
					{
						foreach (var field in w.fields) {
							if(field.data != null){
								if(field.data.fieldInfoNo == FieldData.lastFieldNo) {
									_currentWorld = w; break;
								}
							}
						}
						
					}
					
					if(_currentWorld == null)
						_currentWorld = _worldSlots[1]; // 0은 스페셜 필드. 1이 보통돼엇을때 0번
				}
				
				// Friend ranking is fetched only for non-guest players and only on the
				// normal-world branch.
				if (false == LGExtension.Instance.IsGuest)
				{
					Debug.Log("Check LineFriend Count(Into Field)");			
					StartCoroutine(SetLineFriends());													 	
				}			
			}
			
		}
		
		#region WorldFunc
		
		/// <summary>
		/// Drag-finished handler. It does nothing if the centered child is still the current world.
		/// </summary>
		private void ChangeTheWorld(){			
			if(this._currentWorld.gameObject == this.uiCenter.GetCenterChild()){
				return;
			}
			this.ChangeTheWorld(this.uiCenter.GetCenterChild());
		}
		
		/// <summary>
		/// Makes the given panel current, lets it react, refreshes the arrow sprites and releases
		/// the lock taken in GoWorldType.
		/// </summary>
		private void ChangeTheWorld(GameObject world){
					
			this._currentWorld = world.GetComponent<FieldWorld>();
			this._currentWorld.OnSelectedWorld();
			this.SetBtn();
			
			ScreenLock.Instance.UnLock();
		}
		
		/// <summary>
		/// Only the first call updates the buttons, fades in and returns true. Every later call
		/// returns false and does nothing.
		/// </summary>
		public bool OnLoadedFirstFieldData(){
		
			if(!isFirstLoading){
				return false;
			}
					
			this.SetBtn();
			isFirstLoading = false;
			FadeIn();
			
			if(ATManager.getInstance().IsTutorialMode())
			{					
				Debug.Log("IS TUTORIAL MODE");
				Utils.CameraUtils.FadeCamera(1, 1,0);			
			}
			
			return true;
		}
		
		/// <summary>
		/// Rebuilds every world panel. The special world goes in at slot 0 and each world in
		/// _worldDatas follows with consecutive indices from 1.
		/// </summary>
		private void MakeWorld()				
		{
			foreach (Transform t in grid.transform)
			{
				UnityEngine.Object.Destroy(t.gameObject);
			}
			// Unity destroys objects at the end of the frame, so detaching removes them from the
			// grid now and keeps them out of the reposition below.
			grid.transform.DetachChildren();		
			_worldSlots = new List<FieldWorld>();
			
			InsertWorld(MakeSpeicalField(), 0);
			
			int i = 1;
			foreach (FieldWorldData w in _worldDatas)
			{										
				InsertWorld(w, i);
				i++;
			}
			grid.sorted = true;
			grid.repositionNow = true;
			// The handler is added each time MakeWorld runs.
			grid.gameObject.GetComponent<UIDraggablePanel>().onDragFinished += ChangeTheWorld;
		}
		
		/// <summary>
		/// The special world has world number 0, is always open and has no fields of its own.
		/// </summary>
		FieldWorldData MakeSpeicalField(){
			FieldWorldData fd = new FieldWorldData();
			fd.isOpend =true;
			fd.isSpecialField = true;
			fd.worldNo = 0;
			return fd;
		}
		
		/// <summary>
		/// Loads the panel prefab from an asset bundle and parents it under the grid. Scale is
		/// reset because reparenting keeps world scale. World number 0 becomes type 200, 100 or
		/// more becomes type 100, and anything else becomes type 0. For example, a third extreme
		/// world (number 102) gets sortIndex 2.
		/// </summary>
		private void InsertWorld(FieldWorldData w, int idx)		
		{			
			GameObject go = ABManager.Instans.Get<GameObject>("UI_LV1", "field_world");
			GameObject wgo = UnityEngine.Object.Instantiate(go) as GameObject;
			wgo.transform.parent = grid.transform;
			wgo.transform.localScale = Vector3.one;
			FieldWorld worldMain = wgo.GetComponent<FieldWorld>();
			worldMain.main = this;
			worldMain.SetData(w);
			
			if(w.worldNo == 0){
				worldMain.sortIndex = sortIndexSpecial; 
				worldMain.worldType = 200;
				sortIndexSpecial++;
			}else if(w.worldNo >= 100){
				worldMain.sortIndex = sortIndexExtreme; 
				worldMain.worldType = 100;
				sortIndexExtreme++;
			}else{
				worldMain.sortIndex = sortIndexNormal; 
				worldMain.worldType = 0;
				sortIndexNormal++;
			}			
			
			worldMain.index = idx;
			_worldSlots.Add(worldMain);
			
			
			// With sorted set, the grid orders its children by this name.
			wgo.name = "world"+w.worldNo.ToString();
		}
		
		
		/// <summary>
		/// Groups fields by world with a linear search over the worlds found so far. For example,
		/// fields in worlds 1, 1 and 2 produce two entries holding two fields and one field.
		/// </summary>
		private void MakeFieldData()
		{
			_worldDatas = new List<FieldWorldData>();
			
			foreach (var pair in GameData.Instance.mField.list)
			{
				if (pair.Value.fieldType != 1 && pair.Value.fieldType != 5)
					continue;
				
				FieldWorldData worldData = null;
				foreach (FieldWorldData data in _worldDatas)
				{
					if (data != null)
						if (data.worldNo == pair.Value.worldNo)
						{
							worldData = data;
							break;
						}
				}
				
				if (worldData == null)
				{
					worldData = new FieldWorldData();
					_worldDatas.Add(worldData);
					
					worldData.worldNo = pair.Value.worldNo;
					worldData.isWorldStory = (IsHaveWorldStory(worldData.worldNo)); // 스토리 여부 확인
				}
				
				worldData.AddField(pair.Value);
			}
		}
		
		/// <summary>
		/// Shows only the slots of the given type and hides the rest. The target is the slot
		/// matching the remembered world number, which receives the remembered field. Without a
		/// match, the slot with the highest sortIndex is chosen and picks its field itself. At
		/// least one slot of the type must exist, which GoWorldType checks through the counters.
		/// </summary>
		private void SelectWorldType(int type){			
			int maxSortIndex = -1;
			FieldWorld maxWorld = null;
			FieldWorld slwsWorld = null;
		
			int worldNo = 0;
			int focusFieldNo = 0;
			
			// If the remembered special field has no record, worldNo stays 0, which still matches
			// the synthetic special slot.
			if(type == 200){
				DataFormField specialField = GameData.Instance.mField.Get(FieldData.lastSpecialFieldNo);
				if(specialField != null)	{
					worldNo = specialField.worldNo;
					focusFieldNo = specialField.fieldInfoNo;
				}
			}else{
				worldNo = FieldData.lastWorldNo;
				focusFieldNo = FieldData.lastFieldNo;
			}
			
			foreach (FieldWorld w in _worldSlots)
			{
				if(w.worldType == type) {
					w.gameObject.SetActive(true);
					if(w.sortIndex > maxSortIndex){
						maxSortIndex = w.sortIndex;
						maxWorld = w;
					}
					
					if(w.data.worldNo == worldNo)
					{
						slwsWorld = w;
					}
				}else{
					w.gameObject.SetActive(false);
					w.transform.localPosition = Vector3.zero;
				}
			}
			
			if(slwsWorld == null)			
			{								
				slwsWorld = maxWorld;
				slwsWorld.OnSelectFieldAuto();
			}	
			else
			{
				slwsWorld.OnSelectField(focusFieldNo);
			}		
				
			drag.ResetPosition();
			
			this.btnLeftWorldType.gameObject.SetActive(true);
			this.btnLeftWorldType.transform.parent.collider.enabled = true;
			this.btnRightWorldType.gameObject.SetActive(true);
			this.btnRightWorldType.transform.parent.collider.enabled = true;
			// The sprites name the neighbouring groups in wrap order. At index 0 (special), left
			// points to extreme and right to normal, matching GoLeftWorldType and
			// GoRightWorldType.
			if(_currentWorldTypeIndex == 0)
			{
				
				this.btnLeftWorldType.spriteName = "field_btn_extreme_world_left";
				this.btnRightWorldType.spriteName = "field_btn_normal_world_right";
			}
			else if(_currentWorldTypeIndex == 1)
			{
				
				this.btnLeftWorldType.spriteName = "field_btn_special_world_left";
				this.btnRightWorldType.spriteName = "field_btn_extreme_world_right";
			}
			else
			{
				
				this.btnLeftWorldType.spriteName = "field_btn_normal_world_left";
				this.btnRightWorldType.spriteName = "field_btn_special_world_right";
			}
			
			grid.Reposition();
			
			// Centering must come after Reposition so the panel's final layout position is used.
			uiCenter.Recenter(slwsWorld.transform, false);
			
			ChangeTheWorld(slwsWorld.gameObject);
		}
		
		/// <summary>
		/// Steps the type index down, wrapping from 0 to 2. The old value is kept so GoWorldType
		/// can restore it if the target group is empty.
		/// </summary>
		private void GoLeftWorldType()
		{
			int oldVal = _currentWorldTypeIndex;
			this._currentWorldTypeIndex--;
			
			if(this._currentWorldTypeIndex < 0){
				this._currentWorldTypeIndex = 2;
			}
			
			GoWorldType(_currentWorldTypeIndex, oldVal);	// 0 -> 2
		}
		
		/// <summary>
		/// Steps the type index up, wrapping from 2 back to 0.
		/// </summary>
		private void GoRightWorldType()
		{
			int oldVal = _currentWorldTypeIndex;
			this._currentWorldTypeIndex++;
			if(this._currentWorldTypeIndex >= 3){
				this._currentWorldTypeIndex = 0;
			}
			GoWorldType(_currentWorldTypeIndex, oldVal);
		}
		
		
		/// <summary>
		/// Branches on _currentWorldTypeIndex, which the callers have already changed. The screen
		/// lock taken here is released by ChangeTheWorld at the end of SelectWorldType. An empty
		/// group restores the old index and shows a message instead.
		/// </summary>
		private void GoWorldType(int idx, int oldVal) {
			bool isHasField = true;
			if(this._currentWorldTypeIndex == 0)
			{
				if(this.sortIndexSpecial > 0)
				{
					ScreenLock.Instance.Lock();
					
					this.SelectWorldType(200);
				}
				else
				{
					isHasField = false;
				}
			}
			else if(_currentWorldTypeIndex == 1)
			{
				if(this.sortIndexNormal > 0)
				{
					ScreenLock.Instance.Lock();			
					
					this.SelectWorldType(0);
					
					// Returning to normal worlds requests the friend ranking again so the count
					// badges refresh.
					if (false == LGExtension.Instance.IsGuest)
					{
						Debug.Log("Check LineFriend Count(Special -> Normal)");			
						StartCoroutine(SetLineFriends());													 	
					}				
				}
				else
				{
					isHasField = false;
				}
			}
			else
			{
				if(this.sortIndexExtreme > 0)
				{
					ScreenLock.Instance.Lock();					
					
					this.SelectWorldType(100);					
				}
				else
				{
					isHasField = false;
				}
			}
						
			if(false == isHasField){
				_currentWorldTypeIndex = oldVal;				
				Popup.Show(DataString.Get("NO_HAVE_FIELD"));		
			}			
		}
		
		/// <summary>
		/// A sortIndex above 0 means the world is not the first of its type. The view recenters on
		/// the previous list slot, then ChangeTheWorld adopts whatever uiCenter now centers.
		/// </summary>
		private void OnLeft(GameObject go)
		{
			if(this._currentWorld.sortIndex > 0){
				uiCenter.Recenter(_worldSlots[_currentWorld.GetComponent<FieldWorld>().index-1].gameObject.transform, true);
				ChangeTheWorld();
			}
		}
		
		/// <summary>
		/// Moves only while the world is below the last sortIndex of its type. For example, with 3
		/// normal worlds, sortIndex 2 does nothing.
		/// </summary>
		private void OnRight(GameObject go)
		{
			FieldWorld thisWorld = this._currentWorld.GetComponent<FieldWorld>();			
			
			int maxSortIndex = 0;
			if(thisWorld.worldType == 200){
				maxSortIndex = sortIndexSpecial;
			}else if(thisWorld.worldType == 100){
				maxSortIndex = sortIndexExtreme;
			}else{
				maxSortIndex = sortIndexNormal;
			}
			
			if(thisWorld.sortIndex < maxSortIndex-1){
				uiCenter.Recenter(_worldSlots[thisWorld.index+1].gameObject.transform, true);
				ChangeTheWorld();
			}
		}
		#endregion
		
		#region BattleFunc
		
		/// <summary>
		/// Ignores stage taps from panels other than the current world.
		/// </summary>
		public void OnSelectedStage(DataFormStage stageData, GameObject world){
			if(this._currentWorld.gameObject != world){
				return;
			}
			if(this.touch_markGo != null)
			{
				this.touch_markGo.SetActive(false);
			}
			_selectedStage = stageData;		
			OpenStageInfo();
		}
		
		private void OpenStageInfo(){
			
			popupInfo.gameObject.SetActive(true);
			// Fades the popup in from 0.1 to full alpha over 0.2 seconds.
			TweenAlpha ta =TweenAlpha.Begin(popupInfo.gameObject,0.2f,1); 
			ta.from = 0.1f;							
			popupInfo.SetData(_selectedStage, _selectedStage.bestStarCnt);
		}
		
		/// <summary>
		/// Checks run in this order: a stage cost above the AP maximum, then too little current AP
		/// (offering the AP purchase), then a missing or too small required item stack, then the
		/// daily limits for fieldType 3. The first failure shows a popup and stops.
		/// </summary>
		public void GoBattleWithCheck(bool skipPlacement){
			
			if (_selectedStage.stageAp > GameInfo.Instance.mUserInfo.mApMax)
			{
				Popup.Show(DataString.Get("TOO_SMALL_AP_LIMIT"));
				return;
			}
			
			if (_selectedStage.stageAp > _userInfo.mAp) {
				Popup.Show(DataString.Get("NO_AP"),Popup.Type.OKCANCEL).clickOk = globalWindow.OnApButtonClick;
				return;
			}
			
			if (_selectedStage.needItemInfoNo > 0)
			{
				ItemInfo itemInfo = _userInfo.GetItemByItemInfoNo(_selectedStage.needItemInfoNo);
				if (itemInfo == null || itemInfo.mCount < _selectedStage.needItemCnt)
				{
					Popup.Show(DataString.Get("NO_SECRET_STAGE_ITEM"), Popup.Type.OK);
					return;
				}
			}
			
			DataFormField field = GameData.Instance.mField.Get(_selectedStage.fieldNo);
			if (field.fieldType == 3)
			{
				DataField dataFieldInfo = GameData.Instance.mField;
				
				bool isReach = false;
				
				bool isTimeOut = false;
				
				// The limit counts joins minus extensions. For example, limit 3, 4 joins and 1
				// extension gives 3 >= 3, so the limit is reached.
				if ((dataFieldInfo.joinCount - dataFieldInfo.extendCnt) >= dataFieldInfo.dayCountLimit)
				{
					isReach = true;
				}
				else
				{
					isReach =  false;
				}
				// Seconds left until timeLimit. A negative value means the entry window has
				// expired.
				int leftSec = dataFieldInfo.timeLimit - GameInfo.Instance.GetCurrentUnixTime();
				if(leftSec < 0)
				{
					isTimeOut = true;
				}
				else
				{
					isTimeOut = false;
				}
				
				// Limit reached and window expired: an extension is offered while fewer than 2
				// have been used, otherwise the join-over message shows. Expired only: a new daily
				// entry is offered. Any other case goes straight to battle.
				if (isReach && isTimeOut == true)
				{
					
					if(dataFieldInfo.extendCnt < 2)
					{
						Popup.Show(DataString.Get("FIELD_JOIN_EXTEND", "<>STAR<>", MetaData.specialFieldOpenSale), Popup.Type.OKCANCEL).clickOk = OnFieldJoinExtend;
					}
					else
					{
						Popup.Show(DataString.Get("FIELD_JOIN_OVER", "<>JOIN_LIMIT<>", GameData.Instance.mField.dayCountLimit));
					}
				}
				else if (leftSec < 0)
				{
					Popup.Show(DataString.Get("FIELD_DAILY_JOIN_MENT", "<>JOIN_LIMIT<>", GameData.Instance.mField.dayCountLimit.ToString(), "<>FIELD<>", field.fieldName), Popup.Type.OKCANCEL).clickOk = GoBattleByDailyField;
				}
				else
				{
					GoBattle(skipPlacement);
				}
			}
			else
			{
				GoBattle(skipPlacement);
			}
		}
		
		/// <summary>
		/// Sends query 3097 with the market and country code. The result lands in
		/// ResultFieldJoinExtend.
		/// </summary>
		private void OnFieldJoinExtend()
		{
			JsonWriter queryString = NetUtil.GetDefaultJsonWriter(3097);
			queryString.WritePropertyName("market");
			queryString.Write("GOOGLE");
			
			queryString.WritePropertyName("location");
			queryString.Write(LGExtension.countryCode);
			
			queryString.WriteObjectEnd();
			ScreenLock.Instance.Lock();				
			Connector.Instance.Query(queryString.ToString(), gameObject, "ResultFieldJoinExtend", "ShowMessageRetry", true);
		}
		
		
		
		/// <summary>
		/// Status 405 shows the extension-full message. On success the star balance and both
		/// counters are stored and the selected field's timer is refreshed. The battle is not
		/// started, so the player must tap again.
		/// </summary>
		private void ResultFieldJoinExtend(Result res)		
		{
			ScreenLock.Instance.UnLock();	
			int status = (int)res.output["status"];
			
			if(status == 405)
			{
				Popup.Show(DataString.Get("FIELD_JOIN_EXTEND_FULL"));
				return;
			}
			else
			if (status != 200) {
				if (NetErrorManager.CheckCommonError(status))
				return;
				
				Popup.Show(DataString.Get("NET_ERROR") + " ResultFieldJoinExtend  "+status.ToString());
				return;
			}			
			
			GameInfo.Instance.mUserInfo.mStar = (int)res.output["data"]["star"];
			
			GameData.Instance.mField.joinCount = (int)res.output["data"]["join_count"];
			GameData.Instance.mField.extendCnt = (int)res.output["data"]["extend_count"];		
			
			this._currentWorld.selectedField.SetTimeLimit();
			
			Popup.Show(DataString.Get("FIELD_JOIN_EXTEND_CMPT"));
		}
		
		/// <summary>
		/// Sends query 3095 to open a new daily entry. The result lands in ResultDailyField.
		/// </summary>
		private void GoBattleByDailyField()
		{
			JsonWriter queryString = NetUtil.GetDefaultJsonWriter(3095);
			
			queryString.WriteObjectEnd();
			ScreenLock.Instance.Lock();				
			Connector.Instance.Query(queryString.ToString(), gameObject, "ResultDailyField", "ShowMessageRetry", true);			
		}
		
		/// <summary>
		/// On success the join count, time limit and extension count are stored, then battle starts
		/// through the placement path, since skipPlacement is false.
		/// </summary>
		private void ResultDailyField(Result res)
		{
			ScreenLock.Instance.UnLock();	
			int status = (int)res.output["status"];
			
			if(status == 405)
			{
				Popup.Show(DataString.Get("FIELD_JOIN_OVER", "<>JOIN_LIMIT<>", GameData.Instance.mField.dayCountLimit));
				return;
			}
						
			if (status != 200) {
				if (NetErrorManager.CheckCommonError(status))
				return;
				
				Popup.Show(DataString.Get("NET_ERROR") + " ResultDailyField  "+status.ToString());
				return;
			}			
			
			GameData.Instance.mField.joinCount = (int)res.output["data"]["join_count"];
			GameData.Instance.mField.timeLimit = (int)res.output["data"]["time_limit"];
			GameData.Instance.mField.extendCnt = (int)res.output["data"]["extend_count"];
			
			GoBattle(false);
		}		
		
		/// <summary>
		/// Builds the tutorial stage and stores it as the selection that GoBattle will use.
		/// </summary>
		public void setToturialState(int stageNo)
		{
			GlobalStageSetting.Instance().MakeStageTutorial(stageNo);
			_selectedStage = GlobalStageSetting.Instance().GetStage();
		}
		
		private void GoBattle(bool skipPlacement)
		{
			// The tutorial uses world type 99 and automatic placement. It fixes the remembered
			// field to 101 in world 1 so the return to this scene lands there.
			if(ATManager.getInstance().IsTutorialMode())
			{				
				GlobalStageSetting.Instance().SetStage(_selectedStage);
				
				GlobalPlacement.Instance().backScene = "Field";
				GlobalStageSetting.Instance().SetWorldType(99);			
				GlobalPlacement.Instance().MakeAutoLocation();			
				FieldData.lastFieldNo = 101;
				FieldData.lastWorldNo = 1;					
				StartCoroutine(SceneChanger.LoadLevel(this, "battleMain"));
			}else{
				GlobalStageSetting.Instance().SetStage(_selectedStage);
				GlobalPlacement.Instance().backScene = "Field";
				// For the special world no type is set, so GlobalStageSetting keeps its previous
				// world type.
				if(this._currentWorld.worldType != 200){
					GlobalStageSetting.Instance().SetWorldType(this._currentWorld.worldType);
				}
				if(DialogueManager.isRunStageDialogue(DataFormStageDialogue.PointType.Battle_before))
				{
					// Skipping placement reuses the last item setting and automatic placement and
					// goes straight to battleMain. Otherwise battlePlacement is loaded. Both
					// routes play the pre-battle dialogue here when one applies.
					if (skipPlacement)
					{
						GlobalItemSetting.Instance().ReadLastSetting();
						GlobalPlacement.Instance().MakeAutoLocation();
						StartCoroutine(SceneChanger.LoadLevelStageDialogue(this, "battleMain", DataFormStageDialogue.PointType.Battle_before));
					}
					else
					{
						StartCoroutine(SceneChanger.LoadLevelStageDialogue(this, "battlePlacement", DataFormStageDialogue.PointType.Battle_before));
					}
				}
				else
				{
					if (skipPlacement)
					{
						GlobalItemSetting.Instance().ReadLastSetting();
						GlobalPlacement.Instance().MakeAutoLocation();
						StartCoroutine(SceneChanger.LoadLevel(this, "battleMain"));
					}
					else {
					
						StartCoroutine(SceneChanger.LoadLevel(this, "battlePlacement"));
					}
				}
			}
		}
		
		/// <summary>
		/// Points the remembered field and world at the field listed after the highest cleared
		/// stage's field, but only when that stage's type is 2 or 3. It returns false if the stage
		/// is unknown, the field is last or the type differs. The loop never reads i, so it only
		/// requires the field to have at least two stages.
		/// </summary>
		private bool GetNextFieldWorld()
		{			
			DataFormStage stage = GameData.Instance.mStages.GetStage(GameInfo.Instance.mUserInfo.mField.highestStageNo);
			if (stage == null) {
				return false;
			}
			
			DataFormField field = GameData.Instance.mField.Get(stage.fieldNo);
			List<DataFormStage> stages = GameData.Instance.mStages.GetStages(stage.fieldNo);			
			for (int i = 0, imax = stages.Count; i < imax - 1; ++i)
			{
				if (stage.type == 2 || stage.type == 3)
				{
					List<DataFormField> fields = GameData.Instance.mField.GetFields();
					int count = 0;
					foreach (DataFormField f in fields)
					{
						if (f.fieldInfoNo == field.fieldInfoNo)
						{
							// For example, with 5 fields and the match at position 4, there is no
							// next field, so it returns false.
							if (count + 1 >= fields.Count)
								return false;
							FieldData.lastFieldNo = fields[count + 1].fieldInfoNo;
							FieldData.lastWorldNo = fields[count + 1].worldNo;
							return true;
						}
						count++;
					}
				}	
			}	
			
			return false;
		}		
		#endregion
		
		#region Btn
		private void ShowSpecialTime(){
			// Shows the special-time line, fading the background to 0.6 and its children to full
			// alpha over 0.3 seconds.
			this.specialTimeLine.SetActive(true);
			TweenAlpha.Begin(this.specialTimeBG.gameObject, 0.3f, 0.6f);
			TweenAlphaEveryChilds.Begin(this.sepcialTimeChild, 0.3f, 1f);				
		}
		
		private void CloseSpecialTime(){
			TweenAlpha.Begin(this.specialTimeBG.gameObject, 0.3f, 0f);
			// The line is deactivated only after the children's fade to zero finishes.
			TweenAlphaEveryChilds.Begin(this.sepcialTimeChild, 0.3f, 0f).onFinished = (tween)=>{specialTimeLine.SetActive(false);};				
		}
		
		
		#endregion
		
		public void SetWorldWeather(int worldIndex)
		{
			// An out-of-range index activates weather[0] and leaves the other entries untouched. A
			// valid index activates only the matching entry.
			if(worldIndex >= this.weather.Length || worldIndex < 0){
				this.weather[0].SetActive(true); return;
			}
			
			foreach(GameObject go in this.weather){
				if(go == weather[worldIndex]){
					go.gameObject.SetActive(true);
				}else{
					go.gameObject.SetActive(false);
				}
			}
		}
		
		Dictionary<int, int> _socialFriendCount;
	
		// Line friend at world 	
		IEnumerator SetLineFriends(){
			// Download friend list same game.
			
			SocialFriendHelper _sf = SocialFriendHelper.Instance;					 			
			// Polls once per frame until the game-friend download completes, then clears the
			// ranking flag and requests the ranking with its success and failure callbacks.
			_sf.GetLGGameFriends();
			while(false == _sf.IsCompleteDownloadGameFriend){
				yield return null;
			}
			
			isDownloadedRanking = false;
			_sf.GetRankingList(ResultRankingList, LineFailCallBack);
		}
		
	    /// <summary>
	    /// Stores friends and ranks and marks the download complete. Badges are drawn only while
	    /// the current world is normal. Each world's slot is looked up at the _worldSlots position
	    /// equal to its world number, and numbers beyond the list end are skipped.
	    /// </summary>
	    void ResultRankingList(Dictionary<int,List<string>> list)
	    {
			_lineFriends = SocialFriendHelper.Instance.socialGameFriends;
			_lineFriendsRanks = list;
			
			isDownloadedRanking = true;
			
			if(this._currentWorld == null)				
				Debug.Log("_currentWorld null !!");
			else			
				Debug.Log("worTyp:"+this._currentWorld.worldType);
				
			if(this._currentWorld != null && this._currentWorld.worldType != 200 && this._currentWorld.worldType != 100){		
				foreach (FieldWorldData w in _worldDatas)
				{
					Dictionary<int, int> cnt = SocialFriendHelper.Instance.GetWorldUserCount(w.worldNo);
					
					if(_worldSlots.Count <= w.worldNo) {
						continue;
					}
						
					foreach(FieldFieldSlot f in _worldSlots[w.worldNo].fields){				
						if(f.data == null)
							continue;
						// A badge shows only for fields present in the world's count dictionary,
						// and its label shows that count.
						f.friendCountObj.SetActive(cnt.ContainsKey(f.data.fieldInfoNo));
						if(f.friendCountObj.activeSelf){							
							f.friendCountObj.GetComponentInChildren<UILabel>().text = cnt[f.data.fieldInfoNo].ToString();
						}
					}
				}									
				
				Debug.Log("ResultRankingList count:"+list.Count);
			}
	    }

		/// <summary>
		/// Marks the download complete even on failure, then tells the player the friend service
		/// connection was lost.
		/// </summary>
		void LineFailCallBack(int status)
	    {
			isDownloadedRanking = true;
			
	        Debug.Log("LineFailCallBack["+status+"]");			
			
			Popup.Show(DataString.Get("LINE_FRIEND_LOST_CONNECTION"));
	    }
		
		                         
		
		
		/// <summary>
		/// Appends to the label and never clears it.
		/// </summary>
		public void PrintLabel(string msg)
		{
			this.stateLabel.text += msg;
		}
		
		/// <summary>
		/// The left arrow looks enabled when sortIndex is above 0. The right arrow looks enabled
		/// when sortIndex is below the type's count minus one. With a single special world, both
		/// look disabled. The special-time button shows only on the special world.
		/// </summary>
		private void SetBtn(){
			this.specialTimeBtn.SetActive(false);
			
			int selectIndex = _currentWorld.GetComponent<FieldWorld>().sortIndex;
			int selectType = _currentWorld.GetComponent<FieldWorld>().worldType;
			
			if(selectIndex > 0){
				this.btnLeftBg.spriteName = "ui_big_arrow_l_up_l2";
			}else{
				this.btnLeftBg.spriteName = "ui_big_arrow_l_dis_l2";
			}
		
			int maxSortIndex = 0;
			if(selectType == 200){
				maxSortIndex = sortIndexSpecial;
				this.specialTimeBtn.SetActive(true);
			}else if(selectType == 100){
				maxSortIndex = sortIndexExtreme;
			}else{
				maxSortIndex = sortIndexNormal;
			}
			
			if(selectIndex < maxSortIndex-1){
				this.btnRightBg.spriteName = "ui_big_arrow_r_up_l2";
			}else{
				this.btnRightBg.spriteName = "ui_big_arrow_r_dis_l2";
			}
		}
		
		
		/// <summary>
		/// True when the world-story table has an entry for this world number.
		/// </summary>
		private bool IsHaveWorldStory(int worldno)
		{
			DataFormWorldStory worldStory = GameData.Instance.mWorldStory.Get(worldno);
			if (worldStory != null)
			{
				return true;
			}
			return false;
		}
		
		#region TutorialFunc
		public override void TutoCustomFunc0() {
			// Applies the camera fade before the base tutorial step runs.
			Utils.CameraUtils.FadeCamera(0,0,0);
			base.TutoCustomFunc0();
		}		
		
		/// <summary>
		/// Also reveals the touch mark that Awake and OnSelectedStage hide.
		/// </summary>
		public override void TutoCustomFunc1() {		
			Utils.CameraUtils.FadeCamera(0,0,0);			
			
			if(this.touch_markGo != null)
			{
				this.touch_markGo.SetActive(true);
			}
			base.TutoCustomFunc1();
		}
		
		public override void TutoCustomFunc2() {
			base.TutoCustomFunc2();
		}
		#endregion
	}
	
	/// <summary>
	/// Holds the fields of one world plus flags for the open state, the synthetic special world and
	/// story presence.
	/// </summary>
	public class FieldWorldData
	{
		public bool isOpend = false;
		public int worldNo;
		public bool isSpecialField = false;
		public bool isWorldStory = false;
		public List<DataFormField> fields = new List<DataFormField>();
		/// <summary>
		/// The world becomes open as soon as any added field is open, and adding later fields never
		/// closes it.
		/// </summary>
		public void AddField(DataFormField f)
		{
			fields.Add(f);
			if (false == isOpend)
				if (GameInfo.Instance.mUserInfo.mField.IsOpenField(f))
					isOpend = true;
		}
	}
}
