/*
 * Forwards clicks to the Villiage object by method name and, at start, shows the new mark when an
 * incomplete achievement can be completed.
 */
using UnityEngine;

using static Message;


public class VilliageAnQtBtn : MonoBehaviour
{
    public Villiage main;
    public string methodName;
    public GameObject markNew;

    void Start()
    {
        markNew.SetActive(CheckNewAchieve());
    }

    private bool CheckNewAchieve()
    {
        int lastType = -1;
        AchieveManager user = GameInfo.Instance.mUserInfo.mAchieve;

        foreach (System.Collections.Generic.KeyValuePair<int, DataFormAchieve> temp in GameData.Instance.mAchieve.list)
        {
            if (temp.Value.isComplete)
                continue;

            // Consecutive entries of one type are checked only at the first incomplete one; types
            // 22, 4, 6 and 8 are checked for every entry.
            if (lastType == temp.Value.type && temp.Value.type != 22 && temp.Value.type != 4 && temp.Value.type != 6 && temp.Value.type != 8)
                continue;

            lastType = temp.Value.type;
            // Returns at the first completable entry, so the remaining entries are not examined.
            if (DataAchieve.IsCanComplete(temp.Value, user))
            {
                return true;
            }
        }

        return false;
    }

    void OnClick()
    {
        main.gameObject.SendMessage(methodName);
    }
}
