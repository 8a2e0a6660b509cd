// Stand-in for NGUI's UIInput: a text field; holds its text (shown in its label, or the default text when empty), takes typed characters and reports Enter as a submit.
using UnityEngine;

public class UIInput : MonoBehaviour
{
	/// The input whose submit is being reported.
	public static UIInput current;

	public delegate void OnSubmit (string inputString);

	/// Label that shows the text.
	public UILabel label;
	/// Maximum number of characters (0 = any).
	public int maxChars = 0;
	public bool isPassword = false;
	public bool useLabelTextAtStart = false;
	public Color activeColor = Color.white;
	/// Object that gets functionName(string) on a submit (this object when not set).
	public GameObject eventReceiver;
	public string functionName = "OnSubmit";
	public OnSubmit onSubmit;

	string mText = "";
	string mDefaultText = "";
	Color mDefaultColor = Color.white;
	bool mDoInit = true;

	/// Text typed into the field.
	public string text
	{
		get
		{
			if (mDoInit) Init();
			return mText;
		}
		set
		{
			if (mDoInit) Init();
			mText = (value == null) ? "" : value;
			UpdateLabel();
		}
	}

	/// Text the label shows while the field is empty.
	public string defaultText
	{
		get
		{
			if (mDoInit) Init();
			return mDefaultText;
		}
		set
		{
			if (mDoInit) Init();
			mDefaultText = (value == null) ? "" : value;
			UpdateLabel();
		}
	}

	/// Whether the field has the input focus.
	public bool selected
	{
		get { return UICamera.selectedObject == gameObject; }
		set
		{
			if (!value && UICamera.selectedObject == gameObject) UICamera.selectedObject = null;
			else if (value) UICamera.selectedObject = gameObject;
		}
	}

	void Init ()
	{
		mDoInit = false;
		if (label == null) label = GetComponentInChildren<UILabel>();

		if (label != null)
		{
			if (useLabelTextAtStart) mText = label.text;
			mDefaultText = label.text;
			mDefaultColor = label.color;
			label.supportEncoding = false;
		}
	}

	void UpdateLabel ()
	{
		if (label == null) return;
		string shown = string.IsNullOrEmpty(mText) ? mDefaultText : (isPassword ? new string('*', mText.Length) : mText);
		label.supportEncoding = false;
		label.text = shown;
		label.color = (!string.IsNullOrEmpty(mText) || selected) ? activeColor : mDefaultColor;
	}

	/// Characters typed while the field is enabled: backspace deletes, Enter submits.
	void OnInput (string input)
	{
		if (mDoInit) Init();
		if (!enabled || !gameObject.activeInHierarchy || string.IsNullOrEmpty(input)) return;

		for (int i = 0; i < input.Length; ++i)
		{
			char c = input[i];

			if (c == '\b')
			{
				if (mText.Length > 0) mText = mText.Substring(0, mText.Length - 1);
			}
			else if (c == '\r' || c == '\n')
			{
				UpdateLabel();
				Submit();
				return;
			}
			else if (c >= ' ' && (maxChars <= 0 || mText.Length < maxChars))
			{
				mText += c;
			}
		}
		UpdateLabel();
	}

	void Submit ()
	{
		current = this;
		if (onSubmit != null) onSubmit(mText);
		if (eventReceiver == null) eventReceiver = gameObject;
		eventReceiver.SendMessage(functionName, mText, SendMessageOptions.DontRequireReceiver);
		current = null;
		selected = false;
	}
}
