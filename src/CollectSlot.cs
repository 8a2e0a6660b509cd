using System;
using UnityEngine;

/// <summary>
/// One reward row of the collection event popup: reward icon and count, the number of event items
/// needed, and a receive button that is lit once the user holds enough of them.
/// </summary>
public class CollectSlot : MonoBehaviour
{
	public UISprite icon;
	public UILabel txtItemCnt;
	public UILabel txtNeedCount;
	public UISprite btnReceive;

	[HideInInspector]
	public CollectEventItem mItem;

	[HideInInspector]
	public Action<CollectEventItem> clickRecv;

	void Start()
	{
		Refresh();
	}

	public void Refresh()
	{
		if (mItem == null)
			return;

		thumbnailLoader.setIconAtlas(ref icon);
		icon.spriteName = mItem.mIcon;
		icon.MakePixelPerfect();
		txtItemCnt.text = "x" + mItem.mItemCnt.ToString("#,##0");
		txtNeedCount.text = mItem.mNeedCount.ToString("#,##0");

		ItemInfo owned = GameInfo.Instance.mUserInfo.GetItemByItemInfoNo(mItem.mNeedItemInfoNo);
		bool canReceive = owned != null && owned.mCount >= mItem.mNeedCount;
		btnReceive.spriteName = canReceive ? "ui_popup_btn_receive_up" : "ui_popup_btn_receive_dis";
	}

	void OnReceive()
	{
		if (mItem == null || clickRecv == null)
			return;
		clickRecv(mItem);
	}
}
