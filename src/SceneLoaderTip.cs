/*
 * Loader scene that shows a random non-empty tip and one of four loading illustrations, then loads
 * the static scene after 1.5 seconds.
 */
using System.Collections;
using UnityEngine;

public class SceneLoaderTip : MonoBehaviour{
	public static string scene;

	public UILabel txtTip;
	public UITexture illust;

	void Start(){
		int cnt = 0;
		do{
			txtTip.text = DataTIP.tips[ (int)( DataTIP.tips.Length * Random.value)];
			cnt++;
			// After Length+1 draws with no non-empty tip, the first tip is used, which ends the
			// loop.
			if(  DataTIP.tips.Length < cnt ){
				txtTip.text = DataTIP.tips[ 0];
				break;
			}
		} while( string.IsNullOrEmpty( txtTip.text));
		string sceneName = "illust_loadong/loading_sd_img0" + Random.Range(0,4);
		illust.mainTexture = Resources.Load(sceneName) as Texture2D;
		Texture2D alphaTexture = Resources.Load(sceneName + "_alpha") as Texture2D;
		if(alphaTexture != null)
			illust.material.SetTexture("_AlphaTex",alphaTexture);

		StartCoroutine( ChangeSceneDelay());
	}

	IEnumerator ChangeSceneDelay(){
        yield return new WaitForSeconds(1.5f);
		
		Application.LoadLevel( scene);
	}
}
