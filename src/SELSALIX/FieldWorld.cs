/*
 * Controls one world page of the field screen. It fills up to six field slots from FieldWorldData,
 * and selecting a field sends a request whose reply refreshes stage star and clear counts and lays
 * out the stage slots with staggered animations. Special worlds first fetch their field list and
 * daily entry counters from the server. Requests lock the screen and their handlers unlock it when
 * a reply arrives. After stages are shown, the player's own picture goes on one stage, and a
 * coroutine waits for the friend and ranking downloads before adding friends' pictures;
 * LoadFriendProfile later reuses that ranking data.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using LitJson;
using SELSALIX;

namespace SELSALIX
{
	public class FieldWorld : MonoBehaviour
	{
		[HideInInspector]
		public Field main;
		[HideInInspector]
		public FieldWorldData data;
		[HideInInspector]
		public int index;
		[HideInInspector]
		public int sortIndex;
		[HideInInspector]
		public int worldType;
		public FieldGrid gridField;
		public FieldGrid gridStage;
		public UISprite title;
		public GameObject stageBtn4AT_1;
		public GameObject stageBtn4AT_2;
		public GameObject worldStorybutton;
		public UISprite worldMap;
	
		/// <summary>
		/// Slots are filled in order, and slots past the data count are hidden.
		/// </summary>
		public FieldFieldSlot[] fields = new FieldFieldSlot[6];
		public FieldStageSlot[] stages = new FieldStageSlot[10];
	
		/// <summary>
		/// Null until the first selection; OnSelectedWorld checks this before it auto-selects.
		/// </summary>
		private FieldFieldSlot _selectedField;
		/// <summary>
		/// Set by SetLineStage. LoadFriendProfile reads the ranking map, so it needs that coroutine
		/// to have finished.
		/// </summary>
		private Dictionary<string, SocialFriend> _lineFriends;
		private Dictionary<int, List<string>> _lineFriendsRanks;

		private Dictionary<string, SocialFriend> clicklineFriend;
		
		/// <summary>
		/// Selects a field only when none is selected yet: special worlds load their field list
		/// first, and other worlds pick automatically. It then sets the weather from index: 0 and 1
		/// both give 0, 2 to 8 cycle through (index - 1) % 4, so index 6 gives 1, and any other
		/// value gives 0.
		/// </summary>
		public void OnSelectedWorld ()
		{
			
			if (data.isSpecialField) {
				if (_selectedField == null) {
					LoadSpecialFieldData();
				}
			} else {
				if (selectedField == null) {
					OnSelectFieldAuto ();
				}
			}
			
			if(index == 0 ){
				main.SetWorldWeather(index);
			}
			else if( index > 0 && index < 9)
			{
				int brclIndex = index - 1;
				
				if( brclIndex == 0){
					main.SetWorldWeather(brclIndex);
				}else{
					int weatherType = brclIndex % 4;
					main.SetWorldWeather(weatherType);
				}
			}
			else
			{
				main.SetWorldWeather(0);	
			}
		}
		
		/// <summary>
		/// Returns the world number of the first slot holding data, or 0 if no slot does.
		/// </summary>
		public int GetWorldNo(){
			foreach( FieldFieldSlot slot in fields)
			{
				
				if(slot!=null && slot.data !=null)
				{
					Debug.Log("field : "+slot.data.fieldInfoNo + " World>>>>" + slot.data.worldNo);
					return slot.data.worldNo;
				}
				
			}
			return 0;
		}
		
		/// <summary>
		/// Field number last asked for in a special world. It is -1 until one is chosen and is kept
		/// when no saved number overrides it.
		/// </summary>
		private int _lastFieldno4Special = -1;
		
		private void LoadSpecialFieldData ()
		{
			// Sends the default request for 3090 with no extra properties and locks the screen
			// until ResultSpecialFieldData runs.
			JsonWriter jw = NetUtil.GetDefaultJsonWriter(3090);
			jw.WriteObjectEnd();
			ScreenLock.Instance.Lock();
			Connector.Instance.Query(jw.ToString(), base.gameObject, "ResultSpecialFieldData", "ShowMessageRetry", true);
		}

		private void ResultSpecialFieldData (Result res)
		{
			ScreenLock.Instance.UnLock();
			int resultCode = (int)res.output ["status"];
			// Any status other than 200 goes to the shared error check first; only errors it does
			// not handle get the generic popup.
			if (resultCode != 200) {
				if(NetErrorManager.CheckCommonError (resultCode)){
					return;
				}
				Popup.Show (DataString.Get("NET_ERROR") + " ResultSpecialFieldData  "  + resultCode.ToString ());
				return;
			}

			JsonData jfields = res.output["data"]["fields"];
			
			Debug.Log(res.data );
			
			int jcnt = jfields.Count;
			// The field list is rebuilt from scratch and refilled through AddField, one entry per
			// server field.
			data.fields = new List<DataFormField>();
			
			// These counters feed FieldFieldSlot.SetTimeLimit, so they are stored before SetData
			// fills the slots.
			GameData.Instance.mField.dayCountLimit = (int)res.output["data"]["term_of_day_cnt"];
			GameData.Instance.mField.joinCount = (int)res.output["data"]["join_count"];
			GameData.Instance.mField.timeLimit = (int)res.output["data"]["time_limit"];
			GameData.Instance.mField.extendCnt = (int)res.output["data"]["extend_count"];
			
			Debug.Log("cnt >> " + jcnt );
			for(int i= 0; i < jcnt; i++){
				DataFormField fData = new DataFormField ();
				fData.worldName = "special field";
				fData.fieldInfoNo = (int)jfields [i]["field_info_no"];
				fData.fieldType = (int)jfields [i]["field_type"];
				fData.fieldIcon = (string)jfields [i]["field_icon"];
				fData.fieldName = (string)jfields [i]["name"];
				fData.captureRate = (int)jfields [i]["capture_rate"];
				fData.huntExpRate = (int)jfields [i]["hunt_exp_rate"];
				fData.goldRate = (int)jfields [i]["gold_rate"];
				fData.end_dt = (int)jfields [i]["end_dt"];
				
				data.AddField (fData);
			}
			
			SetData (data);
			// A saved special field number above zero wins; otherwise the last number used here,
			// -1 at first, is tried. OnSelectField(int) falls back to automatic selection when no
			// slot matches.
			if (FieldData.lastSpecialFieldNo > 0)
			{
				_lastFieldno4Special = FieldData.lastSpecialFieldNo;
			}
			OnSelectField (_lastFieldno4Special);
		}

		public void SetData (FieldWorldData wdata)
		{
			data = wdata;
			
			if(data.worldNo == 1){
				this.stageBtn4AT_1.name = "AT_btn1";
				this.stageBtn4AT_2.name = "AT_btn2";
			}
			
			// The title sprite uses a two-digit world number, so world 3 gives field_mark_txt_03.
			title.spriteName = "field_mark_txt_" + wdata.worldNo.ToString ("00");
			// World 10 has its own map sprite. Other positive worlds use worldNo % 100, so 103
			// gives field_title_bg_3, while results above 4 and non-positive worlds fall back to
			// field_title_bg_0.
			if(wdata.worldNo == 10)
			{
				this.worldMap.spriteName = "field_title_bg_" + wdata.worldNo.ToString ();
			}
			else if( wdata.worldNo > 0)
			{
				int spworldno = wdata.worldNo % 100;
				if(spworldno > 4) 
					this.worldMap.spriteName = "field_title_bg_0";
				else
					this.worldMap.spriteName = "field_title_bg_" + spworldno.ToString ();
			}
			else				
			{
				this.worldMap.spriteName = "field_title_bg_0";
			}
			
			title.MakePixelPerfect();
			
			int i = 0;
			int max = fields.Length;
			// Shows and fills as many slots as both the array and the field list allow, wiring
			// each to OnSelectField. The second loop hides the rest, so 4 fields in 6 slots hides
			// slots 4 and 5.
			for (int min = Mathf.Min (max, wdata.fields.Count); i< min; i++) {
				fields [i].gameObject.SetActive (true);
				fields [i].SetData (wdata.fields [i]);
				fields [i].onSelectField = new FieldFieldSlot.OnSelectField (OnSelectField);
			}
			for (; i<max; i++) {
				fields [i].gameObject.SetActive (false);
			}
			gridField.repositionNow = true;
			// Stages stay hidden until ResultFieldList fills them for a selected field.
			gridStage.gameObject.SetActive (false);	

			if(worldStorybutton != null){
				worldStorybutton.SetActive( data.isWorldStory);
			}
			
		}
	
		/// <summary>
		/// Non-special worlds take the first slot. Special worlds take the first opened slot; if
		/// none is open, main is told loading finished, since no field request will follow.
		/// </summary>
		public void OnSelectFieldAuto ()
		{
			if (!data.isSpecialField) {
				OnSelectField (fields [0]);
			} else {
				for (int i=0; i< fields.Length; i++) {
					if (fields [i].isOpend) {
						OnSelectField (fields [i]);
						return;
					}
				}
				main.OnLoadedFirstFieldData();
			}
		}
	
		/// <summary>
		/// Remembers the number and selects the slot whose field number matches; without a match it
		/// selects automatically.
		/// </summary>
		public void OnSelectField (int fieldNo)
		{
			_lastFieldno4Special = fieldNo;
			foreach (FieldFieldSlot slot in fields) {
				if (slot.data!=null && slot.data.fieldInfoNo ==fieldNo) {
					OnSelectField (slot);
					return;
				}
			}
			OnSelectFieldAuto ();
		}
		
		public FieldFieldSlot selectedField
		{
			get
			{
				return _selectedField;
			}
		}
		
		public void OnSelectField (FieldFieldSlot slot)
		{
			// Choosing the already selected slot sends no request.
			if (_selectedField == slot){
				return;
			}
			if (_selectedField) {
				_selectedField.UnSelect();
			}
			_selectedField = slot;
			_selectedField.Select ();
		
			JsonWriter jw = null;
		
			// Asks for the chosen field's stage records. ResultFieldList reads _selectedField to
			// decide which stages to show.
			jw = NetUtil.GetDefaultJsonWriter (3000);
			jw.WritePropertyName ("field_info_no");
			jw.Write (slot.data.fieldInfoNo);
			
			jw.WriteObjectEnd ();
			ScreenLock.Instance.Lock ();
			
			Connector.Instance.Query(jw.ToString(), base.gameObject, "ResultFieldList", "ShowMessageRetry", true);
		}
		
		private void ResultFieldList (Result res)
		{
			ScreenLock.Instance.UnLockAll ();
			
			int resultCode = (int)res.output ["status"];
			
			if (resultCode != 200 ) {
				if(NetErrorManager.CheckCommonError (resultCode)){
					return;
				}
				Popup.Show ("error ResultFieldList " + resultCode.ToString (), Popup.Type.OK);
				
				return;
			}
				
		
			JsonData jstages = res.output ["data"] ["stages"];
			int jcnt = jstages.Count;
			
			DataStage dsStage = GameData.Instance.mStages;
			DataFormStage stage;
			// Server stage records update the shared stage objects in place before the field's
			// stage list is read back.
			for (int i=0; i<jcnt; i++) {
				stage = dsStage.GetStage ((int)jstages [i]["stage_info_no"]);
				stage.bestStarCnt = (int)jstages [i]["best_star_cnt"];
				stage.clearCnt = (int)jstages [i]["clear_cnt"];
			}
			List<DataFormStage> stageList = GameData.Instance.mStages.GetStages (_selectedField.data.fieldInfoNo);
			
			Debug.Log("stage Count >>>>>>>>>" + stageList.Count );
			
			FieldStageSlot friendStage = null;
			int highStageNo = GameInfo.Instance.mUserInfo.mField.highestStageNo;
			
			int cnt = stageList.Count;
			int index = 0;
			
			
			
			// Stage list entries are matched to stage slots by position.
			for (index=0; index<cnt; index++) {
				FieldStageSlot slot = stages [index];
				
				slot.SetData (stageList [index], index);
				slot.onSelectStage = new FieldStageSlot.OnSelectStage (main.OnSelectedStage);
					
				slot.world = gameObject;
				GameObject slotObj = slot.gameObject;
				slotObj.SetActive(true);
				Vector3 prevScale = slotObj.transform.localScale;
				// Each slot starts squashed and transparent, then scales and fades in after index
				// * 0.03 s, so the fourth slot waits 0.09 s; an open sound plays after the same
				// delay.
				slotObj.transform.localScale = new Vector3(0.01f, 1.5f, prevScale.z);
				TweenScale tScale = TweenScale.Begin(slotObj, 0.15f, Vector3.one);
				tScale.delay = index * 0.03f;
				TweenAlphaEveryChilds test = TweenAlphaEveryChilds.Begin(slotObj, 0.2f, 1.0f);
				test.from = 0.0f;
				test.alpha = 0.0f;				
				test.delay = index * 0.03f;
				StartCoroutine(this.PlayStageOpenSound(test.delay));
				
				
				// Picks the stage that will carry the player's own picture from open, non-special
				// stages not of type 3. Once highestStageNo is 40609 or more, that is stage 40609;
				// otherwise it is the stage equal to highestStageNo.
				if(data.isSpecialField == false && stageList [index].type != 3 && slot.isOpend == true){
					if(highStageNo >= 40609){
						if( stageList [index].stageNo == 40609){
							Debug.Log( slot.data.stageNo);
							friendStage = slot;
						}
					}
					else
					{
						if(stageList[index].stageNo == highStageNo && stageList [index].stageNo <= 40609){
							Debug.Log( slot.data.stageNo);
							friendStage = slot;
						}
					}
				}
				
				// Open stages above highestStageNo that have no stars, outside special worlds and
				// type 3, get the e_9009 effect.
				if( data.isSpecialField == false && stageList [index].bestStarCnt == 0 && stageList [index].type != 3 && slot.isOpend == true && highStageNo < slot.data.stageNo )
				{
					GameObject go = UIUtil.MakeEffectFX("e_9009", slot.gameObject);
					
					go.transform.localPosition = new Vector3(0, 0, -100);
					go.transform.localScale = new Vector3(150, -20, 200);
				}
			}
			
			gridStage.gameObject.SetActive (true);
			// Hides the slots past the stage count.
			for (; index< stages.Length; index++) {
				stages [index].gameObject.SetActive (false);
			}
			gridStage.repositionNow = true;
			// Old pictures are removed before the player's and friends' pictures are added again.
			ResetLine();
			
			if(friendStage != null){
				Debug.Log( friendStage.data.stageNo);
				friendStage.SetLineProfile( GameInfo.Instance.mUserInfo.profileImgUrl , true , GameInfo.Instance.mUserInfo.mKakaoId );
			}
			// Friend pictures are skipped for world types 100 and 200.
			if( worldType != 200 && worldType != 100)
			{
				StartCoroutine(SetLineStage());
			}
		
			main.OnLoadedFirstFieldData();
		}
		
		
		void ResetLine(){
			foreach(FieldStageSlot slot in stages){
				slot.ResetLine();	
			}
				
		}
		
		/// <summary>
		/// Checks every frame until both the friend and ranking downloads report done, then caches
		/// both maps. For each stage slot with data, every ranked name that is also a known friend
		/// adds that friend's picture, and SetLineProfile ignores a friend already shown there.
		/// </summary>
		IEnumerator SetLineStage(){
	
			while(!SocialFriendHelper.Instance.IsCompleteDownloadGameFriend || !main.IsDownloadedRanking){
				yield return null;
			}
			
			_lineFriends = SocialFriendHelper.Instance.socialGameFriends;
			_lineFriendsRanks = SocialFriendHelper.Instance.rankingList;
			
			
			if(_lineFriends == null || _lineFriendsRanks == null){Popup.Show(" null line friends ");yield break;}
			
			foreach(FieldStageSlot fs in stages){
				if(fs.data == null)
					continue;
				
				if(_lineFriendsRanks.ContainsKey(fs.data.stageNo)){
					List<string> names = _lineFriendsRanks[fs.data.stageNo];
					foreach(string name in names){
						if(_lineFriendsRanks[fs.data.stageNo].Contains(name) && _lineFriends.ContainsKey(name)){
							fs.SetLineProfile( _lineFriends[name].PictureUrl, false, _lineFriends[name].Id );
						}
					}
				}
			}
		}
		
		/// <summary>
		/// Waits the slot's fade-in delay before playing, so the sounds follow the staggered slots.
		/// </summary>
		IEnumerator PlayStageOpenSound(float delay)
		{
			yield return new WaitForSeconds(delay);
			ESoundManager.Instance.Play("event_26");
		}

		/// <summary>
		/// Opens the story popup only when story data exists for this world number.
		/// </summary>
		void ShowWorldStory(){

			DataFormWorldStory worldStory = GameData.Instance.mWorldStory.Get(data.worldNo);

			if( worldStory != null)
			{
				main.popupWorldStory.gameObject.SetActive(true);
				main.popupWorldStory.SetData(worldStory);
			}
		}
		
		/// <summary>
		/// Uses the ranking map cached by SetLineStage. A null stage, no entry for its number or an
		/// empty list returns without a request. Otherwise it builds the request by hand from the
		/// user's IDs and session plus every ranked platform ID.
		/// </summary>
		public void LoadFriendProfile(DataFormStage _stage){
			
			List<string> pfIds = null;
			if(_stage == null){return;}
			

			if(_lineFriendsRanks.ContainsKey(_stage.stageNo))
			{
				pfIds = _lineFriendsRanks[_stage.stageNo];
			}
			
			if(pfIds == null)
			{
				return;
			}
			
			if(pfIds.Count == 0 )
			{
				return;
			}
			UserInfo userInfo = GameInfo.Instance.mUserInfo;
			
			
			
			JsonWriter jw = new JsonWriter();
			jw.WriteObjectStart();
			jw.WritePropertyName("cmd");
			jw.Write(5100);
			jw.WritePropertyName("kakao_id");
			jw.Write(userInfo.mKakaoId);
			jw.WritePropertyName("user_no");
			jw.Write(userInfo.mUserNo);
			jw.WritePropertyName("session");
			jw.Write(userInfo.mSession);
			jw.WritePropertyName("platform_id");
			jw.WriteArrayStart();
			foreach(string val in pfIds){
				jw.Write(val);	
			}
			jw.WriteArrayEnd();
			jw.WriteObjectEnd();
			ScreenLock.Instance.Lock();
			Debug.Log("ShowFriendProfile");
		
			Connector.Instance.Query(jw.ToString(), this.gameObject, "ResultLoadFriendProfile", "ShowMessageRetry", true);
			
		}
		
		/// <summary>
		/// An empty platform_friends array shows NO_DATA. Otherwise the screen is locked again and
		/// the whole result goes to the friend profile popup, so the lock is still held when this
		/// method returns.
		/// </summary>
		public void ResultLoadFriendProfile(Result res){
			
			Debug.Log("ResultLoadFriendProfile" + res.data.ToString());
			ScreenLock.Instance.UnLock();
			int resultCode = (int)res.output["status"];
		
			if (resultCode != 200 ) {
				if(NetErrorManager.CheckCommonError (resultCode)){
					return;
				}
				Popup.Show (DataString.Get("NET_ERROR") + " ResultLoadFriendProfile  " + resultCode.ToString ());
				return;
			}
		
			JsonData jsonStages = res.output["data"]["platform_friends"];
			int cnt = jsonStages.Count;
			
			if(cnt == 0) {
				Popup.Show(DataString.Get ("NO_DATA"));
				return;
			}
		
			ScreenLock.Instance.Lock();
			
			main.popupFriendProfile.gameObject.SetActive(true);
			
			main.popupFriendProfile.SetFriendProfile(res);
		}
	}
}
