/*
 * Runs the mailbox scene: on Start it clears the grid, requests the message list and builds one
 * MessageSlot per entry. Each network call writes a JSON request with a numeric code, locks the
 * screen and names a result method on this object. Each result method unlocks first, then stops
 * with an error popup unless status is 200. A single claim keeps its slot in _currnetSlot until
 * the reply, then adds the item to the user and clears that slot; the claim-all reply adds every
 * returned item and clears all slots.
 */
using LitJson;
using System;
using UnityEngine;

public class Message : SceneManager
{
    /// <summary>
    /// Static, so it outlives this scene object; each successful list reply replaces it with a
    /// fresh array whose entries are the same objects the slots hold.
    /// </summary>
    public static MessageForm[] msgList = null;
    /// <summary>
    /// Parallel to msgList: slots[i] renders msgList[i]. Null until the list reply arrives;
    /// isHaveItem then finds no item, so the claim-all reply is reached only once it is filled.
    /// </summary>
    private IXDARO.MessageSlot[] slots;

    public GameObject prefabSlot;
    public UILabel txtMsgcnt;
    public UIGrid grid;
    public UISprite allReceiveBtn;

    //크로스프로모션 버튼
    public GameObject btnCrossPromotion;
    //UNITYPJM-192 메세지씬 유나 추가
    public GameObject yuna;

    /// <summary>
    /// Set by ReciveItem and read by ResultReciveItem, so only the most recently requested slot is
    /// cleared when a reply arrives.
    /// </summary>
    IXDARO.MessageSlot _currnetSlot;

    void Start()
    {
        InitScene();
        FadeOutImmediate();

        // Destroy takes effect only at frame end, so DetachChildren is what removes the old rows
        // from the grid right away, before the new ones are added.
        foreach (Transform object2 in grid.transform)
            Destroy(object2.gameObject);
        grid.transform.DetachChildren();
        GetMessageList();

        ChatManager.Instance.Init();

        if (GameInfo.Instance.IsCustomEvent("hideMenu"))
        {
            btnCrossPromotion.SetActive(false);
        }
        else
        {
            btnCrossPromotion.SetActive(GameInfo.isCrossPromotionActive);
        }
    }

    void GetMessageList()
    {
        // Code 7000 with no other fields asks for the list; ResultMessageList is invoked by name
        // when it returns.
        JsonWriter inner = NetUtil.GetDefaultJsonWriter(7000);
        inner.WriteObjectEnd();
        ScreenLock.Instance.Lock();

        Connector.Instance.Query(inner.ToString(), this.gameObject, "ResultMessageList", "ShowMessageRetryIgnore", true);
    }

    void ResultMessageList(Result res)
    {
        FadeIn();
        VilliageMsgBtn.hasNew = false;

        ScreenLock.Instance.UnLock();
        // A non-200 status returns before slots is created, so after a failed first request slots
        // stays null and the claim-all check finds no item.
        int status = (int)res.output["status"];
        Debug.Log("ResultMessageList[" + status + "]");
        if (status != 200)
        {
            if (NetErrorManager.CheckCommonError(status))
                return;

            Popup.Show(DataString.Get("NET_ERROR") + " ResultMessageList  " + status.ToString());
            return;
        }

        JsonData msgs = res.output["data"]["list"];
        int Count = msgs.Count;
        msgList = new MessageForm[Count];
        slots = new IXDARO.MessageSlot[Count];
        for (int i = 0; i < Count; ++i)
        {
            MessageForm msg = new MessageForm();
            msg.messageNo = (int)msgs[i]["message_no"];
            msg.thumbnail = (string)msgs[i]["thumbnail"];
            msg.heroInfoNo = (int)msgs[i]["hero_info_no"];
            msg.sendUserNo = (int)msgs[i]["send_user_no"];
            msg.nick = (string)msgs[i]["nick"];
            msg.msg = (string)msgs[i]["msg"];
            msg.itemInfoNo = (int)msgs[i]["item_info_no"];
            msg.itemCnt = (int)msgs[i]["item_cnt"];
            // Only 1 counts as new; any other number gives false.
            msg.isNew = (int)msgs[i]["is_new"] == 1 ? true : false;
            msg.mercenaryinfono = (int)msgs[i]["mercenary_info_no"];
            msg.sendDay = (int)msgs[i]["send_day"];

            msgList[i] = msg;

            // Slot i renders msgList[i]; AddSlot calls SetData on it immediately.
            slots[i] = AddSlot(msg);
        }
        txtMsgcnt.text = Count.ToString();
        grid.repositionNow = true;

        // The button sprite reflects whether any row has a positive item number; for example, rows
        // holding 0, -1 and 5 give the enabled sprite.
        if (isHaveItem() == false)
        {
            allReceiveBtn.spriteName = "btn_all_accept_dis";
        }
        else
        {
            allReceiveBtn.spriteName = "btn_all_accept_up";
        }

        // UNITYPJM-192
        if (Count == 0)
            yuna.SetActive(true);
    }

    IXDARO.MessageSlot AddSlot(MessageForm msg)
    {
        GameObject go = Instantiate(prefabSlot) as GameObject;
        // Parenting under the grid and resetting scale and position puts each row at the grid
        // origin; the reposition requested after the loop then lays the rows out.
        go.transform.parent = grid.transform;
        go.transform.localScale = Vector3.one;
        go.transform.localPosition = Vector3.zero;

        IXDARO.MessageSlot slot = go.GetComponent<IXDARO.MessageSlot>();
        slot.main = this;
        slot.SetData(msg);
        return slot;
    }

