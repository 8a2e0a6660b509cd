/*
 * Loads a profile picture by URL, framing it orange for the player and with the line frame
 * otherwise.
 */
using UnityEngine;

public class LineProfile : MonoBehaviour {
	public ProfileTexture profileImg;
	public UISprite line;
	
	public void SetLineProfile( string Url, bool isMe){
		profileImg.LoadPicture(Url);
		
		if(isMe){
			line.spriteName = "profile_bg_orange";
		}else{
			line.spriteName = "profile_bg_line";
		}
	}
}
