/*
 * Runs one tile of the battle placement grid, which shows an avatar built from a placement slot
 * (mercenary or friend) or from a hero, and moves, swaps or clears that avatar on clicks and
 * drags. Selection goes through the ClickManager singleton: a click on an occupied tile makes it
 * the current selector, and a later click or drop on another tile or on a list slot resolves the
 * move. Occupancy lives in _slot and _hero, and each slot points back to its tile through its
 * block field. MakeAvatar and OnClicked2Target record the tile's content in PlayerPrefs under a
 * key built from groupIndex, i and j. Placement limits are checked against the owner's
 * LocationManager, which is refreshed after each completed change.
 */
using UnityEngine;

/// <summary>
/// 배틀플레이스먼트 타일, 타일에 따른 아바타를 생성, 해당 타일의 더블클릭, 싱글클릭 동작.
/// </summary>
namespace DALSATEC
{
	public class LocationForm : MonoBehaviour, ISelectable
	{
		/// <summary>
		/// Owning screen; supplies the shared locManager and the slotCenter that recenters the slot
		/// list.
		/// </summary>
		public BattlePlacement main;
        /// <summary>
        /// Parent transform for the created avatar; its LocationFormAvatar component receives the
        /// tile's slot, hero and this tile through SetData.
        /// </summary>
        public GameObject avatarHolder;
		public UISprite block;				// Block sprite

        /// <summary>
        /// Selection marker, shown while this tile is the current selector and hidden again by
        /// UnSelected or OnClicked2Target.
        /// </summary>
        public GameObject goSelectAni;
		public TweenPosition selectTween;
        
        /// <summary>
        /// Grid coordinates; with groupIndex they form the PlayerPrefs key for this tile's saved
        /// content.
        /// </summary>
        public int i;
		public int j;
		[HideInInspector]
		public int groupIndex;				// 부모 아바타 인덱스

		/// <summary>
		/// Set by the tile-swap click, by the colosseum drop paths and cleared on double click;
		/// StartCheckSameMer compares this field, not slot.merData.
		/// </summary>
		public MercenaryInfo merData;

        // 이 타일에 최종적으로 배치된 아바타 정보
		private HeroInfo _hero = null;		 
		/// <summary>
		/// The placed slot; whenever it is assigned, its block is pointed back at this tile so the
		/// slot knows where it sits.
		/// </summary>
		private PlacementSlot _slot = null;	
		private AvatarBone _avatar = null;

        //특수지역 (전역에서 관리되는) 로컬데이터매니저의 인스턴스
        private LocationManager locManager = new LocationManager();
                
        /// <summary>
        /// Compared as int against the objnum argument of SetAvatar: BLOCK is 0, AVATAR is 1.
        /// </summary>
        public enum SelectObject
        {
            BLOCK,
            AVATAR,
        }

		public void Start(){
			// Must run before StartCheckSameMer, which indexes this field's locGroups.
			locManager = main.locManager;
			Vector3 pos = this.gameObject.transform.localPosition;
			// Pushes z by y/1000 so tiles at different heights get distinct depths; for y = 200
			// the z grows by 0.2.
			this.gameObject.transform.localPosition = new Vector3(pos.x, pos.y, pos.z + (pos.y/1000));
		}


        //================================================================================/
        // Property
        //================================================================================/

        public HeroInfo hero
		{
			get{
				return _hero;
			}
		}

		public bool isFriend
		{
			get{
				// A hero on the tile makes it count as not friend even when a slot is also set; an
				// empty tile logs a warning and also returns false.
				if(_hero != null)
				{
					return false;
				}
				else if(slot == null)
				{
					Debug.LogWarning("error");
					return false;
				}
				else
				{
					return _slot.isFriend;
				}
			}
		}
        //================================================================================/
        // Function
        //================================================================================/

        public void OnDoubleClick()
		{
			// Double click only acts on a slot-filled tile; a hero-only tile is left as it is.
			if(_slot == null)
				return;

			merData = null;
			ClickManager.Instance().SetSelector(null, true);

			// The slot is rolled back first, then this tile clears its avatar, slot link and saved
			// PlayerPrefs entry.
			_slot.RollBack();
			this.RollBack();
		}

		public void RollBack()
		{
			OnClicked2Target();
		}

