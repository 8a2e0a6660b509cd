/*
 * Turns the private on* callbacks into tagged UserTriggerEvent objects and passes them to a single
 * registered receiver. Registering replaces any earlier receiver, unregistering clears it, and
 * every callback does nothing while no receiver is set. Tags are "atk", "eff/<name>", "snd/<name>"
 * and fixed camera or screen words. Only effect and zoom-in events carry a target transform.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class Boss3D: MonoBehaviour
{
	public Transform goalPosition;
	public List<Transform> effectPositions;

	public class UserTriggerEvent
	{
		public Transform target;
		public string tag;

		public UserTriggerEvent(Transform _trn, string _tag)
		{
			this.target = _trn;
			this.tag = _tag.Trim();
		}
	}

	public delegate void UserTriggerDelegate(UserTriggerEvent e);
	private UserTriggerDelegate triggerReceiver;

	//-------------usertrigger事件------------------
	public void RegisterUserTriggerDelegate(UserTriggerDelegate fn)
	{
		if (fn == null) return;

		// Assigns rather than combines, so a second registration drops the first receiver.
		triggerReceiver = new UserTriggerDelegate(fn);
	}

	public void UnregisterUserTriggerDelegate()
	{
		triggerReceiver = null;
	}

	private void onAtk()
	{
		if (triggerReceiver == null) return;
		
		triggerReceiver(new UserTriggerEvent(null, "atk"));
	}

	private void onEffect(string effParams)
	{
		if (triggerReceiver == null || string.IsNullOrEmpty(effParams)) return;

		string[] tmpParam = effParams.Split(',');
		// Three or more comma parts are dropped silently.
		if (tmpParam.Length > 2) return;

		Transform parentContainer = this.transform;
		string effName = tmpParam[0].Trim();
		// "2, spark" parents to effectPositions[2] with tag "eff/spark"; plain "spark" keeps this
		// transform.
		if (tmpParam.Length != 1)
		{
			try
			{
				int posIndex = int.Parse(tmpParam[0].Trim());
				parentContainer = effectPositions[posIndex];
				effName = tmpParam[1].Trim();
			}
			catch(Exception ex)
			{
				Debug.LogError("onEffect[" + effParams + "]:" + ex.ToString());
				return;
			}
		}

		triggerReceiver(new UserTriggerEvent(parentContainer, "eff/" + effName));
	}

	private void onSound(string sndName)
	{
		if (triggerReceiver == null) return;

		triggerReceiver(new UserTriggerEvent(null, "snd/" + sndName));
	}

	private void onZoomIn()
	{
		if (triggerReceiver == null) return;

		// Unlike zoomout, zoomin passes this transform as the target.
		triggerReceiver(new UserTriggerEvent(this.transform, "zoomin"));
	}

	private void onZoomOut()
	{
		if (triggerReceiver == null) return;
		
		triggerReceiver(new UserTriggerEvent(null, "zoomout"));
	}

	private void onFadeIn()
	{
		if (triggerReceiver == null) return;
		
		triggerReceiver(new UserTriggerEvent(null, "fadein"));
	}

	private void onFadeOut()
	{
		if (triggerReceiver == null) return;
		
		triggerReceiver(new UserTriggerEvent(null, "fadeout"));
	}

	private void onFlash()
	{
		if (triggerReceiver == null) return;
		
		triggerReceiver(new UserTriggerEvent(null, "flash"));
	}

	private void onShake()
	{
		if (triggerReceiver == null) return;
		
		triggerReceiver(new UserTriggerEvent(null, "shake"));
	}

	private void onShakeStop()
	{
		if (triggerReceiver == null) return;
		
		triggerReceiver(new UserTriggerEvent(null, "shakestop"));
	}
}
