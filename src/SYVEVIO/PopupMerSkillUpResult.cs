/*
 * Shows the result of a mercenary skill-up. SetData fades in a dark backdrop and plays a sound. It
 * rebuilds two avatars of the mercenary and fills in the name, type, grade stars, level and skill
 * slots, highlighting the upgraded slots. It also shows the face of each consumed mercenary with a
 * soul effect, then starts a tween. Until that tween completes, _isRunningAni makes OnDone ignore
 * clicks and the exit button shows its disabled sprite. OnCompelteAni then enables the button,
 * plays a sound and effect picked by the grow result, and asks subMain to refresh its skills.
 * OnDone closes that effect, calls popupClosed and hides the popup.
 */
using UnityEngine;
using System.Collections.Generic;
using LitJson;
using SYVEVIO;

namespace SYVEVIO {
    public class PopupMerSkillUpResult : MonoBehaviour
    {
        public Inn            main;
        public PopupMerSkillUp subMain;
        /// <summary>
        /// Digit sprites that UIUtil.SetNumber fills with the level, drawn against the maximum
        /// level.
        /// </summary>
        public UISprite[]	  nosLv		= new UISprite[3];
        private PopupEffect   popupEff;
        public WELDARELGrid gridGrade;
        public ETweenBox ani;

        public UISprite[] items = new UISprite[6];
        public GameObject[] goItems = new GameObject[6];

		public GameObject avatarHolder1;
		public GameObject avatarHolder2;
		public GameObject fxEffectBox;

		public UILabel statTxtName;
		public UISprite blackBg;

        public UILabel	txtDesc;
		public UISprite btnExit;

		public UISprite statBattleTypeBadge;
		public UISprite statBattleTypeTxt;

        /// <summary>
        /// Indexed by skill slot number: SetSkills and the upSkills loop both write Skills[slotNo],
        /// so every slot number and upSkills entry must be below 6.
        /// </summary>
        public SkillBox[] Skills = new SkillBox[6] ;

        private MercenaryInfo _mer ;
		private AvatarBone 	  _avatar1 ;                     
		private AvatarBone	  _avatar2 ;
        /// <summary>
        /// True from SetData until the tween's completion callback; while true, OnDone returns at
        /// once.
        /// </summary>
        private bool _isRunningAni;
        /// <summary>
        /// Read only in OnCompelteAni: 0, 1 and 2 each choose a sound and a result effect, and any
        /// other value plays neither.
        /// </summary>
        private int _growResult;

        public delegate void PopupClosed();
        /// <summary>
        /// Invoked in OnDone with no null check, so it must be assigned before the player can close
        /// the popup.
        /// </summary>
        public PopupClosed popupClosed;

