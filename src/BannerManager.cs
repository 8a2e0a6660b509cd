/*
 * Fetches up to three promotional banners from the server and shows them in a strip beside the
 * starter-pack panel. Start sends the query. Result parses the reply, sorts the entries by
 * sort_no, sizes the background and starts one LoadImg coroutine per banner. LoadImg fills each
 * texture from a static cache shared by all instances, or downloads it. HideStartPack and
 * BannerSort re-lay the UIGrid on this object when the starter-pack panel changes.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using LitJson;

public class BannerManager : MonoBehaviour
{

    public const int MaxListCnt = 3;


    public Villiage _villiage;

    public GameObject bannerMenu;
    public GameObject bannerObj;

    /// <summary>
    /// Its length caps how many server entries Result uses; Result also toggles the first
    /// MaxListCnt slots, so each of them must be assigned.
    /// </summary>
    public Banner[] banner = new Banner[MaxListCnt];

    public UISprite bannerMenuBg;

    /// <summary>
    /// Image cache keyed by URL and shared across instances; LoadImg empties it entirely once it
    /// holds more than five textures.
    /// </summary>
    static Dictionary<string, Texture2D> images = new Dictionary<string, Texture2D>();

    /// <summary>
    /// 스타팩 정보
    /// </summary>
    public StartPack startPack;   

    void Start()
    {
        JsonWriter writer = NetUtil.GetDefaultJsonWriter(10000);
        writer.WritePropertyName("platform");
        writer.Write(1);
        writer.WritePropertyName("type");
        writer.Write(0);

        writer.WriteObjectEnd();

        // The reply is delivered by name to Result on this GameObject; a non-200 status there
        // leaves the banners as they were.
        Connector.Instance.Query(writer.ToString(), gameObject, "Result", "ShowMessageIgnoreWithoutLock", true);
    }

    //스타팩 숨가기
    public void HideStartPack()
    {
        Debug.Log("HideStartPack()");

        startPack.gameObject.SetActive(false);
        BannerSort();
    }

    public void BannerSort()
    {
        // With the starter pack showing, the grid's sorted flag is switched on before
        // repositioning; otherwise the grid is repositioned with its current setting.
        if (startPack.gameObject.activeSelf)
        {
            UIGrid grid = this.gameObject.GetComponent<UIGrid>();
            grid.sorted = true;
            grid.Reposition();
        }
        else
        {
            UIGrid grid = this.gameObject.GetComponent<UIGrid>();
            grid.Reposition();
        }
    }

    void Result(Result res)
    {
        int status = (int)res.output["status"];

        Debug.Log("BannerManager - Result:["+status+"]");

        if (status != 200)
        {
            return;
        }

        JsonData list = res.output["data"]["list"];
        
        int listCnt = list.Count;
        int maxCnt = banner.Length;

        Debug.Log("BannerManager - list.Count:[" + list.Count + "]");

        // Only the first banner.Length entries of the reply are kept, e.g. five entries become
        // three.
        listCnt = Mathf.Min(listCnt, maxCnt);



        BannerForm[] forms = new BannerForm[listCnt];

        for (int i = 0; i < listCnt; i++)
        {
            BannerForm form = new BannerForm();
            form.sortNo = (int)list[i]["sort_no"];
            form.flatform = (int)list[i]["platform"];
            form.type = (int)list[i]["banner_type"];
            form.imgUrl = (string)list[i]["img_url"];
            form.linkUrl = (string)list[i]["link_url"];

            Debug.Log("BannerManager - i:[" + i + "]");
            Debug.Log("BannerManager - form.sortNo:[" + form.sortNo + "]");
            Debug.Log("BannerManager - form.flatform:[" + form.flatform + "]");
            Debug.Log("BannerManager - form.type:[" + form.type + "]");
            Debug.Log("BannerManager - form.imgUrl:[" + form.imgUrl + "]");
            Debug.Log("BannerManager - form.linkUrl:[" + form.linkUrl + "]");

            forms[i] = form;
        }

        // Sorting runs only over the kept entries, ascending by sort_no: kept entries with sort_no
        // 3 and 1 land in banner[1] and banner[0].
        System.Array.Sort(forms, 
            delegate(BannerForm item1, BannerForm item2)
            {
                return item1.sortNo.CompareTo(item2.sortNo);
            }
        );

        if (listCnt <= 0)
        {
            bannerMenu.SetActive(false);
        }
        else
        {
            bannerMenu.SetActive(true);
            // Background width is 30 plus 98 per banner: two banners give 30 + 2 × 98 = 226.
            bannerMenuBg.transform.localScale = new Vector3(30 + (listCnt * 98), 98, 1);
            for (int i = 0; i < listCnt; i++)
            {
                banner[i].url = forms[i].linkUrl;
                StartCoroutine(LoadImg(forms[i], banner[i]));
            }

            // Slots past listCnt are deactivated so only filled banners show.
            for (int i = 0; i < MaxListCnt; i++)
            {
                banner[i].gameObject.SetActive(listCnt > i ? true : false);
            }
        }

    }

    IEnumerator LoadImg(BannerForm form, Banner banner)
    {
        // Cache hit: the texture is applied and faded in from alpha 0 over 0.2 seconds without a
        // download.
        if (images.ContainsKey(form.imgUrl))
        {
            banner.texture.mainTexture = images[form.imgUrl];
            banner.gameObject.SetActive(true);
            TweenAlpha.Begin(banner.gameObject, 0.2f, 1).from = 0;
            yield break;
        }

        WWW www = new WWW(form.imgUrl);
        yield return www;

        // A null or empty error counts as success; on failure the URL is logged and the slot keeps
        // whatever texture it had.
        if (www.error == string.Empty || www.error == null)
        {
            banner.texture.mainTexture = www.texture as Texture2D;
            images[form.imgUrl] = www.texture;

            banner.gameObject.SetActive(true);
            TweenAlpha.Begin(banner.gameObject, 0.2f, 1).from = 0;

            // The clear runs after the new texture was applied, so this banner keeps it, while
            // later loads download again.
            if (images.Count > 5)
            {
                images.Clear();
            }
        }
        else
        {
            Debug.Log(www.error + "\n" + form.imgUrl);
        }
    }

    /// <summary>
    /// Flips bannerObj between active and inactive on each call.
    /// </summary>
    void ShowEventSub()
    {
        if (bannerObj.activeSelf)
        {
            bannerObj.SetActive(false);
        }
        else
        {
            bannerObj.SetActive(true);
        }
    }

}
