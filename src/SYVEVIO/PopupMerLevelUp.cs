/*
 * Runs a popup where the player picks up to ten other owned mercenaries as material to level up
 * one target mercenary. SetData fills the header and builds one InnMerSlot per eligible mercenary
 * in the grid. Clicking a slot (OnClickSlot) or a filled box (UnSelect) moves it into or out of
 * the mers boxes, while _addCnt and _addExp track the pending material count and experience.
 * RefreshExpNGold turns those totals into the preview text, gauge, projected level, gold cost and
 * looping tween animations. LevelUp validates and confirms, OnMerLevelUp sends the material
 * numbers, and ResultMerGrow applies the server's level, exp and gold, removes consumed
 * mercenaries and opens the result popup, whose close returns to PopupClosed.
 */
using UnityEngine;
using LitJson;
using System.Collections;
using System.Collections.Generic;

namespace SYVEVIO
{
	public class PopupMerLevelUp : IPopupLevelUp
	    {

		/// <summary>
		/// Owning Inn screen; supplies the slot prefab and lock list, and is refreshed, sorted or
		/// slot-refreshed as the popup closes or finishes a level-up.
		/// </summary>
		public Inn main;
		
		public UISprite battleTypeIcon;
		public UISprite battleTypeLabel;
		public UILabel txtName;
		public UISprite statNameBg;
		public UISprite gradeIcon;
		
		/// <summary>
		/// Set by thumbnailLoader.setFaceIcon to one of the faces sprites, chosen by the form's
		/// atlas index.
		/// </summary>
		private UISprite faceIcon;

		public UILabel txtExp1;
		public UILabel txtExp2;
		public UISlider expGage1;
		public UISlider expGage2;
		
		private UserInfo _userInfo;
		
		/// <summary>
		/// Both face sprites are hidden in SetData before one is picked and re-shown as faceIcon.
		/// </summary>
		public UISprite[] faces = new UISprite[2];
		
		public UIGrid grid;
		public UISprite imgbtnLv;
		public UISprite imgbtnRank;
		public UISprite imgbtnType;
		public UISprite btnFSFilterBg;
		public UILabel txtExp1_plus;
		/// <summary>
		/// hero_level and hero_level_plus animate the level preview; the two exp boxes below
		/// animate the exp-only preview. Each pair restarts the other through onComplete.
		/// </summary>
		public ETweenBox hero_level;
		public ETweenBox hero_level_plus;
		public ETweenBox hero_level_exp;
		public ETweenBox hero_level_plus_exp;

		
		public GameObject hero_level_plus_obj;
		public GameObject hero_level_obj;

		/// <summary>
		/// Digit sprites for the current level; nosLv_plus shows the projected level.
		/// </summary>
		public UISprite[] nosLv = new UISprite[3];
		public UISprite[] nosLv_plus = new UISprite[3];
		
		/// <summary>
		/// Projected level from the last RefreshExpNGold; SetInitLv reads it to decide whether to
		/// stop the level tweens.
		/// </summary>
		int lvuplevel;
		
		/// <summary>
		/// Mounted item slots; all are cleared by RefreshAndReet and removed one at a time by
		/// OnClickMountedItem.
		/// </summary>
		public InnItemSlot4LvUp[] items = new InnItemSlot4LvUp[6];
		
		
		/// <summary>
		/// Material boxes; a box whose mer is null is free. Filled boxes, in array order, form the
		/// material list sent to the server.
		/// </summary>
		public MerLevelUpBox[] mers = new MerLevelUpBox[10];
		
		public UILabel txtCost;
		
		public MerInven inven;
		
		public PopupMerLvUpResult popupResult;
		
		public UIDraggablePanel dragPanel;
		public UIScrollBar slotScroll;
		
		private MercenaryInfo _mer;
		/// <summary>
		/// _exp and _expMax are in the units returned by MercenaryUtil's view helpers, covering
		/// progress within the current level.
		/// </summary>
		private int _exp;
		private int _expMax;
		/// <summary>
		/// Summed experience of all pending materials; every add and remove must use the same
		/// per-material value so it returns to 0.
		/// </summary>
		private int _addExp;
		/// <summary>
		/// Number of pending materials; OnClickSlot refuses a new selection once this reaches 10.
		/// </summary>
		private int _addCnt;
		
		/// <summary>
		/// While true, slots with grade 4 or higher are hidden.
		/// </summary>
		private bool fourStarFilter = true;

		public List<InnMerSlot> _slots;
		private bool _needMerListRefresh;

