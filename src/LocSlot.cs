/*
 * One party slot on a friend's profile. It holds either a mercenary or a hero, builds an avatar
 * object under its own transform for that unit, and opens a detail popup when ShowInfo is called.
 * SelectFriendInfo calls SetInit on every slot before filling any, so each slot starts empty with
 * its collider off; SetAvatar then records the unit, replaces the avatar and turns the collider
 * back on. The isInfoPopup flag on SelectFriendInfo is shared by all slots, so a second popup
 * cannot open until OnClosedPopup clears it.
 */
using UnityEngine;

public class LocSlot : MonoBehaviour
{
	SelectFriendInfo _seletmain;

	private AvatarBone _avatar;
	private bool hasPopup;


	/// <summary>
	/// Null unless the last SetAvatar call passed a mercenary. Each setter clears the other kind,
	/// so at most one of merData and heroData is set at a time.
	/// </summary>
	public MercenaryInfo merData
	{
		get	{ return _merData; }
	}
	public HeroInfo heroData
	{
		get	{ return _heroData; }
	}

    private MercenaryInfo _merData;
    private HeroInfo _heroData;
    private FriendProfileInfo _info;

    /// <summary>
    /// Empties the slot: drops both unit references and the profile, destroys any avatar, and
    /// disables the collider so the empty slot takes no clicks.
    /// </summary>
    public void SetInit()
    {
        _heroData = null;
        _merData = null;
        _info = null;
        if (_avatar != null)
        {
            Destroy(_avatar.gameObject);
        }

        gameObject.GetComponent<BoxCollider>().enabled = false;
    }

    public void SetAvatar(MercenaryInfo _data, string _avaid, FriendProfileInfo info, SelectFriendInfo seletmain)
    {
        _seletmain = seletmain;
        _merData = _data;
        _info = info;
        _heroData = null;
        if (_avatar != null)
        {
            Destroy(_avatar.gameObject);
        }

        // The previous avatar is destroyed just above, so repeated calls do not stack avatars
        // under this slot.
        _avatar = MakeAvatar(_avaid, this.gameObject.transform, false);
        _avatar.SetType(_merData.mForm.battleType, _merData.mForm.attackType);
        gameObject.GetComponent<BoxCollider>().enabled = true;
    }
    public void SetAvatar(HeroInfo _data, string _avaid, FriendProfileInfo info,  SelectFriendInfo seletmain)
    {
        _seletmain = seletmain;
        _heroData = _data;
        _merData = null;
        _info = info;
        if (_avatar != null)
        {
            Destroy(_avatar.gameObject);
        }

        _avatar = MakeAvatar(_avaid, this.gameObject.transform, false);
        _avatar.SetType(_heroData.mForm.battleType, _heroData.mForm.attackType);
        // Only the hero version adds the leader mark; mercenary avatars get the type only.
        _avatar.SetLeaderMark();
        gameObject.GetComponent<BoxCollider>().enabled = true;
    }

    /// <summary>
    /// Instantiates the "AvatarBoneWidthUI" prefab from the "UI_LV1" bundle through ABManager. It
    /// parents the prefab to the slot and resets its scale and position so it sits at the slot
    /// origin, then builds the look from avaid. Both callers pass isBack as false.
    /// </summary>
    AvatarBone MakeAvatar(string avaid, Transform parent, bool isBack)
    {
        GameObject uiGo = GameObject.Instantiate(ABManager.Instans.Get<GameObject>("UI_LV1", "AvatarBoneWidthUI")) as GameObject;

        AvatarBone avatar = uiGo.GetComponent<AvatarBone>();
        avatar.transform.parent = parent;
        avatar.transform.localScale = Vector3.one;
        avatar.transform.localPosition = Vector3.zero;
        avatar.eAvatar.isBack = isBack;
        avatar.eAvatar.MakeFriendProfileAvatar(avaid);

        return avatar;
    }

    public bool IsHaveAvatar()
    {
        if (_avatar != null)
        {
            return true;
        }

        return false;
    }

    /// <summary>
    /// The mercenary is checked first, then the hero. Nothing opens if no unit is set, no owner was
    /// given, or the owner already has a popup open. Setting the flag before showing blocks other
    /// slots, and OnClosedPopup is registered to clear it.
    /// </summary>
    public void ShowInfo()
    {
        Debug.Log("LocSlot.cs > OnClick()");
        if (_merData != null && _seletmain != null && _seletmain.isInfoPopup == false)
        {
            _seletmain.isInfoPopup = true;
            PopupMerInfo.Show(_merData, true).PopupClosed = OnClosedPopup;
        }
        else if (_heroData != null && _seletmain != null && _seletmain.isInfoPopup == false)
        {
            _seletmain.isInfoPopup = true;
            PopupHeroInfo.Show(_heroData).PopupClosed = OnClosedPopup;
        }
    }

    /// <summary>
    /// _seletmain is not null here, because ShowInfo only registers this callback after checking
    /// it.
    /// </summary>
    void OnClosedPopup()
    {
        _seletmain.isInfoPopup = false;
    }
}
