/*
 * Runs the in-app purchase flow for the starter, booster and gerrilla packages and shows a 30-day
 * countdown from registration. BuyPackage stores the type and asks the server for product codes.
 * ResultShopList picks the package, fills _item and hands the codes to IABManager. OnIABDone sends
 * the store receipt to the server, and ResultStarBuy applies the granted item. BuyPackageWelldoen
 * is a separate path that buys by product code and takes the star balance from the reply. The
 * screen is locked for each request and unlocked in its result handler.
 */
using System.Collections;
using System.Collections.Generic;

using UnityEngine;
using LitJson;
using ZALVAZO;


/// <summary>
/// 스타팩 정보
/// </summary>
public class StartPack : MonoBehaviour
{
    //=================================================== 공통 Field
    [HideInInspector] public Villiage _villiage;

    //=================================================== 이미지 다운로드 및 출력
    static Dictionary<string, Texture2D> images = new Dictionary<string, Texture2D>();
    /// <summary>
    /// Also gates OnGUI: the countdown is not drawn until a texture is assigned, as LoadImage does.
    /// </summary>
    public UITexture _texture;


    //=================================================== 남은 시간 갱신
    public UILabel _label;


	void Start ()
	{
        
	}
	
    //------------------------------------
    private bool IsHaveStar(Type type)
    {
        // A type outside the five cases leaves cost at 0, so the check passes for any non-negative
        // star count.
        int cost = 0;
        switch(type)
        {
            case Type._STARTER_PACK: cost = GameInfo.Instance.mUserInfo.startPackage._sale_cost; break;
            case Type._BOOSTER_PACK: cost = GameInfo.Instance.mUserInfo.boosterPackage._sale_cost; break;
            case Type._GERRILLA_PACK_4: cost = GameInfo.Instance.mUserInfo.gerrillaPackage4._sale_cost; break;
            case Type._GERRILLA_PACK_5: cost = GameInfo.Instance.mUserInfo.gerrillaPackage5._sale_cost; break;
            case Type._GERRILLA_PACK_6: cost = GameInfo.Instance.mUserInfo.gerrillaPackage6._sale_cost; break;
        }
        // True when stars cover the sale cost: 100 stars against a cost of 100 passes, 99 does
        // not.
        if (GameInfo.Instance.mUserInfo.mStar < cost)
        {
            return false;
        }
        else
        {
            return true;
        }
    }

    /// <summary>
    /// Must run before the purchase completes, because the _type chosen here decides which package
    /// ResultShopList sets up.
    /// </summary>
    public void BuyPackage(Type type)
    {
        _type = type;
        StartCoroutine(CallProductCode());
    }

    void OnClick()
    {
    }

    IEnumerator CallProductCode()
    {
        // The request body is just an empty JSON object, {}.
        JsonWriter writer = new JsonWriter();
        writer.WriteObjectStart();
        writer.WriteObjectEnd();
        
        // Released by UnLockAll at the start of ResultShopList.
        ScreenLock.Instance.Lock();
        Connector.Instance.Query(writer.ToString(), gameObject, "ResultShopList", "ShowMessageRetry", true);
        yield return null;
    }

    void ResultShopList(Result res)
    {
        ScreenLock.Instance.UnLockAll();

        int status = (int)res.output["status"];

        if (status != 200)
        {
            if(!NetErrorManager.CheckCommonError(status))
                Popup.Show("error ResultShopList " + status, Popup.Type.OK);
            return;
        }

        // Expects data.products to be an array of objects that each carry a product_code string.
        JsonData products = res.output["data"]["products"];
        int cnt = products.Count;

        // Rebuilt on every reply: server product codes first, then the codes from the user's
        // package history, with duplicates kept.
        _products = new List<string>();

       
        for (int i = 0; i < cnt; i++)
        {
            _products.Add((string)products[i]["product_code"]);
        }

        List<UserInfo.PackageHistory> list = GameInfo.Instance.mUserInfo.GetPackageHistories();

        Debug.Log(list.Count);

        foreach (UserInfo.PackageHistory history in list)
        {
            _products.Add(history._product_code);
        }

        string[] productIDs = new string[_products.Count];
        for (int i = 0; i < _products.Count; i++)
        {
            productIDs[i] = _products[i];
        }

        _item = new ShopItemData();
        
        UserInfo.PackageHistory package = null;

        switch (_type)
        { 
            case Type._STARTER_PACK: package = GameInfo.Instance.mUserInfo.startPackage; break;
            case Type._BOOSTER_PACK: package = GameInfo.Instance.mUserInfo.boosterPackage; break;
            case Type._GERRILLA_PACK_4: package = GameInfo.Instance.mUserInfo.gerrillaPackage4; break;
            case Type._GERRILLA_PACK_5: package = GameInfo.Instance.mUserInfo.gerrillaPackage5; break;
            case Type._GERRILLA_PACK_6: package = GameInfo.Instance.mUserInfo.gerrillaPackage6; break;
            // An unmatched type falls back to the starter package.
            default: package = GameInfo.Instance.mUserInfo.startPackage; break;
        }

        // _item keeps the sale cost that OnIABDone later reports in its CPI call.
        _item.saleCost = package._sale_cost;
        _item.productCode = package._product_code;
        // IABManager receives this instance and the STARPACK buy type before Init starts the store
        // with all collected codes and the chosen one.
        IABManager.Instance.startPack = this;
        IABManager.Instance.BuyType = IABManager.Type.STARPACK;
        IABManager.Instance.Init(productIDs, package._product_code);
    }

