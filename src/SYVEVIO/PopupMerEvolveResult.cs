/*
 * Plays the result animation after a successful evolution. PopupResultStart fills in the evolved
 * hero and the consumed heroes' faces, then slides the window in. When the slide ends, SetData
 * starts the effects, a white flash and the faces floating away. The flash runs FadeIn, then
 * FadeOut, then OnCompelteAni, which ends the animation and enables the confirm button. OnDone
 * ignores clicks until then and afterwards invokes popupClosed. ClosePopupResult resets the
 * avatar, backdrop and window position for the next run.
 */
using UnityEngine;
using System.Collections.Generic;

namespace SYVEVIO
{
    public class PopupMerEvolveResult : MonoBehaviour
    {
        public delegate void PopupClosed();
        /// <summary>
        /// OnDone calls this without a null check, so it must be set before the animation
        /// completes.
        /// </summary>
        public PopupClosed popupClosed;
        PopupEffect popupEff;

        public GameObject avatarHolder1;
        public GameObject fxEffectBox;
        public GameObject congraturation;
        public GameObject evolutionWindow;
        public GameObject resultTxt;

        public Inn main;

        public UILabel statTxtName;
        public UILabel txtDesc;

        MercenaryInfo _mer;

        public WELDARELGrid merGrid;
        public WELDARELGrid starGrid;

        public UISprite btnExit;
        public UISprite blackBG;
        public UISprite statBattleTypeBadge;
        public UISprite statBattleTypeTxt;
        public UISprite whiteBg;

        public UISprite[] items = new UISprite[5];
        public GameObject[] goItems = new GameObject[5];
        public GameObject[] lvUpEffs = new GameObject[3];
        AvatarBone _avatar1;

        /// <summary>
        /// True from PopupResultStart until OnCompelteAni; while set, OnDone ignores clicks.
        /// </summary>
        bool _isRunningAni;

        public void PopupResultStart(MercenaryInfo evoMer, List<MercenaryInfo> mers)
        {
            _mer = evoMer;
            _isRunningAni = true;
            btnExit.spriteName = "ui_popup_btn_confirm_dis";
          

            SetWindowData();
            SetConsumeMerSlots(mers);
            TweenPosition p = RunWindowMotion();
            // SetData is deferred until the 1.5-second slide finishes.
            p.onFinished = delegate (UITweener UITweener) { SetData(evoMer, mers); };

        }

        void SetWindowData()
        {
            ESoundManager.Instance.Play("event_24");
            txtDesc.text = string.Empty;

      
            // Shrinks both labels to 1% so that OnCompelteAni can pop them back to unit scale. The
            // multiply assumes they start at unit scale.
            resultTxt.transform.localScale = resultTxt.transform.localScale * 0.01f;
            congraturation.transform.localScale = congraturation.transform.localScale * 0.01f;

            statBattleTypeBadge.spriteName = MercenaryUtil.GetBattleTypeUIString(_mer.mForm.battleType, _mer.mForm.attackType);
            statBattleTypeTxt.spriteName = MercenaryUtil.GetMerTypeString("ui_base_type_", _mer.mForm.battleType);
            statBattleTypeTxt.MakePixelPerfect();

            statTxtName.text = _mer.mForm.name;
            statTxtName.color = MercenaryUtil.GetMerColorByBattleType(_mer.mForm.battleType);
            _avatar1 = AvatarUtil.MakeAvatarWithUI(_mer.mForm.avaid,avatarHolder1.transform, false, _mer);
            // Turns the avatar black instantly as a silhouette; SetData tints it white after a
            // 1.5-second delay.
            TweenColor.Begin(_avatar1.gameObject, 0f, Color.black);
            SetMerGrade(starGrid, _mer.mForm.grade);
        }

        TweenPosition RunWindowMotion()
        {

            TweenAlpha.Begin(blackBG.gameObject, 0.8f, 0.8f);

            // Slides the window from x = 950 to the origin over 1.5 seconds. ClosePopupResult puts
            // it back at 950.
            TweenPosition p = TweenPosition.Begin(evolutionWindow, 1.5f, Vector3.zero);

            p.animationCurve = new AnimationCurve(new Keyframe[] {
                new Keyframe(0f, 0f),
                 new Keyframe(1f, 1f)
                });

            p.from = new Vector3(950, 0, 0);

            return p;
        }

        /// <summary>
        /// Shows the first mers.Count items with the heroes' faces and hides the rest. For example,
        /// 3 materials show items 0–2. Extra materials beyond the five items are not shown. Alpha
        /// is reset to 1 at once because RunMerSlotMotion fades them to 0.
        /// </summary>
        void SetConsumeMerSlots(List<MercenaryInfo> mers)
        {


            int itemCnt = goItems.Length;
            int merCnt = mers.Count;

            for (int i = 0; i < itemCnt; i++)
            {
                if (i < merCnt)
                {
                    items[i].gameObject.SetActive(true);
                    items[i].spriteName = mers[i].mForm.face;
                    goItems[i].SetActive(true);
                }
                else
                {
                    items[i].gameObject.SetActive(false);
                    goItems[i].SetActive(false);
                }
                TweenAlphaEveryChilds.Begin(goItems[i], 0f, 1f);

            }


            merGrid.Reposition(false);

        }

