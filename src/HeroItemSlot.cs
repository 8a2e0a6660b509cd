using UnityEngine;

/// <summary>
/// One item of an inventory list (hero and mercenary item bags, limit-break and merge scrolls):
/// icon and count, grey when none is left. A tap sends OnClickSlot with this slot to main.
/// useBattleCount shows mCount4Battle, the units not yet put into a level-up box, instead of the
/// owned count.
/// </summary>
public class HeroItemSlot : MonoBehaviour
{
	public UISprite icon;
	public UILabel txtCount;
	public GameObject selectMark;

	[HideInInspector]
	public GameObject main;
	[HideInInspector]
	public bool useBattleCount = false;

	ItemInfo _item;

	public ItemInfo item { get { return _item; } }

	public void SetData(ItemInfo item)
	{
		_item = item;
		SetSelect(false);

		thumbnailLoader.setIconAtlas(ref icon);
		icon.spriteName = _item.mForm.icon;
		icon.MakePixelPerfect();

		Refresh();
	}

	public void Refresh()
	{
		if (_item == null)
			return;

		int count = useBattleCount ? _item.mCount4Battle : _item.mCount;
		txtCount.text = count.ToString();
		icon.color = (count > 0) ? Color.white : Color.gray;
	}

	public void SetSelect(bool select)
	{
		selectMark.SetActive(select);
	}

	void OnClick()
	{
		if (main == null || _item == null)
			return;

		main.SendMessage("OnClickSlot", this, SendMessageOptions.DontRequireReceiver);
	}
}
