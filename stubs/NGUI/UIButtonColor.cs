// Stand-in for NGUI's UIButtonColor: remembers the normal colour of the button's target widget and its hover/pressed colours.
using UnityEngine;

public class UIButtonColor : MonoBehaviour
{
	/// Object whose widget gets the colours (this object when not set).
	public GameObject tweenTarget;
	public Color hover = new Color(0.6f, 1f, 0.2f, 1f);
	public Color pressed = Color.grey;
	public float duration = 0.2f;

	protected Color mColor = Color.white;
	protected bool mStarted = false;

	/// Colour of the target widget when the button is idle.
	public Color defaultColor
	{
		get { Init(); return mColor; }
		set { Init(); mColor = value; }
	}

	protected void Init ()
	{
		if (mStarted) return;
		mStarted = true;
		if (tweenTarget == null) tweenTarget = gameObject;
		UIWidget widget = tweenTarget.GetComponent<UIWidget>();
		if (widget != null) mColor = widget.color;
	}

	/// Sets the target widget's colour at once.
	protected void SetColor (Color c)
	{
		Init();
		UIWidget widget = tweenTarget.GetComponent<UIWidget>();
		if (widget != null) widget.color = c;
	}
}
