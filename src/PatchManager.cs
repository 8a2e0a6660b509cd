/*
 * Creates a Patcher on a new game object at start. Each frame it shows the Patcher's state in a
 * label: a fixed word for most states, and the progress value mPercent while patching.
 */
using UnityEngine;

public class PatchManager : MonoBehaviour {

	public UILabel mLabel;
	public Patcher mPatcher;
	
	// Use this for initialization
	void Start () {
		GameObject obj = new GameObject();
		Debug.Log ("create");
		mPatcher = obj.AddComponent<Patcher>();
		Debug.Log ("set variable");
		
	}
	
	// Update is called once per frame
	void Update () 
	{
		// A state outside the five listed leaves the label text unchanged.
		switch(mPatcher.mState) 
		{
		case Patcher.PatchState.STOP:
			mLabel.text = "prepare";
			break;
		case Patcher.PatchState.CHECK:
			mLabel.text = "checking";
			break;
		case Patcher.PatchState.CHECK_ERROR:
			mLabel.text = "check error";
			break;
		case Patcher.PatchState.PATCH:
			mLabel.text = mPatcher.mPercent.ToString();
			break;
		case Patcher.PatchState.COMPLETE:
			mLabel.text = "complete";
			break;
				
		}
	}
}
