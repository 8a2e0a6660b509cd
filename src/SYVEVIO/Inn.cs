using System;
using System.IO;
using System.Collections;
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using UnityEngine;
using LitJson;

namespace SYVEVIO
{

    public class Inn : SceneManager
    {
        public InnSortButton[] sortBtns = new InnSortButton[3];
        public SceneMerItem sceneItem = null;
        public PopupMerRevival sceneRevival = null;
        public PopupMerEvo sceneEvo = null;
        public PopupMerFire sceneFire = null;
        public PopupMerLpUp sceneLp = null;
        public PopupMerLevelUp sceneLv = null;
        public PopupMerSynth sceneSynth = null;
        public PopupMerSkillUp sceneSkillUp = null;
        public GameObject prefabMerSlot = null;
        public UIGrid grid;
        public MerInfoboxM2 infoBox;
        public UISprite[] nosMserSlotCnt = new UISprite[3];
        public UISprite[] nosMserSlotMaxCnt = new UISprite[3];
        public UISprite btnRevival;
        public GameObject btnLimitBreaker; //24707 한정돌파셋팅
        public UISprite imgbtnLv;
        public UISprite imgbtnRank;
        public UISprite imgbtnType;
        private int sortState = 0;
        public UIScrollBar scrollbar;
        private int representMerEvo = 0;
        public UISprite boastButtonSpr; // 24701 자랑하기 

        private UserInfo _userInfo;
        public List<InnMerSlot> _slots;
        private InnMerSlot _currentSlot;

        public List<int> lockMerList; //특정 용병이 보호 되기 위한 레이어 리스트

        public UISprite btnrepresentBg;

        //--------------------------------------------------------------------------

        private void Start()
        {
            InitScene();

            //avatar cache reset
            EAvatar.ResetAvatarData();

            _userInfo = GameInfo.Instance.mUserInfo;
            LoadLockMerList();
            SetMerSlot();
            RefreshSlotCnt();
            FadeIn();
			GameInfo.Instance.hasNewMer = false;

            ChatManager.Instance.Init();

            if(ShowActionTutorial()==false) SortByNew();

            if(PlayerPrefs.GetInt(PlayerPrefsString.GetRepresent()) != 1)
            {
                PlayerPrefs.SetInt(PlayerPrefsString.GetRepresent(), 0);
            }
        }


        public bool ShowActionTutorial()
        {            
            return ATManager.getInstance().Show("inn", this);
        }


        private void ShowTutorial()
        {            
            TutorialBase.Show("inn");
        }


        public void SetMerSlot()
        {
            foreach (Transform t in grid.transform)
            {
                GameObject.Destroy(t.gameObject);
            }
            grid.transform.DetachChildren();

            Dictionary<int, MercenaryInfo> mers = _userInfo.mMercenaries;
            _slots = new List<InnMerSlot>();

            int[] ii = { 0, 0, 0, 1, 1, 0, 1, 1, 2, 0, 2, 1 };
            int idx = 5;
            List<int> formation = new List<int>();
            for (int i = 0; i < idx; i++)
            {
                for (int j = 0; j < ii.Length; j += 2)
                {
                    int merNo = PlayerPrefs.GetInt(PlayerPrefsString.GetBattleLoc(i, ii[j + 0], ii[j + 1]));
                    if (merNo == 0)
                        continue;

                    formation.Add(merNo);
                }
            }

            int count = 0;
            foreach (var mer in mers)
            {
                bool isUsed = false;
                foreach (int merNo in formation)
                {
                    if (merNo != mer.Key)
                        continue;

                    isUsed = true;
                    break;
                }

				if (mer.Value.mMerNo == GameInfo.Instance.mUserInfo.mSelectedMercenaryNo)
                {
                    _slots.Add(InsertMerSlot(mer.Value, "aAT_merSlot" + mer.Value.mForm.merInfoNo, isUsed));
                }
                else
                {
                    _slots.Add(InsertMerSlot(mer.Value, "AT_merSlot" + mer.Value.mForm.merInfoNo, isUsed));
                }
                count++;
            }

            grid.repositionNow = true;

            if (grid.transform.childCount > 0)
            {
                if (_currentSlot == null)
                {
                    OnClickSlot(_slots[0]);
                }
                else
                {
                    InnMerSlot sameSlot = CheckSlotMer(this._currentSlot);
                    if (sameSlot == null)
                    {
                        OnClickSlot(_slots[0]);
                    }
                    else
                    {
                        OnClickSlot(sameSlot);
                    }
                }
            }
            else
            {
                infoBox.Setdata(null);
            }
        }

