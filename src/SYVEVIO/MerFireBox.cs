namespace SYVEVIO
{
	/// <summary>
	/// One picked mercenary of the dismiss list in PopupMerFire.
	/// </summary>
	public class MerFireBox : MerPickBox
	{
		protected override void GiveBack()
		{
			PopupMerFire popup = NGUITools.FindInParents<PopupMerFire>(gameObject);
			if (popup != null)
				popup.UnSelect(slot, this);
		}
	}
}