		// HeroInfo를 타일에 배치할 때
		public void AddHero(HeroInfo hero)
		{
			// Only _hero changes; SetData gets whatever _slot the tile already holds, and
			// hero.mForm must be set.
			_hero = hero;
			MakeAvatar(hero.mForm.avaid, null);
            avatarHolder.GetComponent<LocationFormAvatar>().SetData(_slot, this, _hero);
		}

		// 싱글 클릭.
		public bool OnClick()
		{
			// The argument-free overload does nothing and always reports success.
			return true;
		}

        public bool OnClick(bool playSound)
		{
			Debug.Log("LocationForm.cs > OnClick()");
			bool isFriendMode = BattlePlacement.isFriendMode;

            ATManager.getInstance().ShowSubContent();

			ISelectable selector = ClickManager.Instance().GetCurrent();            

			if(playSound)
                            ESoundManager.Instance.Play("event_7");


			// With no current selector, an occupied tile becomes the selector: tinted magenta at
			// 70%, marker shown and tweened between 40 and 50 units above the sprite's y scale at
			// z -2.
			if (selector == null)
			{
				// Nothing selected.
				if(IsHaveAvatar())
				{
					_avatar.eAvatar.mSpr.color = Color.magenta * 0.7f;
                    ClickManager.Instance().SetSelector(this, false);
					goSelectAni.SetActive(true);

                    selectTween.from = new Vector3(0, _avatar.eAvatar.mSpr.transform.localScale.y + 40, -2f);
					selectTween.to = new Vector3(0, _avatar.eAvatar.mSpr.transform.localScale.y + 50, -2f);
					
					// For a slot avatar of the side currently being edited, the slot list scrolls
					// to this tile's slot; _hero is tested first so slot is non-null here.
					if(_hero == null && isFriendMode == slot.isFriend)
					main.slotCenter.Recenter(slot.gameObject.transform, true);
					
                    return true;
				}
				else
					return false;
			}
			else
			{
				// Clicking the already-selected tile deselects it and also empties it through
				// OnDoubleClick.
				if(selector as LocationForm == this)
				{
					// 셀렉션해제
					OnDoubleClick ();

					return false;
				}
				else if(selector.GetSelType() == ClickManager.SELECT_TYPE.BLOCK)
				{

					// The other tile's slot and hero are captured first because ChangeAvatar rolls
					// that tile back and nulls them.
					LocationForm   selectBlock = (LocationForm)selector;
					PlacementSlot selectSlot = selectBlock.slot;
					HeroInfo selectHero = selectBlock.hero;

                    // The other tile takes this tile's contents; this tile is then cleared and
                    // refilled with the captured ones, so the two tiles trade avatars.
                    selectBlock.ChangeAvatar(_slot, _hero);
					RollBack();

					_slot = selectSlot;
					if(_slot != null)
                        _slot.block = this;
					_hero = selectHero;
					if(_slot != null)
					{
						MakeAvatar(_slot.avaid, _slot.merData);
						merData = _slot.merData;
					}
					else if(_hero != null)
						MakeAvatar(_hero.mForm.avaid , null);

                    avatarHolder.GetComponent<LocationFormAvatar>().SetData(_slot, this, _hero);
				}
				else if(selector.GetSelType() == ClickManager.SELECT_TYPE.AVATAR_IN_LIST)
				{
					// 슬롯을 타일위치로 가져옴.

					if(_hero != null)	// Movement is not allowed.
						return false;

					if(IsHaveAvatar()) // Exchange.
					{	
						// An occupied tile only exchanges with a list slot of the same side; the
						// current occupant is rolled back first.
						if( ((PlacementSlot)selector).isFriend != _slot.isFriend )
							return false;

						OnDoubleClick();
					}
					else // Choose Only.
					{
						// An empty tile adds one more unit, so it is refused when the count
						// already equals the limit: with maxCount 5 and 5 placed, the side's popup
						// shows and nothing changes.
						if (main.locManager.GetAddCount(isFriendMode) >= main.locManager.maxCount )
						{
							if (((PlacementSlot)selector).isFriend )
                            {
                                Popup.Show(DataString.Get("PLACEMENT_NOMORE_FRIEND"));
                            }
                            else
                            {
                                Popup.Show(DataString.Get("PLACEMENT_NOMORE_MER"));
                            }
							return false;
						}
					}

					// A selector of type AVATAR_IN_LIST is treated as a PlacementSlot here.
					_slot = (PlacementSlot)selector;

					MakeAvatar(_slot.avaid, _slot.merData);

                    avatarHolder.GetComponent<LocationFormAvatar>().SetData(_slot, this, _hero);

                    // A recommended friend hero shows its notice only while the stored
                    // NotLeaderSkill flag is 0; setting it to 1 keeps the popup from showing
                    // again.
                    if (_slot.heroData != null &&_slot.heroData.isRecommendFriend == 1)
                    {

                        if(PlayerPrefs.GetInt("NotLeaderSkill")== 0)
                        {
                            PlayerPrefs.SetInt("NotLeaderSkill",1);
                            Popup.Show(DataString.Get("RECOMMEND_FRIEND_NOT_LEADER"));
                        }
                    }

                }
            }
			
			// Every path that reaches here ends the pending selection.
			ClickManager.Instance().SetSelector(null, false);

			if(_slot != null)
                _slot.block = this;

			// Recount placed units so later limit checks see this change.
			main.locManager.RefreshCount();
			return true;

		}


