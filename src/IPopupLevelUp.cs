using UnityEngine;

/// <summary>
/// Level-up popup fed with material items; a mounted item slot calls back here when it is clicked
/// to take the item off again.
/// </summary>
public abstract class IPopupLevelUp : MonoBehaviour
{
	public abstract void OnClickMountedItem(SYVEVIO.InnItemSlot4LvUp item);
}
