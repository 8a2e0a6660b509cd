using System.Collections.Generic;
using UnityEngine;

namespace ZALVAZO
{
	/// <summary>
	/// Item shop scene. One tab lists the shop's products to buy, the other the inventory, where an
	/// item is used or sold.
	/// </summary>
	public class EcolShop : SceneManager
	{
		private const int TAB_SHOP = 0;
		private const int TAB_BAG = 1;

		/// <summary>
		/// Item type to show when the scene opens, e.g. 11 (AP) when the top bar sends the player
		/// here to use an AP item. The scene then opens on the inventory with only that type, once;
		/// 0 opens the shop.
		/// </summary>
		public static int itemType4Sort = 0;

		public ShopList shop;
		public ItemBag bag;

		public GameObject[] onTabs = new GameObject[2];
		public GameObject[] offTabs = new GameObject[2];

		private ItemSlot4Shop _currentSlot;
		private int _sortType;
		private bool _isOuted = false;

		void Start()
		{
			sceneName = "EcolShop";
			InitScene();
			FadeOutImmediate();

			// Read once: a later visit opens on the shop again.
			_sortType = itemType4Sort;
			itemType4Sort = 0;

			// The callback is set before the query, so the reply always finds it.
			shop.eventReciver = gameObject;
			shop.onShopListLoaded = new ShopList.OnShopListLoaded(InitEcolShop);
			shop.GetShopList(ShopTypes.SHOPTYPE_NORMAL);
		}

		void ShowTutorial()
		{
			TutorialBase.Show("EcolShop");
		}

		private void InitEcolShop()
		{
			bag.itemFillter = new ItemBag.ItemFillter(ItemFilter);
			bag.eventReciver = gameObject;
			bag.SlotClickFunctionName = "OnItemSlotClick";

			bag.SetBag();

			ShowTab(_sortType != 0 ? TAB_BAG : TAB_SHOP);

			FadeIn();

			ChatManager.Instance.Init();
			ATManager.getInstance().Show("EcolShop", this);
		}

		private void ShowTab(int tab)
		{
			shop.gameObject.SetActive(tab == TAB_SHOP);
			bag.gameObject.SetActive(tab == TAB_BAG);

			for (int i = 0; i < onTabs.Length; i++)
			{
				onTabs[i].SetActive(i == tab);
				offTabs[i].SetActive(i != tab);
			}
		}

		void OnClickShopTab(GameObject go)
		{
			ShowTab(TAB_SHOP);
		}

		/// <summary>
		/// Choosing the tab shows the whole inventory, also after an opening on one item type.
		/// </summary>
		void OnClickBagTab(GameObject go)
		{
			_sortType = 0;
			bag.SetBag();
			ShowTab(TAB_BAG);
		}

		/// <summary>
		/// Owned items, only those of the opening type while it is set.
		/// </summary>
		private bool ItemFilter(ItemInfo item)
		{
			if (item == null || item.mForm == null || item.mCount <= 0)
				return false;
			return _sortType == 0 || item.mForm.itemType == _sortType;
		}

		/// <summary>
		/// A shop slot was tapped: it is marked and its product offered.
		/// </summary>
		void OnSlotClick(ItemSlot4Shop slot)
		{
			if (_currentSlot != null)
				_currentSlot.SetSelect(false);
			_currentSlot = slot;
			_currentSlot.SetSelect(true);

			PopupItemBuy.Show(slot.item).PopupComplete = new PopupItemBuy.ResultHandler(RefreshBagItem);
		}

		/// <summary>
		/// An inventory slot was tapped: a usable item opens the use popup, another the sale popup,
		/// and one that cannot be sold only its details.
		/// </summary>
		void OnItemSlotClick(ItemSlot slot)
		{
			ItemInfo item = slot.item;
			if (item == null)
				return;

			if (IsUseableItem(item.mForm.itemType))
			{
				PopupItemUse.Show(item, GameInfo.Instance.mUserInfo.GetCurrentHero()).onUsedItem = new PopupItemUse.OnUsedItem(OnUsedItem);
			}
			else if (item.mForm.sellYN == 1)
			{
				PopupItemSell.Show(item).onSelledItem = new PopupItemSell.OnSelledItem(OnSelledItem);
			}
			else
			{
				PopupItemInfo.Show(item);
			}
		}

		/// <summary>
		/// The types PopupItemUse knows how to use.
		/// </summary>
		private bool IsUseableItem(int itemType)
		{
			switch (itemType)
			{
			case (int)ItemInfo.Type.POINT:
			case (int)ItemInfo.Type.STAR:
			case (int)ItemInfo.Type.AP:
			case (int)ItemInfo.Type.GOLDBOX:
			case (int)ItemInfo.Type.BUNDLEBOX:
			case (int)ItemInfo.Type.RANDOMBOX:
			case (int)ItemInfo.Type.HEROEXP:
			case (int)ItemInfo.Type.MERBOX:
			case (int)ItemInfo.Type.STARBOX:
				return true;
			}
			return false;
		}

		/// <summary>
		/// An item came into the inventory (bought here or with a pack); item is null when the
		/// purchase gave none. The inventory is rebuilt from the user's items.
		/// </summary>
		public void RefreshBagItem(ItemInfo item)
		{
			bag.SetBag();
		}

		private void OnUsedItem(List<ItemInfo> items)
		{
			bag.SetBag();
		}

		private void OnSelledItem(ItemInfo item)
		{
			bag.SetBag();
		}

		void Exit(GameObject go)
		{
			if (_isOuted)
				return;
			_isOuted = true;

			StartCoroutine(SceneChanger.LoadLevel(this, "village"));
		}

		void Update()
		{
			// Pushed every frame, so the back key leaves only while no popup is above the shop.
			ScreenLock.PushPopupStack(this);

			if (Input.GetKeyUp(KeyCode.Escape) && ScreenLock.IsTopPopup(this) && !ScreenLock.Instance.isLockedImg()
				&& GameInfo.Instance.IsEscapeEventNone())
			{
				GameInfo.Instance.PressedEscapeKey();
				ScreenLock._isBackKeyObject = this;
				ScreenLock._isBackKey = true;
				Exit(null);
			}
		}

		void OnDisable()
		{
			ScreenLock.PushPopupStack(this);
			ScreenLock.ErasePopupStackAll();

			ScreenLock._isBackKeyObject = null;
			ScreenLock._isBackKey = false;
		}
	}
}
