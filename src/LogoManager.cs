/*
 * Runs the startup logo scene. Awake loads the internal strings and prepares shared helpers. The
 * Start coroutine fades the logo in, holds it, hides it, plays the video and sets GO_INTRO, which
 * Update turns into a single load of the intro scene.
 */
using UnityEngine;
using System.Collections;

public class LogoManager : SceneManager {
	enum State {
		ERROR = -1,
		WAIT = 0,
		GO_INTRO,
		END,
	}
	State mState = State.WAIT;

	public GameObject logo1;

	void Awake() {
		
		Debug.Log("UDID >>" +SystemInfo.deviceUniqueIdentifier);
		Debug.Log("UDID Lenth >>" +SystemInfo.deviceUniqueIdentifier.Length);

		DataString.LoadInternalString();
		SecInt.MakeDefault();
		SecFloat.MakeDefault();
		LabelTextConvert.buildText();
		LGExtension.Instance.CreateInstance();
		Growthy.Growthy.initialize("", "");
	}

	IEnumerator Start () {
		// -1 equals SleepTimeout.NeverSleep, which keeps the screen awake.
		Screen.sleepTimeout = -1;
		GameInfo.Instance.checkIPad();
		logo1.SetActive(true);
		InitScene();
		CreateFade();
		mState = State.WAIT;
		// Waits exactly as long as the fade that FadeIn returns.
		yield return new WaitForSeconds( FadeIn( 0.4f ) );

		//wait 3 second after fade-in
		yield return new WaitForSeconds(3.0f);
		logo1.SetActive(false);
		ESoundManager.Instance.PlayVideo();

		yield return new WaitForEndOfFrame();
		yield return new WaitForSeconds(1.0f);
		mState = State.GO_INTRO;
		ESoundManager.Instance.Play( "event_15" );

	}
	
	// Update is called once per frame
	void Update () {
		switch ( mState ) {
		case State.ERROR:
			break;
		case State.WAIT:
			break;
		case State.GO_INTRO:
			// Moves to END before starting the load; END has no case, so the load starts only
			// once.
			mState = State.END;
			StartCoroutine(SceneChanger.LoadLevelSkipLoading( this, "intro" ));
			break;
		}
	}
}
