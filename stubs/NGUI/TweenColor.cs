// Stand-in for NGUI's TweenColor: tweens the colour of the widget on its object.
using UnityEngine;

public class TweenColor : UITweener
{
	public Color from = Color.white;
	public Color to = Color.white;

	UIWidget mWidget;

	void Awake () { mWidget = GetComponentInChildren<UIWidget>(); }

	/// Current colour of the widget this tween drives.
	public Color color
	{
		get
		{
			if (mWidget == null) mWidget = GetComponentInChildren<UIWidget>();
			return (mWidget != null) ? mWidget.color : Color.black;
		}
		set
		{
			if (mWidget == null) mWidget = GetComponentInChildren<UIWidget>();
			if (mWidget != null) mWidget.color = value;
		}
	}

	protected override void OnUpdate (float factor, bool isFinished) { color = Color.Lerp(from, to, factor); }

	/// Starts a tween from the current colour to color over duration seconds.
	public static TweenColor Begin (GameObject go, float duration, Color color)
	{
		TweenColor comp = UITweener.Begin<TweenColor>(go, duration);
		comp.from = comp.color;
		comp.to = color;
		comp.EndIfInstant();
		return comp;
	}
}
