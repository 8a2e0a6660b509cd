/*
 * Quest button that, when it starts, shows a new mark if any unfinished achievement can be
 * completed now, and on click sends its method name to the village object.
 */
using System.Collections.Generic;
using UnityEngine;

public class VilliageQuestBtn : MonoBehaviour
{
    public Villiage main;
    public string methodName;
    public GameObject markNew;

    private void Start()
    {
        markNew.SetActive(CheckNewAchieve());
    }

    private bool CheckNewAchieve()
    {
        int notCompleteType = -1;

        AchieveManager achieve = GameInfo.Instance.mUserInfo.mAchieve;
        Dictionary<int, DataFormAchieve> list = GameData.Instance.mAchieve.list;
        foreach (var a in list)
        {
            if (a.Value.isComplete)
            {
                continue;
            }

            // Within a run of consecutive incomplete entries of one type only the first is tested,
            // except for the four listed types, whose entries are each tested; types A, A, B test
            // the first A and B.
            if (notCompleteType == a.Value.type &&
                a.Value.type != (byte)Common.AchieveType.DailyMission &&
                a.Value.type != (byte)Common.AchieveType.GameTutorial &&
                a.Value.type != (byte)Common.AchieveType.HexaMonsterTutorial &&
                a.Value.type != (byte)Common.AchieveType.HexaMonsterNormal)
            {
                continue;
            }

            notCompleteType = a.Value.type;
            if (DataAchieve.IsCanComplete(a.Value, achieve))
            {
                return true;
            }
        }

        return false;
    }

    private void OnClick()
    {
        main.gameObject.SendMessage(methodName);
    }
}