        private InnMerSlot CheckSlotMer(InnMerSlot _slot)
        {
            foreach (var tmpSlot in _slots)
            {
                if (tmpSlot.mer.mMerNo == _slot.mer.mMerNo)
                {
                    return tmpSlot;
                }
            }

            return null;
        }

        private void RefreshMerSlot()
        {
            int slotsLen = _slots.Count;
            for (int i = slotsLen - 1; i >= 0; i--)
            {
                InnMerSlot slot = _slots[i];
                if (_userInfo.GetMercenary(slot.mer.mMerNo) != null)
                    continue;

                _slots.RemoveAt(i);
                DestroyImmediate(slot.gameObject);
            }

            grid.Reposition();
            grid.gameObject.GetComponent<UIDraggablePanel>().RestrictWithinBounds(false);
        }

        private void RefreshSlotCnt()
        {
            UIUtil.SetNumber(nosMserSlotCnt, _slots.Count, "ui_base_status_");
            UIUtil.SetNumber(nosMserSlotMaxCnt, _userInfo.mMaxMercenary, "ui_base_status_exp_");
        }

        private InnMerSlot InsertMerSlot(MercenaryInfo mer, string name, bool isUsed)
        {
            GameObject go = Instantiate(this.prefabMerSlot) as GameObject;
            go.name = name;
            InnMerSlot slot = go.GetComponent<InnMerSlot>();
            go.transform.parent = grid.transform;
            go.transform.localScale = Vector3.one;
            slot.main = this;
            slot.SetData(mer, isUsed);
            slot.onClickHanddler = OnClickSlot;

            foreach (int tmpMerNo in lockMerList)
            {
                if (mer.mMerNo == tmpMerNo)
                {
                    slot.SetLockMark(true);
                    break;
                }
            }

            return slot;
        }

        public InnMerSlot currentSlot
        {
            get { return _currentSlot;}
        }

        public void Refresh()
        {
            if (_currentSlot == null)
                return;
            _currentSlot.Refresh();

            infoBox.Refresh();
            RefreshButton();
            RefreshSlotCnt();
        }

        private void RefreshByLimitBreak()
        {
            infoBox.mer4Status = null;
            _currentSlot.RefreshName();
            infoBox.Refresh();
        }

        public void RefreshBySlot(InnMerSlot slot)
        {
            if (_currentSlot != slot)
                return;

            infoBox.Refresh();
            RefreshButton();
            RefreshSlotCnt();
        }

        public void RefreshByEvo()
        {
            SetEvoAfterMerSlot();
            RefreshSlotCnt();
        }

        public void RefreshBySynth()
        {
            RefreshMerSlot();
            RefreshSlotCnt();
        }

        public void RefreshByFire(MercenaryInfo fireMer)
        {
            foreach (var slot in _slots)
            {
                if (slot.mer != fireMer)
                    continue;

                DestroyImmediate(slot.gameObject);
                this._currentSlot = null;
                _slots.Remove(slot);
                break;
            }

            if (_slots.Count == 0)
            {
                Popup popup = Popup.Show(DataString.Get("MER_NOHAVE"));
                popup.clickOk = delegate() {
                    StartCoroutine(SceneChanger.LoadLevel(this, "village"));
                };
            }
            else
            {
                RefreshSlotCnt();
                OnClickSlot(_slots[0]);
                grid.repositionNow = true;
            }
        }

        private void OnItem(GameObject go)
        {
            if (_currentSlot == null)
            {
                Popup.Show(DataString.Get("SELECT_MERSLOT"));
                return;
            }
            if (_currentSlot.mer.canUse == false)
            {
                Popup.Show(DataString.Get("MER_CANT_USE"));
                return;
            }
            this.sceneItem.gameObject.SetActive(true);
            this.sceneItem.GetComponent<UIPanel>().alpha = 0.1f;
            TweenAlpha.Begin(sceneItem.gameObject, 0.2f, 1f).from = 0.1f;
            this.sceneItem.SetData(_currentSlot.mer);
        }

