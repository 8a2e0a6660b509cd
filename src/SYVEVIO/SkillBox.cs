/*
 * One skill slot in the skill-up popups. ResetData shows the empty background and clears the
 * state, and SetData shows a skill's icon and level. SetSkillUpSlot turns on the highlight, and a
 * click is passed on to the PopupMerSkillUp given through SetMain.
 */
using UnityEngine;
using SYVEVIO;

namespace SYVEVIO {
    public class SkillBox : MonoBehaviour
    {
        public GameObject shine;
        public UISprite icon;
        public UISprite selec;
        public UILabel lvLabel;

        private PopupMerSkillUp _main;
        private SkillInfo _skillInfo;
        public GameObject lvBox;
        public SkillInfo skillInfo
        {
            get { return _skillInfo; }
        }

        public void ResetData()
        {
            thumbnailLoader.setIconAtlas(ref icon);
            icon.spriteName = "battle_icon_count_bg_l4";
            lvLabel.text = string.Empty;
            lvBox.transform.localScale = Vector3.one;
            selec.gameObject.SetActive(false);
            shine.gameObject.SetActive(false);
            _skillInfo = null;

            // Any leftover TweenScale is removed so that an earlier level-up animation stops
            // scaling lvBox after the scale reset above.
            TweenScale lvUpAni = lvBox.GetComponent<TweenScale>();
            if (lvUpAni != null)
            {
                Destroy(lvUpAni);
            }
        }

        public void SetData(SkillInfo sk)
        {
            // A null skill is stored but leaves the box's current look unchanged.
            _skillInfo = sk;

            if (_skillInfo != null)
            {
                Refresh();
            }
        }
        public void SetMain(PopupMerSkillUp main)
        {
            _main = main;
        }
        private void Refresh()
        {
            thumbnailLoader.setIconAtlas(ref icon);
            icon.spriteName = _skillInfo.mForm.icon;
            // A level of 0 is shown as LV1 and also written back into the SkillInfo.
            if (_skillInfo.mLevel == 0)
                _skillInfo.mLevel = 1;
            lvLabel.text = "LV" + _skillInfo.mLevel;
        }

        private void OnClick()
        {
            Debug.Log("click");
            // Only filled boxes react, and _main must already be set through SetMain.
            if (_skillInfo != null)
                _main.PrintSkillInfo(this);
        }

        public void SetSkillUpSlot()
        {
            shine.gameObject.SetActive(true);
            selec.gameObject.SetActive(true);
        }
    }
}
