// Stand-in for NGUI's UISpriteAnimation: steps its sprite through the atlas sprites named namePrefix* at framesPerSecond.
using System.Collections.Generic;
using UnityEngine;

public class UISpriteAnimation : MonoBehaviour
{
	[SerializeField] int mFPS = 30;
	[SerializeField] string mPrefix = "";
	[SerializeField] bool mLoop = true;

	UISprite mSprite;
	float mDelta = 0f;
	int mIndex = 0;
	bool mActive = true;
	List<string> mSpriteNames = new List<string>();

	/// Number of frames in the animation.
	public int frames { get { return mSpriteNames.Count; } }

	public int framesPerSecond { get { return mFPS; } set { mFPS = value; } }

	/// Sprites whose names start with this prefix are the frames, in name order.
	public string namePrefix { get { return mPrefix; } set { if (mPrefix != value) { mPrefix = value; RebuildSpriteList(); } } }

	public bool loop { get { return mLoop; } set { mLoop = value; } }

	/// Whether the animation is still running (a non-looping one stops after its last frame).
	public bool isPlaying { get { return mActive; } }

	void Start () { RebuildSpriteList(); }

	void Update ()
	{
		if (mActive && mSpriteNames.Count > 1 && mFPS > 0)
		{
			mDelta += Time.deltaTime;
			float rate = 1f / mFPS;

			if (rate < mDelta)
			{
				mDelta = (rate > 0f) ? mDelta - rate : 0f;

				if (++mIndex >= mSpriteNames.Count)
				{
					mIndex = 0;
					mActive = loop;
				}

				if (mActive)
				{
					mSprite.spriteName = mSpriteNames[mIndex];
					mSprite.MakePixelPerfect();
				}
			}
		}
	}

	/// Collects the frame names from the sprite's atlas.
	void RebuildSpriteList ()
	{
		if (mSprite == null) mSprite = GetComponent<UISprite>();
		mSpriteNames.Clear();

		if (mSprite != null && mSprite.atlas != null)
		{
			List<UIAtlas.Sprite> sprites = mSprite.atlas.spriteList;

			for (int i = 0, imax = sprites.Count; i < imax; ++i)
			{
				UIAtlas.Sprite sprite = sprites[i];
				if (string.IsNullOrEmpty(mPrefix) || sprite.name.StartsWith(mPrefix)) mSpriteNames.Add(sprite.name);
			}
			mSpriteNames.Sort();
		}
	}

	/// Starts the animation again from its first frame.
	public void Reset ()
	{
		mActive = true;
		mIndex = 0;

		if (mSprite != null && mSpriteNames.Count > 0)
		{
			mSprite.spriteName = mSpriteNames[mIndex];
			mSprite.MakePixelPerfect();
		}
	}
}