        private void OnRevival(GameObject go)
        {
            if (_currentSlot == null)
            {
                Popup.Show(DataString.Get("SELECT_MERSLOT"));
                return;
            }
            if (_currentSlot.mer.GetRevivalRemineTime() > 0)
            {
                return;
            }
            if (_currentSlot.mer.mLp == 0)
            {
                this.sceneRevival.gameObject.SetActive(true);
                this.sceneRevival.GetComponent<UIPanel>().alpha = 0.1f;
                TweenAlpha.Begin(sceneRevival.gameObject, 0.2f, 1f).from = 0.1f;
                this.sceneRevival.SetData(_currentSlot.mer);
            }
            else
            {
                if (_currentSlot.mer.mLp == _currentSlot.mer.mForm.lpMax)
                {
                    Popup.Show(DataString.Get("LP_MAX"));
                    return;
                }
                this.sceneLp.gameObject.SetActive(true);
                this.sceneLp.GetComponent<UIPanel>().alpha = 0.1f;
                TweenAlpha.Begin(sceneLp.gameObject, 0.2f, 1f).from = 0.1f;
                this.sceneLp.SetData(_currentSlot.mer);
            }
        }

        private void OnFire(GameObject go)
        {
            this.sceneFire.gameObject.SetActive(true);
            this.sceneFire.GetComponent<UIPanel>().alpha = 0.1f;
            TweenAlpha.Begin(sceneFire.gameObject, 0.2f, 1f).from = 0.1f;
            this.sceneFire.SetData();

        }

        private void OnLevel(GameObject go)
        {
            if (_currentSlot == null)
            {
                Popup.Show(DataString.Get("SELECT_MERSLOT"));
                return;
            }
            if (_currentSlot.mer.canUse == false)
            {
                Popup.Show(DataString.Get("MER_CANT_USE"));
                return;
            }
            if (_currentSlot.mer.mForm.evoType == 2)
            {
                Popup.Show(DataString.Get("MER_CANT_LVUP_EVO", "<>NAME<>", _currentSlot.mer.mForm.name));
                return;
            }
            if (_currentSlot.mer.mLevel >= _currentSlot.mer.mForm.maxLv)
            {
                Popup.Show(DataString.Get("MER_LV_MAX"));
                return;
            }

			//성장불가 유닛은 예외처리
			if(_currentSlot.mer.mForm.tribeType == 29)
			{
				Popup.Show(DataString.Get("EVO_NOT_GROW_MENT"));
				return;
			}

            this.sceneLv.gameObject.SetActive(true);
            this.sceneLv.GetComponent<UIPanel>().alpha = 0.1f;
            TweenAlpha.Begin(sceneLv.gameObject, 0.2f, 1f).from = 0.1f;
            this.sceneLv.SetData(_currentSlot.mer);

            if (ATManager.getInstance().ShowSubContent() == false)
            {
                this.sceneLv.sortByGrade();
            }
        }

        private void OnEvo(GameObject go)
        {
            if (_currentSlot == null)
            {
                Popup.Show(DataString.Get("SELECT_MERSLOT"));
                return;
            }
            if (_currentSlot.mer.canUse == false)
            {
                Popup.Show(DataString.Get("MER_CANT_USE"));
                return;
            }

            if(this.boastButtonSpr != null)
                this.boastButtonSpr.color = Color.white;

            // 레벨업으로 보내기
            if (_currentSlot.mer.mForm.evoType == 2 && _currentSlot.mer.mLevel < _currentSlot.mer.mForm.maxLv)
            {
                this.sceneEvo.gameObject.SetActive(true);
                this.sceneEvo.GetComponent<UIPanel>().alpha = 0.1f;
                TweenAlpha.Begin(sceneEvo.gameObject, 0.2f, 1f).from = 0.1f;
                this.sceneEvo.SetData(_currentSlot.mer, true);
            }
            else if (_currentSlot.mer.mForm.evoType == 0 || GameData.Instance.mMerEvo.Get(_currentSlot.mer.mMerInfoNo) == null)
            {
                Popup.Show(DataString.Get("EVO_MAX", "<>NAME<>", _currentSlot.mer.mForm.name));
            }
            else
            {
                this.sceneEvo.gameObject.SetActive(true);
                this.sceneEvo.GetComponent<UIPanel>().alpha = 0.1f;
                TweenAlpha.Begin(sceneEvo.gameObject, 0.2f, 1f).from = 0.1f;
                this.sceneEvo.SetData(_currentSlot.mer, false);

                ATManager.getInstance().ShowSubContent();
            }
        }