		/// <summary>
		/// Twinkle animation started by StartExpTwinkle.
		/// </summary>
		public ETweenBox ani;
		
		
		/// <summary>
		/// Fills the header from the mercenary's form, resets pending totals, rebuilds the slot
		/// list and forces the grade filter back on.
		/// </summary>
		public void SetData(MercenaryInfo mer)
		{
			_mer = mer;
			battleTypeIcon.spriteName = MercenaryUtil.GetBattleTypeUIString(_mer.mForm.battleType, _mer.mForm.attackType);
			battleTypeLabel.spriteName = MercenaryUtil.GetMerTypeString("ui_base_type_", _mer.mForm.battleType);
			battleTypeLabel.MakePixelPerfect();
			txtName.text = UIUtil.GetLimitUpName(_mer.mForm.name, _mer);
			txtName.color = MercenaryUtil.GetMerColorByBattleType(_mer.mForm.battleType);

			faces[0].gameObject.SetActive(false);
			faces[1].gameObject.SetActive(false);
			
			thumbnailLoader.setFaceIcon(faces, ref faceIcon, _mer.mForm.atlas_index);
			faceIcon.gameObject.SetActive(true);
			faceIcon.spriteName = _mer.mForm.avaid;
			
			statNameBg.spriteName = MercenaryUtil.GetMerNameBgSprite(_mer.mForm.battleType);
			gradeIcon.spriteName = "mer_star_"+ _mer.mForm.grade;
			gradeIcon.MakePixelPerfect();
			
			
			// RefreshAndReet only reads _mer, but SetMerSlot below reads _userInfo, so the
			// assignment must stay between them.
			RefreshAndReet();
			
			_userInfo = GameInfo.Instance.mUserInfo;
			
			SetMerSlot();
			
			btnFSFilterBg.spriteName = "mer_ui_checkbox_up";
			// Empties boxes left over from an earlier opening; their slot objects were just
			// scheduled for destruction by SetMerSlot.
			foreach(MerLevelUpBox box in mers)
			{
				if(box.mer == null) continue;
				box.SetData(null, null);
			}
			// Filter is forced on and reapplied so grade 4+ and locked slots start hidden every
			// time, and the scroll goes back to the top.
			fourStarFilter = true;
			SetFilter();
			slotScroll.scrollValue=0;
		}
		
		public void sortByGrade() {
			this.SortGrade();
		}
		/// <summary>
		/// Zeros pending totals, clears items and recomputes current exp from the mercenary's
		/// level, rate and stored exp.
		/// </summary>
		public void RefreshAndReet()
		{
			_addExp = 0;
			_addCnt = 0;
			txtExp2.text = string.Empty;
			expGage2.sliderValue = 0f;
			
			foreach(var item in items) 
				item.SetData(null);

			_exp = MercenaryUtil.GetExp4View(_mer.mLevel, _mer.mForm.levelUpExpRate, _mer.mExp);
			_expMax = MercenaryUtil.GetMaxExp4View(_mer.mLevel, _mer.mForm.levelUpExpRate);
			// The shown denominator is _expMax + 1 while the gauge divides by _expMax: with _exp
			// 30 and _expMax 99 the text reads 30/100.
			txtExp1.text = string.Format("{0}/{1}", _exp, _expMax + 1);
			
			
			UIUtil.SetNumberAndColor(nosLv, _mer.mLevel, _mer.mForm.maxLv, "global_info_type_", UIUtil.redNumColor);
			// Avoids dividing by zero when the view max is 0.
			if(_expMax == 0)
				expGage1.sliderValue = 0;
			else
				expGage1.sliderValue = (float)_exp / _expMax;
			
			RefreshExpNGold();
		}
		
		
		
