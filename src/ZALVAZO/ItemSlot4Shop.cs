/*
 * Shop slot view: SetData keeps a shop entry, looks up its table record by targetNo, and shows
 * that record's icon with the entry's amount. A click sends the slot to eventReciver via
 * SendMessage under ClickFunctionName, unless an info popup opened by a long touch is still
 * showing.
 */
using UnityEngine;

namespace ZALVAZO
{
    public class ItemSlot4Shop : MonoBehaviour
    {
        public UISprite icon;
        public GameObject selectImg;
        public string ClickFunctionName = "ItemSlotClick";
        public GameObject eventReciver;
        public UILabel txtEa;

        //元データ
        private ShopItemData _item;
        public ShopItemData item { get { return _item; } }

        private DataFormItem _itemForm;
        public DataFormItem itemForm { get { return _itemForm; } }

        private bool hasPopup = false;

        public void SetData(ShopItemData data)
        {
            _item = data;
            //テーブルデータ
            _itemForm = GameData.Instance.mItems.Get(data.targetNo);

            thumbnailLoader.setIconAtlas(ref icon);

            icon.spriteName = itemForm.icon;
            txtEa.text = _item.amount.ToString();
            //UI調整
            icon.MakePixelPerfect();
        }
        public void OnClick()
        {
            // Clicks are dropped while hasPopup is true, so a tap during the popup does not select
            // the slot.
            if (this.eventReciver == null || hasPopup)
                return;

            this.eventReciver.SendMessage(this.ClickFunctionName, this);
        }

        public void SetSelect(bool sel)
        {
            this.selectImg.SetActive(sel);
        }

        private void LongTouch()
        {
            // Before the first SetData call there is no entry, so no popup opens.
            if (item == null)
                return;

            hasPopup = true;

            // hasPopup is cleared only when the popup calls this callback on close.
            PopupItemInfo.Show(itemForm).popupClosed = PopupClosed;
            return;
        }
        private void PopupClosed()
        {
            hasPopup = false;
        }
    }
}
