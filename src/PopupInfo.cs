/*
 * Queues notice messages and shows them one after another in a single persistent banner.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
public class PopupInfo : MonoBehaviour {

	public UILabel		txt;
	
	static private Queue<string>	notifys = new Queue<string>();
	static private bool				isShowing = false;

	// 값만 설정하고 그냥 쌓이게끔
	public static void Show(string msg) {
		// Only a call made while nothing is showing creates the banner; later calls just enqueue,
		// and the running loop picks their messages up.
		notifys.Enqueue(msg);
		if(isShowing) {
			return;
		}
		
		isShowing	= true;
		
		GameObject camera = GameObject.Find("Camera");
		GameObject go = NGUITools.AddChild(camera, Resources.Load("UI/popup_info") as GameObject);
		// Detached from the camera so that DontDestroyOnLoad in Start applies to it as a root
		// object.
		go.transform.parent = null;
		PopupInfo popup = go.GetComponent<PopupInfo>();
		popup.SetData();
	}
	
	private void Start() {
		DontDestroyOnLoad(this.gameObject);
	}
	
	public void SetData() {
		this.transform.localPosition = new Vector3(0, 0, -2);
		TweenAlpha.Begin(this.gameObject, 0.2f, 1.0f).from = 0.1f;
		
		StartCoroutine(DestroyAuto());
	}
	
	IEnumerator DestroyAuto()
	{
		// Each message stays for 3 seconds, so three queued notices take 9 seconds before the
		// 0.2-second fade; a Show during the fade creates a new banner because isShowing is
		// already false.
		while(notifys.Count > 0) {
			ESoundManager.Instance.Play("event_10");
			txt.text = notifys.Dequeue();
			yield return new WaitForSeconds(3f);
		}
		
		isShowing	= false;
		ESoundManager.Instance.Play("event_11");
		float duration = 0.2f;		
		TweenAlpha.Begin(this.gameObject, duration, 0);
		yield return new WaitForSeconds(duration);
		
		Destroy(this.gameObject);
	}
} //PopupInfo
