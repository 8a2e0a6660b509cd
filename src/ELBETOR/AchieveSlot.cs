/*
 * Shows one achievement row: name, icon, reward and a progress gauge computed from AchieveManager
 * counters. It sends the claim request and, on success, marks the achievement done. It then either
 * opens the owner's reward popup or calls the owner's CompleteRecieve, which continues Achieve's
 * receive chain. Every frame it hides its child widgets when the row is outside the parent panel's
 * clip area.
 */
using UnityEngine;
using System.Collections;
using LitJson;

namespace ELBETOR
{
public class AchieveSlot : MonoBehaviour
{
	/// <summary>
	/// Set by SetData from the manager's counters and cleared after a successful claim; Achieve
	/// queues slots where this is true.
	/// </summary>
	bool _isCanComplete = false;
	public bool isCanComplete { get { return _isCanComplete; } }
	
	public UISprite icon;
	public UISprite iconBG;
    public UISprite clearMark;
	public GameObject clearMark2;
	
	public UILabel txtName;
	public UILabel txtDesc;
	public UISlider gagePer;
	public UILabel txtPer;
	public UISprite itemIcon;
    public UILabel itemEa;
	public UISprite btnRecieve;
	public UISprite bg;

	DataFormAchieve _data = null;
	public DataFormAchieve data { get { return _data; } }
	
	[HideInInspector] public Achieve main;
	#region member functions
	/// <summary>
	/// Null data only stores null and leaves the widgets as they were; Achieve hides such slots.
	/// </summary>
	public void SetData(DataFormAchieve data, AchieveManager mgr)
	{
		_data = data;
		if(_data == null)
			return;
        
		txtName.text = data.name;
		txtDesc.text = data.desc;
        thumbnailLoader.setIconAtlas(ref icon);
        thumbnailLoader.setIconAtlas(ref itemIcon);
        thumbnailLoader.setIconAtlas(ref iconBG);
        
        icon.spriteName = data.icon;
		
		itemIcon.spriteName = GameData.Instance.mItems.Get (data.itemInfoNo).icon;
		itemIcon.MakePixelPerfect();
        itemEa.text = data.itemCnt.ToString();
		iconBG.MakePixelPerfect ();
		
        int needCnt = DataAchieve.GetNeedCnt(_data);
        
		if(_data.isComplete)
		{
			MakeCompleteVisual();
		}
		else
		{
			clearMark2.SetActive(false);
			// A claimable row shows a full gauge (need/need), whatever the actual count is.
			_isCanComplete = DataAchieve.IsCanComplete(_data, mgr);
			int compCnt;
            
			if(_isCanComplete)
            {
				btnRecieve.spriteName = "btn_accept_up";
				clearMark.spriteName = "new_label";
				clearMark.gameObject.SetActive(true);
                compCnt = needCnt;
            }
			else
			{
                btnRecieve.spriteName = "btn_accept_dis";
                if (data.eventType == 1)
                {
                    clearMark.gameObject.SetActive(true);
                    clearMark.spriteName = "event_label";
                }
                else
                {
                    clearMark.gameObject.SetActive(false);
                }

                compCnt = DataAchieve.GetCompleteCnt(_data, mgr);
                bg.color = Color.white;
            }
			
			// For example, 3 done of 10 needed gives a gauge of 0.3 and the text "3/10".
			gagePer.sliderValue = (float)compCnt/(float)needCnt;
			txtPer.text = compCnt+"/"+needCnt;
			
		}
	}
	
	void MakeCompleteVisual()
	{
		clearMark2.SetActive(true);
		bg.color = Color.white;
		clearMark.gameObject.SetActive(true);
		clearMark.spriteName = "clear_label";
        
		btnRecieve.spriteName = "btn_accept_dis";
		int needCnt = DataAchieve.GetNeedCnt(_data);
		gagePer.sliderValue = 1;
		txtPer.text = needCnt+"/"+needCnt;
    }
	