        private void OnClickSlot(InnMerSlot slot)
        {
            if (_currentSlot != null)
            {
                _currentSlot.OnSelected(false);
            }
            _currentSlot = slot;
            _currentSlot.OnSelected(true);

            infoBox.Setdata(_currentSlot.mer);
            RefreshButton();

            ATManager.getInstance().ShowSubContent();

        }

        private void RefreshButton()
        {
            if (_currentSlot.mer.GetRevivalRemineTime() > 0)
            {
                btnRevival.spriteName = "mer_btn_lpcharge_dis"; // revive cooltime
                return;
            }
            if (_currentSlot.mer.mLp == 0)
            {
                btnRevival.spriteName = "mer_btn_rebirht_up"; //revive
                return;
            }
            btnRevival.spriteName = "mer_btn_lpcharge_up"; //recharge lp
        }

        private void SortByNew()
        {
            int i = 0;

            bool representChk =false;

            foreach (InnMerSlot slot in _slots)
            {
                if (i == 0)
                    OnClickSlot(slot);
               

                if (slot.isNewMer)
                {
                    slot.name = "b" + i;
                    if(representChk == false)
                        OnClickSlot(slot);
                }
                else
                {
                    slot.name = "c" + i;
                }

                if(slot.isRepresent)
                {
                    representChk = true;
                    slot.name = "a" + slot.name;
                    OnClickSlot(slot);
                }
                i++;
            }
        }

        private void Sort(InnSortButton btn)
        {
            foreach(InnSortButton _sortbtn in this.sortBtns)
            {
                _sortbtn.OnSelected(false);
            }

            if (btn.sortName == "lv")
            {
                foreach (InnMerSlot slot in _slots)
                {
                    slot.name = AvatarUtil.GetSortNameLevel(slot.mer);
                }
            }
            else if (btn.sortName == "grade")
            {
                foreach (InnMerSlot slot in _slots)
                {
                    slot.name = AvatarUtil.GetSortNameRare(slot.mer);
                }
            }
            else if (btn.sortName == "type")
            {
                foreach (InnMerSlot slot in _slots)
                {
                    slot.name = AvatarUtil.GetSortNameType(slot.mer);
                }
            }

            btn.OnSelected(true);
            grid.repositionNow = true;
        }

        private void SlotExtendClick(GameObject go)
        {
            Popup popup = Popup.Show(DataString.Get("MER_EXTEND_SLOT_MENT", "<>STAR<>",  MetaData.starMerSlotExtendSale.ToString()), Popup.Type.OKCANCEL);
            popup.clickOk = delegate() {
                OnSlotExtend();
            };
        }

        private void OnSlotExtend()
        {
            if (_userInfo.mStar < MetaData.starMerSlotExtendSale)
            {
                Popup popup = Popup.Show(DataString.Get("SHOP_NOSTAR"), Popup.Type.OKCANCEL);
                popup.clickOk = delegate
                {
                    PopupCashShop.ShowStar();
                };
                return;
            }

            JsonWriter jw = NetUtil.GetDefaultJsonWriter(430);
            jw.WritePropertyName("market");
#if UNITY_IPHONE || UNITY_IOS
            jw.Write("APPLE");
#elif UNITY_ANDROID
			jw.Write("GOOGLE");
#endif
            jw.WritePropertyName("location"); jw.Write(LGExtension.countryCode); //블럭국가 넣기        	
            jw.WriteObjectEnd();

            ScreenLock.Instance.Lock();
            Connector.Instance.Query(jw.ToString(), gameObject, "ResultSlotExtend", "ShowMessageRetryIgnore", true);
        }

