using UnityEngine;

namespace SYVEVIO
{
	/// <summary>
	/// Result of a mercenary level-up: the grown mercenary with its new level and exp, the faces
	/// of the mercenaries used up, and the server's grade of the result. The confirm button
	/// waits for the animation; closing takes the used-up mercenaries out of the level-up screen.
	/// </summary>
	public class PopupMerLvUpResult : MonoBehaviour
	{
		public delegate void PopupClosed();

		public UISprite statBattleTypeBadge;
		public UISprite statBattleTypeTxt;
		public UILabel statTxtName;
		public UISprite[] nosLv = new UISprite[3];
		public UISlider statGageExp;
		public UILabel txtExp;
		public GameObject avatarHolder1;
		public GameObject avatarHolder2;
		public UILabel txtDesc;
		public ETweenBox ani;
		public UISprite btnExit;
		public GameObject fxEffectBox;
		public GameObject[] goItems = new GameObject[10];
		public UISprite[] items = new UISprite[10];

		public PopupClosed popupClosed;

		private MercenaryInfo _mer;
		private AvatarBone _avatar1;
		private AvatarBone _avatar2;
		private bool _isRunningAni;
		private int _growResult;
		private PopupEffect popupEff;

		public void SetData(MercenaryInfo mer, string result, MerLevelUpBox[] boxes, int growResult)
		{
			_mer = mer;
			_growResult = growResult;
			// The confirm button stays inert until the animation is over.
			_isRunningAni = true;
			btnExit.spriteName = "ui_popup_btn_confirm_dis";

			txtDesc.text = result;
			statBattleTypeBadge.spriteName = MercenaryUtil.GetBattleTypeUIString(_mer.mForm.battleType, _mer.mForm.attackType);
			statBattleTypeTxt.spriteName = MercenaryUtil.GetMerTypeString("ui_base_type_", _mer.mForm.battleType);
			statTxtName.text = UIUtil.GetLimitUpName(_mer.mForm.name, _mer);
			statTxtName.color = MercenaryUtil.GetMerColorByBattleType(_mer.mForm.battleType);
			UIUtil.SetNumber(nosLv, _mer.mLevel, _mer.mForm.maxLv, "ui_base_status_lv_");

			MercenaryUtil.SetExpView(txtExp, statGageExp, _mer);

			if (_avatar1 != null)
				Destroy(_avatar1.gameObject);
			if (_avatar2 != null)
				Destroy(_avatar2.gameObject);
			_avatar1 = AvatarUtil.MakeAvatarWithUI(_mer.mForm.avaid, avatarHolder1.transform, false, _mer);
			_avatar2 = AvatarUtil.MakeAvatarWithUI(_mer.mForm.avaid, avatarHolder2.transform, false, _mer);

			// One face per filled box, packed from the first item.
			for (int i = 0; i < goItems.Length; i++)
			{
				goItems[i].SetActive(false);
			}
			int index = 0;
			foreach (MerLevelUpBox box in boxes)
			{
				if (box.mer == null || index >= goItems.Length)
					continue;

				goItems[index].SetActive(true);
				items[index].spriteName = box.mer.mForm.face;
				index++;
			}

			ani.Run();
			ani.onComplete = OnCompelteAni;
			ATManager.getInstance().ShowSubContent();
		}

		private void OnCompelteAni(ETweenBox tween)
		{
			_isRunningAni = false;
			btnExit.spriteName = "ui_popup_btn_confirm_up";

			UIUtil.MakeEffectFX("e_9007", fxEffectBox);

			ATManager.getInstance().ShowSubContent();

			switch (_growResult)
			{
			case 0:
				ESoundManager.Instance.Play("event_14");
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
			}
		}

		private void OnDone(GameObject go)
		{
			if (_isRunningAni)
				return;

			if (popupEff != null)
			{
				popupEff.ClosePopup();
				popupEff = null;
			}

			// The used-up mercenaries leave the level-up screen's list and boxes.
			PopupMerLevelUp main = NGUITools.FindInParents<PopupMerLevelUp>(gameObject);
			if (main != null)
				main.RemoveLevelUpMers();

			if (popupClosed != null)
				popupClosed();

			ATManager.getInstance().ShowSubContent();
			gameObject.SetActive(false);
		}
	}
}