        public void SetData(MercenaryInfo mer,List<MercenaryInfo> merData, int growResult, List<int> upSkills)
        {
            RunFadeIn();
            ESoundManager.Instance.Play("event_24");
            _growResult = growResult;
            // All six boxes are cleared before SetSkills, so slots with no skill for this
            // mercenary keep the empty background, and earlier highlights are switched off.
            ResetSkill();
            _mer = mer;
            _isRunningAni = true;

			btnExit.spriteName = "ui_popup_btn_confirm_dis";

			statBattleTypeBadge.spriteName = MercenaryUtil.GetBattleTypeUIString(_mer.mForm.battleType, _mer.mForm.attackType);
			statBattleTypeTxt.spriteName = MercenaryUtil.GetMerTypeString("ui_base_type_",_mer.mForm.battleType);
			statTxtName.text			 = _mer.mForm.name;
			statTxtName.color = MercenaryUtil.GetMerColorByBattleType (_mer.mForm.battleType);

			// Both avatars are always created together, so checking only the first is enough to
			// know a previous pair exists and must be destroyed.
			if (_avatar1 != null) {
				Destroy (_avatar1.gameObject);
				Destroy (_avatar2.gameObject);
			}

			_avatar1 = AvatarUtil.MakeAvatarWithUI (_mer.mForm.avaid, avatarHolder1.transform, false,_mer);
			_avatar2 = AvatarUtil.MakeAvatarWithUI (_mer.mForm.avaid, avatarHolder2.transform, false,_mer);

			// The explosion effect sits under the second avatar holder; if the resource fails to
			// load, this step is skipped.
			GameObject original = Resources.Load("effect_FX/e_SkillExplosion", typeof(GameObject)) as GameObject;
			if (original != null) {
				GameObject obj = (GameObject) Instantiate (original, Vector3.zero, Quaternion.identity);
				obj.transform.parent = avatarHolder2.transform;
				obj.transform.localPosition = new Vector3(0f,15f,35f);
				obj.transform.localScale = new Vector3(5f,5f,5f);
			}

            int labIndex = 0;
			// The first grade children stay active and the rest are hidden; with five children and
			// grade 3, three stars show. repositionNow then makes the grid lay them out again.
			foreach (Transform child in gridGrade.transform)
            {
                child.gameObject.SetActive(labIndex < _mer.mForm.grade);
                labIndex++;
            }
            
			gridGrade.repositionNow = true;
            
			UIUtil.SetNumber(nosLv	   , _mer.mLevel           , _mer.mForm.maxLv      ,"ui_base_status_lv_"	);

			int exp	   = MercenaryUtil.GetExp4View(_mer.mLevel, _mer.mForm.levelUpExpRate, _mer.mExp);
			int maxExp = MercenaryUtil.GetMaxExp4View(_mer.mLevel, _mer.mForm.levelUpExpRate);

            SetSkills();

            // Runs after ResetSkill, which turned the highlights off, so only the slots listed in
            // upSkills end up highlighted.
            foreach (int sIndex in upSkills)
            {
                Skills[sIndex].SetSkillUpSlot();
            }

            // Every item slot is hidden first, then one is shown per consumed mercenary in list
            // order. merData must hold at most six entries, because index runs straight into
            // goItems and items.
            for (int i = 0; i < items.Length; ++i)
            {
                goItems[i].gameObject.SetActive(false);
            }

            int index = 0;
            foreach (MercenaryInfo item in merData)
            {
                goItems[index].SetActive(true);
                items[index].spriteName = item.mForm.face;
                // Each consumed mercenary gets its own soul effect, scaled to 500 under its item
                // slot; it is skipped if the resource fails to load.
                GameObject effect = Resources.Load("effect_FX/e_soul", typeof(GameObject)) as GameObject;
                if (effect != null)
                {
                    GameObject obj = (GameObject)Instantiate(effect, Vector3.zero, Quaternion.identity);
                    obj.transform.parent = goItems[index].transform;
                    obj.transform.localScale = new Vector3(500f, 500f, 500f);
                    obj.transform.localPosition = new Vector3(0f, 0f, 0f);
                }

                index++;
            }



            ani.Run();
            ani.onComplete = this.OnCompelteAni;
        }


        /// <summary>
        /// Tween completion callback: it unlocks closing, switches the exit button to its active
        /// sprite and plays the burst effect in fxEffectBox.
        /// </summary>
        private void OnCompelteAni(ETweenBox tween)
        {
            _isRunningAni = false;
			btnExit.spriteName = "ui_popup_btn_confirm_up";

			UIUtil.MakeEffectFX ("e_9007", fxEffectBox);

			ATManager.getInstance ().ShowSubContent ();

            // The grow result decides the sound and which PopupEffect is shown; popupEff keeps the
            // reference so OnDone can close it.
            switch (_growResult)
            {
                case 0:
                    ESoundManager.Instance.Play("event_19");
                    popupEff = PopupEffect.Show(PopupEffect.EFFECT.COOL, false);
                    break;
                case 1:
                    ESoundManager.Instance.Play("event_40");
                    popupEff = PopupEffect.Show(PopupEffect.EFFECT.GREATE, false);
                    break;
                case 2:
                    ESoundManager.Instance.Play("event_41");
                    popupEff = PopupEffect.Show(PopupEffect.EFFECT.EXCELLENT, false);
                    break;
                default:
                    break;
            }

            // Makes the underlying skill-up popup reload its skills so it shows the new levels.
            subMain.SetSkills();
        }

        /// <summary>
        /// Close handler: it does nothing while the tween is still running.
        /// </summary>
        private void OnDone(GameObject go)
        {
            if (_isRunningAni)
                return;

            if (popupEff != null)
                popupEff.ClosePopup();

            popupClosed();

            ATManager.getInstance ().ShowSubContent ();

            gameObject.SetActive(false);
        }

        private void ResetSkill()
        {
            foreach (SkillBox item in Skills)
            {
                item.ResetData();
            }
        }

        private void SetSkills()
        {
            // Builds one SkillInfo per skill defined for this mercenary's info number, sets its
            // level from the mercenary's level in that slot, and places it in the box for
            // data.slotNo.
            List<DataFormMercSkill> skills = GameData.Instance.mMercSkills.Gets(_mer.mForm.merInfoNo);

            foreach (DataFormMercSkill data in skills)
            {
                SkillInfo skill = new SkillInfo(data.skillInfoNo);
                skill.mLevel = _mer.GetSkillLevel(data.slotNo);
                Skills[data.slotNo].SetData(skill);

            }
        }

        private void RunFadeIn()
        {
            // Fades the black backdrop from alpha 0 up to 0.8 over one second.
            var tweenAlpha = TweenAlpha.Begin(blackBg.gameObject, 1f, 0.8f);
            tweenAlpha.from = 0.0f;
        }
    }
}