        private void ResultSlotExtend(Result res)
        {
            ScreenLock.Instance.UnLock();
            int status = (int)res.output["status"];
            if (status == 405)
            {
                Popup.Show(DataString.Get("NO_MORE_SLOT_EXTEND"));
                return;
            }
            if (status != 200)
            {
                if (NetErrorManager.CheckCommonError(status))
                    return;
                Popup.Show("error ResultSlotExtend(mercenary) " + status.ToString());
                return;
            }

            _userInfo.mMaxMercenary = (int)res.output["data"]["slot_cnt"];
            _userInfo.mStar = (int)res.output["data"]["star"];
            RefreshSlotCnt();
            Debug.Log(DataString.Get("MER_EXTEND_SLOT_CMPT", "<>EA<>", _userInfo.mMaxMercenary.ToString()));
            Popup.Show(DataString.Get("MER_EXTEND_SLOT_CMPT", "<>EA<>", _userInfo.mMaxMercenary.ToString()), Popup.Type.OK);
        }

        private void OpenLimitBreaker()
        {
            if (_currentSlot == null)
            {
                Popup.Show(DataString.Get("SELECT_MERSLOT"));
                return;
            }

            PopupBase popup = PopupLimitBreakItem.Show(_currentSlot.mer, null);
            popup.clickOk = delegate ()
            {
                RefreshByLimitBreak();
            };
        }

        private void OnSkillUp(GameObject go)
        {
            if (_currentSlot == null)
            {
                Popup.Show(DataString.Get("SELECT_MERSLOT"));
                return;
            }
            this.sceneSkillUp.gameObject.SetActive(true);
            this.sceneSkillUp.GetComponent<UIPanel>().alpha = 0.1f;
            TweenAlpha.Begin(sceneSkillUp.gameObject, 0.2f, 1f).from = 0.1f;
            this.sceneSkillUp.SetData(_currentSlot.mer);
        }

        private void OnSynth()
        {
            this.sceneSynth.SetData();
            this.sceneSynth.gameObject.SetActive(true);
            this.sceneSynth.GetComponent<UIPanel>().alpha = 0.01f;
            TweenAlpha.Begin(sceneSynth.gameObject, 0.2f, 1f).from = 0.1f;
        }

        // 용병 잠금처리
        public void SaveLockMerList(int merNo)
        {

            Debug.Log("save Lock MerList");

            int listCnt = lockMerList.Count;

            for (int i = 0; i < listCnt; ++i)
            {
                if (merNo == lockMerList[i])
                {
                    return;
                }
            }

            lockMerList.Add(merNo);
            SavePrefsList();
        }

        // 용병 잠금 해제
        public void DelLockMerList(int merNo)
        {
            Debug.Log("del  Lock MerList ");

            int listCnt = lockMerList.Count;

            for (int i = 0; i < listCnt; ++i)
            {
                if (merNo == lockMerList[i])
                {
                    lockMerList.Remove(lockMerList[i]);
                    SavePrefsList();
                    return;
                }
            }

        }

        private void LoadLockMerList()
        {

            Debug.Log("LoadLockMerList");

            String savePrefsStr = PlayerPrefs.GetString("LockMerList");

            lockMerList = new List<int>();

            if (!String.IsNullOrEmpty(savePrefsStr))
            {

                BinaryFormatter formatter = new BinaryFormatter();
                formatter.Binder = new LockMerListBinder();
                MemoryStream mStream = new MemoryStream(Convert.FromBase64String(savePrefsStr));
                lockMerList = (List<int>)formatter.Deserialize(mStream);
            }

        }

        // 저장된 잠금 목록에는 정수 리스트만 허용
        private sealed class LockMerListBinder : SerializationBinder
        {
            public override Type BindToType(string assemblyName, string typeName)
            {
                if (typeName != null && typeName.StartsWith("System.Collections.Generic.List`1[[System.Int32,"))
                    return typeof(List<int>);
                if (typeName == "System.Int32")
                    return typeof(int);
                if (typeName == "System.Int32[]")
                    return typeof(int[]);
                throw new SerializationException("LockMerList: unexpected type " + typeName);
            }
        }


        private void SavePrefsList()
        {

            Debug.Log("SavePrefsList");

            BinaryFormatter formatter = new BinaryFormatter();
            MemoryStream memoryStream = new MemoryStream();
            formatter.Serialize(memoryStream, lockMerList);

            PlayerPrefs.SetString("LockMerList", Convert.ToBase64String(memoryStream.GetBuffer()));
        }


