// Stand-in for NGUI's UIImageButton: a button that swaps its target sprite for normal, hover, pressed and disabled; a disabled one takes no taps.
using UnityEngine;

public class UIImageButton : MonoBehaviour
{
	public UISprite target;
	public string normalSprite;
	public string hoverSprite;
	public string pressedSprite;
	public string disabledSprite;

	[SerializeField] bool mEnabled = true;

	/// Whether the button takes taps (it follows the collider when there is one).
	public bool isEnabled
	{
		get
		{
			Collider col = GetComponent<Collider>();
			return (col != null) ? col.enabled : mEnabled;
		}
		set
		{
			mEnabled = value;
			Collider col = GetComponent<Collider>();
			if (col != null) col.enabled = value;
			UpdateImage();
		}
	}

	void OnEnable () { UpdateImage(); }

	void UpdateImage ()
	{
		SetSprite(isEnabled ? normalSprite : disabledSprite);
	}

	void SetSprite (string name)
	{
		if (target != null && !string.IsNullOrEmpty(name))
		{
			target.spriteName = name;
			target.MakePixelPerfect();
		}
	}

	void OnHover (bool isOver)
	{
		if (isEnabled) SetSprite(isOver ? hoverSprite : normalSprite);
	}

	void OnPress (bool pressed)
	{
		if (pressed) SetSprite(pressedSprite);
		else UpdateImage();
	}
}