		/// <summary>
		/// Recomputes the preview. Three cases: materials raise the level (level tween loop),
		/// materials add exp only (exp tween loop), or nothing is pending (all tweens stopped and
		/// reset).
		/// </summary>
		void RefreshExpNGold()
		{			
			txtExp1_plus.gameObject.SetActive(true);
			txtExp1_plus.text = string.Format("{0}/{1}", _exp + _addExp, _expMax + 1);
			lvuplevel = MercenaryUtil.GetLvUpLv(_mer.mLevel, _mer.mForm.levelUpExpRate, _exp, _addExp);
			
			if(lvuplevel > _mer.mLevel)
			{
				txtExp1.gameObject.SetActive(true);
				hero_level_plus_obj.SetActive(true);
				hero_level_plus_exp.gameObject.SetActive(true);
				
				// Caps the shown level: a projected 62 with maxLv 60 displays 60.
				int tempLv = lvuplevel > _mer.mForm.maxLv ? _mer.mForm.maxLv : lvuplevel;
				
				UIUtil.SetNumberAndColor(nosLv_plus, tempLv, _mer.mForm.maxLv, "global_info_type_", UIUtil.darkblueNumColor);
				// Clearing the exp pair's handlers lets any running exp loop end before the level
				// loop starts.
				hero_level_exp.onComplete = null;
				hero_level_plus_exp.onComplete = null;
				
				hero_level.gameObject.SetActive(true);
				hero_level_plus.gameObject.SetActive(true);
				hero_level_plus_exp.gameObject.SetActive(true);
				// hero_level_plus is switched on then off so only hero_level is visible when the
				// chain begins; OnCompleteNormal turns it on again.
				hero_level_plus.gameObject.SetActive(false);
				
				
				hero_level.Run();
				hero_level.onComplete = new ETweenBox.completeHandler(OnCompleteNormal);
				hero_level_plus.onComplete = new ETweenBox.completeHandler(OnCompletePlus);
			}
			else
			{
				hero_level_plus_obj.gameObject.SetActive(false);
				
				if(_addExp != 0)
				{
					hero_level_plus_exp.gameObject.SetActive(true);
					
					hero_level.onComplete = null;
					hero_level_plus.onComplete = null;
					
					SetInitLv();
					
					txtExp1.gameObject.SetActive(true);
					hero_level_exp.gameObject.SetActive(true);
					hero_level_plus_exp.gameObject.SetActive(false);
					
					hero_level_exp.Run();
					hero_level_exp.onComplete = new ETweenBox.completeHandler(OnCompleteNormalExp);
					hero_level_plus_exp.onComplete = new ETweenBox.completeHandler(OnCompletePlusExp);
				}
				else
				{
					txtExp1.gameObject.SetActive(true);
					hero_level.onComplete = null;
					hero_level_plus.onComplete = null;
					hero_level_exp.onComplete = null;
					hero_level_plus_exp.onComplete = null;

					SetInitExp();
					SetInitLv();
					
					txtExp2.text = string.Empty;
				}
				SetInitInfo();
			}
			
			// Runs in every case, so the text reads (+0) when nothing is pending, replacing the
			// empty string set above.
			txtExp2.text = "(+"+ _addExp +")";
			// Gauge is capped at 1 even when pending exp goes past the level boundary.
			expGage2.sliderValue = Mathf.Min(1,(float)(_exp + _addExp) / _expMax);
			
			// Format groups thousands and prints 0 for no cost, e.g. 12345 shows as 12,345.
			txtCost.text = GetCost().ToString("###,##0");
		}
		
		/// <summary>
		/// Cost is count × grade × 10 × level^0.667, truncated: 3 materials, grade 2, level 8 give
		/// 3×2×10×4.00 ≈ 240.
		/// </summary>
		int GetCost()
		{
			return (int)(_addCnt * _mer.mForm.grade 
			             * 10 * Mathf.Pow(_mer.mLevel, 0.667f));
		}
		/// <summary>
		/// Toggles a slot's selection, puts it into the first free box or clears its box, and
		/// adjusts the pending totals.
		/// </summary>
		void OnClickSlot(InnMerSlot slot)
		{
			Debug.LogWarning("OnClickSlot");
			// The limit of 10 is checked only when adding; deselecting is always allowed.
			if(!slot.isSelected && _addCnt >= 10)
			{
				Popup.Show(DataString.Get("MERCENARY_LVUP_CHOICE_LIMIT"));
				return;
			}
			slot.OnSelected( ! slot.isSelected);
			
			if(slot.isSelected)
			{	
				int add_exp;
				
				// Fills the first free box; boxes stay in click order until one is cleared.
				for(int i=0; i<mers.Length; i++)
				{
					MerLevelUpBox box = mers[i];
					
					if(box.mer == null)
					{
						box.SetData(slot.mer, slot);
						
						// Level-1 material gives its form's add_exp. Otherwise it adds mExp ×
						// acquire_exp_rate / 10000, e.g. 100 + 5000×2000/10000 = 1100. A different
						// battle type halves it to 550 unless tribeType is 30.
						if(slot.mer.mLevel == 1)
						{
							add_exp = slot.mer.mForm.add_exp;
							if(slot.mer.mForm.battleType != _mer.mForm.battleType
							   && slot.mer.mForm.tribeType != 30)
							{
								add_exp = (int)(add_exp * 0.5f);
							}
						}
						else
						{
							add_exp = (int)(slot.mer.mForm.add_exp + (slot.mer.mExp * slot.mer.mForm.acquire_exp_rate * 0.0001));
							if(slot.mer.mForm.battleType != _mer.mForm.battleType
							   && slot.mer.mForm.tribeType != 30)
							{
								add_exp = (int)(add_exp * 0.5f);
							}
						}
						
						_addCnt ++;
						_addExp += add_exp;
						break;
					}
				}
			}
			else
			{
				// Finds the box holding this exact mercenary reference and subtracts the same
				// value that was added.
				foreach(MerLevelUpBox box in mers)
				{
					if(box.mer == slot.mer)
					{
						box.SetData(null, null);
						
						int add_exp;
						
						if(slot.mer.mLevel == 1)
						{
							add_exp = slot.mer.mForm.add_exp;
							if(slot.mer.mForm.battleType != _mer.mForm.battleType
							   && slot.mer.mForm.tribeType != 30)
							{
								add_exp = (int)(add_exp * 0.5f);
							}
						}
						else
						{
							add_exp = (int)(slot.mer.mForm.add_exp + (slot.mer.mExp * slot.mer.mForm.acquire_exp_rate * 0.0001));
							if(slot.mer.mForm.battleType != _mer.mForm.battleType
							   && slot.mer.mForm.tribeType != 30)
							{
								add_exp = (int)(add_exp * 0.5f);
							}
						}
						
						_addCnt --;
						_addExp -= add_exp;
						break;
					}
				}
			}
			
			RefreshExpNGold();

			ATManager.getInstance ().ShowSubContent ();

			grid.repositionNow = true;
		}