		//체인지 셋팅전에 체크
		public bool CheckSameMer(PlacementSlot selec)
		{
			PlacementSlot click = selec;
			MercenaryInfo clickMerData =  click.merData;

			foreach (LocationForm form in main.locManager.GetCurrentGroup().childs)
            {
				if(form.slot == null)
				{
					continue;
				}

				if(form.slot.merData != null)
				{
					MercenaryInfo grDate = form.slot.merData;
					if(grDate.mMerInfoNo == clickMerData.mMerInfoNo)
					{
						if(form == this && grDate.mMerNo != clickMerData.mMerNo)
						{
							return true;
						}
						else
						{
							Popup.Show(DataString.Get("COL_NOT_SAMEMER"));
							return false;
						}
					}
				}
			}

			return true;
		}

		/// <summary>
		/// Scans the group at groupIndex and returns false on the first tile whose merData shares
		/// the candidate's mMerInfoNo; candidates with heroData skip the check, and tiles without
		/// merData are ignored.
		/// </summary>
		public bool StartCheckSameMer(PlacementSlot selec)
		{
			Debug.Log("startCheckSameMer");
			PlacementSlot click = selec;
			
            foreach (LocationForm form in locManager.locGroups[groupIndex].childs)
            {
                if (form.merData != null && click.heroData == null)
                {
                    if (form.merData.mMerInfoNo == click.merData.mMerInfoNo)
                    {
                        return false;
                    }
                }
            }
			
			return true;
		}

		// 아바타가 해제될 때.
		public void UnSelected()
		{
			if(!IsHaveAvatar())
				return;

			goSelectAni.SetActive(false);
			_avatar.eAvatar.mSpr.color = Color.white;
		}

		public ClickManager.SELECT_TYPE GetSelType()
		{
			// Lets a later click tell a grid tile apart from a list slot (AVATAR_IN_LIST).
			return ClickManager.SELECT_TYPE.BLOCK;
		}


		/// <summary>
		/// Full clear of an occupied tile: collider off, slot released and its background
		/// refreshed, avatar destroyed, block sprite shown, saved entry reset to 0. On an empty
		/// tile it returns early and PlayerPrefs is untouched.
		/// </summary>
		public void OnClicked2Target()
		{
			if(!IsHaveAvatar())
				return;

            avatarHolder.GetComponent<LocationFormAvatar>().SetCollider(false);

            if (_slot != null)
            {
                _slot.block = null;
                _slot.ismounted = false;
				_slot.RefreshBg(false,false);
            }
			
			_hero = null;

			block.gameObject.SetActive(true);
            Destroy(_avatar.gameObject);
			_avatar = null;

			_slot = null;
			
			goSelectAni.SetActive(false);

			PlayerPrefs.SetInt(PlayerPrefsString.GetBattleLoc(groupIndex , i, j), 0);
			PlayerPrefs.Save();
		}


        public PlacementSlot slot
        {
            get { return _slot; }
        }


