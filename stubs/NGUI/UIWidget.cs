// Stand-in for NGUI's UIWidget: base of the widgets; holds colour, alpha, pivot, depth, texture and material as plain values.
using UnityEngine;

public class UIWidget : MonoBehaviour
{
	public enum Pivot
	{
		TopLeft,
		Top,
		TopRight,
		Left,
		Center,
		Right,
		BottomLeft,
		Bottom,
		BottomRight,
	}

	[SerializeField] protected Material mMat;
	[SerializeField] protected Texture mTex;
	[SerializeField] Color mColor = Color.white;
	[SerializeField] Pivot mPivot = Pivot.Center;
	[SerializeField] int mDepth = 0;

	protected Transform mTrans;
	protected UIPanel mPanel;

	/// Colour tint of the widget.
	public Color color { get { return mColor; } set { mColor = value; } }

	/// Alpha of the widget's colour.
	public float alpha
	{
		get { return mColor.a; }
		set { Color c = mColor; c.a = value; mColor = c; }
	}

	/// Point the widget is placed and sized around.
	public Pivot pivot { get { return mPivot; } set { mPivot = value; } }

	/// Draw order among the widgets of a panel.
	public int depth { get { return mDepth; } set { mDepth = value; } }

	public Transform cachedTransform { get { if (mTrans == null) mTrans = transform; return mTrans; } }

	/// Material the widget draws with.
	public virtual Material material { get { return mMat; } set { mMat = value; } }

	/// Texture the widget draws.
	public virtual Texture mainTexture { get { return mTex; } set { mTex = value; } }

	/// Panel the widget belongs to (the nearest UIPanel up the hierarchy).
	public UIPanel panel
	{
		get
		{
			if (mPanel == null) mPanel = NGUITools.FindInParents<UIPanel>(gameObject);
			return mPanel;
		}
		set { mPanel = value; }
	}

	/// Size of the widget relative to its scale.
	public virtual Vector2 relativeSize { get { return Vector2.one; } }

	/// Sets the widget to its natural pixel size. Nothing to fit for a plain widget.
	public virtual void MakePixelPerfect () { }
}
