using System;
using UnityEngine;

/// <summary>
/// Put on the content of a draggable panel (a grid): when a drag ends, the panel is moved so the
/// child nearest the panel's centre (shifted by offSetX) sits in the centre. Recenter(target)
/// centres a given child instead.
/// </summary>
public class UICenterOnChild4ETM : MonoBehaviour
{
	public float springStrength = 8f;
	public float offSetX = 0f;

	/// <summary>
	/// Called when the panel has settled on its new centre.
	/// </summary>
	public Action onFinished;

	UIDraggablePanel mDrag;
	GameObject mCenteredObject;

	bool mMoving = false;
	Vector3 mTargetPos;

	public GameObject centeredObject { get { return mCenteredObject; } }

	void OnEnable()
	{
		Recenter();
	}

	void OnDragFinished()
	{
		if (enabled)
			Recenter();
	}

	public GameObject GetCenterChild()
	{
		return mCenteredObject;
	}

	bool FindPanel()
	{
		if (mDrag != null)
			return true;

		mDrag = NGUITools.FindInParents<UIDraggablePanel>(gameObject);
		if (mDrag == null)
		{
			Debug.LogWarning(GetType() + " requires " + typeof(UIDraggablePanel) + " on a parent object in order to work");
			enabled = false;
			return false;
		}
		mDrag.onDragFinished += OnDragFinished;
		return true;
	}

	/// <summary>
	/// The panel's centre in world space, shifted by offSetX.
	/// </summary>
	Vector3 GetPanelCenter()
	{
		Vector4 clip = mDrag.panel.clipRange;
		Transform dt = mDrag.panel.cachedTransform;
		Vector3 center = dt.localPosition;
		center.x += clip.x + offSetX;
		center.y += clip.y;
		return (dt.parent != null) ? dt.parent.TransformPoint(center) : center;
	}

	/// <summary>
	/// Centres the active child closest to the panel's centre.
	/// </summary>
	public void Recenter()
	{
		if (!FindPanel())
			return;

		Vector3 center = GetPanelCenter();
		float min = float.MaxValue;
		Transform closest = null;
		Transform trans = transform;

		for (int i = 0, imax = trans.childCount; i < imax; ++i)
		{
			Transform t = trans.GetChild(i);
			if (!t.gameObject.activeInHierarchy)
				continue;

			float sqrDist = Vector3.SqrMagnitude(t.position - center);
			if (sqrDist < min)
			{
				min = sqrDist;
				closest = t;
			}
		}

		CenterOn(closest, center, true);
	}

	/// <summary>
	/// Centres target; with animate the panel springs there, otherwise it moves at once.
	/// </summary>
	public void Recenter(Transform target, bool animate)
	{
		if (!FindPanel())
			return;

		CenterOn(target, GetPanelCenter(), animate);
	}

	void CenterOn(Transform target, Vector3 center, bool animate)
	{
		if (target == null)
		{
			mCenteredObject = null;
			return;
		}

		mCenteredObject = target.gameObject;

		Transform dt = mDrag.panel.cachedTransform;
		Vector3 offset = dt.InverseTransformPoint(target.position) - dt.InverseTransformPoint(center);

		// Only the axes the panel may be dragged on are moved.
		if (mDrag.scale.x == 0f) offset.x = 0f;
		if (mDrag.scale.y == 0f) offset.y = 0f;
		if (mDrag.scale.z == 0f) offset.z = 0f;

		mTargetPos = dt.localPosition - offset;

		if (animate)
		{
			mMoving = true;
		}
		else
		{
			mMoving = false;
			mDrag.MoveRelative(mTargetPos - dt.localPosition);
			if (onFinished != null)
				onFinished();
		}
	}

	void Update()
	{
		if (!mMoving || mDrag == null)
			return;

		Transform dt = mDrag.panel.cachedTransform;
		Vector3 current = dt.localPosition;
		Vector3 next = Vector3.Lerp(current, mTargetPos, Mathf.Clamp01(Time.deltaTime * springStrength));

		if (Vector3.SqrMagnitude(next - mTargetPos) < 0.01f)
		{
			next = mTargetPos;
			mMoving = false;
		}

		mDrag.MoveRelative(next - current);

		if (!mMoving && onFinished != null)
			onFinished();
	}
}
