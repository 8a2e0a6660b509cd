/*
 * Message button for the village screen that asks the server for event messages and new mail, each
 * at most once a minute. Event messages are queued and shown as a chain of popups, and once the
 * queue is empty control returns to the village helper. New mail is first looked for in the local
 * message list, and the server is asked only when none there is new. Throttle times and the new
 * flag are static and shared by all instances, while the queues belong to each one.
 */
using System.Collections.Generic;
using LitJson;
using UnityEngine;
using Random = UnityEngine.Random;

public class VilliageMsgBtn : MonoBehaviour
{
    public Villiage main;
    public string methodName;
    public GameObject markNew;
    public static bool hasNew = false;

    private static int lastSendTimeMail;
    private static int lastSendTimeEvent;
    private readonly Queue<string> eventMsgList = new Queue<string>();
    private readonly Queue<string> tutoMsgList = new Queue<string>();

    /// <summary>
    /// Zeroing the timestamps makes the next CheckMessage query the server for both event messages
    /// and mail.
    /// </summary>
    public static void Reset()
    {
        lastSendTimeMail = 0;
        lastSendTimeEvent = 0;
        hasNew = false;
    }

    public void CheckMessage()
    {
        // Event messages are handled first, apart from the mail result below.
        CheckEventMessage();

        markNew.SetActive(false);
        // A new entry in the local list is enough, so no mail query is sent.
        if (CheckNew())
        {
            main.ShowNewMark(hasNew);
            return;
        }

        // With the last send at 950 and the time now 1000, 1010 is not less than 1000, so the
        // cached flag is shown instead of a new query.
        if ((lastSendTimeMail + 60) < GameInfo.Instance.GetCurrentUnixTime())
        {
            lastSendTimeMail = GameInfo.Instance.GetCurrentUnixTime();
            GetHasNewMessage();
        }
        else
        {
            markNew.SetActive(hasNew);
            main.ShowNewMark(hasNew);
        }
    }

    private void CheckEventMessage()
    {
        if ((lastSendTimeEvent + 60) < GameInfo.Instance.GetCurrentUnixTime())
        {
            lastSendTimeEvent = GameInfo.Instance.GetCurrentUnixTime();
            GetEventMessage();
        }
        else
        {
            // Within the minute no request is made and whatever is still queued is shown.
            ShowEventMsg();
        }
    }

    private void GetEventMessage()
    {
        var writer = NetUtil.GetDefaultJsonWriter(7050);
        writer.WriteObjectEnd();
        // The screen stays locked until ResultEventMessage unlocks it.
        ScreenLock.Instance.Lock();

        Connector.Instance.Query(writer.ToString(), gameObject, "ResultEventMessage", "ShowMessageIgnore", true);
    }

    private void ResultEventMessage(Result res)
    {
        ScreenLock.Instance.UnLock();

        // Each entry picks a template: a positive sender adds the nickname, and a positive item
        // number adds the item name and count.
        JsonData summons = res.output["data"]["list"];
        int count = summons.Count;
        for (int i = 0; i < count; i++)
        {
            int sendUserNo = (int)summons[i]["send_user_no"];
            string nick = string.Empty;
            string msg = (string)summons[i]["msg"];
            int itemInfoNo = (int)summons[i]["item_info_no"];
            int itemCnt = (int)summons[i]["item_cnt"];

            if (sendUserNo > 0)
            {
                nick = (string)summons[i]["nick"];
                if (itemInfoNo > 0)
                {
                    eventMsgList.Enqueue(DataString.Get("EVENT_MSG_1_ITEM",
                        "<>NICK<>", nick,
                        "<>MSG<>", msg,
                        "<>ITEM<>", GameData.Instance.mItems.Get(itemInfoNo).name,
                        "<>EA<>", itemCnt.ToString()));
                }
                else
                {
                    eventMsgList.Enqueue(DataString.Get("EVENT_MSG_2", "<>MSG<>", msg));
                }
            }
            else
            {
                if (itemInfoNo > 0)
                {
                    eventMsgList.Enqueue(DataString.Get("EVENT_MSG_2_ITEM",
                        "<>MSG<>", msg,
                        "<>ITEM<>", GameData.Instance.mItems.Get(itemInfoNo).name,
                        "<>EA<>", itemCnt.ToString()));
                }
                else
                {
                    eventMsgList.Enqueue(DataString.Get("EVENT_MSG_2", "<>MSG<>", msg));
                }
            }
        }

        // Attached items go into the user's inventory separately from the message texts.
        summons = res.output["data"]["items"];
        count = summons.Count;
        for (int i = 0; i < count; i++)
        {
            int itemNo = (int)summons[i]["item_no"];
            int itemInfoNo = (int)summons[i]["item_info_no"];
            int itemCnt = (int)summons[i]["item_cnt"];

            GameInfo.Instance.mUserInfo.AddItem(itemNo, itemInfoNo, itemCnt);
        }

        ShowEventMsg();
    }