		//형변환이 필요.(용병 -> 아바타 , 히어로 -> 아바타)
		private void ChangeAvatar(PlacementSlot slot , HeroInfo hero)
		{
			// Clears this tile before taking the given contents; a hero avatar is built after any
			// slot avatar, and only the hero path calls SetData.
			RollBack();
			_slot = slot;
			_hero = hero;
			
			if(_slot != null)
                _slot.block = this;
			
			if(_slot != null)
				MakeAvatar(_slot.avaid, _slot.merData);
			
			if(_hero != null)
            {
                MakeAvatar(_hero.mForm.avaid, null);
                avatarHolder.GetComponent<LocationFormAvatar>().SetData(_slot, this, _hero);
            }
		}

		// 아바타 카드 생성
		public void MakeAvatar(string avaid , MercenaryInfo mer)
		{
			// Builds the avatar under avatarHolder and keeps it in _avatar, replacing any previous
			// reference.
			_avatar = AvatarUtil.MakeAvatarWithUI(avaid , avatarHolder.transform , false, mer );

			//용병이 힘없을땐 shtired Animation
			if(mer != null && mer.canUse == false)
			{
				_avatar.eAvatar.baseAct = _avatar.eAvatar.ACT_TIRED;
                _avatar.eAvatar.act(_avatar.eAvatar.ACT_TIRED);
			}
			_avatar.eAvatar.SetMoudeEnabeld(false);
			block.gameObject.SetActive(false);
			
			// Saved value per tile: 0 for a friend slot, mMerNo for a mercenary slot and
			// int.MaxValue for a hero; the hero write comes last, so it wins if both are set.
			if(_slot != null)
			{
				if(_slot.isFriend)
				{
					_avatar.SetFriendMark();
					PlayerPrefs.SetInt(PlayerPrefsString.GetBattleLoc(groupIndex , i, j), 0);
				}
				else if(_slot.merData != null)
					PlayerPrefs.SetInt(PlayerPrefsString.GetBattleLoc(groupIndex , i, j), _slot.merData.mMerNo);
				_avatar.SetType(_slot.battleType, _slot.attackType);

				MakeStageAttibute(_avatar , _slot.battleType);
			}
			
			if(_hero != null)
			{
				PlayerPrefs.SetInt(PlayerPrefsString.GetBattleLoc(groupIndex , i, j), int.MaxValue);
				_avatar.SetLeaderMark();
				_avatar.SetType(_hero.mForm.battleType, _hero.mForm.attackType);


				MakeStageAttibute(_avatar, _hero.mForm.battleType);
			}
			
			PlayerPrefs.Save();
		}

		/// <summary>
		/// Passes 0 in boss raid or colosseum, 1 when battleType equals the stage's property1 type,
		/// -1 when it equals property2; property1 is checked first, and with no match no call is
		/// made.
		/// </summary>
		private void MakeStageAttibute(AvatarBone avatar , int battleType)
		{
            if (GlobalPlacement.Instance().isBossRaid || GlobalPlacement.Instance().isColosseum)
            {
                avatar.SetStatUpMark(0);
                return;
            }

            if (GlobalStageSetting.Instance().GetStage().property1_battleType == battleType)
                avatar.SetStatUpMark(1);
            else if (GlobalStageSetting.Instance().GetStage().property2_battleType == battleType)
            {
                avatar.SetStatUpMark(-1);
            }
		}


        public bool IsHaveAvatar()
        {
            // Any slot or hero counts, including friend slots.
            if(slot != null || hero != null)
            {
                return true;
            }
            else
            {
                return false;
            }
        }
        //이블럭에 용병이 있냐?
		public bool IsHaveAvatar(bool checkFriend)
        {
            if(hero != null && checkFriend == false)
                return true;

            if(slot != null)
            {
                if(slot.merData != null && checkFriend == false)
                    return true;
                
                if(slot.heroData != null && checkFriend == true)
                    return true;
            }

            return false;
        }

		/// <summary>
		/// checkFriend true matches friend slots holding a mercenary or hero; false matches
		/// non-friend slot mercenaries or a hero on the tile.
		/// </summary>
		public bool IsHaveFriendAvatar(bool checkFriend)
		{
			if(slot != null)
			{

				if (slot.merData != null && slot.isFriend == true && checkFriend == true)
					return true;
				
				if(slot.heroData != null && slot.isFriend == true && checkFriend == true)
					return true;

				if(slot.merData != null && slot.isFriend == false && checkFriend == false)
					return true;

			}
			if(hero != null && checkFriend == false)
				return true;
			
			return false;
		}
        /// <summary>
        /// Required by ISelectable; press events are ignored.
        /// </summary>
        public void OnPress(bool _state) {}


