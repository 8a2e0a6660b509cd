/*
 * Button that shows star points and a coupon mark when it starts, and on click sends its
 * configured method name as a message to the village object.
 */
using LitJson;
using UnityEngine;

public class VilliageMerBtn : MonoBehaviour
{
    public Villiage main;
    public string methodName;
    public GameObject markCoupone;
    public GameObject[] points = new GameObject[5];

    private void Start()
    {
        // The star count wraps at the number of points; with five points, 7 stars lights the first
        // two.
        int starCnt = GameInfo.Instance.mUserInfo.mAchieve.rareMerBuyStar % points.Length;
        for (int i = 0; i < points.Length; i++)
        {
            points[i].SetActive(i < starCnt);
        }

        if (GameInfo.Instance.mUserInfo.GetItemByItemType(15) != null ||
            GameInfo.Instance.mUserInfo.GetItemByItemType(14) != null)
        {
            markCoupone.SetActive(true);
        }
        else
        {
            markCoupone.SetActive(false);
        }
    }

    private void OnClick()
    {
        main.gameObject.SendMessage(methodName);
    }
}
