/*
 * Preloads asset bundles into static caches: up to ten mercenary thumbnail sprites in faceSprList
 * and one icon sprite in etmIcons. Each is kept as an inactive child whose atlas material is
 * rebuilt from separate color and alpha textures. The static setters copy those atlases onto other
 * sprites, so they work only after the assetBundlePreLoad coroutines have finished. UnLoadAll
 * destroys the cached sprites and lets loading run again.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class thumbnailLoader : MonoBehaviour {
   	private static List<UISprite> faceSprList = new List<UISprite>();
   	private static UISprite etmIcons = null;

	void loadAllMerThumbnail() {
		// The list fills only at the end of the coroutine, so a second call made before then
		// starts another load.
		if( faceSprList.Count == 0 )
		{
			StartCoroutine(loadAllMerThumbnailFromAssetBundle());
		}
	}

	IEnumerator loadAllMerThumbnailFromAssetBundle() 
	{
		ABManager.AssetLoader loader = ABManager.Instans.GetLoader();
		yield return StartCoroutine( loader.LoadAsset("mer_thumbnail"));

		while(!loader.isDone)
		{
			yield return new WaitForSeconds(0f);
		}

		for(int i=0; i<10; i++)
		{
			// Names run from mer_thumbnail_1_item to mer_thumbnail_10_item, and missing ones are
			// skipped. If item 3 is absent, item 4 lands at list index 2.
			string bundleName = string.Format("mer_thumbnail_{0}_item", i+1);
			GameObject item = loader.ExtracT<GameObject>( bundleName );
			if ( item != null )
			{
				GameObject temp = Object.Instantiate(item) as GameObject;
				temp.transform.parent = this.gameObject.transform;
				temp.SetActive(false);
					
				UISprite spr = temp.GetComponent<UISprite>();
				Texture tmp_tex = loader.ExtracT<Texture>(bundleName + "_tex");
				Texture tmp_alpha_tex = loader.ExtracT<Texture>(bundleName + "_alpha" );
				// A new material replaces the atlas material, taking the color texture as _MainTex
				// and the alpha image as _AlphaTex.
				spr.atlas.spriteMaterial = new Material(Shader.Find("Unlit/Transparent Colored + Alpha Image"));
				spr.atlas.spriteMaterial.SetTexture( "_MainTex", tmp_tex);
				spr.atlas.spriteMaterial.SetTexture( "_AlphaTex", tmp_alpha_tex);

				faceSprList.Add(spr);
			}
		}

		loader.Unload();
	}

	public static void setFaceIcon(UISprite[] AttchFacesAnchor, ref UISprite spr,int atlas_idx)
	{
		spr = AttchFacesAnchor[0];
		// atlas_idx indexes faceSprList in load order, not by bundle number.
		spr.atlas = faceSprList[atlas_idx].atlas;

		// spr is replaced by the first anchor, and its z is set one unit less than its parent's
		// local z.
		spr.transform.localPosition= new Vector3( spr.transform.localPosition.x,spr.transform.localPosition.y,spr.transform.parent.localPosition.z - 1f );
	}
	/// <summary>
	/// 이넘버로 강제로 이미지의localPosition.z셋팅하기(컬리젼 우선순위 문제로 인해)
	/// </summary>
	public static void setFaceIcon(UISprite[] AttchFacesAnchor, ref UISprite spr,int atlas_idx,float forceZValue)
	{
		spr = AttchFacesAnchor[0];
		spr.atlas = faceSprList[atlas_idx].atlas;
		
		spr.transform.localPosition= new Vector3( spr.transform.localPosition.x,spr.transform.localPosition.y,forceZValue );
	}

   	void loadEtmIcons() { 	
   		if( etmIcons == null ) {
			StartCoroutine(loadEtmIconsFromAssetBundle());
   		}
   	}
   	IEnumerator loadEtmIconsFromAssetBundle(){
		ABManager.AssetLoader loader = ABManager.Instans.GetLoader();
		yield return StartCoroutine( loader.LoadAsset("EtmIcons"));

		while(!loader.isDone){
			yield return new WaitForSeconds(0f);
		}

		{
			GameObject item = loader.ExtracT<GameObject>("etmicons");
			GameObject temp = Object.Instantiate(item) as GameObject;
			temp.transform.parent = this.gameObject.transform;
			temp.SetActive(false);
				
			UISprite spr = temp.GetComponent<UISprite>();
			Texture tmp_tex = loader.ExtracT<Texture>("Icon_Dn_tex");
			Texture tmp_alpha_tex = loader.ExtracT<Texture>("Icon_Dn_alpha" );
			spr.atlas.spriteMaterial = new Material(Shader.Find("Unlit/Transparent Colored + Alpha Image"));
			spr.atlas.spriteMaterial.SetTexture( "_MainTex", tmp_tex);
			spr.atlas.spriteMaterial.SetTexture( "_AlphaTex", tmp_alpha_tex);

			etmIcons = spr;
		}

		loader.Unload();
	}
	
	public static void setIcon(UISprite AttchFacesAnchor, ref UISprite spr) {
		spr = AttchFacesAnchor;
		spr.atlas = etmIcons.atlas;
	}

	public static void setIconAtlas(ref UISprite spr){
		spr.atlas = etmIcons.atlas;
	}
	
	public void assetBundlePreLoad(){
		loadAllMerThumbnail();
		loadEtmIcons();
	}
	public static void UnLoadAll(){

		if( faceSprList.Count > 0){
			for(int i=faceSprList.Count-1; i>=0; i--){
				// Entries are destroyed from the end and nulled, then the list is cleared so
				// loadAllMerThumbnail will load again.
				if( faceSprList[i] != null ) Object.DestroyObject(faceSprList[i].gameObject);
				faceSprList[i] = null;
			}
			faceSprList.Clear();
		}
		if( etmIcons != null ) Object.DestroyObject(etmIcons.gameObject);
		etmIcons = null;
		
		// Unloads assets that no remaining object references, then forces a garbage collection.
		Resources.UnloadUnusedAssets();
		System.GC.Collect();
	}
	
}
