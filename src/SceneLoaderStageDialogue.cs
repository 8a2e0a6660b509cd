/*
 * Loader scene that plays the stage dialogue group for the static pointType and loads the static
 * scene when the dialogue's end callback runs.
 */
using System.Collections;
using UnityEngine;

public class SceneLoaderStageDialogue : MonoBehaviour{
	public static string scene;
	public static DataFormStageDialogue.PointType pointType;

	void Start(){
		int runStoryID = DialogueManager.getCurStageDialogGruopID( pointType); 
		// Only a positive group id starts the dialogue; otherwise an error is logged and the scene
		// is not changed.
		if( runStoryID > 0 ) 	DialogueManager.instance.Begin( runStoryID, new DialogueManager.DialogueDelegate(dialogueEnd), DialogueManager.RunDataType.STAGE_DIALOGUE);
		else
			Debug.LogError( "SceneLoaderStageDialogue Not exist runStoryID : pointType = " + pointType);
	}

	void dialogueEnd(){
		Debug.Log( "dialogueEnd ");
		StartCoroutine( ChangeSceneDelay());
	}

	IEnumerator ChangeSceneDelay(){
		Application.LoadLevel( scene);
		yield return null;
	}
}
