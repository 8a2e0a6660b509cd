/*
 * Runs the hero selection screen. Start sizes the illustration and page-dot arrays from the hero
 * table and builds one illustration and one dot per hero. MakeHeros then pairs each table entry
 * with the user's owned HeroInfo, or a placeholder whose hero number is -1, and centres the
 * carousel on the selected hero. Selection changes go through SetHero, which updates dots, arrows,
 * buy/upgrade buttons and skills and stats. Skills come from cache, from table data, or from a
 * server query answered by ResultHeroSkill. Drags, arrow buttons and a completed purchase all lead
 * back into SetHero.
 */
using UnityEngine;
using System.Collections.Generic;
using LitJson;
namespace ELROVIO {
	public class HeroSelect:SceneManager {
		public SceneSkillSet sceneSkillSet;
		public SceneLeaderSkillSet sceneLeaderSkillSet;
		public SceneHeroItem sceneItem;
		public UIDraggablePanel illuDragPanel;
		public UICenterOnChild4ETM illuCenter;
		public UIGrid illuGrid;
		
		/// <summary>
		/// One HeroTexture per hero table entry, indexed by carousel position and filled by
		/// SetHeroTexturePoint; SetHero reads the selected hero from here.
		/// </summary>
		private HeroTexture[] textures;
		/// <summary>
		/// Page-mark sprites parallel to textures, so points[i] is the dot for textures[i].
		/// </summary>
		private UISprite[] points;
		
		public UIGrid page_mark_Grid;
		public UIAtlas mark_atlas;
		
		public UISprite skillSetBtn;
		public UISprite specialSkillSetBtn;
		public UISprite btnActive;
		public UISprite btnPassive;
		public GameObject btnHeroBuy;
		public GameObject btnHeroUpgrade;
		public UISprite btnLeft;
		public UISprite btnRight;
		public GameObject btnLimitBreaker;
		public GameObject btnHeroChain;
		
		/// <summary>
		/// Number of heroes in the table; sizes both textures and points before anything fills
		/// them.
		/// </summary>
		private int heroCount;
		
		
		private UserInfo _userInfo;
		/// <summary>
		/// Owned heroes plus placeholders for unowned ones, in hero table list order; SetStat,
		/// SetSkill and SetSpecialSkill index it with the same index SetHero uses on textures, so
		/// both orders are expected to match.
		/// </summary>
		private List<HeroInfo> _heros;
		
		//stat
		public StatNumber4 statStr;
		public StatNumber4 statInt;
		public StatNumber4 statDef;
		public StatNumber4 statDex;
		public StatNumber4 statTp;
		public HeroBaseStat statBase;
		/// <summary>
		/// Three icons filled from skills in slots 10 to 12.
		/// </summary>
		public SkillIcon[] specialSkillIcon=new SkillIcon[3];
		/// <summary>
		/// Five icons showing slots 0 to 4 in active mode or slots 5 to 9 in passive mode.
		/// </summary>
		public SkillIcon[] skillIcons=new SkillIcon[5];
		/// <summary>
		/// Digit sprites that show a hero's purchase price.
		/// </summary>
		public UISprite[] nosHeroBuyCose=new UISprite[3];
		//skills
		private int _selectHeroIndex=-1;
		private int _originHeroNo=-1;//첨 진입했을 때 대표 캐릭터 번호
		/// <summary>
		/// Chooses which slot range SetSkill shows; toggled by OnActiveSkill and OnPassiveSkill.
		/// </summary>
		private bool _isActiveSkillMode=true;
		#region Main
		/// <summary>
		/// Order matters: the arrays must exist before SetHeroTexturePoint fills them, and textures
		/// must exist before MakeHeros matches heroes to them.
		/// </summary>
		void Start() {
			InitScene();
			FadeOutImmediate();
			
			heroCount = GameData.Instance.mHeros.array.Count;
			textures= new HeroTexture[heroCount];
			points = new UISprite[heroCount];
			
			SetHeroTexturePoint();
			
			InitHeroSelect();
			ChatManager.Instance.Init ();
			ATManager.getInstance().Show("heroSelect", this);
		}
		void ShowTutorial()
		{
			TutorialBase.Show("heroSelect");
		}
		
