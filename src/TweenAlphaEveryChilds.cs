using UnityEngine;

/// <summary>
/// TweenAlpha for a whole group: every widget on the object and under it fades together, not
/// only the first one found.
/// </summary>
public class TweenAlphaEveryChilds : TweenAlpha
{
	UIWidget[] mWidgets;

	/// <summary>
	/// Collects the widgets again; children added after the tween was made are included from then
	/// on.
	/// </summary>
	public void CheckChilds()
	{
		mWidgets = GetComponentsInChildren<UIWidget>(true);
	}

	/// <summary>
	/// Reads the alpha of the first widget; setting it sets every widget.
	/// </summary>
	public new float alpha
	{
		get
		{
			if (mWidgets == null) CheckChilds();
			for (int i = 0; i < mWidgets.Length; i++)
			{
				if (mWidgets[i] != null) return mWidgets[i].alpha;
			}
			return 0f;
		}
		set
		{
			if (mWidgets == null) CheckChilds();
			for (int i = 0; i < mWidgets.Length; i++)
			{
				if (mWidgets[i] != null) mWidgets[i].alpha = value;
			}
		}
	}

	protected override void OnUpdate(float factor, bool isFinished)
	{
		alpha = Mathf.Lerp(from, to, factor);
	}

	/// <summary>
	/// Starts a fade of every widget under go from the current alpha to alpha over duration
	/// seconds.
	/// </summary>
	public new static TweenAlphaEveryChilds Begin(GameObject go, float duration, float alpha)
	{
		TweenAlphaEveryChilds comp = UITweener.Begin<TweenAlphaEveryChilds>(go, duration);
		comp.CheckChilds();
		comp.from = comp.alpha;
		comp.to = alpha;

		if (duration <= 0f)
		{
			comp.Sample(1f, true);
			comp.enabled = false;
		}
		return comp;
	}
}
