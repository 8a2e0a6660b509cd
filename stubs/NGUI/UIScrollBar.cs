// Stand-in for NGUI's UIScrollBar: a scroll position (0-1) and bar size that report each change.
using UnityEngine;

public class UIScrollBar : MonoBehaviour
{
	public delegate void OnScrollBarChange (UIScrollBar sb);

	public OnScrollBarChange onChange;

	[SerializeField] float mScroll = 0f;
	[SerializeField] float mSize = 1f;

	/// Scroll position, 0 to 1. Setting it reports the change.
	public float scrollValue
	{
		get { return mScroll; }
		set
		{
			float val = Mathf.Clamp01(value);
			if (mScroll != val)
			{
				mScroll = val;
				if (onChange != null) onChange(this);
			}
		}
	}

	/// Size of the bar relative to the track, 0 to 1.
	public float barSize
	{
		get { return mSize; }
		set
		{
			float val = Mathf.Clamp01(value);
			if (mSize != val)
			{
				mSize = val;
				if (onChange != null) onChange(this);
			}
		}
	}
}