		void InitHeroSelect() {
			
			#region Event Register
			// When a drag ends, the hero whose illustration sits in the centre becomes the
			// selection.
			illuDragPanel.onDragFinished += OnFinishedIlluDrag;
			#endregion
			
			// Cached before MakeHeros, which reads the owned hero list and selected hero number
			// from it.
			_userInfo = GameInfo.Instance.mUserInfo;
			//보유한 영웅 + 보유안한 영웅을 만듬
			MakeHeros();
			
			//카메라 연출
			FadeIn();
			
			// Relies on MakeHeros having called SetHero, otherwise _selectHeroIndex would still be
			// -1 here.
			illuCenter.Recenter(textures[_selectHeroIndex].transform, true);
		}
		
		//보유한 영웅 + 보유안한 영웅을 만듬
		void MakeHeros(){
			//내가 가진 영웅들
			List<HeroInfo> saveHeros=_userInfo.mHeros;
			//전체 영웅 리스트에서 보유중인지 확인하여 저장
			_heros=new List<HeroInfo>();
			//첫 진입시 대표캐릭터 번호
			_originHeroNo=_userInfo.mSelectedHeroNo;
			//데이터 설정하면서 서버 리스트에서 찾아서 보유캐릭터는 보유리스트에서 꺼내는 작업
			foreach(KeyValuePair<int, DataFormHero> pair in GameData.Instance.mHeros.list){
				// Linear search of the owned list by heroInfoNo; the first owned hero with a
				// matching number is used.
				bool hadHero=false;
				for(int i = 0,imax=saveHeros.Count;i<imax;i++){
					if(saveHeros[i].mForm.heroInfoNo==pair.Value.heroInfoNo){
						_heros.Add(saveHeros[i]);
						hadHero=true;
						break;
					}
				}
				//못찾으면 보유하지 않은 영웅임
				if(!hadHero){
					// A hero number of -1 is the marker later code tests (mHeroNo < 0) to treat a
					// hero as unowned.
					_heros.Add (new HeroInfo(-1,pair.Value) );
				}
			}
			//이제 캐릭터들의 일러스트를 등록
			foreach(HeroInfo hero in _heros){
				// Each hero is attached to the first texture with the same heroInfoNo, then the
				// inner loop stops.
				foreach(HeroTexture texture4Hero in textures){
					if(hero.mForm.heroInfoNo==texture4Hero.heroInfoNo4Texture){
						texture4Hero.heroData=hero;
						if(texture4Hero.heroData.mHeroNo<0){//보유안한 영웅이다
						texture4Hero.texture.shader = Shader.Find("Unlit/Transparent Colored + Alpha Image");
						texture4Hero.gameObject.AddComponent<AllowAlphaScaleFromLocX>();
						// Unowned heroes are dimmed to 55% grey; owned heroes keep the texture's
						// default colour.
						texture4Hero.texture.color = new Color(.55f,.55f,.55f);
						}
						else{
							//보유한 영웅이다.
							texture4Hero.texture.shader = Shader.Find("Unlit/Transparent Colored + Alpha Image");
							texture4Hero.gameObject.AddComponent<AllowAlphaScaleFromLocX>();
						}
						// Load runs after heroData is assigned.
						texture4Hero.Load();
						break;
					}
				}
			}
			//현재 선택된 영웅을 찾음
			
			int tmpHeroNo=0;
			int heroMaxLength=_heros.Count;
			Debug.Log ("_heros count sec >> "+_heros.Count);
			for(int i = 0;i<heroMaxLength;i++){
				if(_heros[i].mHeroNo==_userInfo.mSelectedHeroNo){
					tmpHeroNo=i;
					break;
				}
			}
			//선택된 영웅만큼 drag시키기
			illuDragPanel.MoveRelative(new Vector3(-tmpHeroNo*illuGrid.cellWidth,0,0));
			illuGrid.Reposition();
			illuCenter.Recenter();
			// Fills all the views for that index.
			SetHero(tmpHeroNo);
		}
		
