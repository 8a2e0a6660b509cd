using UnityEngine;

/// <summary>
/// Sort button of the mercenary and friend lists. sortName ("lv", "grade" or "type") tells the
/// list how to order; a tap sends Sort with this button to target, and the list lights the chosen
/// button through OnSelected.
/// </summary>
public class InnSortButton : MonoBehaviour
{
	public string sortName;
	public UISprite btnSprite;
	public GameObject target;
	public string functionName = "Sort";

	public void OnSelected(bool select)
	{
		if (btnSprite == null)
			return;

		string baseName = GetSpriteBase();
		if (baseName == null)
			return;
		btnSprite.spriteName = baseName + (select ? "_up" : "_dis");
	}

	/// <summary>
	/// Same sprites as the inn's level/rank/type buttons: "uil_btn_level_up", "uil_btn_rank_dis"...
	/// </summary>
	string GetSpriteBase()
	{
		switch (sortName)
		{
		case "lv":
			return "uil_btn_level";
		case "grade":
			return "uil_btn_rank";
		case "type":
			return "uil_btn_type";
		}
		return null;
	}

	void OnClick()
	{
		if (target == null)
			return;
		target.SendMessage(functionName, this, SendMessageOptions.DontRequireReceiver);
	}
}
