/*
 * Fills the battle start panel with leader and friend skill boxes, a row of item icons and a
 * four-digit minutes:seconds timer, then starts the inherited Run. A null skill hides its own box
 * and moves the other box to x = 0, keeping that box's y and z. Each skill description is built by
 * GameData's additive table from the skill's first additive and its value, turn count and rate.
 */
using UnityEngine;
using System.Collections.Generic;

public class ChapterFormStart : ETweenBox {
	public GameObject leaderBox;
	public UISprite leaderImage;
	public UISprite leaderSkillIcon;
	public UILabel leaderSkillDesc;
	
	public GameObject friendBox;
	public UISprite friendImage;
	public UISprite friendSkillIcon;
	public UILabel friendSkillDesc;
	
	public UISprite[] icons = new UISprite[6];
	public UISprite[] times = new UISprite[4];
	
	public void Run(Dictionary<int, ItemInfo> items, int time, string leaderAvaid, SkillInfo leaderSkill, string friendAvaid, SkillInfo friendSkill) {
		if(leaderSkill != null) {
			thumbnailLoader.setIconAtlas(ref leaderSkillIcon);
			leaderSkillIcon.spriteName = leaderSkill.mForm.icon;
			leaderSkillDesc.text = GameData.Instance.mAdditives.GetAdditiveDesc(leaderSkill.mForm.add1, leaderSkill.add1_value, leaderSkill.add1_turn, leaderSkill.add1_rate);
			leaderImage.spriteName = "battle_lskill_" + leaderAvaid;
			leaderBox.SetActive(true);
		} else {
			leaderBox.SetActive(false);
			friendBox.transform.localPosition = new Vector3(0, friendBox.transform.localPosition.y, friendBox.transform.localPosition.z);
		}
		
		if(friendSkill != null) {
			thumbnailLoader.setIconAtlas(ref friendSkillIcon);
			friendSkillIcon.spriteName = friendSkill.mForm.icon;
			friendSkillDesc.text = GameData.Instance.mAdditives.GetAdditiveDesc(friendSkill.mForm.add1, friendSkill.add1_value, friendSkill.add1_turn, friendSkill.add1_rate);
			friendImage.spriteName = "battle_lskill_" + friendAvaid;
			friendBox.SetActive(true);
		} else {
			friendBox.SetActive(false);
			leaderBox.transform.localPosition = new Vector3(0, leaderBox.transform.localPosition.y, leaderBox.transform.localPosition.z);
		}
		
		int iconIndex = 0;
		foreach(KeyValuePair<int, ItemInfo> item in items) {
			// During a boss raid, item number 10114 gets no icon. iconIndex advances only for
			// icons that are shown, so the shown icons fill the slots from index 0 with no gaps.
			if(GlobalPlacement.Instance().isBossRaid && item.Value.mItemInfoNo == 10114) {
				continue;
			}
			
			icons[iconIndex].gameObject.SetActive(true);
			thumbnailLoader.setIconAtlas(ref icons[iconIndex]);
			icons[iconIndex].spriteName = item.Value.mForm.icon;
			icons[iconIndex].MakePixelPerfect();
			iconIndex++;
		}
		
		// time is read as seconds. For time = 125: centiSeconds = 12500, minutes = 2 and seconds =
		// 5, so the digits shown are 0, 2, 0, 5.
		int centiSeconds = time * 100;
		int minutes = centiSeconds / 6000;
		// Each digit sprite is chosen by appending a single digit from 0 to 9 to the base sprite
		// name.
		times[0].spriteName = "battle_info_count" + minutes / 10;
		times[1].spriteName = "battle_info_count" + minutes % 10;
		int seconds = centiSeconds / 100 % 60;
		times[2].spriteName = "battle_info_count" + seconds / 10;
		times[3].spriteName = "battle_info_count" + seconds % 10;
		
		Run();
	}
}
