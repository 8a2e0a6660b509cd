/*
 * Shows a level-up popup. Run fills in the label, creates the avatar if needed, plays an effect
 * and resets the tween box. Update then starts the tween once, as soon as the avatar reports that
 * it is done.
 */
using UnityEngine;
using ZALLEREX;

public class ChapterFormHeroLvUp : ETweenBox {

	public GameObject avatarHolder;
	public UILabel txt;
	public GameObject fxEffectBox;

	EAvatar avatar;
	bool isStarted = false;

	public void Run(string avaid, string name, int lv)
	{
		isStarted = false;
		gameObject.SetActive (true);
		// The avatar is created only while the holder has no children, so later runs reuse the
		// avatar that was built first.
		if (avatarHolder.transform.childCount == 0) {
			avatar = AvatarUtil.MakeAvatar (avaid, avatarHolder.transform, false) as EAvatar;
		}
		avatar.alpha = 0f;
		txt.text = DataString.Get ("BT_REWARD_LEVELUP", "<>NAME<>", name, "<>LV<>", lv);
		
		UIUtil.MakeEffectFX ("e_9007", fxEffectBox);
		base.SetDefault ();
	}

	void Update()
	{
		if (isStarted) {
			return;
		}
		if (avatar.isDone) {
			base.Run ();
			isStarted = true;
		}
	}
}
