/*
 * Shows the result of a guild buff level-up. SetData fills the badge, name, level digits and
 * progress in the new level, shows the icons of the items used, and starts a tween. Until the
 * tween ends, the confirm button shows its disabled sprite and OnDone ignores clicks.
 * OnCompelteAni then enables the button, plays an effect and picks a sound and popup for grow
 * results 0 to 2. OnDone closes that popup, calls popupClosed and hides this object, so the caller
 * must set popupClosed before the button is clicked.
 */
using UnityEngine;
using LitJson;

namespace SYVEVIO
{
	public class PopupGuildBuffLvUpResult : MonoBehaviour
	{
		public delegate void PopupClosed();

		public GuildMemberPage main;
		public UISprite        statBattleTypeBadge;
		public UISprite        statBattleTypeTxt;
		public UILabel         statTxtName;
		public UISprite[] nosLv = new UISprite[3];
		public UISlider        statGageExp;
		public UILabel         txtExp;
		public GameObject      avatarHolder1;
		public GameObject      avatarHolder2;
		public UILabel         txtDesc;
		public ETweenBox       ani;
		public UISprite        btnExit;
		public GameObject	   fxEffectBox;
		/// <summary>
		/// goItems and items each have six entries, one per material slot, matched by index to the
		/// array passed to SetData.
		/// </summary>
		public GameObject[] goItems = new GameObject[6];
		public UISprite[] items = new UISprite[6];

		private GuildInfo _guild;
		private int _type;
		private AvatarBone _avatar1;
		private AvatarBone _avatar2;
		private bool _isRunningAni;
		private int _growResult;
		private PopupEffect popupEff;
		public PopupClosed popupClosed;

		public void SetData(int type, GuildInfo guild, string result, InnItemSlot4LvUp[] itemData, int growResult)
		{
			_growResult = growResult;
			_type = type;
			_guild = guild;
			_isRunningAni = true;
			btnExit.spriteName = "ui_popup_btn_confirm_dis";

			txtDesc.text = result;
			statBattleTypeBadge.spriteName = MercenaryUtil.GetMerTypeString( "position_type_badge_", _type );
			statBattleTypeTxt.spriteName = MercenaryUtil.GetMerTypeString( "ui_base_type_", _type );
			statTxtName.text = UIUtil.GetBuffName( _type );
			statTxtName.color = MercenaryUtil.GetMerColorByBattleType( _type );
			UIUtil.SetNumber(nosLv, _guild.mBuff.bufLevel[_type-1], _guild.mBuff.bufMaxLevel[_type-1], "ui_base_status_lv_");

			// Progress is the exp above the previous level's total, over the gap between the two
			// totals; totals of 100 and 250 with exp 180 give 80/150.
			var next_exp = GameData.Instance.mGuildBuff.GetExp(_guild.mBuff.bufLevel[_type-1]);
			var now_exp = GameData.Instance.mGuildBuff.GetExp(_guild.mBuff.bufLevel[_type-1]-1);
			int ap_exp = _guild.mBuff.bufExp[_type-1] - now_exp;
			int ap_exp_max = next_exp - now_exp;

			txtExp.text = ap_exp + "/" + ap_exp_max;
			statGageExp.sliderValue = (float)ap_exp/ap_exp_max;

			int i = 0;
			// i walks itemData and goItems together, so itemData must have at most six entries. An
			// empty slot hides its icon.
			foreach (var item in itemData)
			{
				if (item.slot != null)
				{
					goItems[i].SetActive(true);
					items[i].spriteName = item.slot.item.mForm.icon;
					items[i].MakePixelPerfect();
				}
				else
				{
					goItems[i].SetActive(false);
				}

				++i;
			}

			ani.Run();
			ani.onComplete = OnCompelteAni;
		}
		
		private void OnCompelteAni(ETweenBox tween)
		{
			_isRunningAni = false;
			btnExit.spriteName = "ui_popup_btn_confirm_up";

			UIUtil.MakeEffectFX("e_9007", fxEffectBox);

			ATManager.getInstance().ShowSubContent();

			// Any other value plays no sound and opens no effect popup.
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
			// Clicks during the tween are ignored.
			if (_isRunningAni == true)
			{
				return;
			} 

			if (popupEff != null)
			{
				popupEff.ClosePopup();
			}

			popupClosed();
			ATManager.getInstance().ShowSubContent();
			gameObject.SetActive(false);
		}
	}
}
