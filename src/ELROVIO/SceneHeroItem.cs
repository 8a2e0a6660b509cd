/*
 * Lets the player spend stat items on one hero. SetData draws the hero's stats and fills the
 * inventory with the stat-item bag, and tapping a slot previews each stat the item adds beside its
 * row. UseItem requires a chosen slot and asks for confirmation, and OnUseItem sends the request
 * with the screen locked. ResultStatUpgradeHero unlocks the screen, overwrites the hero's bonus
 * stats, takes one item from the slot and redraws this panel and the parent HeroSelect. Each step
 * reads inven.currentSlot again, so the selection must still be set when the reply arrives.
 */
using System.Collections.Generic;
using UnityEngine;
using LitJson;
using SYVEVIO;

namespace ELROVIO
{
	/// <summary>
	/// Hero screen for using stat items on a hero: picking an item previews what it adds to each
	/// stat; using it sends one item to the server (command 550) and applies the returned bonus
	/// stats.
	/// </summary>
	public class SceneHeroItem : MonoBehaviour
	{
		public UISprite[] faces = new UISprite[2];
		private UISprite faceIcon;
		public UISprite[] nosLv = new UISprite[3];
		public UISprite battleTypeIcon;
		public UISprite battleTypeLabel;
		public UISprite statNameBg;
		public UILabel txtName;

		public StatNumber4 statHp;
		public StatNumber4 statSp;
		public StatNumber4 statStr;
		public StatNumber4 statDef;
		public StatNumber4 statInt;
		public StatNumber4 statDex;
		public StatNumber4 statTp;

		public HeroPlusStat addHp;
		public HeroPlusStat addSp;
		public HeroPlusStat addStr;
		public HeroPlusStat addDef;
		public HeroPlusStat addInt;
		public HeroPlusStat addDex;
		public HeroPlusStat addTp;

		public UILabel txtDesc;
		public MerInven inven;
		public GameObject no_item_yuna;

		/// <summary>
		/// The hero whose stats are shown; the server reply writes its bonus stat fields.
		/// </summary>
		private HeroInfo _hero;

		/// <summary>
		/// heroIndex is the hero's place in the hero select list; the list's stat view is the one
		/// refreshed after an item is used.
		/// </summary>
		public void SetData(HeroInfo hero, int heroIndex)
		{
			_hero = hero;

			// Clears any preview left from an earlier hero or item before the new stats are drawn.
			CloseAddStat();
			RefreshStat();

			inven.SetBag(ItemInfo.TYPE_STAT_UPGRAE);
			inven.onSelect = OnClickSlot;

			// The empty-bag figure shows only while the bag has no slots.
			if (no_item_yuna != null)
				no_item_yuna.SetActive(inven.SlotCount() == 0);
		}

		private void CloseAddStat()
		{
			addHp.gameObject.SetActive(false);
			addSp.gameObject.SetActive(false);
			addStr.gameObject.SetActive(false);
			addDef.gameObject.SetActive(false);
			addInt.gameObject.SetActive(false);
			addDex.gameObject.SetActive(false);
			addTp.gameObject.SetActive(false);
			txtDesc.text = string.Empty;
		}

		private void RefreshStat()
		{
			battleTypeIcon.spriteName = MercenaryUtil.GetBattleTypeUIString(_hero.mForm.battleType, _hero.mForm.attackType);
			battleTypeLabel.spriteName = MercenaryUtil.GetMerTypeString("ui_base_type_", _hero.mForm.battleType);
			statNameBg.spriteName = MercenaryUtil.GetMerNameBgSprite(_hero.mForm.battleType);
			txtName.text = UIUtil.GetLimitUpName(_hero.mForm.name, _hero);
			txtName.color = MercenaryUtil.GetMerColorByBattleType(_hero.mForm.battleType);

			// Both face sprites are hidden first, so only the one setFaceIcon picks for the hero's
			// atlas index becomes visible.
			faces[0].gameObject.SetActive(false);
			faces[1].gameObject.SetActive(false);
			thumbnailLoader.setFaceIcon(faces, ref faceIcon, _hero.mForm.atlas_index);
			faceIcon.gameObject.SetActive(true);
			faceIcon.spriteName = _hero.mForm.avaid;

			UIUtil.SetNumber(nosLv, _hero.mLevel, _hero.mForm.maxLv, "ui_base_status_lv_");

			// Each row takes the base value, the item bonus and the mLB value of one stat; the
			// hero's mSpd values feed the Tp row.
			statHp.SetValue(_hero.mHp, _hero.mAddHp, _hero.mLBHp);
			statSp.SetValue(_hero.mSp, _hero.mAddSp, _hero.mLBSp);
			statStr.SetValue(_hero.mStr, _hero.mAddStr, _hero.mLBStr);
			statDef.SetValue(_hero.mDef, _hero.mAddDef, _hero.mLBDef);
			statInt.SetValue(_hero.mInt, _hero.mAddInt, _hero.mLBInt);
			statDex.SetValue(_hero.mDex, _hero.mAddDex, _hero.mLBDex);
			statTp.SetValue(_hero.mSpd, _hero.mAddSpd, _hero.mLBSpd);
		}

