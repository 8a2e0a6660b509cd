namespace SYVEVIO
{
	/// <summary>
	/// One picked mercenary of the merge list in PopupMerSynth.
	/// </summary>
	public class MerSynthBox : MerPickBox
	{
		protected override void GiveBack()
		{
			PopupMerSynth popup = NGUITools.FindInParents<PopupMerSynth>(gameObject);
			if (popup != null)
				popup.UnSelect(slot, this);
		}
	}
}
