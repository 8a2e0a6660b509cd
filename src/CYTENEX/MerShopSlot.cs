/*
 * Fills one shop slot with a mercenary's face, shadow, battle type badge and coloured name.
 * SetData must run before RefreshName, which reads the stored mercenary.
 */
using UnityEngine;

namespace CYTENEX
{
    public class MerShopSlot : MonoBehaviour
    {
        public UISprite[] faces = new UISprite[2];
        public UISprite[] shadows = new UISprite[2];

        public UISprite imgBg;
        
        UISprite imgFace;
        UISprite shadow;
        
        public UISprite imgBattleTypeBadge;
        public UILabel txtName;

        UserInfo _userInfo;
        MercenaryInfo _mer;

        public MercenaryInfo mer { get { return _mer; } }

        public void SetData(MercenaryInfo mer)
        {
            _mer = mer;

			//샤도우 이미지를 같이 불러와야 화면이 같이 떠서 보임
			thumbnailLoader.setFaceIcon(faces, ref imgFace, mer.mForm.atlas_index);
			// imgFace is chosen from faces by setFaceIcon through the ref argument, so it is only
			// set after that call.
			imgFace.gameObject.SetActive(true);
			imgFace.spriteName = _mer.mForm.avaid;
			// atlas_index must be a valid index into shadows, which holds two entries by default.
			shadow = shadows[mer.mForm.atlas_index];
			shadow.gameObject.SetActive (true);

            imgBattleTypeBadge.spriteName = MercenaryUtil.GetBattleTypeUIString(_mer.mForm.battleType, _mer.mForm.attackType);
			RefreshName();
        }

        public void RefreshName()
        {
            txtName.text = UIUtil.GetLimitUpName(_mer.mForm.name, _mer);
            txtName.color = MercenaryUtil.GetMerColorByBattleType(_mer.mForm.battleType);
        }
    }
}