		private void OnClickSlot(HeroItemSlot slot)
		{
			DataFormItem form = slot.item.mForm;
			txtDesc.text = form.desc;

			// Each preview row is given the item's amount together with the stat row it is drawn
			// against.
			addHp.SetData(form.hp, statHp);
			addSp.SetData(form.sp, statSp);
			addStr.SetData(form.str, statStr);
			addDef.SetData(form.def, statDef);
			addInt.SetData(form.intel, statInt);
			addDex.SetData(form.dex, statDex);
			addTp.SetData(form.spd, statTp);
		}

		private void UseItem(GameObject go)
		{
			// A negative hero number stops the use without any message.
			if (_hero.mHeroNo < 0)
				return;

			if (inven.currentSlot == null)
			{
				Popup.Show(DataString.Get("SELECT_ITEMSLOT"));
				return;
			}

			// Only the OK button of this popup goes on to OnUseItem.
			Popup.Show(DataString.Get("USE_ITEM", "<>NAME<>", inven.currentSlot.item.mForm.name), Popup.Type.OKCANCEL).clickOk = OnUseItem;
		}

		private void OnUseItem()
		{
			JsonWriter jw = NetUtil.GetDefaultJsonWriter(550);
			jw.WritePropertyName("hero_no");
			jw.Write(_hero.mHeroNo);
			jw.WritePropertyName("item_no");
			jw.Write(inven.currentSlot.item.mItemNo);
			jw.WritePropertyName("item_cnt");
			// One item per request, however many the slot holds.
			jw.Write(1);
			jw.WriteObjectEnd();

			ScreenLock.Instance.Lock();
			Connector.Instance.Query(jw.ToString(), gameObject, "ResultStatUpgradeHero", "ShowMessageRetryIgnore", true);
		}

		private void ResultStatUpgradeHero(Result res)
		{
			ScreenLock.Instance.UnLock();

			// A 407 shows its own message; other non-200 statuses go to the common error check
			// first and otherwise show a generic popup.
			int status = (int)res.output["status"];
			// 407: the hero can take no more stats; no item is used.
			if (status == 407)
			{
				Popup.Show(DataString.Get("NO_MORE_STAT_UP"));
				return;
			}
			if (status != 200)
			{
				if (NetErrorManager.CheckCommonError(status))
					return;
				Popup.Show("error ResultStatUpgradeHero " + status, Popup.Type.OK);
				return;
			}

			// The server sends the total bonus stats, which replace the local ones.
			JsonData stat = res.output["data"]["stat"];
			_hero.mAddHp = (int)stat["hp"];
			_hero.mAddSp = (int)stat["sp"];
			_hero.mAddStr = (int)stat["str"];
			_hero.mAddDef = (int)stat["def"];
			_hero.mAddInt = (int)stat["intel"];
			_hero.mAddDex = (int)stat["dex"];
			_hero.mAddSpd = (int)stat["spd"];

			ItemInfo item = inven.currentSlot.item;
			PopupItemUsed.Show(item);

			// Example: a slot holding 3 keeps its place and shows 2. A slot holding 1 drops to 0
			// and is removed, and the figure appears if it was the last slot.
			item.mCount--;
			GameInfo.Instance.mUserInfo.RefreshInvenItem(item);
			if (item.mCount > 0)
			{
				inven.currentSlot.Refresh();
			}
			else
			{
				inven.RemoveSlot(inven.currentSlot);
				if (no_item_yuna != null)
					no_item_yuna.SetActive(inven.SlotCount() == 0);
			}

			GameInfo.Instance.mUserInfo.mAchieve.statUp++;
			ESoundManager.Instance.Play("event_14");
			// Redraws with the new bonus values and hides the preview, because the item may be
			// gone.
			RefreshStat();
			CloseAddStat();

			HeroSelect main = NGUITools.FindInParents<HeroSelect>(gameObject);
			if (main != null)
				main.SetStat();
		}

		private void Exit(GameObject go)
		{
			GameInfo.Instance.PressedEscapeKey();
			gameObject.SetActive(false);
		}

		private void Update()
		{
			// Pushed every frame so this panel stays on the popup stack. Escape closes it only
			// when it is the top popup and no other escape event is pending.
			ScreenLock.PushPopupStack(this);
			if (Input.GetKeyUp(KeyCode.Escape) && ScreenLock.IsTopPopup(this) && GameInfo.Instance.IsEscapeEventNone())
				Exit(null);
		}
	}
}