    public void ReciveItem(IXDARO.MessageSlot slot)
    {
        // Saved for ResultReciveItem, which receives only the reply and not the slot.
        _currnetSlot = slot;

        JsonWriter inner = NetUtil.GetDefaultJsonWriter(7010);
        inner.WritePropertyName("message_no");
        inner.Write(slot.data.messageNo);
        inner.WriteObjectEnd();
        ScreenLock.Instance.Lock();

        Connector.Instance.Query(inner.ToString(), this.gameObject, "ResultReciveItem", "ShowMessageRetryIgnore", true);
    }

    void ResultReciveItem(Result res)
    {
        ScreenLock.Instance.UnLock();
        int status = (int)res.output["status"];
        if (status != 200)
        {
            if (NetErrorManager.CheckCommonError(status))
                return;

            Popup.Show(DataString.Get("NET_ERROR") + " ResultReciveItem  " + status.ToString());
            return;
        }
        // add_cnt is only the amount shown in the popup, while item_cnt is what AddItem and the
        // item log receive; for example, add_cnt 5 shows 5 whatever item_cnt holds.
        int itemNo = (int)res.output["data"]["item_no"];
        int itemInfoNo = (int)res.output["data"]["item_info_no"];
        int itemAddCnt = (int)res.output["data"]["add_cnt"];
        int itemCnt = (int)res.output["data"]["item_cnt"];

        // The slot is cleared before the item is added, so its row already shows no item when the
        // popup appears.
        _currnetSlot.OnReceivedItem();

        ItemInfo item = GameInfo.Instance.mUserInfo.AddItem(itemNo, itemInfoNo, itemCnt);
        Popup.Show(DataString.Get("RECIVE_ITEM", "<>ITEM<>", item.mForm.name, "<>EA<>", itemAddCnt));

        CheckGrowthyMoneyLog((int)res.output["message_type"], itemNo.ToString(), itemCnt);

        //[@3.70.2][UNITYPJM-123] 기쁜글 : 수령 개별 적용 ( O )
        GrowthyController.SendGrowthySocialLog("7", string.Empty);

        GrowthyController.SendGrowthyItemlLog("1", itemInfoNo.ToString(), string.Empty, itemCnt, string.Empty);
    }
    private bool isHaveItem()
    {
        if (slots == null)
            return false;
        foreach (IXDARO.MessageSlot slot in slots)
        {
            // Positive item numbers only; slots cleared after a claim hold -1 and are skipped.
            if (slot.data.itemInfoNo > 0)
                return true;
        }
        return false;
    }

    void CrossPromotion(GameObject go)
    {
        Debug.Log("into CrossPromotion !!!");
        LineAdsExtenstion.Instance.OpenOfferwall();
    }

    void ReciveItemAll(GameObject go)
    {
        // The check is local, so no request is sent when no row has an item.
        if (isHaveItem() == false)
        {
            Popup.Show(DataString.Get("RECIVE_ITEM_ALL_NO_HAVE"));
            return;
        }
        JsonWriter inner = NetUtil.GetDefaultJsonWriter(7020);
        inner.WriteObjectEnd();
        ScreenLock.Instance.Lock();

        Connector.Instance.Query(inner.ToString(), this.gameObject, "ResultReciveItemAll", "ShowMessageRetryIgnore", true);
    }

    void ResultReciveItemAll(Result res)
    {
        ScreenLock.Instance.UnLock();
        int status = (int)res.output["status"];
        Debug.Log("ResultReciveItemAll[" + status + "]");
        if (status != 200)
        {
            if (NetErrorManager.CheckCommonError(status))
                return;

            Popup.Show(DataString.Get("NET_ERROR") + " ResultReciveItemAll  " + status.ToString());
            return;
        }

        // Each returned entry carries its own message_type, which is passed on per item.
        JsonData datItems = res.output["data"]["items"];
        int count = datItems.Count;
        for (int i = 0; i < count; ++i)
        {
            Int32 itemNo = (Int32)datItems[i]["item_no"];
            Int32 itemInfoNo = (Int32)(datItems[i]["item_info_no"]);
            Int32 itemCnt = (Int32)(datItems[i]["item_cnt"]);
            Debug.Log("itemNo[" + itemNo + "]");
            Debug.Log("itemInfoNo[" + itemInfoNo + "]");
            Debug.Log("itemCnt[" + itemCnt + "]");

            GameInfo.Instance.mUserInfo.AddItem(itemNo, itemInfoNo, itemCnt);

            Debug.Log("message_type[" + datItems[i]["message_type"] + "]");
            CheckGrowthyMoneyLog((Int32)datItems[i]["message_type"], itemNo.ToString(), itemCnt);
            GrowthyController.SendGrowthyItemlLog("1", itemInfoNo.ToString(), string.Empty, itemCnt, string.Empty);
        }

        // An empty items array still counts as success but shows the no-item popup.
        if (count > 0)
        {
            Popup.Show(DataString.Get("RECIVE_ITEM_ALL"));
        }
        else
        {
            Popup.Show(DataString.Get("RECIVE_ITEM_ALL_NO_HAVE"));
        }

        allReceiveBtn.spriteName = "btn_all_accept_dis";

        // Every slot is cleared, not only those matching the reply, and one social log call is
        // sent per slot, so a list of 4 rows sends 4 calls.
        foreach (IXDARO.MessageSlot slot in slots)
        {
            slot.OnReceivedItem();
            //[@3.70.2][UNITYPJM-123] 기쁜글 : 수령 개별 적용 ( O )
            GrowthyController.SendGrowthySocialLog("7", string.Empty);
        }
    }

    void CheckGrowthyMoneyLog(Int32 msgType, string pCode, Int32 count)
    {
        switch (msgType)
        {
            case 200:
            case 201:
            case 202:
            case 203:
            case 204:
            case 205:
            case 206:
            case 104:
                break;
        }
    }
}
