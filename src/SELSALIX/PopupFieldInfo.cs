/*
 * Stage info popup for the field screen. SetData fills in the entry cost, time limit, field name
 * and icon, stage type, wave count and up to two battle-type bonus lines from a DataFormStage.
 * MakeNpcInfo then rebuilds the grid of capturable monsters. GoBattle passes control to the owning
 * Field unless the action tutorial is showing. Exit restores the grid's position and clip range
 * before hiding the popup, and Update registers it with ScreenLock so Escape closes it only when
 * it is the top popup.
 */
using UnityEngine;
using System.Collections.Generic;

namespace SELSALIX
{
    public class PopupFieldInfo : MonoBehaviour
    {
        public Field main;
        public UISprite[] stars = new UISprite[3];
        public UISprite icon;
        public UILabel txtFieldName;
        public UILabel txtStageName;
        public UILabel txtLv;
        public UILabel txtAp;
        public UILabel txtWave;
        public UILabel txtClearTime;
        public UILabel txtAdd1;
        public UILabel txtAdd2;
        public GameObject goAdd1;
        public GameObject goAdd2;
        public GameObject goNeedItem;
        public UILabel txtNeedItem;

        public GameObject prefabMonInfo;
        public ETMGrid monGrid;

        bool isActionTutorial = false;

        public UISprite needIcon;

