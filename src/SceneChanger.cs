/*
 * Coroutines that leave the current scene. Each one records the target in currentScene, disables
 * chat if a chat exists, and locks input through ScreenLock. It then waits for the SceneManager's
 * fade-out, or zero seconds when that is null, and loads a loader scene whose static fields carry
 * the destination. LoadLevelSkipLoading instead loads the target directly, and it alone keeps the
 * popup stack. Callers run these with StartCoroutine, as SceneManager.LoadScene does.
 */
using UnityEngine;
using System.Collections;

public class SceneChanger{
	const string LOADER_SIMPLE = "sceneLoader";
	public const string LOADER_TIP = "sceneLoaderTip";
	public const string LOADER_PPL = "sceneLoaderPPL";
	public const string LOADER_STAGE_DIALOGUE = "sceneLoaderStageDialogue";

	public static string currentScene = string.Empty;

	public static IEnumerator LoadLevel( SceneManager sm, string scene){
		Debug.Log( "------------------------- scene : " + scene );
		ScreenLock.ErasePopupStackAll(); 
		currentScene = scene;
		if( ChatManager.isMakedChat() ) ChatManager.Instance.DisableChat();
		ScreenLock.Instance.LockWithoutImg();
		// FadeOut returns its tween duration, 0.2 seconds by default, so the load starts only once
		// the fader has become opaque.
		if( sm == null)
			yield return new WaitForSeconds( 0 );
		else
			yield return new WaitForSeconds( sm.FadeOut() );
		
		// Static fields carry the destination across Application.LoadLevel; the loader scene's
		// SceneLoader reads them in its Start.
		SceneLoader.scene = scene;
		if( sm != null)
			SceneLoader.prevScene = sm.SceneName;
		Application.LoadLevel( LOADER_SIMPLE );
	}

	public static IEnumerator LoadLevelTip( SceneManager sm, string scene){
		ScreenLock.ErasePopupStackAll(); 
		currentScene = scene;
		if( ChatManager.isMakedChat() ) ChatManager.Instance.DisableChat();
		ScreenLock.Instance.LockWithoutImg();
		if( sm == null)
			yield return new WaitForSeconds( 0 );
		else
			yield return new WaitForSeconds( sm.FadeOut() );

		SceneLoaderTip.scene = scene;
		Application.LoadLevel( LOADER_TIP );
	}

	public static IEnumerator LoadLevelPPL( SceneManager sm, string scene){
		ScreenLock.ErasePopupStackAll(); 
		currentScene = scene;
		if( ChatManager.isMakedChat() ) ChatManager.Instance.DisableChat();
		ScreenLock.Instance.LockWithoutImg();
		if( sm == null)
			yield return new WaitForSeconds( 0 );
		else
			yield return new WaitForSeconds( sm.FadeOut() );
		
		SceneLoaderPPL.scene = scene;
		Application.LoadLevel( LOADER_PPL );
	}

	public static IEnumerator LoadLevelSkipLoading( SceneManager sm, string scene){

		currentScene = scene;
		
		if( ChatManager.isMakedChat() ) ChatManager.Instance.DisableChat();
		
		ScreenLock.Instance.LockWithoutImg();
		if( sm == null)
			yield return new WaitForSeconds( 0 );
		else
			yield return new WaitForSeconds( sm.FadeOut() );
		
		Application.LoadLevel( scene );
	}

	public static IEnumerator LoadLevelStageDialogue( SceneManager sm, string scene, DataFormStageDialogue.PointType pointType){
		ScreenLock.ErasePopupStackAll(); 
		currentScene = scene;
		if( ChatManager.isMakedChat() ) ChatManager.Instance.DisableChat();
		ScreenLock.Instance.LockWithoutImg();
		if( sm == null)
			yield return new WaitForSeconds( 0 );
		else
			yield return new WaitForSeconds( sm.FadeOut() );
		
		SceneLoaderStageDialogue.scene = scene;
		// pointType selects which dialogue group the loader scene plays before it moves on to the
		// scene.
		SceneLoaderStageDialogue.pointType = pointType;
		Application.LoadLevel( LOADER_STAGE_DIALOGUE );
	}
}
