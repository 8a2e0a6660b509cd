/*
 * Banner popup. When it is enabled without a texture, it loads "specialfield_stage_info" from the
 * "banner" asset bundle into _texture. LoadBannerImage instead downloads an image from a URL with
 * WWW and gives the UITexture its own material copy, built on "Unlit/Transparent Colored" when
 * none is set.
 */
using UnityEngine;
using System.Collections;

public class PopupSpecialTime : MonoBehaviour
{
	public UITexture _texture;
	private UITexture uiTexture = null;
	private Material material = null;

	/// <summary>
	/// Loads only while no texture is set, so later enables reuse the loaded one.
	/// </summary>
	private void OnEnable()
	{
		if (_texture.mainTexture == null)
		{
			StartCoroutine(LoadBannerImageFromBundle("specialfield_stage_info"));
		}
	}

	private IEnumerator LoadBannerImage(string imgUrl)
	{
		Debug.Log("LoadBannerImage imgUrl:" + imgUrl );

		if (uiTexture == null)
		{
			uiTexture = _texture.GetComponent<UITexture>();
			
			// The copy or new material is assigned so changes to it do not touch a material shared
			// with other widgets.
			if (uiTexture.material == null)
			{
				material = new Material(Shader.Find("Unlit/Transparent Colored"));
			}
			else
			{
				material = new Material(uiTexture.material) ;
			}
			uiTexture.material = material;
		}

		// Start a download of the given URL
		WWW www = new WWW( imgUrl );
		// Wait for download to complete
		yield return www;
		// On a download error the method stops and the texture stays as it was.
		if (www.error != null)
		{
			Debug.Log("LoadBannerImage error" + www.error);
			yield break;
		}
		
		_texture.mainTexture = www.texture;
				
		if (uiTexture.material == null)
		{
			material = new Material(Shader.Find("Unlit/Transparent Colored"));
		}
		else
		{
			material = new Material(uiTexture.material) ;
		}
		uiTexture.material = material;
	}

	private IEnumerator LoadBannerImageFromBundle(string imgName)
	{
		Debug.Log("LoadBannerImageFromBundle imgName:" + imgName );
		
		ABManager.AssetLoader loader = ABManager.Instans.GetLoader();
		
		yield return StartCoroutine(loader.LoadAsset( "banner" ));
		
		// Yields frame by frame until the loader reports done, then extracts the texture and
		// unloads the bundle loader.
		while(loader.isDone == false)
		{
			yield return new WaitForSeconds(0.0f);
		}
		
		_texture.mainTexture = loader.ExtracT<Texture2D>(imgName);
		
		loader.Unload();
	}
}
