// Stand-in for NGUI's UIButton: a button that can be switched off; a disabled button takes no taps and shows disabledColor.
using UnityEngine;

public class UIButton : UIButtonColor
{
	public Color disabledColor = Color.grey;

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
			bool was = isEnabled;
			mEnabled = value;
			Collider col = GetComponent<Collider>();
			if (col != null) col.enabled = value;
			if (was != value) SetColor(value ? defaultColor : disabledColor);
		}
	}
}
