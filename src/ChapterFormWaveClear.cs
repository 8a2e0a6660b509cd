/*
 * Holds item label and icon references. Run forwards to the inherited parameterless Run.
 */
using UnityEngine;

public class ChapterFormWaveClear : ETweenBox {
	public UILabel itemName;
	public UISprite itemIcon;
	public UILabel desc;
	
	public void Run(ItemInfo item, int exp_, int gold_) {
		Run();
	}
}
