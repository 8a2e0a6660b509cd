using UnityEngine;

/// <summary>
/// Grid that can also slide its children into their new cells instead of placing them at once.
/// </summary>
public class ETMGrid : UIGrid
{
	public float animationTime = 0.2f;

	/// <summary>
	/// Lays the children out like Reposition(); with animate set, each child moves from where it
	/// was to its new cell over animationTime.
	/// </summary>
	public void Reposition(bool animate)
	{
		Transform myTrans = transform;
		int count = myTrans.childCount;
		Vector3[] before = new Vector3[count];
		for (int i = 0; i < count; i++)
		{
			before[i] = myTrans.GetChild(i).localPosition;
		}

		Reposition();

		// Before the grid has started, Reposition only asks for a layout on the first update.
		if (!animate || repositionNow)
			return;

		for (int i = 0; i < count; i++)
		{
			Transform t = myTrans.GetChild(i);
			Vector3 target = t.localPosition;
			if (target == before[i])
				continue;

			t.localPosition = before[i];
			TweenPosition.Begin(t.gameObject, animationTime, target);
		}
	}
}
