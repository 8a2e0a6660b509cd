/*
 * Queues short text notices and plays them one at a time: the label tweens in, stays for its
 * duration, then tweens back. A single ShowMessage coroutine drains the queue and waits on state,
 * which OnFinishTween advances when each tween ends. The render camera stays off while nothing is
 * showing.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class Notification : MonoBehaviour 
{
	private const float DISPLAY_DURATION = 1.8f;
	private const float FORWARD_DURATION = 1.0f;
	private const float REVERT_DURATION = 0.5f;
	
	private struct Message
	{
		public string message;
		public float duration;
	}
	
	enum STATE
	{
		STANDBY,
		APPEAR,
		SHOW,
		DISAPPEAR
	}
	
	public GameObject notiObj;
	public UILabel labelMessage;
	
	public Transform fromTR;
	public Transform toTR;
	
	private Queue<Message> messageList = new Queue<Message>();
	private Camera renderCamera;
	private TweenTransform tweener;
	
	private AnimationCurve forwardCurve;
	private AnimationCurve revertCurve = new AnimationCurve(new Keyframe(0.0f, 0.0f), new Keyframe(1.0f, 1.0f));
	
	private bool isRunning = false;
	private STATE state;
	
	void Awake()
	{
		renderCamera = camera;
		renderCamera.enabled = false;
		
		tweener = notiObj.GetComponent<TweenTransform> ();
		// The forward curve is taken from the tween component as set up on the object; the return
		// uses a linear curve.
		forwardCurve = tweener.animationCurve;
	}

	public void AddMessage(string message, int type)
	{
		AddMessage(message, type, DISPLAY_DURATION);
	}
	
	public void AddMessage(string message, int type, float duration)
	{
		if (!gameObject.activeSelf)
			gameObject.SetActive(true);
		
		Message msg;
		msg.message = message;
		msg.duration = duration;
		messageList.Enqueue(msg);
		
		// The camera is turned on with every message, as an exit may have turned it off while the
		// queue still waited. Only one display coroutine runs; new messages just join the queue.
		renderCamera.enabled = true;
		if (!isRunning)
		{
			StartCoroutine(ShowMessage());
		}
	}

	IEnumerator ShowMessage()
	{
		isRunning = true;
		
		while (messageList.Count > 0)
		{
			Message currentMessage = messageList.Dequeue();
			labelMessage.text = currentMessage.message;
			
			Debug.Log("Notification:[" + currentMessage.message + "]");
			
			tweener.animationCurve = forwardCurve;
		 	tweener.duration = FORWARD_DURATION;
			tweener.enabled = true;
			tweener.Play(true);
			
			state = STATE.APPEAR;
			// Waits frame by frame until the end of the forward tween sets SHOW.
			while (state == STATE.APPEAR)
			{
				yield return null;
			}
			
			yield return new WaitForSeconds(currentMessage.duration);
			
			tweener.animationCurve = revertCurve;
			tweener.duration = REVERT_DURATION;
			tweener.enabled = true;
			tweener.Play(false);
			
			state = STATE.DISAPPEAR;
			while (state == STATE.DISAPPEAR)
			{
				// The finished return is checked once per second. With the defaults, each notice
				// takes 1 s to come in, stays 1.8 s, then needs one 1 s poll that covers the 0.5 s
				// return, about 3.8 s in all.
				yield return new WaitForSeconds(FORWARD_DURATION);
			}
		}
		
		isRunning = false;
	}
	
	void OnFinishTween(UITweener tweener)
	{
		if (tweener.direction == AnimationOrTween.Direction.Forward)
		{
			state = STATE.SHOW;
		}
		else
		{
			tweener.enabled = false;
			state = STATE.STANDBY;
			
			// The camera stays on while more notices wait for the coroutine.
			if (messageList.Count < 1)
			{
				renderCamera.enabled = false;
			}
		}
	}
}