    private void IAPError()
    {
        Popup.Show(DataString.Get("IAB_ERROR"));
    }

    /// <summary>
    /// Both overloads show the same popup whatever the code.
    /// </summary>
    public void IABError(int code)
    {
        Popup.Show(DataString.Get("IAB_ERROR"));
    }

    public void IABError(string code)
    {
        Popup.Show(DataString.Get("IAB_ERROR"));
    }

    public void OnIABDone(JsonData json)
    {
        ScreenLock.Instance.UnLock();

        // Reads _item from ResultShopList; a sale cost of 3300 sends the event name
        // startPackBuy3300.
        Villiage.AndroidCPIObject.CallStatic("Buy", new object[] { "startPackBuy" + _item.saleCost });

        JsonWriter writer = NetUtil.GetDefaultJsonWriter(100030);
        writer.WritePropertyName("package_info_no");
        // package_info_no is always written as 1, whichever package type was bought.
        writer.Write(1);
        writer.WritePropertyName("device");

        //device(0=android, 1=iphone)

        if (Application.platform == RuntimePlatform.IPhonePlayer)
        {
            writer.Write(1);
        }
        else
        {
            writer.Write(0);
        }

        writer.WritePropertyName("billing_code");
        // The receipt text and signature come from the OriginalJson and Signature fields of the
        // store result.
        writer.Write((string)json["OriginalJson"]);
        writer.WritePropertyName("signature");
        writer.Write((string)json["Signature"]);

        writer.WritePropertyName("market");
        writer.Write(MetaData.MARKET);
        //0 - 구글마켓
        //1 - 원스토어
        //2 - 티스토어 본서버
        //3 - 티스토어 테스트서버

        writer.WriteObjectEnd();

        // Released by UnLock in ResultStarBuy.
        ScreenLock.Instance.Lock();
        Connector.Instance.Query(writer.ToString(), gameObject, "ResultStarBuy", "ShowMessageRetry", true);
    }

    void ResultStarBuy(Result res)
    {
        ScreenLock.Instance.UnLock();
        int status = (int)res.output["status"];

        if (status == 200)
        {
            ItemInfo item = null;

            int itemNo = (int)res.output["data"]["item_no"];
            if (itemNo != 0)
            {
                // The server's item_cnt replaces the local count rather than adding to it; an
                // unknown item_no is first created through AddNewItem.
                int itemCnt = (int)res.output["data"]["item_cnt"];
                item = GameInfo.Instance.mUserInfo.GetItem(itemNo);

                if (item == null)
                {
                    item = GameInfo.Instance.mUserInfo.AddNewItem(itemNo, (int)res.output["data"]["item_info_no"]);
                }
                item.mCount = itemCnt;
            }

            // Counts toward the item-purchase achievement; item stays null when item_no is 0 and
            // is passed to RefreshBagItem as is.
            GameInfo.Instance.mUserInfo.mAchieve.itemBuy++;

            ESoundManager.Instance.Play("event_22");
            // The GerrillaPack object found in the scene is destroyed after a successful purchase.
            GerrillaPack gPack = FindObjectOfType(typeof(GerrillaPack)) as GerrillaPack;

            Destroy(gPack.gameObject);

            if (_ecolShop != null)
            {
                _ecolShop.RefreshBagItem(item);
            }

            Popup.Show("Complete", Popup.Type.OK);
        }
        else
        {
            Popup.Show("PackageBuy Error " + status, Popup.Type.OK);
        }
    }

    /// <summary>
    /// Rewrites the label on every OnGUI call, and draws nothing until both the label and a loaded
    /// texture exist.
    /// </summary>
    void OnGUI()
    {
        if (_label == null)
        {
            return;
        }

        //이미지 로딩까지 일시정지
        if (_texture.mainTexture == null)
        {
            return;
        }

        int regDt = GameInfo.Instance.mUserInfo.reg_dt;
        
        int crntTime = GameInfo.Instance.GetCurrentUnixTime();

        // Seconds left until reg_dt plus 30 days (2,592,000 seconds).
        int offsetSec = (regDt + 2592000) - crntTime;

        // Split by 86400 seconds per day and 3600 per hour: 90061 seconds gives 1 day, 1 hour, 1
        // minute, 1 second, shown as 1Da01 : 01:01.
        int offsetDay = offsetSec / 86400;
        int offsetHour = offsetSec % 86400 / 3600;
        int offsetMin = offsetSec % 86400 % 3600 / 60;
        int offsetSecond = offsetSec % 86400 % 3600 % 60;

        if (offsetDay > 0)
        {
            _label.text = offsetDay.ToString() + "Da" + offsetHour.ToString("00") + " : " + offsetMin.ToString("00") + ":" + (offsetSecond % 60).ToString("00");
        }
        else
        {
            // Under a full day, only hours, minutes and seconds are shown.
            _label.text = offsetHour.ToString("00") + " : " + offsetMin.ToString("00") + ":" + (offsetSecond % 60).ToString("00");
        }
    }