        public void SortLv()
        {
            sortState = 1;
            imgbtnLv.spriteName = "uil_btn_level_up";
            imgbtnRank.spriteName = "uil_btn_rank_dis";
            imgbtnType.spriteName = "uil_btn_type_dis";
            foreach (InnMerSlot slot in _slots)
            {
                slot.name = AvatarUtil.GetSortNameLevel(slot.mer, _userInfo.mSelectedMercenaryNo);
            }
            grid.repositionNow = true;
        }

        public void SortGrade()
        {
            sortState = 2;
            imgbtnLv.spriteName = "uil_btn_level_dis";
            imgbtnRank.spriteName = "uil_btn_rank_up";
            imgbtnType.spriteName = "uil_btn_type_dis";
            foreach (InnMerSlot slot in _slots)
            {
                slot.name = AvatarUtil.GetSortNameRare(slot.mer, _userInfo.mSelectedMercenaryNo);
            }
            grid.repositionNow = true;
        }

        public void SortType()
        {
            sortState = 3;
            imgbtnLv.spriteName = "uil_btn_level_dis";
            imgbtnRank.spriteName = "uil_btn_rank_dis";
            imgbtnType.spriteName = "uil_btn_type_up";
            foreach (InnMerSlot slot in _slots)
            {
                slot.name = AvatarUtil.GetSortNameType(slot.mer, _userInfo.mSelectedMercenaryNo);
            }
            grid.repositionNow = true;

        }

        void OnRepresent(GameObject go)
        {

            Debug.Log("OnRepresent");

            if (ATManager.getInstance().IsTutorialMode()) return;

            if (_currentSlot == null)
            {
                Popup.Show(DataString.Get("SELECT_MERSLOT"));
                return;
            }

            if (PlayerPrefs.GetInt(PlayerPrefsString.GetRepresent()) == 0)
            {
                Popup.Show(DataString.Get("REPRESENTATIVE_MERCENARY_HELP"));
                PlayerPrefs.SetInt(PlayerPrefsString.GetRepresent(), 1);
            }

            JsonWriter jw = null;
            jw = NetUtil.GetDefaultJsonWriter(530);

            if (_userInfo.mSelectedMercenaryNo == _currentSlot.mer.mMerNo)
            {
                jw.WritePropertyName("char_no"); jw.Write(0); //캐릭터 아이디, DB 유니크
                jw.WritePropertyName("char_type"); jw.Write(2); //캐릭터 타입, 2=용병, 3=이벤트 용병
            }
            else
            {
                jw.WritePropertyName("char_no"); jw.Write(_currentSlot.mer.mMerNo); //캐릭터 아이디, DB 유니크
                jw.WritePropertyName("char_type"); jw.Write(2); //캐릭터 타입, 2=용병, 3=이벤트 용병
            }
            jw.WriteObjectEnd();

            ScreenLock.Instance.Lock();
            Connector.Instance.Query(jw.ToString(), gameObject, "ResultSetRepresent", "ShowMessageRetry", true);
        }

        private void ResultSetRepresent(Result res)
        {
            ScreenLock.Instance.UnLock();
            int status = (int)res.output["status"];

            Debug.Log("ResultSetRepresent status: " + status);
            Debug.Log("ResultSetRepresent : " + res.data.ToString());

            if (status != 200)
            {
                if (NetErrorManager.CheckCommonError(status)) return;
                Popup.Show("error ResultSetRepresent " + status.ToString());
                return;
            }


            if (_userInfo.mSelectedMercenaryNo == _currentSlot.mer.mMerNo)
            {
                Debug.Log("ResultSetRepresent: clear Represent");
                Popup.Show(DataString.Get("REPRESENTATIVE_MERCENARY_OUT", "<>NAME<>", _currentSlot.mer.mForm.name));

                _userInfo.mSelectedMercenaryNo = 0;
                string orgName = _currentSlot.name.Substring(1, _currentSlot.name.Length - 1);
                _currentSlot.name = orgName;

                _currentSlot.isRepresent = false;
                _currentSlot.lockMark.gameObject.SetActive(true);
                ClearRepresentBg(false);

            }
            else
            {
                Debug.Log("ResultSetRepresent:  Represent different mer ");

                Popup popup = Popup.Show(DataString.Get("REPRESENTATIVE_MERCENARY_INPUT", "<>NAME<>", _currentSlot.mer.mForm.name));

                popup.clickOk = delegate ()
                {
                    SetRepresent();
                };
            }
        }

