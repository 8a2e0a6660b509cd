/*
 * Runs in the simple loader scene. Start reads the static scene that SceneChanger.LoadLevel set.
 * For shop scenes it registers numeric ids with netShopManager and loads the destination when the
 * loadComplete callback fires. Any other scene is loaded after 0.1 seconds. The static fields must
 * be set before this scene starts.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class SceneLoader : MonoBehaviour{
	public static string scene;
	public static string prevScene;

	static Dictionary<string, int> ml;

	void Start(){
		Debug.Log( "SceneLoader - scene[" + scene + "], prevScene[" + prevScene + "]");
		// An unmatched name, including null, falls to the default branch: a delayed load with no
		// shop data.
		switch( scene){
		case "battleItemShop":
			GameInfo.Instance.netShopManager.Add( 104 );
			// The callback is assigned before Load, so it is already in place if Load completes
			// within the call.
			GameInfo.Instance.netShopManager.loadComplete = ChangeScene;
			GameInfo.Instance.netShopManager.Load();
			break;
		case "heroSelect":
			GameInfo.Instance.netShopManager.Add( 100 );
			GameInfo.Instance.netShopManager.loadComplete = ChangeScene;
			GameInfo.Instance.netShopManager.Load();
			break;
		case "MerShop":
			GameInfo.Instance.netShopManager.Add( 101 );
			GameInfo.Instance.netShopManager.Add( 102 );
			GameInfo.Instance.netShopManager.loadComplete = ChangeScene;
			GameInfo.Instance.netShopManager.Load();
			break;
		case "inn":
			GameInfo.Instance.netShopManager.Add( 105 );
			GameInfo.Instance.netShopManager.Add( 102 );
			GameInfo.Instance.netShopManager.loadComplete = ChangeScene;
			GameInfo.Instance.netShopManager.Load();
			break;
		case "Friend":
			GameInfo.Instance.netShopManager.Add( 109 );
			GameInfo.Instance.netShopManager.loadComplete = ChangeScene;
			GameInfo.Instance.netShopManager.Load();
			break;
		case "Field":
			GameInfo.Instance.netShopManager.Add( 110 );
			GameInfo.Instance.netShopManager.loadComplete = ChangeScene;
			GameInfo.Instance.netShopManager.Load();
			break;
		case "guild":
			GameInfo.Instance.netShopManager.Add( 112 );
			GameInfo.Instance.netShopManager.loadComplete = ChangeScene;
			GameInfo.Instance.netShopManager.Load();
			break;
		default:
			StartCoroutine( ChangeSceneDelay());
			break;
		}
	}

	void ChangeScene(){
		Application.LoadLevel( scene);
	}

	IEnumerator ChangeSceneDelay(){
		yield return new WaitForSeconds( 0.1f);
		
		Application.LoadLevel( scene);
	}
}
