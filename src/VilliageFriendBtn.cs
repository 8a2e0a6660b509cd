/*
 * Shows a new mark on the friend button when friend invitations are pending. Through static state,
 * it queries the server at most once per 60 seconds across all instances.
 */
using UnityEngine;
using LitJson;

public class VilliageFriendBtn : MonoBehaviour
{
    public GameObject newMark;
    public Villiage main;
    public string methodName;

    /// <summary>
    /// Static, so the value persists across scene loads; once true, Start skips the query until
    /// Reset clears it.
    /// </summary>
    public static bool hasNewInvitatiion = false;
    static int lastSendTime = 0;

    public static void Reset()
    {
        hasNewInvitatiion = false;
        lastSendTime = 0;
    }

    void Start()
    {
        newMark.SetActive(hasNewInvitatiion);

        if (hasNewInvitatiion)
            return;

        // Throttle on server time: with lastSendTime 1000, a query fires at 1061 but not at 1060.
        if (lastSendTime + 60 < GameInfo.Instance.GetCurrentUnixTime())
        {
            lastSendTime = GameInfo.Instance.GetCurrentUnixTime();
            LoadInviteList();
        }
    }

    void LoadInviteList()
    {
        JsonWriter writer = NetUtil.GetDefaultJsonWriter(5015);

        writer.WritePropertyName("type");
        writer.Write(0);//0=전체목록, 1=우선목록, 2=기다림

        writer.WriteObjectEnd();
        Connector.Instance.Query(writer.ToString(), gameObject, "ResultInviteList", "ShowMessageIgnoreWithoutLock", true);
    }

    void ResultInviteList(Result res)
    {
        int status = (int)res.output["status"];
        Debug.Log("ResultInviteList:[" + status + "]");

        if (status != 200)
        {
            // Statuses NetErrorManager recognizes return quietly; other failures show a popup and
            // leave the mark unchanged.
            if (NetErrorManager.CheckCommonError(status))
            {
                return;
            }
            Popup.Show(DataString.Get("NET_ERROR") + " ResultInviteList  " + status);
            return;
        }

        int ilCnt = (int)res.output["data"]["count"];

        Debug.Log("cnt:[" + ilCnt + "]");
        // Any count above zero sets the shared flag.
        hasNewInvitatiion = ilCnt > 0;
        newMark.SetActive(hasNewInvitatiion);
    }

    void OnClick()
    {
        main.gameObject.SendMessage(methodName);
    }
}
