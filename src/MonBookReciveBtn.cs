/*
 * Shows a monster book group's reward and lets the player claim it once the group is complete.
 * SetData and Refresh set the icon, marks and button from the clear state and the received flag.
 * OnRecieve sends the claim request, and ResultRecieve, named as its response callback, marks the
 * reward received and reports how many items were gained.
 */
using UnityEngine;

public class MonBookReciveBtn : MonoBehaviour
{
    public UILabel txtEa;
    public UISprite icon;

    public UISprite clearMark;
    public UISprite recieveCmptMark;

    public GameObject btnRecieve;
    public UISprite btnRecieveBg;

    bool canRecieve = false;

    DataFormMonBook _data;
    public void SetData(DataFormMonBook data, bool isClear)
    {
        _data = data;

        txtEa.text = data.itemCnt.ToString();
        
		thumbnailLoader.setIconAtlas(ref icon);
		icon.spriteName = GameData.Instance.mItems.Get(data.itemInfoNo).icon;
        
		icon.MakePixelPerfect();

        Refresh(isClear);
    }

    /// <summary>
    /// Received hides the button and shows the done mark. Cleared but not received leaves the
    /// button claimable. Neither sets the disabled background, and any uncleared state grays the
    /// icon. canRecieve is true only in the cleared-but-unreceived case.
    /// </summary>
    void Refresh(bool isClear)
    {
        clearMark.gameObject.SetActive(isClear);
        recieveCmptMark.gameObject.SetActive(_data.isRecivedItem);
        btnRecieve.SetActive(!_data.isRecivedItem);

        if (isClear)
        {
            icon.color = Color.white;
        }
        else
        {
            icon.color = Color.gray;
        }

        if(!_data.isRecivedItem && !isClear)
        {
            btnRecieveBg.spriteName = "etm_dic_reward_dis";
        }

        canRecieve = (!_data.isRecivedItem && isClear);
    }

    void OnRecieve()
    {
        if (!canRecieve) return;

        // Request 710 carries the group number; the screen stays locked until ResultRecieve.
        LitJson.JsonWriter writer = NetUtil.GetDefaultJsonWriter(710);
        writer.WritePropertyName("group_no");
        writer.Write(_data.groupInfoNo);

        writer.WriteObjectEnd();

        ScreenLock.Instance.Lock();
        Connector.Instance.Query(writer.ToString(), gameObject, "ResultRecieve", "ShowMessageRetryIgnore", true);
    }

    void ResultRecieve(Result res)
    {
        ScreenLock.Instance.UnLock();
        int statusCode = (int)res.output["status"];

        if (statusCode != 200)
        {
            // NetErrorManager handles common errors; any other status shows a generic error with
            // the code.
            if (NetErrorManager.CheckCommonError(statusCode)) return;

            Popup.Show(DataString.Get("NET_ERROR") + " ResultRecieve  " + statusCode.ToString());
            return;
        }

        _data.isRecivedItem = true;
        // With isRecivedItem now true, Refresh hides the button and leaves canRecieve false, so
        // the reward cannot be claimed twice. Passing false also hides the clear mark and grays
        // the icon.
        Refresh(false);

        int itemNo = (int)res.output["data"]["item"]["item_no"];
        int itemInfoNo = (int)res.output["data"]["item"]["item_info_no"];
        int itemCnt = (int)res.output["data"]["item"]["item_cnt"];

        ItemInfo item = GameInfo.Instance.mUserInfo.GetItem(itemNo);
        // The amount shown is item_cnt minus the count held before: holding 3 when item_cnt is 5
        // shows 2, and an item not held before shows the whole item_cnt.
        int itemDiff = itemCnt;
        if (item != null)
            itemDiff -= item.mCount;

        item = GameInfo.Instance.mUserInfo.AddItem(itemNo, itemInfoNo, itemCnt);

		Popup.Show(DataString.Get("RECIVE_ITEM", "<>ITEM<>", item.mForm.name, "<>EA<>", itemDiff));
    }
}
