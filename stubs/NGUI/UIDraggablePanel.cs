// Stand-in for NGUI's UIDraggablePanel: a scrollable clipped panel; dragging moves it (and its clip rectangle) by plain offsets and reports the end of a drag.
using UnityEngine;

public class UIDraggablePanel : IgnoreTimeScale
{
	public delegate void OnDragFinished ();

	/// Movement allowed on each axis (1 = free, 0 = locked).
	public Vector3 scale = Vector3.one;
	/// Set to move back to the start position on the next update.
	public bool repositionClipping = false;
	/// Called when a drag ends.
	public OnDragFinished onDragFinished;

	Transform mTrans;
	UIPanel mPanel;
	bool mPressed = false;
	bool mHasStart = false;
	Vector3 mStartPos;

	/// The panel that is dragged.
	public UIPanel panel
	{
		get
		{
			if (mPanel == null)
			{
				mPanel = GetComponent<UIPanel>();
				if (mPanel == null) mPanel = gameObject.AddComponent<UIPanel>();
			}
			return mPanel;
		}
	}

	Transform cachedTransform { get { if (mTrans == null) mTrans = transform; return mTrans; } }

	void Awake () { RememberStart(); }

	void Start () { RememberStart(); }

	void RememberStart ()
	{
		if (mHasStart) return;
		mHasStart = true;
		mStartPos = cachedTransform.localPosition;
	}

	void LateUpdate ()
	{
		if (repositionClipping)
		{
			repositionClipping = false;
			ResetPosition();
		}
	}

	/// Moves the panel by the given local offset, the clip rectangle the opposite way so the
	/// view stays put.
	public void MoveRelative (Vector3 relative)
	{
		RememberStart();
		cachedTransform.localPosition += relative;
		Vector4 cr = panel.clipRange;
		cr.x -= relative.x;
		cr.y -= relative.y;
		panel.clipRange = cr;
		UpdateScrollbars(false);
	}

	/// Moves the panel so that it is the given offset from its start position.
	public void MoveAbsolute (Vector3 absolute)
	{
		RememberStart();
		Vector3 offset = cachedTransform.localPosition - mStartPos;
		MoveRelative(absolute - offset);
	}

	/// Scrolls back to the start position.
	public void ResetPosition ()
	{
		MoveAbsolute(Vector3.zero);
	}

	/// Keeps the content inside the panel. Nothing is measured, so nothing moves.
	public bool RestrictWithinBounds (bool instant)
	{
		return false;
	}

	/// Brings the scroll bars in line with the content. Nothing is measured, so they keep their values.
	public void UpdateScrollbars (bool recalculateBounds)
	{
	}

	/// Starts or ends a drag; the end reports onDragFinished.
	public void Press (bool pressed)
	{
		if (!enabled || !gameObject.activeInHierarchy) return;
		bool was = mPressed;
		mPressed = pressed;
		if (was && !pressed && onDragFinished != null) onDragFinished();
	}

	/// Drags the content by delta (local units), on the axes scale allows.
	public void Drag (Vector2 delta)
	{
		if (!enabled || !gameObject.activeInHierarchy) return;
		MoveRelative(new Vector3(delta.x * scale.x, delta.y * scale.y, 0f));
	}
}
