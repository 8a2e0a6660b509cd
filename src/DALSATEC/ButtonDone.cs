/*
 * Commits the current group's layout and moves on to the next scene. A normal click passes false
 * to GoToNextScene; a long touch outside the colosseum asks for confirmation first, and its OK
 * path passes true. longTouchPopup blocks clicks while that prompt is open.
 */
namespace DALSATEC
{
    using UnityEngine;
    using ETM;
    public class ButtonDone : MonoBehaviour {
        public BattlePlacement main;
        private Popup longTouchPopup;
        
        public void OnClick() {
            // Ignores clicks while the long-touch confirmation popup is still open; both popup
            // callbacks clear the field.
            if(longTouchPopup != null) {
                return ;
            }
            if(main.locManager.GetCurrentGroup() == null) {
                return ;
            }

            MakePlacementData();
            main.GoToNextScene(false);

            ATManager.getInstance().ShowSubContent();
        }
        
        private void CancelLongTouch() {
            longTouchPopup = null;
        }
        
        private void GoBattleSkipItem() {
            longTouchPopup = null;
            if(main.locManager.GetCurrentGroup() == null) {
                return ;
            }
            MakePlacementData();
            main.GoToNextScene(true);
        }
        
        private void LongTouch() {
            if(GlobalPlacement.Instance().isColosseum == true) {
                return ;
            }

            longTouchPopup = Popup.Show(DataString.Get("GO_BATTLE_SKIP_SHOP"), Popup.Type.OKCANCEL);
            longTouchPopup.clickOk = GoBattleSkipItem;
            longTouchPopup.clickCancel = CancelLongTouch;

        }
        
        private void MakePlacementData() {
            // GlobalPlacement is reset first so that only the locations written below remain.
            GlobalPlacement.Instance().Format();
            foreach(LocationForm locForm in main.locManager.GetCurrentGroup().childs) {
                if(locForm.slot != null) {
                    // When a slot carries merFriendData, that data is recorded in place of
                    // merData.
                    if(locForm.slot.merFriendData != null) {
                        GlobalPlacement.Instance().AddLocation(locForm.i, locForm.j, null, null, locForm.slot.heroData, locForm.slot.merFriendData);
                    }
                    else
                    {
                        GlobalPlacement.Instance().AddLocation(locForm.i, locForm.j, locForm.slot.merData, null,
                        locForm.slot.heroData, null);
                    }
                   
                    // The friend's position and avatar id are saved to PlayerPrefs. If a slot has
                    // both merData and heroData, the hero values are written last and are the ones
                    // kept.
                    if (locForm.slot.isFriend == true)
                    {
                        if (locForm.slot.merData != null)
                        {
                            PlayerPrefs.SetInt(PlayerPrefsString.GetIsHeroFriend(), 0);
                            PlayerPrefs.SetInt(PlayerPrefsString.GetFriendBattleLocX(), locForm.i);
                            PlayerPrefs.SetInt(PlayerPrefsString.GetFriendBattleLocY(), locForm.j);
                            PlayerPrefs.SetInt(PlayerPrefsString.GetFriendBattleLocAvatarID(), locForm.slot.merData.mMerInfoNo);
                        }
                        if (locForm.slot.heroData != null)
                        {
                            PlayerPrefs.SetInt(PlayerPrefsString.GetIsHeroFriend(), 1);
                            PlayerPrefs.SetInt(PlayerPrefsString.GetFriendBattleLocX(), locForm.i);
                            PlayerPrefs.SetInt(PlayerPrefsString.GetFriendBattleLocY(), locForm.j);
                            PlayerPrefs.SetInt(PlayerPrefsString.GetFriendBattleLocAvatarID(), locForm.slot.heroData.mHeroInfoNo);
                        }

                       
                    }
                } 
                else if(locForm.hero != null) {
                    GlobalPlacement.Instance().AddLocation(locForm.i, locForm.j, null, locForm.hero, null, null);
                }
            }
        }
    }
}
