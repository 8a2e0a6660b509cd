/*
 * Monster book scene: shows each non-empty monster dictionary group as a page in a grid and
 * filters the pages by battle type through six tabs. Start builds every page, and each page's
 * setup adds to allMerCount and CurMerCount before SetMerCount runs, so the progress text and bar
 * show those totals. A tab press records the new state and runs SetUIAndSlot. That coroutine locks
 * the screen, switches the tab visuals and rebuilds the grid through ShowType, which releases the
 * lock. Escape leaves for the village or the mercenary shop, depending on the previous scene.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

namespace MON_BOOK
{
    public class MonBook : SceneManager
    {
        public GameObject prefabGroup;
        public GameObject prefabThumb;
        public UIGrid grid;
        public UILabel txtPage;
        public UIDraggablePanel dragPanel;
        public UISprite btnLeft;
        public UISprite btnRight;
        public UIScrollBar scrollbar;

        /// <summary>
        /// Values 0 to 5 serve as tab indices for offbtn and onbtn and as the ShowType filter.
        /// There, 0 means every group and each other value is compared with a group's groupType.
        /// </summary>
        enum MonBattleState
        {
            None = -1,
            Whole,
            Attack,
            Defence,
            Heal,
            Support,
            Special
        };

        MonBattleState currntState;

		public GameObject[] offbtn = new GameObject[6];
		public GameObject[] onbtn = new GameObject[6];

		public UILabel merCaptureTxt;
		public UISlider collectprogressBar;
		public UILabel merCountLabel;

		/// <summary>
		/// Filled in by MonBookPage while pages are built, then read by SetMerCount.
		/// </summary>
		[HideInInspector] 
		public int allMerCount = 0;
		[HideInInspector] 
		public int CurMerCount = 0;

		private int btncount = 6;

		public void SetMerCount()
		{
			string AllmerCount = allMerCount.ToString();
			string curmerCount = CurMerCount.ToString();
			merCountLabel.text = curmerCount + "/" + AllmerCount + " " + DataString.Get("LINE_MONSTER_BOOK_ACHIEVEMENT_COUNT");
			merCaptureTxt.text = DataString.Get("LINE_MONSTER_BOOK_ACHIEVEMENT_RATE");
			
			// Owned over total as a float: 30 of 120 gives 0.25 for the slider.
			float progress = (float)CurMerCount / (float)allMerCount;

			collectprogressBar.sliderValue = progress;
		}

        void Start()
        {
            EAvatar.ResetAvatarData();
            currntState = MonBattleState.Whole;
            SetBtnActiveType((int)currntState);

            scrollbar.scrollValue = 0.0f;

            // Destroy takes effect at the end of the frame, so the children are also detached at
            // once to keep them out of the grid's reposition.
            foreach (Transform t in grid.transform) GameObject.Destroy(t.gameObject);
            grid.transform.DetachChildren();

            List<int> groupNos = new List<int>();
            foreach (DataFormMonsterDictionary group in GameData.Instance.mMonsterDictionary.list.Values)
            {
                // Groups with no entries get no page.
                if (group.count == 0) continue;
				GameObject groupObj = Instantiate(prefabGroup) as GameObject;
                groupObj.transform.parent = grid.transform;
                groupObj.transform.localPosition = Vector3.zero;
                groupObj.transform.localScale = Vector3.one;
                MonBookPage page = groupObj.GetComponent<MonBookPage>();
                page.main = this;
                page.SetGroup(group);
            }
            grid.repositionNow = true;
			SetMerCount();
			InitScene();
			FadeIn ();
        }

        /// <summary>
        /// Keeps only groups whose groupType equals type, or all non-empty groups when type is 0;
        /// type 2 (Defence) keeps groups with groupType 2. After a 0.01 second wait it releases the
        /// lock taken by SetUIAndSlot.
        /// </summary>
        IEnumerator ShowType(int type)
        {
            scrollbar.scrollValue = 0.0f;

            foreach (Transform t in grid.transform) GameObject.Destroy(t.gameObject);
            grid.transform.DetachChildren();

            List<int> groupNos = new List<int>();
            foreach (DataFormMonsterDictionary group in GameData.Instance.mMonsterDictionary.list.Values)
            {
                if (group.count == 0)
                    continue;

                if (type == 0 || type == group.groupType)
                {
                    GameObject groupObj = Instantiate(prefabGroup) as GameObject;
                    groupObj.transform.parent = grid.transform;
                    groupObj.transform.localPosition = Vector3.zero;
                    groupObj.transform.localScale = Vector3.one;
                    MonBookPage page = groupObj.GetComponent<MonBookPage>();
                    page.main = this;
                    page.SetGroup(group);
                }
            }
            grid.repositionNow = true;
            
            yield return new WaitForSeconds(0.01f);
            ScreenLock.Instance.UnLock();
        }

        /// <summary>
        /// Each Show handler ignores a press on the tab already selected, so no lock or rebuild
        /// happens then.
        /// </summary>
        public void ShowWhole()
        {
            if (currntState != MonBattleState.Whole)
            {
                currntState = MonBattleState.Whole;
                StartCoroutine(SetUIAndSlot((int)currntState));
            }
        }

        public void ShowAttack()
        {
            if (currntState != MonBattleState.Attack)
            {
                currntState = MonBattleState.Attack;
                StartCoroutine(SetUIAndSlot((int)currntState));
            }
        }

        public void ShowDefence()
        {
            if (currntState != MonBattleState.Defence)
            {
                currntState = MonBattleState.Defence;
                StartCoroutine(SetUIAndSlot((int)currntState));
            }
        }

        public void ShowHeal()
        {
            if (currntState != MonBattleState.Heal)
            {
                currntState = MonBattleState.Heal;
                StartCoroutine(SetUIAndSlot((int)currntState));
            }
        }

        public void ShowSupport()
        {
            if (currntState != MonBattleState.Support)
            {
                currntState = MonBattleState.Support;
                StartCoroutine(SetUIAndSlot((int)currntState));
            }
        }

        public void ShowSpecial()
        {
            if (currntState != MonBattleState.Special)
            {
                currntState = MonBattleState.Special;
                StartCoroutine(SetUIAndSlot((int)currntState));
            }
        }

        /// <summary>
        /// Waits 0.1 seconds under the lock, then switches the tab visuals and waits for ShowType
        /// to finish and unlock.
        /// </summary>
        IEnumerator SetUIAndSlot(int _state)
        {
            ScreenLock.Instance.Lock();
            yield return new WaitForSeconds(0.1f);

            SetBtnActiveType(_state);
            yield return StartCoroutine(ShowType(_state));
        }

        void Exit()
        {
			if(SceneLoader.prevScene.CompareTo("village") == 0)
				StartCoroutine(SceneChanger.LoadLevel(this, "village"));
			else
				StartCoroutine(SceneChanger.LoadLevel(this, "MerShop"));
        }

        private void SetBtnActiveType(int type)
        {
            for (int i = 0; i < btncount; ++i)
            {
                if (i == type)
                {
                    offbtn[i].SetActive(false);
                    onbtn[i].SetActive(true);
                }
                else
                {
                    onbtn[i].SetActive(false);
                    offbtn[i].SetActive(true);
                }
            }
        }

        /// <summary>
        /// Escape acts only when this is the top popup and the lock image is not shown. The
        /// back-key flags are set before the scene change starts.
        /// </summary>
        void Update()
        {
            if (Input.GetKeyUp(KeyCode.Escape) && ScreenLock.IsTopPopup(this) && !ScreenLock.Instance.isLockedImg())
            {
                ScreenLock._isBackKeyObject = this;
                ScreenLock._isBackKey = true;

                Exit();
            }
        }

        /// <summary>
        /// Empties the popup stack and clears the back-key flags so none of them carry into the
        /// next scene.
        /// </summary>
        void OnDisable()
        {
            ScreenLock.PushPopupStack(this);
            ScreenLock.ErasePopupStackAll();
            ScreenLock._isBackKeyObject = null;
            ScreenLock._isBackKey = false;
        }
    }
}