        public void SetData(DataFormStage data, int star)
        {
            // Stored for GoBattle, which skips starting the battle while this is true.
            isActionTutorial = ATManager.getInstance().ShowSubContent();

            // Stages with a required item show that item's count next to the point icon; all
            // others show the AP cost next to the AP icon.
            if (data.needItemInfoNo > 0)
            {
                DataFormItem needItem = GameData.Instance.mItems.Get(data.needItemInfoNo);
                txtAp.text = "X" + data.needItemCnt;

                needIcon.spriteName = "common_global_icon_point";
            }
            else
            {
                needIcon.spriteName = "common_global_icon_ap";
                txtAp.text = "X" + data.stageAp.ToString();
            }

            // Splits limitTime into whole minutes and leftover seconds, each padded to two digits,
            // as in 05:07.
            int iSec = data.limitTime;
            int iMin = iSec / ConstValue.SEC_IN_ONE_MIN;
            iSec %= ConstValue.SEC_IN_ONE_MIN;
            txtClearTime.text = iMin.ToString("00") + ":" + iSec.ToString("00");

            DataFormField field = GameData.Instance.mField.Get(data.fieldNo);
            icon.spriteName = "field_list_icon_" + field.fieldIcon + "_up";
            txtFieldName.text = field.fieldName;

            txtStageName.text = DataString.Get("STAGE_TYPE_" + data.type);

            txtWave.text = data.waveCnt.ToString();

            DataAdditive adds = GameData.Instance.mAdditives;
            string str = string.Empty;
            // A bonus line appears only when its first additive is set. It reads as the
            // battle-type label, then the first additive description, then " / " and the second
            // when present; otherwise the label is hidden.
            if (data.property1_add1 > 0)
            {
                txtAdd1.gameObject.SetActive(true);

                str = DataString.Get("BATTLE_TYPE_" + data.property1_battleType) + " : " + adds.GetAdditiveDesc(data.property1_add1, data.property1_add1_value);
                if (data.property1_add2 > 0)
                {
                    str = str + " / " + adds.GetAdditiveDesc(data.property1_add2, data.property1_add2_value);
                }

                txtAdd1.text = str;
            }
            else
            {
                txtAdd1.gameObject.SetActive(false);
            }

            if (data.property2_add1 > 0)
            {
                txtAdd2.gameObject.SetActive(true);

                str = DataString.Get("BATTLE_TYPE_" + data.property2_battleType) + " : " + adds.GetAdditiveDesc(data.property2_add1, data.property2_add1_value);
                if (data.property2_add2 > 0)
                {
                    str = str + " / " + adds.GetAdditiveDesc(data.property2_add2, data.property2_add2_value);
                }

                txtAdd2.text = str;
            }
            else
            {
                txtAdd2.gameObject.SetActive(false);
            }

            MakeNpcInfo(data);
        }
        /// <summary>
        /// Destroy only takes effect at the end of the frame, so DetachChildren removes the old
        /// entries from the grid at once and repositioning sees only the new ones.
        /// </summary>
        void MakeNpcInfo(DataFormStage data)
        {
            txtLv.text = "Lv " + data.monLv;

            foreach (Transform tr in monGrid.transform)
            {
                GameObject.Destroy(tr.gameObject);
            }
            monGrid.transform.DetachChildren();

            // Keyed by the captured unit's merInfoNo, so a unit that several monsters or waves can
            // yield appears only once.
            System.Collections.Generic.Dictionary<int, MercenaryInfo> mons = new System.Collections.Generic.Dictionary<int, MercenaryInfo>();
            // Create Mercenaries.
            foreach (int waveNo in data.waves)
            {
                // Wave number 0 and monster number 0 mark empty entries and are skipped.
                if (waveNo == 0)
                {
                    continue;
                }

                int[] lineup = GameData.Instance.mWaves.GetWave(waveNo).mons;

                foreach (int infoNo in lineup)
                {
                    if (infoNo == 0)
                    {
                        continue;
                    }

                    MercenaryInfo mer = new MercenaryInfo(-1, GameData.Instance.mMercenaries.GetMercenary(infoNo));
                    Debug.Log(mer.mForm.name + ":" + mer.mForm.captuer_mercenary_info_no + " capture rate ==" + mer.mForm.capture_rate);
                    // Only monsters with a positive capture rate and a capture target add an
                    // entry, and the entry shows the captured unit, not the monster itself.
                    if (mer.mForm.capture_rate > 0 && mer.mForm.captuer_mercenary_info_no > 0)
                    {
                        MercenaryInfo e = new MercenaryInfo(-1, GameData.Instance.mMercenaries.GetMercenary(mer.mForm.captuer_mercenary_info_no));
                        if (mons.ContainsKey(e.mForm.merInfoNo)) continue;
                        
                        // This one tribe-and-grade pair is shown at level 1; every other captured
                        // unit uses the stage's mon_capture_level.
                        if (e.mForm.tribeType == 20 && e.mForm.grade == 2)
                        {
                            e.mLevel = 1;
                        }
                        else
                        {
                            e.mLevel = data.mon_capture_level;
                        }

                        // Shown at full LP, taken from the form's lpMax.
                        e.mLp = e.mForm.lpMax;
                        mons.Add(e.mForm.merInfoNo, e);
                    }
                }
            }

            foreach (KeyValuePair<int, MercenaryInfo> m in mons)
            {
                GameObject obj = GameObject.Instantiate(prefabMonInfo) as GameObject;
                obj.transform.parent = monGrid.transform;
                obj.transform.localScale = new Vector3(0.7f, 0.7f, 1f);
                obj.transform.localPosition = Vector3.zero;
                FieldNpcInfo fieldInfo = obj.GetComponent<FieldNpcInfo>();
                fieldInfo.SetData(m.Value);
            }
            // Asks the grid to lay out the new children.
            monGrid.repositionNow = true;
        }
        /// <summary>
        /// Puts the grid's position and clip range back to fixed values, so a list that was
        /// scrolled opens at the same place next time.
        /// </summary>
        void Exit(GameObject go)
        {
            GameInfo.Instance.PressedEscapeKey();
            monGrid.transform.localPosition = new Vector3(0, 106.9777f, 0);
            UIPanel panel = monGrid.GetComponent<UIPanel>();
            panel.clipRange = new Vector4(0, 0, 500.3f, 93.2f);
            this.gameObject.SetActive(false);
        }

        /// <summary>
        /// isActionTutorial comes from SetData, so GoBattle only calls main.GoBattleWithCheck when
        /// that flag was false. ShowSubContent is called again afterwards either way.
        /// </summary>
        void GoBattle(GameObject go)
        {
            if (!isActionTutorial)
            {
                main.GoBattleWithCheck(isActionTutorial);
            }

            ATManager.getInstance().ShowSubContent();
        }
		/// <summary>
		/// Same back-key handling as the other popups: it registers on the stack each frame and
		/// closes on Escape only when it is the top popup.
		/// </summary>
		void Update()
		{
			ScreenLock.PushPopupStack(this);
			// back key handling
			if (Input.GetKeyUp(KeyCode.Escape) && ScreenLock.IsTopPopup(this) && GameInfo.Instance.IsEscapeEventNone())
			{
				Exit(null);
			}
		}

    }
}