    private void ShowEventMsg()
    {
        if (eventMsgList.Count == 0)
        {
            main.CheckStartShowHelper();
            return;
        }

        // Each popup's OK calls this method again, so the queue drains one popup at a time.
        Popup.Show(eventMsgList.Dequeue()).clickOk = ShowEventMsg;
    }

    private void GetHasNewMessage()
    {
        var writer = NetUtil.GetDefaultJsonWriter(7005);
        writer.WriteObjectEnd();
        // Unlike the event query, this one does not lock the screen.
        Connector.Instance.Query(writer.ToString(), gameObject, "ResultNewMessage", "ShowMessageIgnoreWithoutLock", true);
    }

    private void ResultNewMessage(Result res)
    {
        // Any positive is_new value counts as new.
        hasNew = (int)res.output["data"]["is_new"] > 0;
        main.ShowNewMark(hasNew);
        markNew.SetActive(hasNew);
        ESoundManager.Instance.Play("event_17");
    }

    private bool CheckNew()
    {
        // Without a loaded local list the caller falls back to the server query.
        if (Message.msgList == null)
        {
            return false;
        }

        foreach (MessageForm f in Message.msgList)
        {
            if (f.isNew)
            {
                hasNew = true;
                markNew.SetActive(hasNew);
                ESoundManager.Instance.Play("event_17");
                return true;
            }
        }

        return false;
    }

    private void OnClick()
    {
        main.gameObject.SendMessage(methodName);
    }

    public void LoadTutoRewardMessage()
    {
        Debug.Log("LoadTutoRewardMessage");
        // This reward request locks the screen until ResultLoadTutoRewardMessage unlocks it.
        var jw = NetUtil.GetDefaultJsonWriter(9030);
        jw.WriteObjectEnd();
        ScreenLock.Instance.Lock();
        Connector.Instance.Query(jw.ToString(), gameObject, "ResultLoadTutoRewardMessage", "ShowMessageIgnore", true);
    }

    private void ResultLoadTutoRewardMessage(Result res)
    {
        ScreenLock.Instance.UnLock();
        Debug.Log("ResultLoadTutoRewardMessage : " + res.data.ToString());

        JsonData itemData = res.output["data"]["item_list"];

        int count = itemData.Count;

        // Item texts are collected inside parentheses after the greeting, separated by the dot
        // string.
        string msg = DataString.Get("LINE_YUNA_TUTORIAL_GIFT_MENT")+"\n(";

        for (int i = 0; i < count; i++)
        {
            int itemNo = (int)itemData[i]["item_no"];
            int itemInfoNo = (int)itemData[i]["item_info_no"];
            int itemCnt = (int)itemData[i]["item_cnt"];

            GameInfo.Instance.mUserInfo.AddItem(itemNo, itemInfoNo, itemCnt);

            // Entries with no positive item info number still go into the inventory but add no
            // text.
            if (itemInfoNo > 0)
            {
                msg += DataString.Get("WAVECLEAR_REWARD_ITEM", "<>NAME<>",
                            GameData.Instance.mItems.Get(itemInfoNo).name, "<>EA<>", itemCnt.ToString());

                if (i != count - 1)
                    msg += DataString.Get("LINE_DOT");
            }
        }

        msg += ")";

        // Confirming the reward popup opens the starter pack, and closing that calls
        // main.ShowMessage.
        Popup.Show(msg).clickOk = LoadStarterPack;
    }

    void LoadStarterPack()
    {
        PopupLineStarterPack.Show(PopupLineStarterPack.PackageType.StarterPack).closed = main.ShowMessage;
    }
}
