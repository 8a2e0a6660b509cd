/*
 * Loader scene that shows a randomly picked mercenary card, then loads the static scene after two
 * seconds. Start fills in the name, grade stars, type badges, up to three skill icons and the
 * avatar from GameData.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class SceneLoaderPPL : MonoBehaviour{
	public static string scene;

	public GameObject avatarHolder;
	public UILabel txtName;
	public ETMGrid grade;
	public UISprite battleTypeBadge;
	public UISprite txtBattleType;

	public UILabel hunt;
	public UILabel gacha;
	public UILabel evo;

	public UISprite[] skills = new UISprite[ 3];

	void Start(){
		EAvatar.ResetAvatarData();
		// Random.value times the list length is truncated to an index; with 5 entries, 0.47 gives
		// index 2.
		DataFormPPLMer merInfo = DataPPLMer.list[ (int)( Random.value * DataPPLMer.list.Length) ];
		DataFormMercenary mer = GameData.Instance.mMercenaries.GetMercenary( merInfo.merInfoNo );
		txtName.text = merInfo.nick + " " + mer.name;
		txtName.color = MercenaryUtil.GetMerColorByBattleType( mer.battleType );
		int i = 0;
		foreach( Transform item in grade.transform){
			// Only the first mer.grade children stay active; a grade of 3 with 5 children leaves
			// three visible.
			item.gameObject.SetActive( i < mer.grade);
			i++;
		}
		grade.Reposition( false);

		battleTypeBadge.spriteName = MercenaryUtil.GetBattleTypeUIString( mer.battleType,mer.attackType );
		txtBattleType.spriteName = MercenaryUtil.GetMerTypeString( "ui_base_type_", mer.battleType );
		txtBattleType.MakePixelPerfect();

		List<DataFormMercSkill> ms = GameData.Instance.mMercSkills.Gets( mer.merInfoNo);
		i = 0;
		foreach( DataFormMercSkill item in ms){
			DataFormSkill skill = GameData.Instance.mSkills.Get( item.skillInfoNo);
			skills[ i].gameObject.SetActive( true);
			// This copies the icon atlas that thumbnailLoader has already loaded into etmIcons.
			thumbnailLoader.setIconAtlas( ref skills[ i]);
			skills[ i].spriteName = skill.icon;
			skills[ i].MakePixelPerfect();
			i++;
			// The loop stops once every slot in skills is filled, so a mercenary with more skills
			// shows only the first three.
			if( skills.Length <= i){
				break;
			}
		}

		if( merInfo.hunt == 0){
			hunt.color = Color.gray;
			hunt.alpha = 0.5f;
		}
		if( merInfo.gacha == 0){
			gacha.color = Color.gray;
			gacha.alpha = 0.5f;
		}
		if( merInfo.evo == 0){
			evo.color = Color.gray;
			evo.alpha = 0.5f;
		}

		AvatarUtil.MakeAvatar( mer.avaid, avatarHolder.transform, false);
		
		StartCoroutine( ChangeSceneDelay());
	}

	IEnumerator ChangeSceneDelay(){
		yield return new WaitForSeconds( 2f);
		
		Application.LoadLevel( scene);
	}
}
