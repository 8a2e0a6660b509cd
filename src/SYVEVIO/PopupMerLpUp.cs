/*
 * Shows a popup that restores one mercenary's LP with an inventory item. SetData fills the header,
 * rebuilds the avatar, star row and LP digits, loads bag 12 and routes slot selection to the
 * description label. UseItem confirms the selected item, OnUseLpItem sends a one-item request, and
 * ResultLpItem stores the returned LP and item count, refreshes the owner and closes.
 */
using UnityEngine;
using LitJson;

namespace SYVEVIO
{
	public class PopupMerLpUp : MonoBehaviour
	{
		public Inn main;
		
		public UISprite battleTypeIcon;
		public UISprite battleTypeLabel;
		public UILabel txtName;
		public UISprite statNameBg;
		
		public ETMGrid gridGrade;
		public GameObject avatarHolder;
		/// <summary>
		/// Digit sprites for current LP; nosLpMax shows the form's maximum.
		/// </summary>
		public UISprite[] nosLp = new UISprite[2];
		public UISprite[] nosLpMax = new UISprite[2];
		
		public UILabel txtDesc;
		
		public MerInven inven;
		
		private MercenaryInfo _mer;
		
		
		
		public void SetData(MercenaryInfo mer)
		{
			_mer = mer;
			battleTypeIcon.spriteName = MercenaryUtil.GetBattleTypeUIString(_mer.mForm.battleType, _mer.mForm.attackType);
			battleTypeLabel.spriteName = MercenaryUtil.GetMerTypeString("ui_base_type_", _mer.mForm.battleType);
			txtName.text = UIUtil.GetLimitUpName(_mer.mForm.name, _mer);
			txtName.color = MercenaryUtil.GetMerColorByBattleType(_mer.mForm.battleType);
			
			// 초상화 init
			foreach(Transform child in avatarHolder.transform)
			{
				Destroy(child.gameObject);
			}
			AvatarUtil.MakeAvatarWithUI(_mer.mForm.avaid, avatarHolder.transform, false, _mer);
			avatarHolder.transform.localScale = new Vector3(1.5f, 1.5f, 1.5f);
			
			
			// 별 init
			int i = 0;
			// Shows the first grade star children and hides the rest, e.g. grade 3 keeps three.
			foreach(Transform child in gridGrade.transform)
			{
				child.gameObject.SetActive(i < _mer.mForm.grade);
				i ++;
			}
			gridGrade.repositionNow = true;
			
			UIUtil.SetNumber(nosLp, _mer.mLp, "ui_base_status_");
			UIUtil.SetNumber(nosLpMax, _mer.mForm.lpMax, "ui_base_status_exp_");
			
			statNameBg.spriteName = MercenaryUtil.GetMerNameBgSprite(_mer.mForm.battleType);
			txtDesc.text = string.Empty;
			
			inven.SetBag(12);
			inven.onSelect = OnSelectedSlot;
		}
		
		/// <summary>
		/// Reloads bag 12 after a cash-shop purchase so bought items appear.
		/// </summary>
		void RefreshShop(ItemInfo item)
		{
			inven.SetBag(12);
		}
		void OnLpShop()
		{
			PopupCashShop popup = PopupCashShop.ShowLp();
			popup.onBuyComplete = RefreshShop;
		}
		
		void OnSelectedSlot(HeroItemSlot slot)
		{
			txtDesc.text = slot.item.mForm.desc;
		}

		void Update()
		{
			ScreenLock.PushPopupStack(this);
			if(Input.GetKeyUp(KeyCode.Escape) &&
			   ScreenLock.IsTopPopup(this) && GameInfo.Instance.IsEscapeEventNone())
				Exit(null);
		}

		void Exit(GameObject go)
		{
			GameInfo.Instance.PressedEscapeKey();
			gameObject.SetActive(false);
		}
		
		void UseItem(GameObject go)
		{
			// A slot must be selected before confirming; OnUseLpItem and ResultLpItem both read
			// currentSlot.
			if(inven.currentSlot == null)
			{
				Popup.Show(DataString.Get("SELECT_ITEMSLOT"));
				return;
			}
			
			Popup p = Popup.Show(DataString.Get("USE_ITEM", "<>NAME<>", inven.currentSlot.item.mForm.name), Popup.Type.OKCANCEL);
			p.clickOk = OnUseLpItem;
		}
		
		
		void OnUseLpItem()
		{
			// Sends one item for this mercenary; the screen stays locked until ResultLpItem, found
			// by method-name string, unlocks it.
			JsonWriter json = NetUtil.GetDefaultJsonWriter(3570);
			
			json.WritePropertyName("item_no");
			json.Write(inven.currentSlot.item.mItemNo);
			json.WritePropertyName("item_cnt");
			json.Write(1);
			json.WritePropertyName("mercenary_no");
			json.Write(_mer.mMerNo);
			
			json.WriteObjectEnd();
			
			ScreenLock.Instance.Lock();
			Connector.Instance.Query(json.ToString(), gameObject, "ResultLpItem", "ShowMessageItemBuy", true);
		}
		
		void ResultLpItem(Result res)
		{
			ScreenLock.Instance.UnLock();
			
			int status = (int)res.output["status"];
			if(status != 200)
			{
				if(NetErrorManager.CheckCommonError(status)) return;
				Popup.Show("error ResultLpItem "+ status, Popup.Type.OK);
				return;
			}
			else
			{
				// Both LP and remaining item count come from the server response, and the shared
				// inventory copy is refreshed from the slot's item.
				_mer.mLp = (int)res.output["data"]["lp"];
				inven.currentSlot.item.mCount = (int)res.output["data"]["item_cnt"];
				GameInfo.Instance.mUserInfo.RefreshInvenItem(inven.currentSlot.item);
			}
			
			Popup.Show(DataString.Get("LP_RECOVERYED", "<>NAME<>", _mer.mForm.name, "<>LP<>", _mer.mLp));
			
			main.Refresh();
			Exit(null);
		}
	}
}