        //대표용병 셋팅
        private void SetRepresent()
        {
            Debug.Log("ResultSetRepresent:  Represent Set Mer");

            foreach (InnMerSlot slot in _slots)
            {

                if (slot.mer.mMerNo == _userInfo.mSelectedMercenaryNo)
                {
                    slot.lockMark.gameObject.SetActive(true);
                    slot.isRepresent = false;
                    string orgName = slot.name.Substring(1, slot.name.Length - 1);
                    slot.name = orgName;
                    break;
                }
            }

            _userInfo.mSelectedMercenaryNo = _currentSlot.mer.mMerNo;
            SaveLockMerList(_currentSlot.mer.mMerNo);
            _currentSlot.isRepresent = true;
            string newStr = "a" + _currentSlot.name;
            _currentSlot.name = newStr;
            _currentSlot.lockMark.gameObject.SetActive(false);
            grid.repositionNow = true;
        }

        public void ClearRepresentBg(bool _isclear)
        {
            if (_isclear)
            {
                btnrepresentBg.spriteName = "btn_set_represent_clear_up";
            }
            else
            {
                btnrepresentBg.spriteName = "btn_set_represent_up";
            }
        }

        public void Slotrefresh()
        {
            SetMerSlot();
            RefreshSlotCnt();
            scrollbar.scrollValue = 0;
        }

        public void ShowBoastPopup()
        {
            if(this.boastButtonSpr != null && this.boastButtonSpr.color != Color.white)
            {
                return;
            }

            Popup popup;

            popup = Popup.Show(DataString.Get("LINE_BOAST_MENT"), Popup.Type.OKCANCEL);
            popup.clickOk = delegate ()
            {
                this.Boast();
            };            
        }

        public void Boast() //24701
        {
            if (GameInfo.Instance.IsGuestLogin() == false) //게스트 로그인은 기능 막음
            {
                ScreenLock.Instance.Lock();

                GrowthyController.SendGrowthySocialLog("3", string.Empty);
                LGExtension.Instance.SendTimeLineMessage(BoastSuccess, BoastFail, LGExtensionConst.TIME_LINE_TYPE.ACQUIRE_MERCENARY, this._currentSlot.mer.mMerInfoNo);
            }

        }

        public void BoastSuccess()
        {
            if (this.boastButtonSpr != null)
                this.boastButtonSpr.color = new Color(0.576f, 0.576f, 0.576f);

            ScreenLock.Instance.UnLock();
            Popup.Show(DataString.Get("LINE_BOAST_MENT_COMPLETE"), Popup.Type.OK); //24701 요기도 팝업            
        }

        public void BoastFail( int _state)
        {
            if (this.boastButtonSpr != null)
                this.boastButtonSpr.color = Color.white;

            ScreenLock.Instance.UnLock();
            Popup.Show(DataString.Get("LINE_BOAST_MENT_FAIL"), Popup.Type.OK);

        }

        public void RefreshByFire() // fire popup 에서 fire event 발생 시 refresh
        {
            if (_slots.Count == 0)
            {
                Popup popup = Popup.Show(DataString.Get("MER_NOHAVE"));
                popup.clickOk = delegate () {
                    StartCoroutine(SceneChanger.LoadLevel(this, "village"));
                };
            }
            else
            {
                RefreshSlotCnt();
                grid.repositionNow = true;
            }
        }

        public void Sort() //팝업창에서 리프레시 될때 이 함수 호출.
        {
            if (sortState == 0)
                return;
            if (sortState == 1)
                SortLv();
            else if (sortState == 2)
                SortGrade();
            else if (sortState == 3)
                SortType();

        }

        //대표설정
        public void SetEvorepresent(int merNo)
        {
            Debug.Log("SetEvorepresent");

            representMerEvo = merNo;

            JsonWriter jw = null;
            jw = NetUtil.GetDefaultJsonWriter(530);

            jw.WritePropertyName("char_no"); jw.Write(representMerEvo); //캐릭터 아이디, DB 유니크
            jw.WritePropertyName("char_type"); jw.Write(2); //캐릭터 타입, 2=용병, 3=이벤트 용병
            jw.WriteObjectEnd();

            ScreenLock.Instance.Lock();
            Connector.Instance.Query(jw.ToString(), gameObject, "ResultEvoRepresent", "ShowMessageRetry", true);
        }