		void Update()
		{
			// Registered on the popup stack every frame. Escape acts only when this is the top
			// popup and no other escape event is pending.
			ScreenLock.PushPopupStack(this);
			if(Input.GetKeyUp(KeyCode.Escape) &&
			   ScreenLock.IsTopPopup(this) && GameInfo.Instance.IsEscapeEventNone())
			{
				// PopupClosed may already call Exit at max level, so Exit runs again only if the
				// object is still active.
				PopupClosed();
				if(gameObject.activeSelf)
					Exit(null);
			}
		}

		/// <summary>
		/// Removes a mounted item: its exp is subtracted (halved for a different battle type, with
		/// no tribe exception), and the count goes back to mCount4Battle.
		/// </summary>
		public override void OnClickMountedItem(InnItemSlot4LvUp item)
		{
			if(item.slot.item.mForm.battleType != _mer.mForm.battleType)
			{
				_addExp -= (int)(item.slot.item.mForm.exp * 0.5f);
			}
			else
			{
				_addExp -= item.slot.item.mForm.exp;
			}
			_addCnt --;
			item.slot.item.mCount4Battle ++;
			
			item.slot.Refresh();
			item.SetData(null);
			
			RefreshExpNGold();
		}
		
		/// <summary>
		/// Sorts the owner's list and hides the popup; pending selections are kept until the next
		/// SetData.
		/// </summary>
		void Exit(GameObject go)
		{
			Debug.LogWarning("EXIT");
			if (ATManager.getInstance ().ShowSubContent ()) {
				main.ShowActionTutorial();
			}
			GameInfo.Instance.PressedEscapeKey();
			main.Sort();
			gameObject.SetActive(false);
		}
		
