/*
 * Holds at most one avatar, built from an avatar id under this object and replaced on each
 * SetAvatar call.
 */
using UnityEngine;

/// <summary>
/// 마을 아바타
/// </summary>
public class VillageAvatar : MonoBehaviour {

	//아바타
    AvatarBone _avatar = null;

    public GameObject _shadow;

	//아바타 자식으로 load

    /// <summary>
    /// 해당 Avatar Id로 아바타를 만든다.
    /// </summary>
    /// <param name="_avaid"></param>
    public void SetAvatar(string _avaid)
    {
        // Unity destroys the old avatar at the end of the frame, so both exist briefly, while
        // _avatar points to the new one at once.
        if (_avatar != null)
        {
            Destroy(_avatar.gameObject);
        }

        _avatar = MakeVillageAvatar(_avaid, gameObject.transform, false, _shadow);
    }

    AvatarBone MakeVillageAvatar(string avaid, Transform parent,bool isBack, GameObject _sha)
    {
        // Clones the AvatarBoneWidthUI prefab from the UI_LV1 bundle and resets its local scale
        // and position so it sits at the parent's origin.
        GameObject obj = Instantiate(ABManager.Instans.Get<GameObject>("UI_LV1", "AvatarBoneWidthUI")) as GameObject;
        AvatarBone ab = obj.GetComponent<AvatarBone>();
        ab.transform.parent = parent;
        ab.transform.localScale = Vector3.one;
        ab.transform.localPosition = Vector3.zero;

        ab.eAvatar.isBack = isBack;
        ab.eAvatar.makeVillageAvatar(avaid, _sha);

        return ab;
    }

    public bool IsHaveAvatar()
    {
        if (_avatar != null)
            return true;

        return false;
    }

	
}