        private void ResultEvoRepresent(Result res)
        {
            ScreenLock.Instance.UnLock();
            int status = (int)res.output["status"];

            Debug.Log("ResultSetRepresent status: " + status);
            Debug.Log("ResultSetRepresent : " + res.data.ToString());

            if (status != 200)
            {
                if (NetErrorManager.CheckCommonError(status)) return;
                Popup.Show("error ResultSetRepresent " + status.ToString());
                return;
            }
            // 대표용병 설정
            if (representMerEvo != 0)
                SetEvoRepresent();
        }
        private void SetEvoRepresent()
        {
            _userInfo.mSelectedMercenaryNo = representMerEvo;
            SaveLockMerList(representMerEvo);

            foreach (InnMerSlot slot in _slots)
            {
                if(slot.mer.mMerNo == representMerEvo)
                {
                    _currentSlot = slot;
                    _currentSlot.isRepresent = true;
                    string newStr = "a" + _currentSlot.name;
                    _currentSlot.name = newStr;
                    _currentSlot.lockMark.gameObject.SetActive(false);
                    break;
                }
            }
            representMerEvo = 0;
            grid.repositionNow = true;
        }

        public void SetEvoAfterMerSlot()
        {
            // 진화후 용병 목록 재생성 하기
            foreach (Transform t in grid.transform)
            {
                GameObject.Destroy(t.gameObject);
            }
            grid.transform.DetachChildren();

            Dictionary<int, MercenaryInfo> mers = _userInfo.mMercenaries;
            _slots = new List<InnMerSlot>();

            int[] ii = { 0, 0, 0, 1, 1, 0, 1, 1, 2, 0, 2, 1 };
            int idx = 5;
            List<int> formation = new List<int>();
            for (int i = 0; i < idx; i++)
            {
                for (int j = 0; j < ii.Length; j += 2)
                {
                    int merNo = PlayerPrefs.GetInt(PlayerPrefsString.GetBattleLoc(i, ii[j + 0], ii[j + 1]));
                    if (merNo == 0)
                        continue;

                    formation.Add(merNo);
                }
            }

            int count = 0;
            foreach (var mer in mers)
            {
                bool isUsed = false;
                foreach (int merNo in formation)
                {
                    if (merNo != mer.Key)
                        continue;

                    isUsed = true;
                    break;
                }

                if (mer.Value.mMerNo == GameInfo.Instance.mUserInfo.mSelectedMercenaryNo)
                {
                    _slots.Add(InsertMerSlot(mer.Value, "aAT_merSlot" + mer.Value.mForm.merInfoNo, isUsed));
                }
                else
                {
                    _slots.Add(InsertMerSlot(mer.Value, "AT_merSlot" + mer.Value.mForm.merInfoNo, isUsed));
                }
                count++;
            }

            grid.repositionNow = true;

            if (grid.transform.childCount > 0)
            {
                if (_currentSlot == null)
                {
                    OnClickSlot(_slots[0]);
                }
                else
                {
                    InnMerSlot sameSlot = CheckSlotMer(this._currentSlot);
                    if (sameSlot == null)
                    {
                        OnClickSlot(_slots[0]);
                    }
                    else
                    {
                        OnClickSlot(sameSlot);
                    }
                }
            }
            else
            {
                infoBox.Setdata(null);
            }

            // 현재 용병 위치 가이드 하기
            StartCoroutine(SetCurrentSlotFocus());

        }
        IEnumerator SetCurrentSlotFocus()
        {
            yield return null;
            if (_slots != null && _slots.Count != 0 && _currentSlot != null)
            {
                float dy = _currentSlot.transform.localPosition.y;
                if (dy == 0)
                {
                    scrollbar.scrollValue = 0f;
                }
                else
                {
                    float count = dy / -65f;
                    if (count == 0)
                        scrollbar.scrollValue = 0f;
                    else
                        scrollbar.scrollValue = count / _slots.Count;
                }
            }
        }
    }
}
