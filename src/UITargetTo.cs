using UnityEngine;

/// <summary>
/// Put on the content of a draggable panel: scrolls the panel so that targetObject comes to the
/// panel's centre. Setting a new target scrolls to it on the next update (e.g. the newest chat
/// line); Recenter() scrolls at once.
/// </summary>
public class UITargetTo : MonoBehaviour
{
	UIDraggablePanel mDrag;
	GameObject mTarget;
	bool mDirty = false;

	public GameObject targetObject
	{
		get { return mTarget; }
		set
		{
			mTarget = value;
			mDirty = true;
		}
	}

	void LateUpdate()
	{
		if (mDirty)
			Recenter();
	}

	public void Recenter()
	{
		mDirty = false;

		if (mTarget == null)
			return;

		if (mDrag == null)
		{
			mDrag = NGUITools.FindInParents<UIDraggablePanel>(gameObject);
			if (mDrag == null)
			{
				Debug.LogWarning(GetType() + " requires " + typeof(UIDraggablePanel) + " on a parent object in order to work");
				return;
			}
		}

		Vector4 clip = mDrag.panel.clipRange;
		Transform dt = mDrag.panel.cachedTransform;
		Vector3 center = dt.localPosition;
		center.x += clip.x;
		center.y += clip.y;
		if (dt.parent != null)
			center = dt.parent.TransformPoint(center);

		Vector3 offset = dt.InverseTransformPoint(mTarget.transform.position) - dt.InverseTransformPoint(center);
		if (mDrag.scale.x == 0f) offset.x = 0f;
		if (mDrag.scale.y == 0f) offset.y = 0f;
		if (mDrag.scale.z == 0f) offset.z = 0f;

		mDrag.MoveRelative(-offset);
		mDrag.RestrictWithinBounds(true);
	}
}