		/// <summary>
		/// Checks in order: something selected, target not tribe 29, enough gold, then asks for
		/// confirmation.
		/// </summary>
		void LevelUp(GameObject go)
		{
			Debug.Log("LevelUp");
			
			if(_addCnt == 0)
			{
				Debug.Log("_addCnt == 0");
				return;
			}
			
			// 사령관은 레벨업 불가 
			if(_mer.mForm.tribeType == 29)
			{
				Popup.Show(DataString.Get("MER_LV_MAX"));
				return;
			}
			
			if(GameInfo.Instance.mUserInfo.mGold < GetCost())
			{
				// On insufficient gold the OK button opens the gold shop instead.
				Popup.Show(DataString.Get("SHOP_NOGOLD"), Popup.Type.OKCANCEL).clickOk = PopupCashShop.ShowGold;
				return;
			}
			
			Popup.Show(DataString.Get("MER_GROW", "<>NAME<>", _mer.mForm.name), Popup.Type.OKCANCEL).clickOk = OnMerLevelUp;
			
			ATManager.getInstance ().ShowSubContent ();


		}
		
		
		/// <summary>
		/// Builds the level-up request: target number, country code, a tutorial flag when in
		/// tutorial mode, and the material numbers in box order.
		/// </summary>
		void OnMerLevelUp()
		{
			
			if(ATManager.getInstance().IsTutorialMode())
			{
				ATManager.getInstance().SetTargetMark(false);
			}
			
			JsonWriter jsonWriter = NetUtil.GetDefaultJsonWriter(630);
			jsonWriter.WritePropertyName("mercenary_no");
			jsonWriter.Write(_mer.mMerNo);
			jsonWriter.WritePropertyName("location");
			jsonWriter.Write(LGExtension.countryCode);
			
			if(ATManager.getInstance().IsTutorialMode())
			{
				jsonWriter.WritePropertyName("tuto_type");
				jsonWriter.Write(1);
			}
			
			jsonWriter.WritePropertyName("stuff_mercenary_no");
			jsonWriter.WriteArrayStart();
			foreach(MerLevelUpBox box in mers)
			{
				if(box.mer == null) continue;
				jsonWriter.Write(box.mer.mMerNo);
			}
			
			jsonWriter.WriteArrayEnd();
			jsonWriter.WriteObjectEnd();
			
			// The screen stays locked until ResultMerGrow unlocks it; the callbacks are looked up
			// by these method-name strings.
			ScreenLock.Instance.Lock();
			Connector.Instance.Query(jsonWriter.ToString(), gameObject, "ResultMerGrow", "ShowMessageRetryIgnore", true);
		}
		/// <summary>
		/// Applies the server result: on non-200 it shows a common or generic error and changes
		/// nothing.
		/// </summary>
		void ResultMerGrow(Result res)
		{
			ScreenLock.Instance.UnLock();
			
			int status = (int)res.output["status"];
			if(status != 200)
			{
				if(NetErrorManager.CheckCommonError(status)) return;
				Popup.ShowUpFader ("error ResultMerGrow "+ status, Popup.Type.OK);
				return;
			}
			
			// Old level is kept to tell whether the level changed and to compare skill levels.
			int befLevel = _mer.mLevel;
			_mer.mLevel = (int)res.output["data"]["stat"]["level"];
			_mer.mExp = (int)res.output["data"]["stat"]["exp"];
			
			int grade = (int)res.output["data"]["result"];
			// The result value picks the message key, e.g. result 2 reads MER_GROW_GRADE2.
			string _msg = DataString.Get("MER_GROW_GRADE"+grade);
			
			if(befLevel == _mer.mLevel)
			{
				_msg += DataString.Get("MER_GROW0");
			}
			else
			{
				List<DataFormMercSkill> skilllist = GameData.Instance.mMercSkills.Gets(_mer.mForm.merInfoNo);
				List<DataFormMercSkill> plusSkillList = new List<DataFormMercSkill>();
				// Collects skills whose GetSKillLv differs between the old and new level.
				foreach(DataFormMercSkill step in skilllist)
				{
					if(MercenaryUtil.GetSKillLv(befLevel, step)
					   != MercenaryUtil.GetSKillLv(_mer.mLevel, step))
					{
						plusSkillList.Add(step);
					}
				}
				if(plusSkillList.Count == 0)
				{
					_msg += DataString.Get("MER_GROW1");
				}
				else
				{
					string nameList = string.Empty;
					foreach(DataFormMercSkill step in plusSkillList)
					{
						nameList += GameData.Instance.mSkills.Get(step.skillInfoNo).name + ", ";
					}
					nameList = nameList.Substring(0, nameList.Length - 2);
					_msg += DataString.Get("MER_GROW1");
				}
			}
			
			GameInfo.Instance.mUserInfo.mGold = (int)res.output["data"]["gold"];
			
			// 재료로 사용한 용병 리스트 삭제
			int count = 0;
			// Each consumed mercenary is removed from the user's data, with a sound staggered 0.15
			// s apart starting at 2.3 s (third at 2.6 s).
			foreach(MerLevelUpBox box in mers)
			{
				if(box.mer == null) continue;
				StartCoroutine(PlaySound("event_39", 2.3f + count * 0.15f));
				GameInfo.Instance.mUserInfo.RemoveMercenary(box.mer.mMerNo);
				count++;
			}
			if(main != null) main.Slotrefresh();
			
			// Closing the result popup runs PopupClosed, which refreshes the owner and resets or
			// exits.
			popupResult.popupClosed = PopupClosed;
			popupResult.gameObject.SetActive(true);
			popupResult.SetData(_mer, _msg, mers, grade);
			
			// Restores full alpha and stops tweens so the preview does not stay mid-fade behind
			// the result popup.
			SetInitInfo();
			
			InitExp();
		}

