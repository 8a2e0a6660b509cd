/*
 * Shows the battle result screen from the static battleReward: the current hero's illustration,
 * the battle-point total and its change, and the experience and gold gained, each drawn as a row
 * of digit sprites. Start sets up the scene, fills the display through InitResult and fades in. It
 * then may announce that the hero's level-up opened more battle item slots. InitResult ends by
 * handing the reward to SaveToUserInfo, so the figures on screen are read before that call. GoCls
 * restores the normal sleep timeout and loads the colosseum scene.
 */
using UnityEngine;

namespace ZALLEREX
{
    public class BattleClsResult : SceneManager
    {
        public UISprite heroIllu;

        public UISprite[] nosBp = new UISprite[5];
        public UISprite[] nosExp = new UISprite[9];
        public UISprite[] nosGold = new UISprite[9];

        public GameObject expComma1;
        public GameObject expComma2;

        public GameObject goldComma1;
        public GameObject goldComma2;

        public UISprite[] nosAddBp = new UISprite[2];
        public UISprite addBpPlusMark;

        [HideInInspector]
        public static RewardManager battleReward = null;

        void Start()
        {
            InitScene();
            EAvatar.ResetAvatarData();
            InitResult();
            FadeIn();

            HeroInfo myhero = GameInfo.Instance.mUserInfo.GetCurrentHero();
            // The popup appears only when the reward reports a level-up and ItemButtonManager says
            // the new level extends the item slots. The count shown comes from GetBattleItemCnt
            // for that level.
            if (battleReward.herolLvUp && ItemButtonManager.IsExtendedItemSlot(myhero.mLevel))
            {
                Popup.Show(DataString.Get("BATTLE_ITEMSLOT_EXTENDED", "<>HERO<>", myhero.mForm.name, "<>EA<>", ItemButtonManager.GetBattleItemCnt(myhero.mLevel)));
            }
        }

        void InitResult()
        {
            UserInfo myUserInfo = GameInfo.Instance.mUserInfo;

            heroIllu.spriteName = myUserInfo.GetCurrentHero().mForm.avaid+"_sd";
            heroIllu.MakePixelPerfect();

            // The total is read from mBp before SaveToUserInfo runs at the end of this method.
            UIUtil.SetNumberDeactiveZero(nosBp, myUserInfo.mBp, "battle_result_time_count0");
            UIUtil.SetNumberDeactiveZero(nosAddBp, battleReward.addBattlePoint, "battle_result_time_count0");

            Color col = Color.white;
            // Zero counts as a gain and gets the light blue tint and sprite 13. Any negative
            // change gets the red tint and sprite 14.
            if (battleReward.addBattlePoint >= 0)
            {
                col = new Color(0.500f, 0.900f, 1.000f);
                addBpPlusMark.spriteName = "battle_result_time_13";
            }
            else
            {
                col = new Color(1.000f, 0.500f, 0.500f);
                addBpPlusMark.spriteName = "battle_result_time_14";
            }
            foreach (UISprite num in nosAddBp)
            {
                num.MakePixelPerfect();
                num.color = col;
            }
            addBpPlusMark.color = col;
            addBpPlusMark.MakePixelPerfect();

            UIUtil.SetNumberDeactiveZero(nosExp, battleReward.addExp, "battle_result_time_count0");
            UIUtil.SetNumberDeactiveZero(nosGold, battleReward.addGold, "battle_result_time_count0");

            SetCommma(expComma1, expComma2, battleReward.addExp);
            SetCommma(goldComma1, goldComma2, battleReward.addGold);

            battleReward.SaveToUserInfo();
        }

        void SetCommma(GameObject com1, GameObject com2, int value)
        {
            // Length counts the characters of the decimal text. So 1234 (4 characters) shows only
            // com2, and 1234567 (7) shows both. A leading minus sign adds one to the count.
            int length = value.ToString().Length;

            if (length >= 7)
            {
                com1.SetActive(true);
                com2.SetActive(true);
            }
            else if (length >= 4)
            {
                com1.SetActive(false);
                com2.SetActive(true);
            }
            else
            {
                com1.SetActive(false);
                com2.SetActive(false);
            }
        }

        void GoCls(GameObject go)
        {
            Screen.sleepTimeout = SleepTimeout.SystemSetting;
            StartCoroutine(SceneChanger.LoadLevel(this, "colosseum"));
        }
    }
}