        /// <summary>
        /// Handles a drop from the slot list onto a tile or its avatar. In colosseum mode a
        /// duplicate mercenary is rejected before any sound or state change.
        /// </summary>
        public bool SetAvatar(bool playSound, int objnum, GameObject _OverlapObject, PlacementSlot selectSlot)
        {
			Debug.Log("LocationForm.cs > OnClick()");
			bool isFriendMode = BattlePlacement.isFriendMode;

            if( GlobalPlacement.Instance().isColosseum == true)
            {
                if (CheckSameMer(selectSlot) == false)    
                {
                    return false;
                }
            }

			ATManager.getInstance().ShowSubContent();
			if (playSound)
			{
				ESoundManager.Instance.Play("event_7");                
			}

			// Without an overlapped object the drop acts like a plain click that selects this
			// tile.
			if (_OverlapObject == null)
			{
				// Nothing selected.
				if (IsHaveAvatar())
				{
					_avatar.eAvatar.mSpr.color = Color.magenta * 0.7f;
                    ClickManager.Instance().SetSelector(this, false);

					goSelectAni.SetActive(true);
					
					selectTween.from = new Vector3(0, _avatar.eAvatar.mSpr.transform.localScale.y + 40, -2f);
					selectTween.to = new Vector3(0, _avatar.eAvatar.mSpr.transform.localScale.y + 50, -2f);
					
					if (_hero == null && isFriendMode == slot.isFriend)
						main.slotCenter.Recenter(slot.gameObject.transform, true);

					return true;
				}
				else
					return false;
			}
			else
			{
                // For BLOCK the overlapped object is the tile itself.
                if (objnum == (int)SelectObject.BLOCK)
				{
					LocationForm _OverlapBlock = _OverlapObject.GetComponent<LocationForm>();
					
					if (_OverlapBlock == null)
						return false;

					// The limit check runs before any state changes, so a refusal leaves both
					// tiles intact.
					if(!CheckPossiblePlacement(selectSlot))
					{
						return false;
					}

                   
					// This clear runs first, so the ChangeAvatar call below gets null slot and
					// hero and empties the overlapped tile; this tile then takes selectSlot plus
					// that tile's former hero.
					this.OnClicked2Target();
					PlacementSlot   selecSlot = selectSlot;
					
					HeroInfo selecHero = _OverlapBlock.hero;
					
					_OverlapBlock.ChangeAvatar(_slot, _hero);
					RollBack();
					
					_slot = selecSlot;
					
					if (_slot != null)
						_slot.block = this;
					
					_hero = selecHero;
					
					if(_slot != null)
					{
						MakeAvatar(_slot.avaid, _slot.merData);

                        // merData mirrors the slot's mercenary only in colosseum mode, where
                        // duplicate checks read it.
                        if(GlobalPlacement.Instance().isColosseum)
						    merData = _slot.merData;
					}
					else if(_hero != null)
						MakeAvatar(_hero.mForm.avaid , null);
					
					avatarHolder.GetComponent<LocationFormAvatar>().SetData(_slot, this, _hero);
					ShowLeaderSkillPopup(_slot);
				}
                else if(objnum == (int)SelectObject.AVATAR)
                {

					if(!CheckPossiblePlacement(selectSlot))
					{
						return false;
					}

					// For AVATAR the overlapped object is the avatar, and its parent carries the
					// tile.
					LocationForm _OverlapBlock = _OverlapObject.transform.parent.GetComponent<LocationForm>();

					if (_OverlapBlock == null)
						return false;
					
					this.OnClicked2Target();
					PlacementSlot selecSlot = selectSlot;
					
					HeroInfo selecHero = _OverlapBlock.hero;
					
					_OverlapBlock.ChangeAvatar(_slot, _hero);
					RollBack();
					
					_slot = selecSlot;
					
					if (_slot != null)
						_slot.block = this;
					
					_hero = selecHero;
					
					if(_slot != null)
					{
						MakeAvatar(_slot.avaid, _slot.merData);
                        if(GlobalPlacement.Instance().isColosseum)
						    merData = _slot.merData;
                    }
					else if(_hero != null)
						MakeAvatar(_hero.mForm.avaid , null);
					
					avatarHolder.GetComponent<LocationFormAvatar>().SetData(_slot, this, _hero);
					ShowLeaderSkillPopup(_slot);
				}
			}
			
			if(_slot != null)
                _slot.block = this;
			
			main.locManager.RefreshCount();
			return true;
		}

