/*
 * Handles the battle screen buttons for speed, AI, info and pause, and keeps the speed and AI
 * choices in PlayerPrefs between battles. Start restores both from saved values. A missing key
 * reads as 0, so a first battle starts in mode 0 (1.5x) with AI off. The speed mode cycles through
 * three values that set battleTime.speed, and the AI flag lives on main.gMain. SetEnable must be
 * called with true before the pause button does anything, and tutorial mode blocks the info and
 * pause buttons.
 */
using UnityEngine;

namespace ZALLEREX
{
    public class UiButtons : MonoBehaviour
    {
        public BattleMain main;
        public BattleTime battleTime;

        public GameObject infoBtn;
        public GameObject aiBtn;

        public PopupMenu menu;

        /// <summary>
        /// Gate for OnPauseClick; it stays false until SetEnable(true) is called.
        /// </summary>
        private bool buttonEnabled = false;

        // FatstMode
        public UISprite fastModebutton;
        /// <summary>
        /// 0 means 1.5x, 1 means 2x and 2 means normal speed. SetFastMode also maps any other value
        /// to normal speed.
        /// </summary>
        private int isFastMode = 0;

        // ai
        public UISprite aiModebutton;

        // Info
        public GameObject goInfo;
        public UISprite pauseModeButton;

        private void Start()
        {
            SetFastMode(PlayerPrefs.GetInt(PlayerPrefsString.GetBattleSpeed()));
            SetAiMode(PlayerPrefs.GetInt(PlayerPrefsString.GetBattleAI()) == 1);

            if (ATManager.getInstance().IsTutorialMode() == true) 
            {
                infoBtn.SetActive(false);
            }
        }

        public void SetEnable(bool val)
        {
            buttonEnabled = val;
            if (val)
            {
                pauseModeButton.spriteName = "battle_btn_pause_up_l3";
            }
            else
            {
                pauseModeButton.spriteName = "battle_btn_pause_dis_l3";
            }
        }

        void OnFastFoward()
        {
            isFastMode++;
            if (isFastMode > 2)
                isFastMode = 0;

            // Players whose best hero is below level 5 skip the 2x mode: from 0 the step to 1 is
            // turned into 2, so they only alternate between 1.5x (0) and normal (2). For everyone
            // else the order is 0, 1, 2, 0.
            if (isFastMode == 1 && GameInfo.Instance.mUserInfo.GetHighestHeroLevel() < 5)
            {
                isFastMode = 2;
            }
            SetFastMode(isFastMode);
            PlayerPrefs.SetInt(PlayerPrefsString.GetBattleSpeed(), isFastMode);
            PlayerPrefs.Save();
        }

        void SetFastMode(int val)
        {
            isFastMode = val;

            if (isFastMode == 0)
            {
                battleTime.speed = 1.5f;
                fastModebutton.spriteName = "battle_button_1halfXon";
            }
            else if (isFastMode == 1)
            {
                battleTime.speed = 2f;
                fastModebutton.spriteName = "battle_button_2Xon";
            }
            else
            {
                battleTime.speed = 1f;
                fastModebutton.spriteName = "battle_button_2Xoff";
            }

            fastModebutton.MakePixelPerfect();
        }

        void OnAiMode(GameObject go)
        {
            // In the first battle the AI toggle is refused, and the popup names level 5 as the
            // requirement.
            if (main.isFistBattle == 1)
            {
                Popup.Show(DataString.Get("CANT_USE_AIMODE", "<>LV<>", 5), 2f);
                return;
            }

            main.gMain.isAiMode = !main.gMain.isAiMode;
            SetAiMode(main.gMain.isAiMode);

            // The choice is saved as 1 or 0, which Start compares with 1 when the next battle
            // begins.
            if (main.gMain.isAiMode == true)
                PlayerPrefs.SetInt(PlayerPrefsString.GetBattleAI(), 1);
            else
                PlayerPrefs.SetInt(PlayerPrefsString.GetBattleAI(), 0);

            PlayerPrefs.Save();
        }

        void SetAiMode(bool val)
        {
            main.gMain.isAiMode = val;
            if (main.gMain.isAiMode == true)
                aiModebutton.spriteName = "battle_button_aion";
            else
                aiModebutton.spriteName = "battle_button_aioff";

            aiModebutton.MakePixelPerfect();
        }

        public void OnInfo(GameObject go)
        {
            if (ATManager.getInstance().IsTutorialMode() == false)
            {
                goInfo.SetActive(true);
                // Opening the info panel also pauses battle time.
                main.battleTime.PauseTime();
            }
        }

        public void OnTutorialClick()
        {
            main.ShowTutorial(false);
        }

        void OnPauseClick() //중지버튼
        {
            if (this.buttonEnabled == false)
            {
                return;
            }

            if (ATManager.getInstance().IsTutorialMode() == true)
            {
                return;
            }
            // The same button opens the pause menu while time runs and closes it while paused.
            if (battleTime.state == BattleTime.State.PAUSE)
                menu.ClosePopup();
            else
                menu.OnPopup();

            pauseModeButton.MakePixelPerfect();
        }
    }
}
