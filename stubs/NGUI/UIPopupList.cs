// Stand-in for NGUI's UIPopupList: a drop-down list of items; holds the selection and reports each change.
using System.Collections.Generic;
using UnityEngine;

public class UIPopupList : MonoBehaviour
{
	/// The list whose change is being reported.
	public static UIPopupList current;

	public delegate void OnSelectionChange (string item);

	public List<string> items = new List<string>();
	/// Label that shows the selection.
	public UILabel textLabel;
	/// Object that gets functionName(string) on a change (this object when not set).
	public GameObject eventReceiver;
	public string functionName = "OnSelectionChange";
	public OnSelectionChange onSelectionChange;

	[SerializeField] string mSelectedItem;

	/// Selected item. Setting it shows it in textLabel and reports the change.
	public string selection
	{
		get { return mSelectedItem; }
		set
		{
			if (mSelectedItem != value)
			{
				mSelectedItem = value;
				if (textLabel != null) textLabel.text = value;

				current = this;
				if (onSelectionChange != null) onSelectionChange(mSelectedItem);

				if (eventReceiver == null) eventReceiver = gameObject;
				if (!string.IsNullOrEmpty(functionName))
					eventReceiver.SendMessage(functionName, mSelectedItem, SendMessageOptions.DontRequireReceiver);
				current = null;
			}
		}
	}

	void Start ()
	{
		// Start with the first item when nothing is selected
		if (string.IsNullOrEmpty(mSelectedItem) && items.Count > 0) selection = items[0];
		else if (textLabel != null && !string.IsNullOrEmpty(mSelectedItem)) textLabel.text = mSelectedItem;
	}
}
