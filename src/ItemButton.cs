/*
 * Shows one battle item slot. SetItem fills or hides the icon and count label. OnPress shows the
 * item's name and description in the top info window while held and closes it on release. OnClick
 * passes the button to onClick only when an item is set, the button is enabled, and the battle
 * count is above zero. isEnabled and SetSelected share _enabled and _isSelected to pick the icon
 * alpha: 1 when enabled and unselected, 0.5 otherwise.
 */
using UnityEngine;

public class ItemButton : MonoBehaviour {
	public delegate void Click(ItemButton btn);
	public UISprite icon;
	public UILabel txtEa;
	public BattleMain main;
	public Click onClick;

	private ItemInfo _item = null;
	private bool _isSelected = false;
	private bool _enabled = true;
	
	public ItemInfo item{
		get{
			return _item;
		}
	}
	
	public void SetItem(ItemInfo item){
		_item = item;

		if ( _item == null ){
			icon.gameObject.SetActive(false);
			txtEa.text = string.Empty;
		}else{
			icon.gameObject.SetActive(true);

			thumbnailLoader.setIconAtlas(ref icon);
			icon.spriteName = _item.mForm.icon;
			icon.MakePixelPerfect();
			Refresh();
		}
	}
	
	public void SetLockMark(){
		icon.gameObject.SetActive(true);
		thumbnailLoader.setIconAtlas(ref icon);
		icon.spriteName = "skill_plus_btn_bg";
		icon.MakePixelPerfect();
		txtEa.text = string.Empty;
	}
	
	public void OnPress( bool isPressed ){
		if ( isPressed &&  item != null ){
			main.topInfoWindow.Show(item.mForm.name, item.mForm.desc);
		}else{
			main.topInfoWindow.Close();
		}
	}
	
	void OnClick(){
		if ( onClick == null ){
			Debug.LogError("btn event handdler is null");
			return;
		}
		
		if ( _item == null || !_enabled || _item.mCount4Battle <= 0){
			return;
		}
		onClick(this);
	}

	public void Refresh(){
		if ( _item == null ){
			return;
		}
		
		// A count of zero or less turns the button off, which also disables its collider.
		if( _item.mCount4Battle <= 0){
			isEnabled = false;
		}
		txtEa.text = _item.mCount4Battle.ToString();
	}

	public bool isEnabled{
		get{
			return _enabled;
		}
		set {
			_enabled = value;
			collider.enabled = value;
			if ( _item == null ){
				return;
			}
			
			if( _item.mCount4Battle <= 0){
				// Changing value here only dims the icon; _enabled and the collider have already
				// taken the caller's value.
				value = false;
			}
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
