/*
 * Shows one mercenary reward. Run removes any avatar left by an earlier call, builds a new one
 * under avatarHolder, fills in the name, level, battle-type and grade sprites, and then starts the
 * inherited parameterless Run.
 */
using UnityEngine;

public class ChapterFormRewardMer : ETweenBox {
	public UISprite battleTypeIcon;
	public UILabel nameTxt;
	public GameObject avatarHolder;
	public UISprite gradeIcon;
	
	private IAvatar _avt;
	
	public void Run(MercenaryInfo mer) {
		// The earlier avatar is destroyed so that rerunning the panel does not stack avatars under
		// avatarHolder.
		if(_avt != null) {
			Object.Destroy(_avt.GameObject());
		}
		gameObject.SetActive(true);
		
		_avt = AvatarUtil.MakeAvatar(mer.mForm.avaid, avatarHolder.transform, false);
		nameTxt.text = mer.mForm.name + " Lv" + mer.mLevel;
		
		battleTypeIcon.spriteName = MercenaryUtil.GetBattleTypeUIString(mer.mForm.battleType, mer.mForm.attackType);
		battleTypeIcon.MakePixelPerfect();
		
		gradeIcon.spriteName = "mer_star_" + mer.mForm.grade;
		gradeIcon.MakePixelPerfect();
		gradeIcon.transform.localScale *= 1.5f;
		
		Run();
	}
}
