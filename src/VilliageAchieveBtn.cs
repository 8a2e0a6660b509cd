/*
 * Forwards a click to the Villiage object by method name and can report whether some incomplete
 * achievement is ready to complete.
 */
using UnityEngine;

using static Message;

public class VilliageAchieveBtn : MonoBehaviour
{
    public Villiage main;
    public string methodName;
    public GameObject markNew;

	void Start ()
    {
	}

    private bool CheckNewAchieve()
    {
        int lastType = -1;
        AchieveManager user = GameInfo.Instance.mUserInfo.mAchieve;

        foreach (System.Collections.Generic.KeyValuePair<int, DataFormAchieve> temp in GameData.Instance.mAchieve.list)
        {
            if (temp.Value.isComplete)
                continue;

            // Within a run of same-type incomplete entries, only the first is tested, except for
            // types 22, 4, 6 and 8, where every entry is tested.
            if (lastType == temp.Value.type && temp.Value.type != 22 && temp.Value.type != 4 && temp.Value.type != 6 && temp.Value.type != 8)
                continue;

            lastType = temp.Value.type;
            if (DataAchieve.IsCanComplete(temp.Value, user))
            {
                return true;
            }
        }

        return false;
    }

    void OnClick()
    {
        // SendMessage calls methodName on every component of main's GameObject.
        main.gameObject.SendMessage(methodName);
    }
}
