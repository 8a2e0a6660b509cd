/*
 * Shows one skill slot. SetSkill ignores the skill it already holds, and otherwise shows or hides
 * the icon and turns the UIButtonScale on or off. A click closes the top info window, calls
 * onClick, then calls ATManager's ShowSubContent. It does nothing when there is no handler or
 * skill, the button is disabled, or the skill is Passive.
 */
using UnityEngine;

namespace ZALLEREX{
	public class SkillButton : MonoBehaviour {
		public delegate void Click(SkillButton btn);
		public UISprite icon;
		public Click onClick;
		public BattleMain main;

		private SkillInfo _skill = null;
		private bool _isSelected = false;
		private bool _enabled = true;
		
		public SkillInfo skill{
			get{
				return _skill;
			}
		}
		
		public void SetSkill(SkillInfo skill){
			// Because of this return, setting the same skill again does not reapply the atlas or
			// sprite.
			if ( _skill == skill ){
				return;
			}
			_skill = skill;

			if ( _skill == null ){
				icon.gameObject.SetActive(false);
				GetComponent<UIButtonScale>().enabled = false;
			}else{
				thumbnailLoader.setIconAtlas(ref icon);
				icon.gameObject.SetActive(true);
				icon.spriteName = _skill.mForm.icon;
				GetComponent<UIButtonScale>().enabled = true;
			}
		}
		
		void OnClick(){
			if ( onClick == null ){
				return;
			}
			
			if ( _skill == null || !_enabled || _skill.mForm.type == (int)SkillTargetBtn.eTargetType.Passive){
				return;
			}

			main.topInfoWindow.Close();
			onClick(this);
			ATManager.getInstance().ShowSubContent();
		}

		public void OnPress( bool isPressed ){
			if ( isPressed &&  _skill != null ){
				main.topInfoWindow.Show(_skill);
			}else{
				main.topInfoWindow.Close();
			}
		}

		public bool isEnabled{
			get{
				return _enabled;
			}
			set {
				_enabled = value;
				if ( value ){
					if ( !_isSelected ){
						icon.alpha = 1;
					}else{
						icon.alpha = 0.5f;
					}
				}else{
					icon.alpha = 0.5f;
				}
			}
		}
		
		public void SetSelected(bool sel){
			_isSelected = sel;
			// While disabled, the selection is only stored; a later isEnabled set to true uses it
			// to pick the alpha.
			if( ! _enabled ){
				return;
			}
			
			if ( sel ){
				icon.alpha = .5f;
			}else{
				icon.alpha = 1;
			}
		}
	}
}