	/// <summary>
	/// Rejects finished or not-yet-earned achievements with a popup; otherwise locks the screen and
	/// sends the claim with this row's info number.
	/// </summary>
	public void OnClickRecieve(GameObject go)
	{
		if(_data.isComplete)
		{
			Popup.Show(DataString.Get("ACHIEVE_ALREADY_DONE"));
			return;
		}
		
		if(!_isCanComplete)
		{
			Popup.Show(DataString.Get("ACHIEVE_NO_CMPT"));
			return;
		}
		
		JsonWriter jw = NetUtil.GetDefaultJsonWriter(8020);
		jw.WritePropertyName("achieve_info_no");
		jw.Write (_data.infoNo);
		jw.WriteObjectEnd();
		
		ScreenLock.Instance.Lock();
		
		Connector.Instance.Query(jw.ToString(), gameObject, "ResultComplete", "ShowMessageRetryIgnore", true);
	}

	void ResultComplete(Result res)
	{
		// Releases the lock taken in OnClickRecieve before the status is checked, so error paths
		// do not leave it held.
		ScreenLock.Instance.UnLock();
		
		int status = (int)res.output["status"];
		Debug.Log ("ResultComplete["+status+"]");
		if(status != 200)
		{
            if (NetErrorManager.CheckCommonError(status))
                return;

			Popup.Show(DataString.Get("NET_ERROR") + " ResultComplete  " + status.ToString() );
			return;
		}
		
		// Local state is updated only after a 200 response, so a failed claim can be retried. It is
		// drawn before CompleteRecieve, whose rebuild may give this slot another achievement.
		_isCanComplete = false;
		_data.isComplete = true;
		MakeCompleteVisual();
		
		// A granted item opens the owner's popup, and the chain waits for PopupOk; without an item
		// the chain goes on at once.
		if(((IDictionary)res.output["data"]).Contains("item"))
		{
			int itemNo 		= (int)res.output["data"]["item"]["item_no"];
			int itemInfoNo	= (int)res.output["data"]["item"]["item_info_no"];
			int cnt 		= (int)res.output["data"]["item"]["add_cnt"];
			
			ItemInfo item = new ItemInfo(itemNo, itemInfoNo);
			item.mCount = cnt;
			
			GameInfo.Instance.mUserInfo.AddItem(item);
			
			main.popup.SetActive(true);
			main.complete_achieve_info_no = _data.infoNo;
			
			main.popuptext.text = DataString.Get("RECIVE_ITEM", "<>ITEM<>", item.mForm.name,
			                                     "<>EA<>", cnt);
		}
		else
		{
			main.CompleteRecieve();
		}
	}
	#endregion
	#region event functions
	void OnClickItem(GameObject go)
	{
		PopupItemInfo.Show (GameData.Instance.mItems.Get(_data.itemInfoNo));
	}
	#endregion
	#region budget draggablePanel
	Transform uiPanelTransform;
	UIPanel uiPanel;
	Collider cachedCollider;

	/// <summary>
	/// The direct parent must carry a UIPanel, or LateUpdate has no clip area to test against.
	/// </summary>
	void Start()
	{
		uiPanel = transform.parent.GetComponent<UIPanel>();
		uiPanelTransform = uiPanel.transform;
		cachedCollider = collider;
	}
	
	void LateUpdate()
	{
		Bounds sliderBounds = cachedCollider.bounds;
		Vector3 MPSliderMin = uiPanelTransform.InverseTransformPoint(sliderBounds.min);
		Vector3 MPSliderMax = uiPanelTransform.InverseTransformPoint(sliderBounds.max);
		
		// Despite its name this is the bottom edge of the clip area (center y minus half height).
		// For example, y=0 and w=400 give a band from -200 to 200.
		float uiCenterY = uiPanel.clipRange.y-uiPanel.clipRange.w/2;
		float uiTopY = uiCenterY + uiPanel.clipRange.w;
		
		// Widgets are only toggled when visibility changes; txtName's state stands for the whole
		// row.
		if(( uiCenterY < MPSliderMax.y && uiTopY > MPSliderMin.y) )
		{
			if(!txtName.gameObject.activeSelf)
				SetChildrenActive(true);
		}
		else
		{
			if(txtName.gameObject.activeSelf)
				SetChildrenActive(false);
		}
	}
	
	void SetChildrenActive(bool active)
	{
        icon.gameObject.SetActive   (active);
		txtName.gameObject.SetActive(active);
		txtDesc.gameObject.SetActive(active);
		gagePer.gameObject.SetActive(active);
		txtPer.gameObject.SetActive (active);
		itemIcon.gameObject.SetActive(active);
		itemEa.gameObject.SetActive(active);
		btnRecieve.gameObject.SetActive(active);
	}
	#endregion
}
}
