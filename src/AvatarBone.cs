/*
 * Drives one avatar's display: it plays animations through the linked eAvatar and shows or hides
 * marks on top of it (battle-type badge, leader or friend title, stat up/down arrows).
 */
using UnityEngine;

public class AvatarBone : MonoBehaviour
{
    public EAvatar eAvatar;
    public GameObject revivalBox;
    public UILabel rivivalTxt;
    public UISprite title;
    public UISprite typebadge;
    public GameObject markStatUp;
    public GameObject markStatDown;
    private MercenaryInfo _mer;
    private int _revivalTime = -1;

    public void SetRivivalTime(MercenaryInfo mer)
    {
        _mer = mer;
        if (_mer != null && _mer.canUse == false)
        {
        }
    }

    public void SetType(int battleType, int attackType)
    {
        typebadge.gameObject.SetActive(true);
        typebadge.spriteName = MercenaryUtil.GetBattleTypeUIString(battleType, attackType);
    }

    /// <summary>
    /// A value of 1 shows only the up arrow and -1 shows only the down arrow; any other value, such
    /// as 0, hides both.
    /// </summary>
    public void SetStatUpMark(int val)
    {
        markStatUp.SetActive(val == 1);
        markStatDown.SetActive(val == -1);
    }

    /// <summary>
    /// The leader and friend marks share the title sprite, so whichever setter runs last wins;
    /// MakePixelPerfect resizes the sprite to its native size after the swap.
    /// </summary>
    public void SetLeaderMark()
    {
        title.gameObject.SetActive(true);
        title.spriteName = "position_leader_mark";
        title.MakePixelPerfect();
    }

    public void SetFriendMark()
    {
        title.gameObject.SetActive(true);
        title.spriteName = "position_friend_mark";
        title.MakePixelPerfect();
    }

    void OnGUI()
    {
        if (_mer == null)
            return;
    }

    /// <summary>
    /// Each SetAni method passes one of eAvatar's action constants to act.
    /// </summary>
    public void SetAniStay()
    {
        eAvatar.act(eAvatar.ACT_STAY);
    }

    public void SetAniTired()
    {
        eAvatar.act(eAvatar.ACT_TIRED);
    }

    public void SetAniDamaged()
    {
        eAvatar.act(eAvatar.ACT_DAMAGED);
    }

    public void SetAniSkill()
    {
        eAvatar.act(eAvatar.ACT_SKILL);
    }

    public void SetAniAttack()
    {
        eAvatar.act(eAvatar.ACT_ATTACK);
    }

    public void SetPopup(bool _view)
    {
        eAvatar.isPopup = _view;
    }
}
