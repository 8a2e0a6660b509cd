/*
 * Shows one friend's profile: nickname, leader face, battle-type icon, level and six party slots.
 * SetData chooses the leader by mMerNo, where 0 means a hero, and then SetLocation fills the
 * LocSlot array from locs. Each LocSlot reads and sets isInfoPopup, so only one unit-info popup is
 * open at a time.
 */
using UnityEngine;

public class SelectFriendInfo : MonoBehaviour
{
    public UILabel nickname;
    public UISprite[] faces = new UISprite[2];
    private UISprite face;
    /// <summary>
    /// Indexed like FriendProfileInfo.locs, one slot per party position.
    /// </summary>
    public LocSlot[] avatarslot = new LocSlot[6];
    public UILabel level;
    private bool able_present;

    public UISprite btn_present;
    public UISprite battle_type;

    public bool isInfoPopup = false;

    public void SetData(FriendProfileInfo _info)
    {
        nickname.text = _info.friendNick;

        // mMerNo 0 means the leader is the hero, so the hero form is used; otherwise the mercenary
        // form is used.
        if (_info.mMerNo == 0) // Hero
        {
            DataFormHero data = GameData.Instance.mHeros.GetHero(_info.mHeroInfoNo);
            HeroInfo _hero = new HeroInfo(_info.mHeroNo, data);
            if (_hero != null)
            {
                // setFaceIcon picks the sprite from faces that matches the form's atlas index and
                // returns it through face.
                thumbnailLoader.setFaceIcon(faces, ref face, _hero.mForm.atlas_index);
                face.gameObject.SetActive(true);
                face.spriteName = _hero.mForm.avaid;
                battle_type.spriteName = MercenaryUtil.GetBattleTypeUIString(_hero.mForm.battleType, _hero.mForm.attackType);
                nickname.color = MercenaryUtil.GetMerColorByBattleType(_hero.mForm.battleType);
            }
        }
        else // Mercenaries
        {
            DataFormMercenary data = GameData.Instance.mMercenaries.GetMercenary(_info.mMerInfoNo);
            MercenaryInfo _mer = new MercenaryInfo(_info.mMerNo, data);
            thumbnailLoader.setFaceIcon(faces, ref face, _mer.mForm.atlas_index);
            face.gameObject.SetActive(true);
            face.spriteName = _mer.mForm.avaid;
            battle_type.spriteName = MercenaryUtil.GetBattleTypeUIString(_mer.mForm.battleType, _mer.mForm.attackType);
            nickname.color = MercenaryUtil.GetMerColorByBattleType(_mer.mForm.battleType);
        }
        level.text = DataString.Get("GUILD_SLOT_LEVEL") + _info.mLevel.ToString();

        SetLocation(_info);
    }

    /// <summary>
    /// Clears every slot first so units from the previously shown friend do not stay. Then, per
    /// party value, 0 leaves the slot empty, -1 places the hero, and any other value places the
    /// owned mercenary with that number. A number with no match in mers leaves its slot empty.
    /// </summary>
    void SetLocation(FriendProfileInfo _info)
    {
		int equipCount = 0;

        for (int k = 0; k < avatarslot.Length; ++k)
        {
            avatarslot[k].SetInit();
        }

        for (int i = 0; i < _info.locs.Length; ++i)
        {
            int merNo = _info.locs[i];

            if (merNo == 0)
            {
                avatarslot[i].SetInit();
            }
            else if (merNo == -1)
            {
                if (avatarslot[i] != null)
                {
                    // The hero is rebuilt from the profile's hero numbers and tagged with the
                    // friend's user number before it goes into the slot.
                    HeroInfo hero = new HeroInfo(_info.mHeroNo, GameData.Instance.mHeros.GetHero(_info.mHeroInfoNo));
                    hero.mUserNo = _info.mUserNo;
					avatarslot[i].SetAvatar(hero, hero.mForm.avaid, _info, this);
					++equipCount;
                }
            }
            else
            {
                MercenaryInfo mer;
                foreach (MercenaryInfo m in _info.mers)
                {
                    if (merNo == m.mMerNo)
                    {
                        // A new MercenaryInfo is built from the matched entry's numbers, tagged
                        // with the friend's user and hero numbers.
                        mer = new MercenaryInfo(m.mMerNo, GameData.Instance.mMercenaries.GetMercenary(m.mMerInfoNo));
                        mer.mUserNo = _info.mUserNo;
                        mer.mHeroNo = _info.mHeroNo;
                        if (mer != null && avatarslot[i] != null)
                        {
							avatarslot[i].SetAvatar(mer, mer.mForm.avaid, _info, this);
							++equipCount;

						}
						// Stops at the first mercenary whose number matches.
						break;
                    }
                }
            }
        }
    }

    public void OnClick()
    {

    }
}