		IEnumerator PlaySound(string id, float delay)
		{
			yield return new WaitForSeconds(delay);
			ESoundManager.Instance.Play(id);
		}
		
		/// <summary>
		/// Refreshes the owner. At max level it shows a notice (outside tutorial mode) and exits;
		/// otherwise it resets totals for another round.
		/// </summary>
		void PopupClosed()
		{
			// 메인 씬용 리스트 동기화를 위해
			main.Refresh();
			
			GameInfo.Instance.PressedEscapeKey();
			if(_mer.mLevel >= _mer.mForm.maxLv)
			{
				
				// 튜토리얼 모드일때 메시지 때문에 튜토리얼이 막히므로 메시지 안뛰운다
				if(!ATManager.getInstance().IsTutorialMode())
				{
					Popup.Show(DataString.Get("LV_BEEN_MAX", "<>NAME<>", _mer.mForm.name));				
				}
				
				
				Exit(null);
			}			
			else
				RefreshAndReet();
		}
		
		
		/// <summary>
		/// Removes consumed mercenaries from user data and from the slot list. DestroyImmediate
		/// drops their objects right away so grid.Reposition in the same call no longer counts
		/// them.
		/// </summary>
		public void RemoveLevelUpMers()
		{
			_needMerListRefresh = true;
			
			foreach(MerLevelUpBox box in mers)
			{
				if(box.mer == null) continue;
				
				_userInfo.RemoveMercenary(box.mer.mMerNo);
				_slots.Remove(box.slot);
				DestroyImmediate(box.slot.gameObject);
				
				box.SetData(null, null);
			}	
			
			grid.Reposition();
			grid.gameObject.GetComponent<UIDraggablePanel>().RestrictWithinBounds(false);
		}
		
		
		/// <summary>
		/// Rebuilds the grid with one slot per owned mercenary, excluding tribe 29 and the target
		/// itself.
		/// </summary>
		public void SetMerSlot()
		{
			foreach(Transform child in grid.transform)
			{
				GameObject.Destroy(child.gameObject);
			}
			// Destroy is deferred, so detaching makes the old children leave the grid at once
			// before new slots are added.
			grid.transform.DetachChildren();
			
			Dictionary<int, MercenaryInfo> mercenaries = _userInfo.mMercenaries;
			_slots = new List<InnMerSlot>();
			
			
			// lock된 용병 매칭
			int[] lockSlot =  new int[] {0, 0, 0,
													  1, 1, 0,
													  1, 1, 2,
													  0, 2, 1};
			
			int lockcount = 5;
			List<int> lockUnitList = new List<int>();
			
			for(int idx=0; idx < lockcount; idx++)
			{
				for(int i=0; i<lockSlot.Length; i+=2)
				{				
					int _mercNo = PlayerPrefs.GetInt(PlayerPrefsString.GetBattleLoc(idx, lockSlot[i], lockSlot[i+1]));
					if(_mercNo == 0) continue;
					lockUnitList.Add(_mercNo);
				}
			}
			
			int index = 0;
			foreach(var item in mercenaries)
			{
				int tribeType = item.Value.mForm.tribeType;
				
				// 사령관은 뺌
				if(tribeType == 29)
					continue;
				
				//camp에서 잠거진 용병
				bool isLock = false;
				// A match is passed to InsertMerSlot as its isUsed flag.
				foreach(int _merNo in lockUnitList)
				{
					if(_merNo == item.Key)
					{
						isLock = true;
						break;
					}
				}
				
				if(item.Value.mMerNo != _mer.mMerNo)
				{
					// Initial name is replaced by a sort key when a Sort method runs.
					InnMerSlot slot = InsertMerSlot(item.Value, "AT_merSlotlv"+ item.Value.mForm.merInfoNo, isLock);
					Debug.Log("merslot :" + slot.name );
					if(fourStarFilter && slot.mer.mForm.grade >= 4)
						slot.gameObject.SetActive(false);
					_slots.Add(slot);
					index ++;
				}
			}
			// Fades the grid in from alpha 0 to 1 over 0.2 seconds.
			TweenAlpha.Begin(grid.gameObject, 0.2f, 1f).from = 0;
			
			grid.repositionNow = true;
		}
		
		void StartExpTwinkle()
		{
			ani.Run();
		}
		
