/*
 * Draws one product slot in the battle shop: its icon, price and money type, plus an owned state
 * and a selected state, each with its own tween. SetData loads the product and looks up its item
 * data by targetNo. SetSelect and isHaveItem switch the look, and clicks go to the onSelected
 * delegate unless the slot is empty or its info popup is open. A long touch opens the item info
 * popup, and UnFocus greys the slot out and removes its touch area.
 */
using UnityEngine;

namespace ZALLEREX_SHOP
{
    public class ItemSlot4BattleShop : MonoBehaviour
    {
        public UISprite icon;
        public UILabel txtGold;
        public UISprite bg;
        public GameObject isHaveIcon;
        public UISprite moneyTypeIcon;
        public TweenScale tweenSelect;
        public TweenPosition tweenUse;
        public UISprite selectIcon;

        [HideInInspector]
        public OnSelected onSelected;

        private bool _isHaveItem;
        private ShopItemData _item;
        private DataFormItem _itemForm;
        private bool _selected;

        /// <summary>
        /// True while the item info popup opened by LongTouch is showing. Clicks are ignored until
        /// it closes.
        /// </summary>
        private bool isHavePopup;

        public bool isHaveItem
        {
            get
            {
                return _isHaveItem;
            }
            // Setting true shows the owned background, hides the price and money icon, and starts
            // tweenUse. Setting false resets the select marker and stops and resets tweenUse.
            set
            {
                _isHaveItem = value;
                isHaveIcon.SetActive(value);
                if (value)
                {
                    bg.spriteName = "battleshop_slot_use";
                    moneyTypeIcon.gameObject.SetActive(false);
                    txtGold.gameObject.SetActive(false);
                    tweenUse.enabled = true;
                    return;
                }
                ResetBg();
                tweenUse.enabled = false;
                tweenUse.Reset();
            }
        }

        [HideInInspector]
        public delegate void OnSelected(ItemSlot4BattleShop slot);

        [HideInInspector]
        public ShopItemData item
        {
            get
            {
                return _item;
            }
        }

        public DataFormItem itemForm
        {
            get
            {
                return _itemForm;
            }
        }

        public void SetData(ShopItemData item)
        {
            _item = item;

            // 이걸 껏다 켯다해야 지정된 위치로 잘 감
            tweenUse.enabled = false;
            tweenSelect.enabled = false;

            // A null product hides the icon and empties the price text.
            if (_item == null)
            {
                icon.gameObject.SetActive(false);
                txtGold.text = string.Empty;
                return ;
            }

            icon.gameObject.SetActive(true);

            // The item data comes from targetNo, the same number BattleShopList compares with
            // inventory item info numbers.
            _itemForm = GameData.Instance.mItems.Get(item.targetNo);
            thumbnailLoader.setIconAtlas(ref icon);
            icon.spriteName = _itemForm.icon;
            icon.MakePixelPerfect();
            
            txtGold.text = item.saleCost.ToString("###,##0");

            switch (item.moneyType)
            {
                case 1:
                    moneyTypeIcon.spriteName = "common_global_info_mark_cash";
                    break;
                case 2:
                    moneyTypeIcon.spriteName = "common_global_info_mark_star";
                    break;
                case 3:
                    moneyTypeIcon.spriteName = "common_global_info_mark_gold";
                    break;
            }
            moneyTypeIcon.MakePixelPerfect();
        }

        public void SetSelect(bool val)
        {
            _selected = val;
            if (_selected)
            {
                tweenSelect.enabled = true;
                tweenUse.enabled = false;
                tweenUse.Reset();
            }
            else
            {
                // Deselecting reapplies isHaveItem with its current value, so an owned slot
                // restarts tweenUse, which selecting had stopped.
                tweenSelect.enabled = false;
                tweenSelect.Reset();
                isHaveItem = _isHaveItem;
            }
            ResetBg();
        }

        private void ResetBg()
        {
            if (_selected)
            {
                selectIcon.gameObject.SetActive(true);
            }
            else
            {
                selectIcon.gameObject.SetActive(false);
            }
        }

        public void OnClick()
        {
            if (_item == null || isHavePopup)
            {
                return;
            }
            // onSelected is called without a null check. BattleShopList assigns it in SetData
            // before any product is loaded, and empty slots return above.
            onSelected(this);
        }

        private void LongTouch()
        {
            isHavePopup = true;
            PopupItemInfo.Show(_itemForm).popupClosed = new PopupBase.ResultHandler(PopupClosed);
        }

        private void PopupClosed()
        {
            isHavePopup = false;
        }

        public void UnFocus()
        {
            Color gray = Color.gray;
            
            icon.color = gray;
            txtGold.color = gray;
            bg.color = gray;
            moneyTypeIcon.color = gray;

            var bcCollider = base.gameObject.collider as BoxCollider;
            // A zero-size BoxCollider leaves no area for touches, so the slot can no longer be
            // clicked or long-touched.
            bcCollider.size = Vector3.zero;
        }
    }
}
