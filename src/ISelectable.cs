using DALSATEC;

/// <summary>
/// Something on the placement screen that ClickManager can hold as the current selection.
/// </summary>
public interface ISelectable
{
	ClickManager.SELECT_TYPE GetSelType();
	void UnSelected();
}
