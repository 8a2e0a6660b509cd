/*
 * Confirmation popup shown after a skill is bought or upgraded. Show puts the prefab under the
 * "Camera" object and fills the icon, name, level, SP and description from the skill's form data.
 * The popup closes through the exit button or the Escape key.
 */
using UnityEngine;

namespace ELROVIO
{
    public class PopupSkillUpgradeSucces : PopupBase
    {
        public UISprite icon;
        public UILabel txtName;
        public UILabel txtLv;
        public UILabel txtSp;
        public UILabel txtDesc;
		public UILabel txtSuccess;

        public static PopupSkillUpgradeSucces Show(SkillInfo skill)
        {
            GameObject gameCamera = GameObject.Find("Camera");
            GameObject popup = NGUITools.AddChild(gameCamera, Resources.Load("UI/popup_skill_upgrade_succes") as GameObject);
            PopupSkillUpgradeSucces pop = popup.GetComponent<PopupSkillUpgradeSucces>();

            pop.SetData(skill);
            return pop;
        }

        public void SetData(SkillInfo skill)
        {
            SetBase(this);

            // The icon atlas is assigned before spriteName so the name resolves in the right
            // atlas.
            thumbnailLoader.setIconAtlas(ref icon);
            icon.spriteName = skill.mForm.icon;
            txtName.text = skill.mForm.name;
            txtLv.text = "Lv " + skill.mLevel;
            txtSp.text = "SP " + skill.mForm.sp;
            txtDesc.text = skill.mForm.desc;

            // A level above 1 is reported as an upgrade and includes the new level; level 1 or
            // lower uses the purchase message with the skill name only.
            if (skill.mLevel > 1)
                txtSuccess.text = DataString.Get("SKILL_UPGRADE_SUCCESS", "<>SKILL<>", skill.mForm.name, "<>LV<>", skill.mLevel);
            else
                txtSuccess.text = DataString.Get("SKILL_BUY_SUCCESS", "<>SKILL<>", skill.mForm.name);
        }
        
		public void OnExitClick(GameObject go)
		{
            ClosePopup();
		}

        #region OnBack
        void Update()
        {
            // Escape goes through OnExitClick only when this popup is top of the stack and no lock
            // image is up, and it marks the back key as used first.
            ScreenLock.PushPopupStack(this);
            if (Input.GetKeyUp(KeyCode.Escape))
            {
                if (ScreenLock.IsTopPopup(this) && ScreenLock.Instance.isLockedImg() == false)
                {
                    ScreenLock._isBackKeyObject = this;
                    ScreenLock._isBackKey = true;

                    OnExitClick(null);
                }
            }
        }

        void OnDisable()
        {
            ProcPopupStack(this);
        }
        #endregion
    }
}