		/// <summary>
		/// Instantiates a slot under the grid with reset position and scale, wires its click to
		/// OnClickSlot, and hides it if main.lockMerList holds the mercenary.
		/// </summary>
		InnMerSlot InsertMerSlot(MercenaryInfo mer, string name, bool isUsed)
		{
			GameObject go = Instantiate(main.prefabMerSlot) as GameObject;
			go.name = name;
			InnMerSlot _slot = go.GetComponent<InnMerSlot>();
			go.transform.parent = grid.transform;
			go.transform.localPosition = Vector3.zero;
			go.transform.localScale = Vector3.one;
			_slot.SetData(mer, isUsed);
			_slot.main = main;
			_slot.onClickHanddler = OnClickSlot;
			
			// 락을 건 용병이라면 숨긴다
			List<int> locks = main.lockMerList;
			_slot.lockMark.gameObject.SetActive(false);
			foreach (int merNo in locks)
			{
				if (mer.mMerNo == merNo)
				{
					_slot.gameObject.SetActive(false);
					break;
				}
			}
			return _slot;
		}
		
		/// <summary>
		/// Reverses one selection from a box, using the same exp formula as OnClickSlot; an empty
		/// box is ignored.
		/// </summary>
		public void UnSelect(InnMerSlot slot, MerLevelUpBox box)
		{
			if(box.mer == null) return;
			
			
			
			int add_exp;
			
			
			if(slot.mer.mLevel == 1)
			{
				add_exp = slot.mer.mForm.add_exp;
				if(slot.mer.mForm.battleType != _mer.mForm.battleType
				   && slot.mer.mForm.tribeType != 30)
				{
					add_exp = (int)(add_exp * 0.5f);
				}
			}
			else
			{
				add_exp = (int)(slot.mer.mForm.add_exp + (slot.mer.mExp * slot.mer.mForm.acquire_exp_rate * 0.0001));
				if(slot.mer.mForm.battleType != _mer.mForm.battleType
				   && slot.mer.mForm.tribeType != 30)
				{
					add_exp = (int)(add_exp * 0.5f);
				}
			}
			
			_addExp -= add_exp;
			_addCnt --;
			
			slot.OnSelected(false);
			
			box.SetData(null, null);
			
			RefreshExpNGold();
		}

		/// <summary>
		/// Each sort sets its own button sprite to the up state, renames every slot with an
		/// AvatarUtil sort key and asks the grid to reposition.
		/// </summary>
		public void SortLv ()
		{
			imgbtnLv.spriteName = "uil_btn_level_up";
			imgbtnRank.spriteName = "uil_btn_rank_dis";
			imgbtnType.spriteName = "uil_btn_type_dis";
			foreach (InnMerSlot slot in _slots) {
				slot.name = AvatarUtil.GetSortNameLevel(slot.mer);
			}
			grid.repositionNow = true;
		}
		
		public void SortGrade ()
		{
			imgbtnLv.spriteName = "uil_btn_level_dis";
			imgbtnRank.spriteName = "uil_btn_rank_up";
			imgbtnType.spriteName = "uil_btn_type_dis";
			foreach (InnMerSlot slot in _slots) {
				slot.name = AvatarUtil.GetSortNameRare(slot.mer);
			}
			grid.repositionNow = true;
		}

		public void SortType ()
		{
			imgbtnLv.spriteName = "uil_btn_level_dis";
			imgbtnRank.spriteName = "uil_btn_rank_dis";
			imgbtnType.spriteName = "uil_btn_type_up";
			foreach (InnMerSlot slot in _slots) {
				slot.name = AvatarUtil.GetSortNameType(slot.mer);
			}
			grid.repositionNow = true;
		}

		/// <summary>
		/// Toggles the grade filter; the checked sprite means grade 4+ slots are shown.
		/// </summary>
		public void CheckFilter()
		{
			fourStarFilter = !fourStarFilter;
			if(!fourStarFilter) {
				btnFSFilterBg.spriteName = "mer_ui_checkbox_check";
			} else {
				btnFSFilterBg.spriteName = "mer_ui_checkbox_up";
			}
			btnFSFilterBg.MakePixelPerfect();
			SetFilter();
			slotScroll.scrollValue = 0;
		}

		/// <summary>
		/// Only grade 4+ slots change with the filter. Slots locked in main.lockMerList are hidden
		/// in every case.
		/// </summary>
		public void SetFilter()
		{
			List<int> locks = main.lockMerList;
			foreach (InnMerSlot slot in _slots) {
				
				if(!fourStarFilter) {
					if(slot.mer.mForm.grade >= 4)
						slot.gameObject.SetActive(true);
				}
				else {
					if(slot.mer.mForm.grade >= 4)
						slot.gameObject.SetActive(false);
				}
				
				// 락을 건 용병이라면 숨긴다
				foreach (int merNo in locks)
				{
					if (slot.mer.mMerNo == merNo)
					{
						slot.gameObject.SetActive(false);
						break;
					}
				}
			}
			
			grid.repositionNow = true;
		}
		
