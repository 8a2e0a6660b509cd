/*
 * Fills a two-sided panel that sets the player's hero against an enemy hero, then starts the
 * inherited Run. Each side gets a portrait sprite built from the avatar id, a special-skill icon,
 * a nickname with level, a battle-point figure and a guild name. The skill icon is hidden when
 * HeroUtil returns no special skill.
 */
using UnityEngine;

public class ChapterFormStarCls : ETweenBox {
	public UISprite myImage;
	public UISprite mySkillIcon;
	public UILabel myNick;
	public UILabel myBpTxt;
	
	public UISprite enemyImage;
	public UISprite enemySkillIcon;
	public UILabel enemyNick;
	public UILabel enemyBpTxt;
	
	public UILabel myGuild;
	public UILabel enemyGuild;
	
	public void Run(HeroInfo hero, int myBp, HeroInfo enemy, int enemyBp) {
		myImage.spriteName = "battle_lskill_" + hero.mForm.avaid;
		enemyImage.spriteName = "battle_lskill_" + enemy.mForm.avaid;
		
		SkillInfo skill = HeroUtil.GetSpecialSkill(hero);
		if(skill != null) {
			thumbnailLoader.setIconAtlas(ref mySkillIcon);
			mySkillIcon.gameObject.SetActive(true);
			mySkillIcon.spriteName = skill.mForm.icon;
		} else {
			mySkillIcon.gameObject.SetActive(false);
		}
		
		skill = HeroUtil.GetSpecialSkill(enemy);
		if(skill != null) {
			thumbnailLoader.setIconAtlas(ref enemySkillIcon);
			enemySkillIcon.gameObject.SetActive(true);
			enemySkillIcon.spriteName = skill.mForm.icon;
		} else {
			enemySkillIcon.gameObject.SetActive(false);
		}
		
		// The player's nickname and guild come from the global user info, not from hero. The
		// enemy's come from its HeroInfo.
		myNick.text = GameInfo.Instance.mUserInfo.mNick + " / Lv" + hero.mLevel;
		enemyNick.text = enemy.friendNick + " / Lv" + enemy.mLevel;
		myBpTxt.text = myBp.ToString();
		enemyBpTxt.text = enemyBp.ToString();
		
		if(GameInfo.Instance.mUserInfo.mGuild != null) {
			myGuild.text = GameInfo.Instance.mUserInfo.mGuild.mName;
		} else {
			myGuild.text = string.Empty;
		}
		
		// A guildNo of zero or less counts as having no guild and blanks the label.
		if(enemy.guildNo > 0) {
			enemyGuild.text = enemy.guildName;
		} else {
			enemyGuild.text = string.Empty;
		}
		
		Run();
	}
}