		//영웅 선택
		void SetHero(int heroIndex) {
			
			//기존과 동일한 영웅이라면 조치 취하지 않음
			if(_selectHeroIndex==heroIndex){
				return;
			}
			
			//현재 선택되어있던 포인트 끄기
			if(_selectHeroIndex>=0){
				points[_selectHeroIndex].spriteName="common_page_mark_off";
			}
			//선택한 영웅 설정
			_selectHeroIndex=heroIndex;
			//선택한 영웅의 포인트 켜기
			points[_selectHeroIndex].spriteName="common_page_mark";
			
			// Arrows are disabled at the ends; for example, with 5 textures, index 0 disables left
			// and index 4 disables right.
			if(_selectHeroIndex>0){
				btnLeft.spriteName="ui_big_arrow_l_up_l2";
			}else{
				btnLeft.spriteName="ui_big_arrow_l_dis_l2";
			}
			if(_selectHeroIndex<(textures.Length-1)){
				btnRight.spriteName="ui_big_arrow_r_up_l2";
			}else{
				btnRight.spriteName="ui_big_arrow_r_dis_l2";
			}
			
			
			// For an owned hero this writes the hero number into the user info at once, so
			// GetheroSkill and GoToViliage send it. For an unowned hero the previous selected
			// number is kept and the price is shown instead.
			HeroInfo heroTmp=textures[_selectHeroIndex].heroData;
			//대표 캐릭터에 포함되어 있다면
			if(heroTmp.mHeroNo>=0){
				_userInfo.mSelectedHeroNo=heroTmp.mHeroNo;
				skillSetBtn.spriteName="ui_hero_btn_set_up";
				specialSkillSetBtn.spriteName="ui_hero_btn_set_up";
				btnHeroBuy.SetActive(false);
				btnHeroUpgrade.SetActive(true);
			}else{
				skillSetBtn.spriteName="ui_hero_btn_set_dis";
				specialSkillSetBtn.spriteName="ui_hero_btn_set_dis";
				// The price comes from MetaData.heroBuySale keyed by heroInfoNo, the same value
				// HeroBuy and OnHeroBuy use.
				UIUtil.SetNumberDeactiveZero(nosHeroBuyCose,MetaData.heroBuySale[heroTmp.mForm.heroInfoNo],"global_info_type_");
				btnHeroBuy.SetActive(true);
				btnHeroUpgrade.SetActive(false);
			}
			
			// Skills already cached on the hero, from an earlier visit or the server, are redrawn
			// without a query.
			if(heroTmp.mSkills != null){
				SetSkill();
				SetSpecialSkill();
				SetStat();
				return;
			}
			
			//Data상에 영웅스킬 불러처리
			//보유하지 않는 영웅이면 data가 없으므로 지급받지 않는 영웅의 객체를 생성해줌
			if(heroTmp.mHeroNo<0){
				// Unowned heroes get skills built from table data with skill number -1. They are
				// cached on the hero, so the next visit takes the cached branch above.
				heroTmp.mSkills=new List<SkillInfo>();
				List<DataFormHeroSkill> heroSkillData=GameData.Instance.mHeroSkills.Gets(heroTmp.mHeroInfoNo);
				for(int i=0,imax=heroSkillData.Count;i<imax;i++){
					heroTmp.mSkills.Add(new SkillInfo(-1,heroSkillData[i].slotNo,heroSkillData[i].skillInfoNo,heroTmp.mHeroInfoNo,heroTmp.mHeroNo));
				}
				//보유 스킬 설정
				SetSkill ();
				//특수스킬 설정
				SetSpecialSkill();
			}else{
				// Owned heroes without skills are fetched from the server; their skill icons
				// refresh only in ResultHeroSkill, while SetStat below runs right away.
				GetheroSkill();
			}
			SetStat();
		}
		/// <summary>
		/// Sends request 540 with the hero number SetHero just stored and locks the screen until
		/// ResultHeroSkill answers.
		/// </summary>
		void GetheroSkill(){
			JsonWriter writer = NetUtil.GetDefaultJsonWriter(540);
			writer.WritePropertyName("hero_no");
			writer.Write(_userInfo.mSelectedHeroNo);
			writer.WriteObjectEnd();
			
			ScreenLock.Instance.Lock();
			Connector.Instance.Query(writer.ToString(), gameObject, "ResultHeroSkill", "ShowMessageRetry", true);
		}
		/// <summary>
		/// The screen is unlocked first so every path releases it. On a non-200 status mSkills
		/// stays null, so selecting the hero again queries again.
		/// </summary>
		void ResultHeroSkill(Result res) {
			ScreenLock.Instance.UnLock();
			Debug.Log(res.data.ToString());
			int status = (int)(res.output["status"]);
			if (status != 200) {
				if(NetErrorManager.CheckCommonError(status)) return;
				Popup.Show(DataString.Get("NET_ERROR") +" resultHeroSkill  " + status);
				return;
			}
			JsonData skills = res.output["data"]["skills"];
			int skillCount = skills.Count;
			HeroInfo heroTmp=_userInfo.GetCurrentHero();
			heroTmp.mSkills = new List<SkillInfo>(skillCount);
			for (int i = 0; i < skillCount; i++) {
				// The slot number is the position i in the response, so the server's order decides
				// which icon group each skill lands in.
				heroTmp.mSkills.Add(new SkillInfo((int)skills[i]["hero_skill_no"], i, (int)skills[i]["skill_info_no"],heroTmp.mHeroInfoNo,heroTmp.mHeroNo));
				heroTmp.mSkills[i].mLevel = (int)skills[i]["level"];
			}
			
			//보유 스킬 설정
			SetSkill ();
			//특수스킬 설정
			SetSpecialSkill();
		}
		#region Set View
		/// <summary>
		/// Each stat row gets three parts: base, added and limit-break values.
		/// </summary>
		public void SetStat() {
			HeroInfo heroTmp=_heros[_selectHeroIndex];
			statBase.SetData(heroTmp);
			statStr.SetValue(heroTmp.mStr,heroTmp.mAddStr,heroTmp.mLBStr);
			statInt.SetValue(heroTmp.mInt,heroTmp.mAddInt,heroTmp.mLBInt);
			statDef.SetValue(heroTmp.mDef,heroTmp.mAddDef,heroTmp.mLBDef);
			statDex.SetValue(heroTmp.mDex,heroTmp.mAddDex,heroTmp.mLBDex);
			statTp.SetValue(heroTmp.mSpd,heroTmp.mAddSpd,heroTmp.mLBSpd);
		}
		
