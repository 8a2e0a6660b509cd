// Stand-in for NGUI's UIDragPanelContents: passes presses and drags on its object to the draggable panel above it.
using UnityEngine;

public class UIDragPanelContents : MonoBehaviour
{
	/// Panel to drag (the nearest one up the hierarchy when not set).
	public UIDraggablePanel draggablePanel;

	void Start ()
	{
		if (draggablePanel == null) draggablePanel = NGUITools.FindInParents<UIDraggablePanel>(gameObject);
	}

	void OnPress (bool pressed)
	{
		if (enabled && NGUITools.GetActive(gameObject) && draggablePanel != null) draggablePanel.Press(pressed);
	}

	void OnDrag (Vector2 delta)
	{
		if (enabled && NGUITools.GetActive(gameObject) && draggablePanel != null) draggablePanel.Drag(delta);
	}
}
