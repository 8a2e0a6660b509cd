// Stand-in for NGUI's UICheckbox: a toggle (or radio button) that shows its check sprite and reports each state change.
using UnityEngine;

public class UICheckbox : MonoBehaviour
{
	/// The checkbox whose change is being reported.
	public static UICheckbox current;

	public delegate void OnStateChange (bool state);

	public UISprite checkSprite;
	public bool instantTween = false;
	public bool startsChecked = true;
	/// Checkboxes under the same root act as radio buttons.
	public Transform radioButtonRoot;
	public bool optionCanBeNone = false;
	/// Object that gets functionName(bool) on a change (this object when not set).
	public GameObject eventReceiver;
	public string functionName = "OnActivate";
	public OnStateChange onStateChange;

	bool mChecked = true;
	bool mStarted = false;

	/// Whether the box is checked. Setting it reports the change.
	public bool isChecked
	{
		get { return mChecked; }
		set { if (radioButtonRoot == null || value || optionCanBeNone || !mStarted) Set(value); }
	}

	void Awake ()
	{
		if (checkSprite != null) checkSprite.alpha = startsChecked ? 1f : 0f;
	}

	void Start ()
	{
		if (eventReceiver == null) eventReceiver = gameObject;
		mChecked = !startsChecked;
		mStarted = true;
		Set(startsChecked);
	}

	/// A tap flips the box.
	void OnClick () { if (enabled) isChecked = !isChecked; }

	void Set (bool state)
	{
		if (!mStarted)
		{
			mChecked = state;
			startsChecked = state;
			if (checkSprite != null) checkSprite.alpha = state ? 1f : 0f;
		}
		else if (mChecked != state)
		{
			// Uncheck the other radio buttons
			if (radioButtonRoot != null && state)
			{
				UICheckbox[] cbs = radioButtonRoot.GetComponentsInChildren<UICheckbox>(true);

				for (int i = 0, imax = cbs.Length; i < imax; ++i)
				{
					UICheckbox cb = cbs[i];
					if (cb != this && cb.radioButtonRoot == radioButtonRoot) cb.Set(false);
				}
			}

			mChecked = state;

			if (checkSprite != null)
			{
				if (instantTween) checkSprite.alpha = mChecked ? 1f : 0f;
				else TweenAlpha.Begin(checkSprite.gameObject, 0.15f, mChecked ? 1f : 0f);
			}

			current = this;
			if (onStateChange != null) onStateChange(mChecked);

			if (eventReceiver != null && !string.IsNullOrEmpty(functionName))
				eventReceiver.SendMessage(functionName, mChecked, SendMessageOptions.DontRequireReceiver);
			current = null;
		}
	}
}