		/// <summary>
		/// Matching skills are packed into the icons from the left, and the rest are cleared. For
		/// example, in active mode slots 0, 2 and 7 fill icons 0 and 1, and icons 2 to 4 get null.
		/// </summary>
		private void SetSkill() {
			HeroInfo heroTmp=_heros[_selectHeroIndex];
			int count=0;
			foreach (SkillInfo skill in heroTmp.mSkills) {
				if(_isActiveSkillMode && skill.mSlot>=0 && skill.mSlot<=4){
					skillIcons[count++].SetData(skill);
				}else if(!_isActiveSkillMode && skill.mSlot>=5 && skill.mSlot<=9){
					skillIcons[count++].SetData(skill);
				}
			}
			for (int i = count; i < skillIcons.Length; i++) skillIcons[i].SetData(null);
		}
		public void SetSpecialSkill()
		{
			HeroInfo heroTmp=_heros[_selectHeroIndex];
			int count=0;
			// The first specialty holds the mounted special skill's info number; only the matching
			// icon is marked mounted, and the third argument true makes the icons show
			// leader-style level text.
			int mounteSpecialSkill=(int)heroTmp.mSpecialties[0];
			foreach (SkillInfo skill in heroTmp.mSkills) {
				if(skill.mSlot>=10 && skill.mSlot<=12){
					specialSkillIcon[count].SetData(skill,mounteSpecialSkill==skill.mSkillInfoNo,true);
					count++;
				}
			}
			for (int i = count; i < specialSkillIcon.Length; i++) specialSkillIcon[i].SetData(null);
			
		}
        /// <summary>
        /// Used as the OK callback of the limit break popup, because limit break changes only
        /// stats.
        /// </summary>
        void RefreshByLimitBreak()
        {
            SetStat();
        }
		/// <summary>
		/// Redraws both icon groups, then refreshes whichever sub-panel is open, checking the
		/// normal skill set panel first.
		/// </summary>
		public void RefreshSkills()
		{
			SetSkill();
			SetSpecialSkill();
			if(sceneSkillSet.gameObject.activeSelf){
				sceneSkillSet.Refresh();
			}else if(sceneLeaderSkillSet.gameObject.activeSelf){
				sceneLeaderSkillSet.Refresh();
			}
		}
		