        /// <summary>
        /// Handles a drop of an existing placed avatar; lavatar.formdata is the source tile.
        /// </summary>
        public bool SetAvatar(bool playSound, int objnum, LocationFormAvatar lavatar)
        {
            Debug.Log("LocationForm.cs > OnClick()");
            bool isFriendMode = BattlePlacement.isFriendMode;
            ATManager.getInstance().ShowSubContent();

            if (playSound)
            {
                ESoundManager.Instance.Play("event_7");
            }

            if (objnum == (int)SelectObject.BLOCK)
            {
                LocationForm _OverlapBlock = lavatar.formdata;
                
                // This limit test is strict: with maxCount 5 and a count of 5 the drop still
                // passes, and it is refused only at 6.
                if (main.locManager.GetAddCount(isFriendMode) > main.locManager.maxCount && lavatar != null)
                {
                    if ( lavatar.slotdata.isFriend )
                    {
                        Popup.Show(DataString.Get("PLACEMENT_NOMORE_FRIEND"));
                    }
                    else
                    {
                        Popup.Show(DataString.Get("PLACEMENT_NOMORE_MER"));
                    }
                    return false;
                }

                if (_OverlapBlock == null)
                    return false;

                // Occupied tile: this tile takes the dragged slot and hero, and the source tile
                // gets this tile's old slot and a new avatar; that old slot must be non-null.
                if (IsHaveAvatar())
                {
                    HeroInfo _hero2 = lavatar.herodata;
                    PlacementSlot _slot2 = _slot;
                    PlacementSlot _slot3 = lavatar.slotdata;

                    _slot = _slot3;
                    _hero = _hero2;

                    if (_slot != null)
                        _slot.block = this;

                    if (_slot != null)
                    {
                        MakeAvatar(_slot.avaid, _slot.merData);
                        _OverlapBlock.MakeAvatar(_slot2.avaid, _slot2.merData);

                        _OverlapBlock._slot = _slot2;
                        _OverlapBlock._slot.block = _OverlapBlock;
                    }
                }
                else
                {
                    HeroInfo selecHero = lavatar.herodata;
                    _slot = lavatar.slotdata;
                    _hero = selecHero;

                    if (_slot != null)
                        _slot.block = this;

                    if (_slot != null)
                    {
                        MakeAvatar(_slot.avaid, _slot.merData);
                        if(GlobalPlacement.Instance().isColosseum)
                            merData = _slot.merData;
                    }
					else if(_hero != null)
                        MakeAvatar(_hero.mForm.avaid, null);

					avatarHolder.GetComponent<LocationFormAvatar>().SetData(_slot, this, _hero);
                }
            }
            else if (objnum == (int)SelectObject.AVATAR)
            {
                if (main.locManager.GetAddCount(isFriendMode) > main.locManager.maxCount && lavatar != null)
                {
                    if ( lavatar.slotdata.isFriend )
                    {
                        Popup.Show(DataString.Get("PLACEMENT_NOMORE_FRIEND"));
                    }
                    else
                    {
                        Popup.Show(DataString.Get("PLACEMENT_NOMORE_MER"));
                    }
                    return false;
                }
                
                LocationForm _OverlapBlock = lavatar.formdata;
                
                if (_OverlapBlock == null)
                    return false;

                // For AVATAR only an occupied tile changes: its avatar object is destroyed and
                // rebuilt from the dragged contents; an empty tile only refreshes the count.
                if (IsHaveAvatar())
                {
                    if (_avatar != null)
                    {
                        Destroy(_avatar.gameObject);
                    }
                    HeroInfo selecHero = lavatar.herodata;
                    _slot = lavatar.slotdata;
                    _hero = selecHero;

                    if (_slot != null)
                        _slot.block = this;

                    if (_slot != null)
                    {
                        MakeAvatar(_slot.avaid, _slot.merData);
                        if (GlobalPlacement.Instance().isColosseum)
                            merData = _slot.merData;
                    }
                    else if (_hero != null)
                        MakeAvatar(_hero.mForm.avaid, null);

					avatarHolder.GetComponent<LocationFormAvatar>().SetData(_slot, this, _hero);
                }
            }

            if (_slot != null)
                _slot.block = this;

            main.locManager.RefreshCount();
            return true;
        }
        /// <summary>
        /// Clears this tile, adopts slot1 and builds its avatar, then builds slot2's avatar under
        /// the same holder, so _avatar ends as slot2's.
        /// </summary>
        private void ChangeAvatar(PlacementSlot slot1, PlacementSlot slot2)
        {
            RollBack();
            _slot = slot1;

            if (_slot != null)
                _slot.block = this;

            if (_slot != null)
                MakeAvatar(_slot.avaid, _slot.merData);

            if (slot2 != null)
            {
                MakeAvatar(slot2.avaid, slot2.merData);
            }
        }
        /// <summary>
        /// Shows or hides the avatar sprite; the tile must hold an avatar.
        /// </summary>
        public void SetAlpha(bool _view)
        {
            if(_view)
                _avatar.eAvatar.mSpr.alpha = 1;
            else
                _avatar.eAvatar.mSpr.alpha = 0;
        }
        public void SetAlpha(float _view)
        {
            _avatar.eAvatar.mSpr.alpha = _view;
        }
        
