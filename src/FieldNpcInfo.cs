/*
 * Shows a mercenary's face using the sprite that thumbnailLoader.setFaceIcon picks from faces, and
 * opens PopupMerInfo with that mercenary when clicked.
 */
using UnityEngine;

public class FieldNpcInfo : MonoBehaviour {

	public UISprite[] faces = new UISprite[2];
	private UISprite face;
	
	private MercenaryInfo _data;
	
	
	public void SetData(MercenaryInfo mer)
	{
		_data = mer;
		thumbnailLoader.setFaceIcon(faces,ref face,mer.mForm.atlas_index);
		face.gameObject.SetActive(true);
		face.spriteName = mer.mForm.avaid;
		face.MakePixelPerfect();
	}
	
	void OnClick()
	{
		PopupMerInfo.Show(_data,false);
	}
}
