/*
 * Shows a mercenary's details by passing the mercenary and the friend flag to the info box, and
 * closes on Escape when it is the top popup.
 */
using UnityEngine;

public class PopupMerInfo : PopupBase {
	
	[HideInInspector]
	public ResultHandler	PopupClosed;
	
	public MerInfoboxM2		infoBox;
	
	public static PopupMerInfo Show(MercenaryInfo mer, bool isfriend)
	{
		GameObject camera = GameObject.Find ("Camera");
		
		GameObject popup = NGUITools.AddChild (camera, Resources.Load ("UI/popup_merinfo") as GameObject); //!< 최상단에 등록
		
		PopupMerInfo popupMerInfo = popup.GetComponent<PopupMerInfo>();
		popupMerInfo.SetData (mer, isfriend);
		
		return popupMerInfo;
	}	
	
	internal void SetData(MercenaryInfo mer, bool isfriend)
	{
		SetBase (this);
		
		// All display work is done by the info box. This popup only adds the close behavior.
		infoBox.Setdata (mer, isfriend);
	}

	void Exit()
	{
		if (isClosed)
			return ;
		
		if(PopupClosed!=null) 
			PopupClosed();
		ClosePopup();
	}
	
	void Update()
	{
		ScreenLock.PushPopupStack(this);
		// The popup closes only if it is on top of the popup stack and the lock image is not
		// showing.
		if(Input.GetKeyUp(KeyCode.Escape)&& ScreenLock.IsTopPopup(this) && !ScreenLock.Instance.isLockedImg())	{
			ScreenLock._isBackKeyObject = this;
			ScreenLock._isBackKey = true;
			Exit();
		    
		}
		
	}
	
	void OnDisable()
	{
		ProcPopupStack(this);
	}
}