        /// <summary>
        /// A swap keeps the total while a new placement adds one, so limits differ by case. With
        /// maxCount 5 and 5 placed: a friend onto a friend tile passes (&gt;), onto any other tile
        /// fails (&gt;=). A mercenary onto a non-friend occupied tile passes, onto a friend-held or
        /// empty tile fails.
        /// </summary>
        public bool CheckPossiblePlacement(PlacementSlot selectSlot)
		{
            bool isFriendMode = BattlePlacement.isFriendMode;
			//싱글.
			if(selectSlot.isFriend)
			{
				// isFriend is false for empty and hero tiles, so those take the stricter check.
				if(this.isFriend)
				{
					if (main.locManager.GetAddCount(isFriendMode) > main.locManager.maxCount)
					{
                        Popup.Show(DataString.Get("PLACEMENT_NOMORE_FRIEND"));
						return false;
					}
				}
				else
				{
					if (main.locManager.GetAddCount(isFriendMode) >= main.locManager.maxCount)
					{
                        Popup.Show(DataString.Get("PLACEMENT_NOMORE_FRIEND"));
						return false;
					}
				}
			}
			else
			{
				if(IsHaveAvatar())
				{
					if(_slot.isFriend)
					{
						if (main.locManager.GetAddCount(isFriendMode) >= main.locManager.maxCount)
						{
                            Popup.Show(DataString.Get("PLACEMENT_NOMORE_MER"));
							return false;
						}
					}
					else
					{
						if (main.locManager.GetAddCount(isFriendMode) > main.locManager.maxCount)
						{
                            Popup.Show(DataString.Get("PLACEMENT_NOMORE_MER"));
							return false;
						}
					}
				}
				else
				{
					if (main.locManager.GetAddCount(isFriendMode) >= main.locManager.maxCount)
					{
                        Popup.Show(DataString.Get("PLACEMENT_NOMORE_MER"));
						return false;
					}
				}
			}
			
			return true;
		}

		/// <summary>
		/// Shows the one-time notice for a recommended friend hero or mercenary; the notice itself
		/// needs a non-null slot.
		/// </summary>
		private void ShowLeaderSkillPopup(PlacementSlot _slot)
		{
			if (_slot.heroData != null && _slot.heroData.isRecommendFriend == 1)
			{
				if(PlayerPrefs.GetInt("NotLeaderSkill")== 0)
				{
					PlayerPrefs.SetInt("NotLeaderSkill",1);
					Popup.Show(DataString.Get("RECOMMEND_FRIEND_NOT_LEADER"));
				}
			}
			else if(_slot.merFriendData != null && _slot.merFriendData.isRecommendFriend == 1)
			{
				if(PlayerPrefs.GetInt("NotLeaderSkill")== 0)
				{
					PlayerPrefs.SetInt("NotLeaderSkill",1);
					Popup.Show(DataString.Get("RECOMMEND_FRIEND_NOT_LEADER"));
				}
			}
		}


        public void SetAvatarBack(bool _view)
        {
            // Sets the avatar's back-facing flag and replays action 0; an empty tile is skipped.
            if (_avatar != null)
            {
                _avatar.eAvatar.isBack = _view;
                _avatar.eAvatar.act(0);
            }
        }
    }
}
