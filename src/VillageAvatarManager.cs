/*
 * Places avatars for the saved battle formation into six village slots, then adds a friend's
 * avatar when a friend battle is recorded. SetData reads each slot's unit number from PlayerPrefs
 * and maps it to the hero or a mercenary. When nothing was placed, it falls back to the hero in
 * slot 3. It then calls SetFriend, which depends on the slots SetData filled.
 */
using UnityEngine;

public class VillageAvatarManager : MonoBehaviour
{
    /// <summary>
    /// Six slots indexed row * 2 + column, with rows 0 to 2 and columns 0 to 1.
    /// </summary>
    public VillageAvatar[] vilAvatar = new VillageAvatar[6];

    public void SetData()
    {
        EAvatar.ResetAvatarData();

        // Row and column pairs are read two at a time: (0,0), (0,1), (1,0), (1,1), (2,0), (2,1),
        // giving indexes 0 through 5.
        int[] Line = { 0, 0, 0, 1, 1, 0, 1, 1, 2, 0, 2, 1 };
        int nowPlace = PlayerPrefs.GetInt(PlayerPrefsString.GetBattlePlaceGroup());

        int nopoValue = 0;

        for (int i = 0; i < 12; i += 2)
        {
            int mercenaryNo = PlayerPrefs.GetInt(PlayerPrefsString.GetBattleLoc(nowPlace, Line[i], Line[i + 1]));
            int index = Line[i] * 2 + Line[i + 1];

            // 0 means an empty position; int.MaxValue marks the player's current hero rather than
            // a mercenary number.
            if (mercenaryNo == 0)
                continue;


            if (mercenaryNo == int.MaxValue)
            {
                if (vilAvatar[index] != null)
                {
                    vilAvatar[index].SetAvatar(GameInfo.Instance.mUserInfo.GetCurrentHero().mForm.avaid);
                    nopoValue++;
                }
                continue;
            }

            MercenaryInfo mer = GameInfo.Instance.mUserInfo.GetMercenary(mercenaryNo);

            if (mer == null)
                continue;

            if (vilAvatar[index] != null)
            {
                vilAvatar[index].SetAvatar(mer.mForm.avaid);
                // nopoValue counts avatars actually placed; a mercenary number with no
                // MercenaryInfo adds nothing.
                nopoValue++;
            }
        }

        // With nothing placed, slot 3 (row 1, column 1) shows the current hero.
        if (nopoValue == 0)
        {
            vilAvatar[3].SetAvatar(GameInfo.Instance.mUserInfo.GetCurrentHero().mForm.avaid);
        }


        SetFriend();

    }

    void SetFriend()
    {
        //친구 배틀 
        int friendAvatarID = PlayerPrefs.GetInt(PlayerPrefsString.GetFriendBattleLocAvatarID());
        int isHero = PlayerPrefs.GetInt(PlayerPrefsString.GetIsHeroFriend());

        if (friendAvatarID != 0) //친구와 배틀중일때
        {
            int x = PlayerPrefs.GetInt(PlayerPrefsString.GetFriendBattleLocX());
            int y = PlayerPrefs.GetInt(PlayerPrefsString.GetFriendBattleLocY());
            // Saved x and y use the same row * 2 + column mapping as SetData.
            int index = x * 2 + y;

            if (vilAvatar[index].IsHaveAvatar()) //이미 없는 자리에 친구의 것을 출력
            {
                // The friend goes into the first empty slot and the search stops there, even if
                // the id isn't found in the data; with all six slots full, no friend avatar
                // appears.
                for (int i = 0; i < vilAvatar.Length; i++)
                {
                    if (!vilAvatar[i].IsHaveAvatar())
                    {
                        // isHero equal to 1 selects the hero table; any other value selects the
                        // mercenary table.
                        if (isHero == 1)
                        {
                            DataFormHero hero = GameData.Instance.mHeros.GetHero(friendAvatarID);

                            if (hero != null)
                                vilAvatar[i].SetAvatar(hero.avaid);
                            return;
                        }
                        else
                        {
                            DataFormMercenary mer = GameData.Instance.mMercenaries.GetMercenary(friendAvatarID);

                            if (mer != null)
                                vilAvatar[i].SetAvatar(mer.avaid);
                            return;
                        }
                    }
                }
            }
            else //친구 자리 출력
            {
                if (isHero == 1)
                {
                    DataFormHero hero = GameData.Instance.mHeros.GetHero(friendAvatarID);

                    if (hero != null)
                        vilAvatar[index].SetAvatar(hero.avaid);
                }
                else
                {
                    DataFormMercenary mer = GameData.Instance.mMercenaries.GetMercenary(friendAvatarID);

                    if (mer != null)
                        vilAvatar[index].SetAvatar(mer.avaid);
                }

            }
        }
    }

	
}