    /// <summary>
    /// Loads the starter package image into _texture through a static cache separate from
    /// BannerManager's.
    /// </summary>
    IEnumerator LoadImage()
    {
        UserInfo gUser = GameInfo.Instance.mUserInfo;

        string imgURL = gUser.startPackage._img_url;

        if (images.ContainsKey(imgURL))
        {
            _texture.mainTexture = images[imgURL];
            yield break;
        }

        WWW www = new WWW(imgURL);
        yield return www;

        // A null or empty error means success; on failure _texture stays empty and the countdown
        // stays hidden.
        if (www.error == string.Empty || www.error == null)
        {
            _texture.mainTexture = www.texture as Texture2D;
            images[imgURL] = www.texture;
            // Cleared after the texture is applied, so this load keeps its image while later loads
            // download again.
            if (images.Count > 5)
            {
                images.Clear();
            }
        }
    }


    // ==================================================
    public enum Type
    { 
        /// <summary>
        /// Numbered 1 to 5; the switch statements in this class map each value to its package in
        /// UserInfo.
        /// </summary>
        _STARTER_PACK = 1,
        _BOOSTER_PACK = 2,
        _GERRILLA_PACK_4 = 3,
        _GERRILLA_PACK_5 = 4,
        _GERRILLA_PACK_6 = 5
    }

    private bool isProductLoading = false;
    private List<string> _products;

    public ZALVAZO.EcolShop _ecolShop;

    private Type _type;
    private Type _tempType;

    public ShopItemData _item;


    /// <summary>
    /// Buys by product code through the server alone, with no store step; the reply comes to
    /// ResultStarBuyWelldone.
    /// </summary>
    public void BuyPackageWelldoen(Type type)
    {
        ScreenLock.Instance.UnLock();

        // Stays null for an unmatched type and is sent as such.
        string productCode = null;
        _tempType = type;

        switch (type)
        {
            case Type._STARTER_PACK: 
                productCode = GameInfo.Instance.mUserInfo.startPackage._product_code; 
                break;
            case Type._BOOSTER_PACK:
                productCode = GameInfo.Instance.mUserInfo.boosterPackage._product_code; 
                break;
            case Type._GERRILLA_PACK_4:
                productCode = GameInfo.Instance.mUserInfo.gerrillaPackage4._product_code; 
                break;
            case Type._GERRILLA_PACK_5:
                productCode = GameInfo.Instance.mUserInfo.gerrillaPackage5._product_code; 
                break;
            case Type._GERRILLA_PACK_6:
                productCode = GameInfo.Instance.mUserInfo.gerrillaPackage6._product_code; 
                break;
        }
        JsonWriter writer = NetUtil.GetDefaultJsonWriter(100035);
        writer.WritePropertyName("product_code");

        Debug.Log("productCode >>" + productCode);

        writer.Write(productCode);
        writer.WriteObjectEnd();
        ScreenLock.Instance.Lock();
        Connector.Instance.Query(writer.ToString(), gameObject, "ResultStarBuyWelldone", "ShowMessageRetry", true);
    }

    void ResultStarBuyWelldone(Result res)
    {
        ScreenLock.Instance.UnLock();
        int status = (int)res.output["status"];

        if (status == 200)
        {
            ItemInfo item = null;

            // This path takes the new star balance from the reply, and the item count comes from
            // the count field rather than item_cnt.
            GameInfo.Instance.mUserInfo.mStar = (int)res.output["data"]["star"];
            int itemNo = (int)res.output["data"]["item_no"];
            if (itemNo != 0)
            {
                int itemCnt = (int)res.output["data"]["count"];
                item = GameInfo.Instance.mUserInfo.GetItem(itemNo);

                if (item == null)
                {
                    item = GameInfo.Instance.mUserInfo.AddNewItem(itemNo, (int)res.output["data"]["item_info_no"]);
                }
                item.mCount = itemCnt;

            }

            GameInfo.Instance.mUserInfo.mAchieve.itemBuy++;

            ESoundManager.Instance.Play("event_22");
            GerrillaPack gPack = FindObjectOfType(typeof(GerrillaPack)) as GerrillaPack;

            Destroy(gPack.gameObject);

            if (_ecolShop != null)
            {
                _ecolShop.RefreshBagItem(item);
            }


            Popup.Show("Complete", Popup.Type.OK);
        }
        else
        {
            Popup.Show("ResultStarBuyWelldone Error " + status, Popup.Type.OK);
        }
    }
    // ==================================================
}