		/// <summary>
		/// Does nothing if already in active mode; otherwise it swaps the visible mode button and
		/// redraws only the normal skill icons.
		/// </summary>
		private void OnActiveSkill(GameObject go) {
			
			if (_isActiveSkillMode) {
				return;
			}
			_isActiveSkillMode=true;
			btnActive.gameObject.SetActive(true);
			btnPassive.gameObject.SetActive(false);
			SetSkill();
		}
		
		/// <summary>
		/// Mirror of OnActiveSkill for passive slots 5 to 9.
		/// </summary>
		private void OnPassiveSkill(GameObject go) {
			
			if (!_isActiveSkillMode) {
				return;
			}
			btnActive.gameObject.SetActive(false);
			btnPassive.gameObject.SetActive(true);
			
			_isActiveSkillMode=false;
			SetSkill();
		}
		
		/// <summary>
		/// Empty icons hold a null skill and open nothing.
		/// </summary>
		private void OnSkillIconClick(SkillIcon icon) {
			if (icon.skill == null) return;
            PopupSkillInfo.Show(icon.skill, icon.IsLeaderSkill);
        }
        #endregion


        #region Onclick
        /// <summary>
        /// Sub-panels open by fading alpha from 0.1 to 1 over 0.2 seconds.
        /// </summary>
        private void OnSkillSet(GameObject go) {
			sceneSkillSet.gameObject.SetActive(true);
			sceneSkillSet.SetData(_heros[_selectHeroIndex]);
			TweenAlpha.Begin(sceneSkillSet.gameObject, 0.2f, 1f).from=0.1f;
		}
		private void OnLeaderSkillSet(GameObject go) {
			sceneLeaderSkillSet.gameObject.SetActive(true);
			sceneLeaderSkillSet.SetData(_heros[_selectHeroIndex]);
			TweenAlpha.Begin(sceneLeaderSkillSet.gameObject, 0.2f, 1f).from=0.1f;
		}

		private void OnItem(GameObject go) {
			sceneItem.gameObject.SetActive(true);
			TweenAlpha.Begin(sceneItem.gameObject, 0.2f, 1f).from=0.1f;
			// The item scene also receives the carousel index.
			sceneItem.SetData(_heros[_selectHeroIndex],_selectHeroIndex);
		}
		
		/// <summary>
		/// Owned heroes are ignored; the confirm popup shows name and price, and OK runs OnHeroBuy.
		/// </summary>
		private void HeroBuy(GameObject go){
			HeroInfo heroTmp=_heros[_selectHeroIndex];
			if(heroTmp.mHeroNo>=0)return;
			Popup.Show(DataString.Get("HERO_BUY", 
			                          "<>NAME<>", heroTmp.mForm.name,
			                          "<>STAR<>", MetaData.heroBuySale[heroTmp.mForm.heroInfoNo]), Popup.Type.OKCANCEL).clickOk = OnHeroBuy;
		}