        /// <summary>
        /// Spawns each effect prefab at (0, 0, -1). They are not parented, so this local position
        /// is their world position.
        /// </summary>
        void RunEvoEffect()
        {
      

            int lengthEffs = lvUpEffs.Length;

            for (int i = 0; i < lengthEffs; i++)
            {
  
                GameObject effect = (GameObject)Instantiate(lvUpEffs[i], Vector3.zero, Quaternion.identity);
                effect.transform.localPosition = new Vector3(0, 0, -1);
            }
        }




        /// <summary>
        /// Starts the post-slide sequence: effects, the white flash chain, the avatar tint and the
        /// floating faces.
        /// </summary>
        public void SetData(MercenaryInfo evoMer, List<MercenaryInfo> mers)
        {
            RunEvoEffect();

            FadeIn();
            TweenColor.Begin(_avatar1.gameObject, 0.5f, Color.white).delay = 1.5f;

            RunMerSlotMotion(goItems.Length);
            
           



        }

        /// <summary>
        /// Each active item rises 30 units over 1.5 seconds and fades out over 0.5 seconds after a
        /// 0.5-second delay.
        /// </summary>
        private void RunMerSlotMotion(int itemCnt)
        {
            for (int i = 0; i < itemCnt; i++)
            {
                if (goItems[i].activeSelf)
                {
                    Transform t = goItems[i].transform;
                    Vector3 v = new Vector3(t.localPosition.x, t.localPosition.y + 30f, 0);

                    TweenPosition.Begin(goItems[i], 1.5f, v);
               

                    var tweenAlpha = TweenAlphaEveryChilds.Begin(goItems[i], 0.5f, 0);
                    tweenAlpha.delay = 0.5f;
                }

            }
        }

        /// <summary>
        /// Shows the first grade-many stars and hides the rest.
        /// </summary>
        void SetMerGrade(WELDARELGrid grid, int grade)
        {
            int cnt = 0;

            foreach (Transform child in grid.transform)
            {
                child.gameObject.SetActive(cnt < grade);
                cnt++;
            }

            grid.repositionNow = true;
        }


    

        /// <summary>
        /// Does nothing while the animation is running. Otherwise it hands control back through
        /// popupClosed and hides itself.
        /// </summary>
        void OnDone(GameObject go)
        {

            if(_isRunningAni)
                return;
            
            if (popupEff != null)
            {
                popupEff.ClosePopup();
            }

            popupClosed();
            this.gameObject.SetActive(false);

        }

        /// <summary>
        /// The overlay starts transparent and reaches full white after 1.5 seconds. FadeOut then
        /// clears it over 0.5 seconds after a 0.5-second delay, and only then does OnCompelteAni
        /// run.
        /// </summary>
        void FadeIn()
        {


            whiteBg.color = new Color(1, 1, 1, 0);
            TweenAlpha.Begin(whiteBg.gameObject, 1.5f, 1f).onFinished = FadeOut;
        }

        void FadeOut(UITweener t)
        {

            TweenAlpha taFadeOut = TweenAlpha.Begin(whiteBg.gameObject, 0.5f, 0f);
            taFadeOut.delay = 0.5f;
            taFadeOut.onFinished = OnCompelteAni;

        }

        /// <summary>
        /// Shows the completion text, enables the confirm sprite, plays the effect and sound, and
        /// pops the labels to full size. Clearing _isRunningAni here is what lets OnDone proceed.
        /// </summary>
        void OnCompelteAni(UITweener tween)
        {

            txtDesc.text = DataString.Get("EVO_COMPLETE", "<>NAME<>", _mer.mForm.name);
            btnExit.spriteName = "ui_popup_btn_confirm_up";
            UIUtil.MakeEffectFX("e_9007", fxEffectBox);
            ESoundManager.Instance.Play("event_41");
            TweenScale.Begin(resultTxt, 0.3f, Vector3.one);
            TweenScale.Begin(congraturation, 0.3f, Vector3.one);

            _isRunningAni = false;
            ATManager.getInstance().ShowSubContent();

        }

        /// <summary>
        /// Destroys the avatar, makes the black backdrop transparent and moves the window back to
        /// its slide start.
        /// </summary>
        public void ClosePopupResult()
        {
            if (_avatar1 != null)
                Destroy(_avatar1.gameObject);

            blackBG.color = new Color(1, 1, 1, 0);
            evolutionWindow.transform.localPosition = new Vector3(950, 0, 0);
        }


    }
}
