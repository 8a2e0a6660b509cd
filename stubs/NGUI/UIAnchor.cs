// Stand-in for NGUI's UIAnchor: pins its object to a side of the camera view; holds its settings as plain values.
using UnityEngine;

public class UIAnchor : MonoBehaviour
{
	public enum Side
	{
		BottomLeft,
		Left,
		TopLeft,
		Top,
		TopRight,
		Right,
		BottomRight,
		Bottom,
		Center,
	}

	/// Camera whose view the object is pinned to.
	public Camera uiCamera = null;
	public Side side = Side.Center;
	public bool halfPixelOffset = true;
	public Vector2 relativeOffset = Vector2.zero;
}