		/// <summary>
		/// Uses the parameter, not the field: rate 1000, grade 3, level 10 give 1200, and with mExp
		/// 5000 the result is 1200×0.0001×5000 = 600.
		/// </summary>
		int CalculateExp(MercenaryInfo _mer)
		{
			int tmpnum = (int) (_mer.mForm.acquire_exp_rate + _mer.mForm.grade * 50 + _mer.mLevel * 5);
			
			int tempnum = (int) (tmpnum * 0.0001 * _mer.mExp);
			
			return (int) tempnum;
			
		}
		
		/// <summary>
		/// These four handlers pair up so each tween restarts its partner, giving a loop until the
		/// handlers are set to null.
		/// </summary>
		void OnCompleteNormal(ETweenBox chapter)
		{
			hero_level_plus.gameObject.SetActive(true);
			hero_level_plus.Run();
		}
		void OnCompletePlus(ETweenBox chapter)
		{
			hero_level.gameObject.SetActive(true);
			hero_level.Run();
		}
		void OnCompleteNormalExp(ETweenBox chapter)
		{
			hero_level_plus_exp.gameObject.SetActive(true);
			hero_level_plus_exp.Run();
		}
		void OnCompletePlusExp(ETweenBox chapter)
		{
			hero_level_exp.gameObject.SetActive(true);
			hero_level_exp.Run();
		}
		
		/// <summary>
		/// Stops the first two TweenAlpha components on both exp boxes; each box must carry at
		/// least two.
		/// </summary>
		void SetInitExp()
		{
			TweenAlpha[] tweenObj = new TweenAlpha[2];
			tweenObj = hero_level_exp.gameObject.GetComponents<TweenAlpha>();
			if(tweenObj[0] != null)
				tweenObj[0].enabled = false;
			if(tweenObj[1] != null)
				tweenObj[1].enabled = false;
			
			TweenAlpha[] tweenObjPlus = new TweenAlpha[2];
			tweenObjPlus = hero_level_plus_exp.gameObject.GetComponents<TweenAlpha>();
			if(tweenObjPlus[0] != null)
				tweenObjPlus[0].enabled = false;
			if(tweenObjPlus[1] != null)
				tweenObjPlus[1].enabled = false;
		}
		/// <summary>
		/// Stops the level tweens only when no level rise is projected. It always leaves
		/// hero_level_plus active and hides its container.
		/// </summary>
		void SetInitLv()
		{
			if(lvuplevel <= _mer.mLevel)
			{
				TweenAlpha[] tweenObj = new TweenAlpha[2];
				tweenObj = hero_level.gameObject.GetComponents<TweenAlpha>();
				if(tweenObj[0] != null)
					tweenObj[0].enabled = false;
				if(tweenObj[1] != null)
					tweenObj[1].enabled = false;
				
				TweenAlpha[] tweenObjPlus = new TweenAlpha[2];
				tweenObjPlus = hero_level_plus.gameObject.GetComponents<TweenAlpha>();
				if(tweenObjPlus[0] != null)
					tweenObjPlus[0].enabled = false;
				if(tweenObjPlus[1] != null)
					tweenObjPlus[1].enabled = false;
			}
			
			hero_level_plus.gameObject.SetActive(true);
			hero_level_plus_obj.gameObject.SetActive(false);
		}
		
		/// <summary>
		/// Puts the level, exp label, level digits and level background back at full alpha after
		/// tweens may have faded them.
		/// </summary>
		void SetInitInfo()
		{
			hero_level.gameObject.SetActive(true);
			hero_level_exp.gameObject.SetActive(true);
			
			hero_level_exp.GetComponent<UILabel>().alpha = 1f;
			
			for(int i = 0 ; i < nosLv.Length; ++i)
			{
				nosLv[i].GetComponent<UISprite>().alpha = 1f;
			}
			
			hero_level_obj.GetComponent<UISprite>().alpha = 1f;
		}
		
		/// <summary>
		/// Clears every onComplete so the loops end, then stops the tweens and blanks the pending
		/// exp text.
		/// </summary>
		void InitExp()
		{
			txtExp1.gameObject.SetActive(true);
			hero_level.onComplete = null;
			hero_level_plus.onComplete = null;
			hero_level_exp.onComplete = null;
			hero_level_plus_exp.onComplete = null;
			SetInitExp();
			SetInitLv();
			
			txtExp2.text = string.Empty;
		}
	}
}