		/// <summary>
		/// The bounds checks match the arrow states set in SetHero; recentring is animated, then
		/// the neighbour is selected.
		/// </summary>
		private void OnAllowLeft(GameObject go) {
			if(_selectHeroIndex<=0)return;
			illuCenter.Recenter(textures[_selectHeroIndex-1].transform, true);
			SetHero(_selectHeroIndex-1);
		}
		private void OnAllowRight(GameObject go) {
			if (_selectHeroIndex >= textures.Length - 1) return;
			illuCenter.Recenter(textures[_selectHeroIndex+1].transform, true);
			SetHero(_selectHeroIndex+1);
		}
		/// <summary>
		/// The star balance is checked locally first; a shortfall offers the cash shop instead of
		/// sending a request.
		/// </summary>
		void OnHeroBuy(){
			HeroInfo heroTmp=_heros[_selectHeroIndex];
			if( GameInfo.Instance.mUserInfo.mStar  < MetaData.heroBuySale[heroTmp.mForm.heroInfoNo]) {
				Popup.Show(DataString.Get("SHOP_NOSTAR"), Popup.Type.OKCANCEL).clickOk = PopupCashShop.ShowStar;
				return;
			}
			// Request 510 carries the product code keyed by heroInfoNo; the screen stays locked
			// until ResultHeroBuy.
			JsonWriter writer = NetUtil.GetDefaultJsonWriter(510);
			writer.WritePropertyName("product_code");
			writer.Write(MetaData.heroBuyProductCode [heroTmp.mForm.heroInfoNo]);
			writer.WritePropertyName("market");
			writer.Write("GOOGLE");
			writer.WritePropertyName("location");
			writer.Write(LGExtension.countryCode);
			writer.WriteObjectEnd();
			
			ScreenLock.Instance.Lock();
			Connector.Instance.Query(writer.ToString(), gameObject, "ResultHeroBuy", "ShowMessageRetry",true);
		}
		/// <summary>
		/// On success the placeholder HeroInfo at the selected index is filled in place with the
		/// server's hero number, level, exp and stats, and the user's AP and stars are updated.
		/// </summary>
		void ResultHeroBuy(Result res){
			ScreenLock.Instance.UnLock();
			int status = (int)(res.output["status"]);
			if (status != 200) {
				if(NetErrorManager.CheckCommonError(status)) return;
				Popup.Show(DataString.Get("NET_ERROR") +" ResultHeroBuy  " + status);
				return;
			}
			
			HeroInfo heroTmp=_heros[_selectHeroIndex];
			heroTmp.mHeroNo = (int)(res.output["data"]["hero"]["hero_no"]);
			heroTmp.mLevel = (int)(res.output["data"]["hero"]["level"]);
			heroTmp.mExp = (int)(res.output["data"]["hero"]["exp"]);
			
			HeroUtil.ReadHeroAddStat(heroTmp, res.output["data"]["hero"]);
			MercenaryUtil.ReadLBStat(heroTmp,res.output["data"]["hero"]["limit_break"]);
			
			GameInfo.Instance.mUserInfo.mAp = (int)res.output["data"]["ap"];
			GameInfo.Instance.mUserInfo.mApMax = (int)res.output["data"]["ap_max"];
			//인게임 동전 갱신
			int beforeUserStar=GameInfo.Instance.mUserInfo.mStar;
			GameInfo.Instance.mUserInfo.mStar = (int) (res.output["data"]["star"]);
			GameInfo.Instance.mUserInfo.AddHero(heroTmp);
			//앞에 보유고객으로 잠겨있던 일러스트 해제
			HeroTexture tex=textures[_selectHeroIndex];
			GameObject.Destroy(tex.gameObject.GetComponent<AllowAlphaScaleFromLocX2>());
			tex.gameObject.AddComponent<AllowAlphaScaleFromLocX>();
			tex.texture.color = Color.white;
			tex.texture.shader = Shader.Find("Unlit/Transparent Colored + Alpha Image");
			//Texture 갱신
			tex.gameObject.SetActive(false);
			tex.gameObject.SetActive(true);
			//Hero Selected빌드를 실행해야하는 데이터를 null로 해줌으로 다시 보유한 영웅으로 설정하여 보유 영웅들을 불러오도록 함
			heroTmp.mSkills=null;
			
			//Setdata로 업데이트
			//옆에 인덱스 번호로 Hero를 셀렉해주면서 해당 Hero스킬 setData도 갱신된다
			int beforeIdx= _selectHeroIndex;
			// Resetting to -1 defeats SetHero's same-index check. SetHero now takes the owned
			// branch and, with mSkills null, queries the server. Because -1 is below 0, no dot is
			// turned off before the same dot is turned on.
			_selectHeroIndex=-1;
			SetHero(beforeIdx);
			
			//구입 하셨습니다!
			Popup.Show(DataString.Get("HERO_BUT_CMPT", "<>NAME<>", heroTmp.mForm.name));
			// Logs the star change computed from the balance before and after.
			GrowthyController.SendGrowthyMoneyLog("1","U007",heroTmp.mHeroInfoNo.ToString(),"BuyHero",GameInfo.Instance.mUserInfo.mStar-beforeUserStar);
		}
		
		//OnFinished 드래깅 종료시점
		void OnFinishedIlluDrag() {
			for (int i=textures.Length,j=0; j<i; j++) {
				if(textures[j].gameObject==illuCenter.GetCenterChild()){
					//드래그 시점 조각조각 Hero 갱신
					//선택된 영웅은 중앙정렬에서 확인하여 불러옴
					SetHero(j);
					return;
				}
			}
		}
		
