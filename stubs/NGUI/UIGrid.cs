// Stand-in for NGUI's UIGrid: lays its children out in cells (cellWidth by cellHeight, maxPerLine a line, optionally sorted by name).
using System.Collections.Generic;
using UnityEngine;

public class UIGrid : MonoBehaviour
{
	public enum Arrangement
	{
		Horizontal,
		Vertical,
	}

	public Arrangement arrangement = Arrangement.Horizontal;
	/// Cells a line (0 = one line).
	public int maxPerLine = 0;
	public float cellWidth = 200f;
	public float cellHeight = 200f;
	/// Set to lay the children out on the next update.
	public bool repositionNow = false;
	/// Whether children are placed in order of their names.
	public bool sorted = false;
	/// Whether inactive children are skipped.
	public bool hideInactive = true;

	bool mStarted = false;

	void Start ()
	{
		mStarted = true;
		Reposition();
	}

	void Update ()
	{
		if (repositionNow)
		{
			repositionNow = false;
			Reposition();
		}
	}

	public static int SortByName (Transform a, Transform b) { return string.Compare(a.name, b.name); }

	/// Places the children in cells from the grid's origin, rightwards and downwards. Before the
	/// grid has started it only asks for a layout on the first update.
	public void Reposition ()
	{
		if (!mStarted)
		{
			repositionNow = true;
			return;
		}

		Transform myTrans = transform;
		List<Transform> list = new List<Transform>();

		for (int i = 0; i < myTrans.childCount; ++i)
		{
			Transform t = myTrans.GetChild(i);
			if (t && (!hideInactive || NGUITools.GetActive(t.gameObject))) list.Add(t);
		}
		if (sorted) list.Sort(SortByName);

		int x = 0;
		int y = 0;

		for (int i = 0; i < list.Count; ++i)
		{
			Transform t = list[i];
			float depth = t.localPosition.z;
			t.localPosition = (arrangement == Arrangement.Horizontal) ?
				new Vector3(cellWidth * x, -cellHeight * y, depth) :
				new Vector3(cellWidth * y, -cellHeight * x, depth);

			if (++x >= maxPerLine && maxPerLine > 0)
			{
				x = 0;
				++y;
			}
		}

		UIDraggablePanel drag = NGUITools.FindInParents<UIDraggablePanel>(gameObject);
		if (drag != null) drag.UpdateScrollbars(true);
	}
}
