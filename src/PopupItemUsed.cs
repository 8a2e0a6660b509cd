/*
 * Shows a result popup for a used item: its icon, name and description, plus one line for each
 * stat bonus that is not zero. Show loads the prefab under "Camera" and calls SetData. Closing, by
 * the exit handler or by Escape when this is the top popup, also asks ATManager to show its sub
 * content.
 */
using UnityEngine;
using LitJson;
using ETM;

public class PopupItemUsed : PopupBase
{	
	
	public UISprite icon;
	public UILabel txtName;
	public UILabel txtDesc;
	public UILabel txtSuccess;
	
	public static PopupItemUsed Show(ItemInfo item)
	{	
		
		GameObject oCamera = GameObject.Find("Camera");
		
		GameObject oPopup = NGUITools.AddChild(oCamera, Resources.Load("UI/popup_item_used") as GameObject);
		PopupItemUsed popup = oPopup.GetComponent<PopupItemUsed>();
		
		popup.SetData(item);
		
		return popup;
	}
	
	public void SetData(ItemInfo item)
	{
		this.SetBase(this);				
		thumbnailLoader.setIconAtlas(ref icon);
		icon.spriteName = item.mForm.icon;
		txtName.text = item.mForm.name;
		txtDesc.text = item.mForm.desc;
		txtSuccess.text = GetItemStat(item);			
	}
	
	/// <summary>
	/// Stats are checked in a fixed order: hp, sp, str, def, spd, intel, dex. Each one that is not
	/// zero adds a localized line with its value, so negative values also get a line. An item with
	/// hp 10 and def 5 gives the hp line, then the def line.
	/// </summary>
	string GetItemStat(ItemInfo item)
	{
		string ment = string.Empty;
		
		if(item.mForm.hp != 0)       ment += "\n" + DataString.Get("HP_UP_MENT",   "<>VALUE<>", item.mForm.hp);
		if(item.mForm.sp != 0)       ment += "\n" + DataString.Get("SP_UP_MENT",   "<>VALUE<>", item.mForm.sp);
		if(item.mForm.str != 0)      ment += "\n" + DataString.Get("STR_UP_MENT",  "<>VALUE<>", item.mForm.str);
		if(item.mForm.def != 0)      ment += "\n" + DataString.Get("DEF_UP_MENT",  "<>VALUE<>", item.mForm.def);
		if(item.mForm.spd != 0)      ment += "\n" + DataString.Get("SPD_UP_MENT",  "<>VALUE<>", item.mForm.spd);
		if(item.mForm.intel != 0)    ment += "\n" + DataString.Get("INTEL_UP_MENT","<>VALUE<>", item.mForm.intel);
		if(item.mForm.dex != 0)      ment += "\n" + DataString.Get("DEX_UP_MENT",  "<>VALUE<>", item.mForm.dex);
		
		// Each line starts with "\n" and Substring(1) drops the first. An item with all stats zero
		// leaves the string empty, which is returned as is.
		return ment.Length > 0 ? ment.Substring(1) : ment;
	}
	
	/// <summary>
	/// Does nothing once the popup is closed, so a repeated Escape or click does not call
	/// ShowSubContent again.
	/// </summary>
	void Exit()
	{
		if(isClosed)
			return;
		
		ClosePopup();
		
		ATManager.getInstance().ShowSubContent();
	}
	
	/// <summary>
	/// Escape closes the popup through Exit only when it is the top popup and no lock image is
	/// shown.
	/// </summary>
	void Update()
	{
		ScreenLock.PushPopupStack(this);
		
		if(Input.GetKeyUp(KeyCode.Escape))	
		{
			if(ScreenLock.IsTopPopup(this))
			{
				if(!ScreenLock.Instance.isLockedImg())
				{
					ScreenLock._isBackKeyObject = (Object)this;
					ScreenLock._isBackKey = true;
					Exit();
				}
			}
		}
	}
	
	void OnDisable()
	{
		ProcPopupStack(this);
	}	
}
