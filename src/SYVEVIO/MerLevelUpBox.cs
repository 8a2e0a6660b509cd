namespace SYVEVIO
{
	/// <summary>
	/// One picked mercenary of the level-up material list in PopupMerLevelUp.
	/// </summary>
	public class MerLevelUpBox : MerPickBox
	{
		protected override void GiveBack()
		{
			PopupMerLevelUp popup = NGUITools.FindInParents<PopupMerLevelUp>(gameObject);
			if (popup != null)
				popup.UnSelect(slot, this);
		}
	}
}
