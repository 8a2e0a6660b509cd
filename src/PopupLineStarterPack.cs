/*
 * Shows a purchase popup for one bundle type, such as the starter, expert, champion or evolution
 * pack. Show instantiates the prefab and calls SetData. SetData maps the type to a banner asset
 * and shop type, starts loading the banner from the asset bundle, and requests the item list from
 * the server. The response goes through ResultStarterPackageList to GetPackageInfo, which stores
 * the items or closes the popup. The two buy buttons confirm the star cost and send a purchase
 * request. ResultBuyStarterPackage then updates the stars and inventory from the reply and closes
 * the popup.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using LitJson;

public class PopupLineStarterPack : PopupBase
{
	/// <summary>
	/// These numeric values are sent as package_type in the purchase request and passed to the list
	/// parser.
	/// </summary>
	public enum PackageType
	{
		Invalid = 0,
		StarterPack = 1,
		ExpertPack = 2,
		ChampionPack = 3,
		EvolutionPack = 10000,
	}
	
	/// <summary>
	/// Each name is an asset name that is looked up inside the "banner" bundle.
	/// </summary>
	public const string Banner_StarterPack = "starterpack_0";
	public const string Banner_ExpertPack = "expertpack";
	public const string Banner_ChampionPack = "championpack";
	public const string Banner_EvolutionPack = "evolutionpack";
	[HideInInspector]
	public ResultHandler	PopupClosed;
	
	public UITexture		package1;
	
	/// <summary>
	/// Set only by GetPackageInfo, and only to a non-empty array; otherwise it is null. The buy
	/// buttons read index 0 and index 1.
	/// </summary>
	private ShopItemData[]	recieveItems;
	/// <summary>
	/// Kept so that ResultBuyStarterPackage can name the bought item in its confirmation message.
	/// </summary>
	private ShopItemData	selectItem;
	private UITexture		uiTexture;
	private Material		material;

	public static string eventBannerPath;

	private PackageType	curPackageType;
	private string 	curBannerName;
	private int		curShopType;
	/// <summary>
	/// SetBase runs once, on the first package list received, and not when the popup is shown.
	/// </summary>
	private bool	isFirstRun = true;
	public static PopupLineStarterPack Show(PopupLineStarterPack.PackageType type)
	{
		GameObject camera = GameObject.Find ("Camera");
		
		GameObject popup = NGUITools.AddChild (camera, Resources.Load ("UI/popup_linestarterpack") as GameObject); //!< 최상단에 등록
		
		PopupLineStarterPack popupLineStarterPack = popup.GetComponent<PopupLineStarterPack>();
		popupLineStarterPack.SetData (type);
		
		return popupLineStarterPack;
	}

	public void SetBundleData(PopupLineStarterPack.PackageType type)
	{
		curPackageType = type;
		switch(type)
		{
			case PackageType.StarterPack:
			default:
				curBannerName = Banner_StarterPack;
				curShopType = 7;
				break;
			case PackageType.ExpertPack:
				curBannerName = Banner_ExpertPack;
				curShopType = 7;
				break;
			case PackageType.ChampionPack:
				curBannerName = Banner_ChampionPack;
				curShopType = 7;
				break;
			case PackageType.EvolutionPack:
				curBannerName = Banner_EvolutionPack;
				curShopType = 8;
				break;
		}
		Debug.Log("PopupLineStarterPack packageType:" + curPackageType +  " banner:" + curBannerName + " shopType:" + curShopType);
	}

	IEnumerator LoadBannerImageFromBundle(string imgName)
	{
		Debug.Log("LoadBannerImageFromBundle imgName:" + imgName);
		ABManager.AssetLoader loader = ABManager.Instans.GetLoader();

		// After the load coroutine finishes, the loop polls isDone. A zero-second wait resumes on
		// the next frame.
		yield return StartCoroutine(loader.LoadAsset("banner"));
		
		while(!loader.isDone)
		{
			yield return new WaitForSeconds(0.0f);
		}
		
		// The texture is extracted before Unload is called on the loader.
		package1.mainTexture = loader.ExtracT<Texture2D>(imgName);
		loader.Unload();
	}

	IEnumerator LoadBannerImage(string imgUrl, int type)
	{
		Debug.Log("LoadBannerImage imgUrl:" + imgUrl);

		// On the first call the texture gets its own material: a copy of its current one, or a new
		// unlit transparent material if it has none. Later edits then do not touch the shared
		// material.
		if(uiTexture == null)
		{
			uiTexture = package1.GetComponent<UITexture>();
			if(uiTexture.material == null)
			{
				material = new Material(Shader.Find("Unlit/Transparent Colored"));
			}
			else
			{
				material = new Material(uiTexture.material);
			}
			uiTexture.material = material;
		}

		WWW www = new WWW (imgUrl);
		yield return www;
		
		// On a download error the coroutine stops and the texture is left unchanged.
		if(www.error != null)
		{
			Debug.Log("LoadBannerImage error" + www.error);
			yield break;
		}
		
		package1.mainTexture = www.texture;
		
		if(uiTexture.material == null)
		{
			material = new Material(Shader.Find("Unlit/Transparent Colored"));
		}
		else
		{
			material = new Material(uiTexture.material);
		}
		uiTexture.material = material;
	}

	public void SetData(PopupLineStarterPack.PackageType type)
	{
		SetBundleData (type);

		// SetBundleData must run first, because this load and the request below both read
		// curBannerName and curShopType.
		StartCoroutine(LoadBannerImageFromBundle(curBannerName));

		UserInfo ui = GameInfo.Instance.mUserInfo;
		JsonWriter req = new JsonWriter ();
		req.WriteObjectStart ();
		req.WritePropertyName ("cmd");
		req.Write (51030);
		req.WritePropertyName ("shop_type");
		req.Write (curShopType);
		req.WritePropertyName ("market");
		req.Write ("GOOGLE");
		req.WritePropertyName ("location");
		req.Write (LGExtension.countryCode);
		req.WritePropertyName ("session");
		req.Write (ui.mSession);
		req.WritePropertyName ("kakao_id");
		req.Write (ui.mKakaoId);
		req.WritePropertyName ("user_no");
		req.Write (ui.mUserNo);
		req.WriteObjectEnd ();
		
		// The screen stays locked until the callback unlocks it. The callbacks are named by
		// string, so renaming them breaks the query.
		ScreenLock.Instance.Lock ();
		Connector.Instance.Query (req.ToString(), this.gameObject, "ResultStarterPackageList", "ShowMessageRetry", true);
	}


	void ResultStarterPackageList(Result res)
	{
		ScreenLock.Instance.UnLock ();
		int status = (int)res.output["status"];
		// On any failure GetPackageInfo is not reached, so SetBase does not run and the popup
		// stays open.
		if (status != 200) {
			if(NetErrorManager.CheckCommonError(status)) {
				return ;
			}
			
			Popup.ShowUpFader("error ResultStarterPackageList " + status.ToString(), Popup.Type.OK);
			return ;
		}
		Debug.Log ("ResultStarterPackageList!!!!");
		// The parser filters the response by the current shop type and the numeric package type.
		ShopItemData[] paknageItemInfos = new ZALVAZO.ShopItemListPaser().ParsePackge(res, curShopType, (int)curPackageType);
		GetPackageInfo(paknageItemInfos);
	}

	public void GetPackageInfo(ShopItemData[] items)
	{
		if (isFirstRun) {
			SetBase (this);
			isFirstRun = false;
		}
		
		// A null or empty list closes the popup through Exit, which also fires PopupClosed.
		if (items == null) {
			recieveItems = null;
			Exit ();
			return ;
		}
		
		if (items.Length == 0) {
			recieveItems = null;
			Exit ();
			return ;
		}

		Debug.Log ("GetPackageInfo items.len:" + items.Length);
		for(int i = 0; i < items.Length; ++i)
		{
			Debug.Log(items[i].ToString());
		}
		recieveItems = items;
	}

	void ClickBtnPackge1()
	{
		if (recieveItems == null)
			return ;
		
		// Index 0 exists here because GetPackageInfo never stores an empty array.
		if (recieveItems [0] == null)
			return ;
		
		BuyPackageShop (recieveItems [0]);
	}

	void ClickBtnPackge2()
	{
		if (recieveItems == null)
			return ;
		
		if (recieveItems.Length < 2 || recieveItems [1] == null)
			return ;
		
		BuyPackageShop (recieveItems [1]);
	}

	void BuyPackageShop(ShopItemData item)
	{
		// If the user has too few stars, the cash shop is offered instead. Otherwise the purchase
		// request is sent only when the confirmation is answered with OK.
		if (GameInfo.Instance.mUserInfo.mStar < item.saleCost) {
			Popup.Show (DataString.Get ("SHOP_NOSTAR"), Popup.Type.OKCANCEL).clickOk = PopupCashShop.ShowStar;
			return;
		}
		
		Popup popup = Popup.Show (DataString.Get ("BUY_ITEM", "<>NAME<>", item.name), Popup.Type.OKCANCEL);
		popup.clickOk = () => {
			OnBuyPackageShop (item);
		};
	}

	void OnBuyPackageShop(ShopItemData item)
	{
		selectItem = item;

		// The default writer's object is closed here by WriteObjectEnd after the purchase fields
		// are added.
		JsonWriter req = NetUtil.GetDefaultJsonWriter(3520);
		req.WritePropertyName("product_code");
		req.Write(item.productCode);
		req.WritePropertyName("count");
		req.Write(1);
		
		req.WritePropertyName("market");
		req.Write("GOOGLE");
		req.WritePropertyName("package_type");
		req.Write((int)curPackageType);
		req.WritePropertyName ("location");
		req.Write (LGExtension.countryCode);
		req.WriteObjectEnd();
		
		ScreenLock.Instance.Lock ();
		Connector.Instance.Query(req.ToString(), this.gameObject, "ResultBuyStarterPackage", "ShowMessageItemBuy", true);
	}
	
	void ResultBuyStarterPackage(Result res) 
	{
		ScreenLock.Instance.UnLock ();
		int status = (int)res.output["status"];
		if (status != 200) { //!< error 
			if(NetErrorManager.CheckCommonError(status)) {
				return ;
			}
			
			// A non-common error shows its status and closes the popup.
			Popup.Show ("error ResultBuyStargerPack " + status.ToString(), Popup.Type.OK);
			Exit ();
			return ;
		}
		
		// The star balance is overwritten with the server's value, not reduced locally.
		GameInfo.Instance.mUserInfo.mStar = (int)res.output["data"]["star"];
		
		Popup.Show (DataString.Get ("ITEM_BUY_COMPLET", "<>NAME<>", selectItem.name, "<>EA<>", selectItem.amount), Popup.Type.OK);
		ItemInfo itemInfo = null;
		
		int iItemNo = (int)res.output["data"]["item_no"];
		// An item_no of 0 means the reply carries no item. Otherwise the server count is stored as
		// the absolute count, on the existing item or on one newly added with item_info_no.
		if (iItemNo != 0)
		{
			int iItemCount = (int)res.output["data"]["count"];
			itemInfo = GameInfo.Instance.mUserInfo.GetItem(iItemNo);
			if (itemInfo != null)
			{
				;
			}
			else
			{				
				itemInfo = GameInfo.Instance.mUserInfo.AddNewItem(iItemNo, (int)res.output["data"]["item_info_no"]);
			}
			itemInfo.mCount = iItemCount;
		} 
		
		ESoundManager.Instance.Play ("event_22");
		Exit ();
	}

	void Exit()
	{
		// Returns at once once isClosed is set, so a later call does not fire PopupClosed again.
		if (isClosed)
			return ;
		
		if(PopupClosed!=null) 
			PopupClosed();
		ClosePopup();
	}
	
	void Update()
	{
		ScreenLock.PushPopupStack(this);
		// This uses GetKey, so it fires on every frame the key is held. The lock taken here is
		// released in OnDisable.
		if(Input.GetKey(KeyCode.Escape)&& ScreenLock.IsTopPopup(this) && !ScreenLock.Instance.isLockedImg())	{
			ScreenLock.Instance.Lock();
			ScreenLock._isBackKeyObject = this;
			ScreenLock._isBackKey = true;
			
			Debug.Log("\n DiCE BackKey");
			Exit();
		}
	}
	
	void OnDisable()
	{
		ProcPopupStack(this);
		// Releases the lock taken by the back key or by a pending query when the popup goes away.
		ScreenLock.Instance.UnLock();
	}
}