		/// <summary>
		/// Request 530 sends the selected hero number with char_type 1; the scene changes only
		/// after ResultHeroChange gets status 200.
		/// </summary>
		void GoToViliage(){
			//스프라이트 사용 & 터치 잠금
			ATManager.getInstance().ShowSubContent();
			JsonWriter writer = null;
			writer = NetUtil.GetDefaultJsonWriter(530);
			writer.WritePropertyName("char_no");
			writer.Write(_userInfo.mSelectedHeroNo);
			writer.WritePropertyName("char_type");
			writer.Write(1);
			writer.WriteObjectEnd();
			
			
			//스크린 잠궈줌
			ScreenLock.Instance.Lock();
			Connector.Instance.Query(writer.ToString(), gameObject, "ResultHeroChange", "ShowMessageRetry", true);
		}
		void ResultHeroChange(Result res) {
			ScreenLock.Instance.UnLock();
			int status = (int)(res.output["status"]);
			if (status != 200) {
				if(NetErrorManager.CheckCommonError(status)) return;
				Popup.Show("error ResultHeroChange " + status, Popup.Type.OK);
				return;
			}
			
			GoViliage();
		}
		void GoViliage()
		{
			// Loads the village scene in a coroutine.
			StartCoroutine(SceneChanger.LoadLevel (this, "village"));
		}
		void OpenLimitBreaker()
		{
			// Opens the limit break popup for the selected hero; OK refreshes only the stats.
			PopupLimitBreakItem.Show(null, _heros[_selectHeroIndex]).clickOk=RefreshByLimitBreak;
			return;
		}
		#endregion

		/// <summary>
		/// Builds each illustration object: a texture, a collider, a HeroTexture tagged with the
		/// hero info number, and drag contents tied to the panel so illustrations can be swiped.
		/// Illustrations are scaled 511 by 665 and spaced 550 apart, so the fourth hero (count 3)
		/// sits at x 1650.
		/// </summary>
		void SetHeroTexturePoint() {
			
			DataHero data = GameData.Instance.mHeros;
			int count = 0;
			foreach(DataFormHero hero in data.herolist) {
				//AddTexture
				GameObject go = new GameObject("Texture "+hero.heroInfoNo);
				
				go.transform.parent = illuCenter.gameObject.transform;
				
				go.AddComponent<UITexture>();
				go.AddComponent<BoxCollider>();
				go.AddComponent<HeroTexture>();
				go.GetComponent<HeroTexture>().heroInfoNo4Texture=hero.heroInfoNo;
				go.GetComponent<HeroTexture>().texture=go.GetComponent<UITexture>();
				//손으로 슬라이드 하기 위해 일러스트에도 UIDragPanelContents를 추가
				go.AddComponent<UIDragPanelContents>();
				go.GetComponent<UIDragPanelContents>().draggablePanel = illuDragPanel;
				
				go.transform.localScale = new Vector3(511, 665, 1f);
				go.transform.localPosition = new Vector3(count * 550f, 665f,0f);
				
				textures[count] = go.GetComponent<HeroTexture>();
				
				// Page dots are 15 units square and spaced 30 apart under the dot grid.
				GameObject child = new GameObject("page_mark "+count);
				if(child==null){
					return;
				}
				child.AddComponent<UISprite>();
				if(mark_atlas != null) {
					child.GetComponent<UISprite>().atlas = mark_atlas;
					child.GetComponent<UISprite>().spriteName = "common_page_mark_off";//off
					child.transform.parent = page_mark_Grid.transform;
					child.transform.localPosition = new Vector3(count * 30f, 0f, 0f);
					child.transform.localScale = new Vector3(15f, 15f, 1f);
					points[count] = child.GetComponent<UISprite>();
				}
				count++;
			}
            Vector3 localTmp = page_mark_Grid.transform.localPosition;
			// Shifts the dot grid left by half its span to centre it; for example, 10 dots move it
			// by 150.
			page_mark_Grid.transform.localPosition=new Vector3(localTmp.x-points.Length/2.0f*30,localTmp.y,localTmp.z);
		}
		#endregion
	}
}
