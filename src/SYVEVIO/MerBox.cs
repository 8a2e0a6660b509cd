using UnityEngine;

namespace SYVEVIO
{
	/// <summary>
	/// One picked mercenary of the evolve material list in PopupMerEvolve; the empty box shows the
	/// grade the material must have.
	/// </summary>
	public class MerBox : MerPickBox
	{
		public UISprite gradeIcon;

		public void SetGrade(int grade)
		{
			gradeIcon.spriteName = "mer_star_" + grade;
			gradeIcon.MakePixelPerfect();
		}

		protected override void GiveBack()
		{
			PopupMerEvolve popup = NGUITools.FindInParents<PopupMerEvolve>(gameObject);
			if (popup != null)
				popup.UnSelect(slot, this);
		}
	}
}
