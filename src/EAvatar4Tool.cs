/*
 * Loads an avatar's texture and sprite data from the ToolResources/avatar folder under the project
 * data path, builds an atlas from them and stores it with its action list, then gives that atlas
 * and animation data to the sprite. makeAvatar must run as a coroutine. It waits for makeAtlas to
 * finish before it reads the atlases and actions tables.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using NGUI4ECOL;

public class EAvatar4Tool : EAvatar
{
	void OnDestroy() {
		Debug.Log("OnDestroy");	
	}
	public IEnumerator makeAvatar(string url) {
		Debug.Log ("1");
		yield return StartCoroutine(makeAtlas(url));
		Debug.Log ("2");
		yield return new WaitForSeconds(10);		
		Debug.Log ("3");
		mSpr.atlas = atlases[url] as UIAtlas;		
		setAniData (actions [url] as ArrayList);
		NGUITools.AddWidgetCollider(gameObject);
		Debug.Log ("4");
	}
	
	IEnumerator makeAtlas(string url) {
		// A name already in atlases skips both file loads, so each atlas is built only once.
		if (!atlases.ContainsKey (url)) {
			GameObject go = new GameObject ("tempgo_" + url);
			UIAtlas at = go.AddComponent<UIAtlas>();
			string path = "file://" + Application.dataPath + "/ToolResources/avatar/";
			WWW www = new WWW (path+url+".png");
			yield return www;
			Texture2D tex = www.texture;
			at.spriteMaterial = new Material (Shader.Find ("Unlit/Transparent Colored"));
			at.spriteMaterial.SetTexture ("_MainTex", tex);

			www = new WWW (path+"json_"+url+".txt");
			yield return www;
			string text = www.text;
			Hashtable aData = NGUIJson.LoadSpriteData (at, text);
			ArrayList aArr = aData ["data"] as ArrayList;
			atlases[url] = at;
			actions [url] = aArr;
		}
	}
}
