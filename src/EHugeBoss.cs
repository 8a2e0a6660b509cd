/*
 * Builds a boss actor from a 3D avatar and places its UI box from the avatar's scale. It then
 * turns animation trigger strings into effects, sounds, camera zoom, curtains and shake, all
 * routed through _main. Most of the movement and alpha overrides do nothing. MoveBack snaps into
 * place, and EvaStart and EvaEnd tween the position out and back.
 */
using UnityEngine;
using System.Collections;
using System.Linq;

public class EHugeBoss : IActor {
	#region Public

	#endregion
	#region Private

	#region Override

	public EHugeBoss()
	{

	}
	public override void ShowEvaMotion () 
	{
		// Reports the damage act as finished at once, without playing any motion.
		OnDamageActFinished ();
	}

	public override void MakeAvatar (string id, bool isBack)
	{
		avatar = NGUITools.AddChild<EAvatar3D>(avatarBox);
		avatar.actor = this;
		avatar.makeAvatar (id);

		// The UI box height is the smaller of 100 and the avatar's y scale, both multiplied by
		// avatarBox's y scale. For example, an avatarBox scale of 2 and an avatar scale of 80 give
		// min(200, 160) = 160.
		uiBox.transform.localPosition = new Vector3 (0, Mathf.Min(100 * avatarBox.transform.localScale.y, avatar.Transform ().localScale.y * avatarBox.transform.localScale.y), uiBox.transform.localPosition.z);
	}
	public override IEnumerator MakeAvatarAsync(string id, bool isBack)
	{
		avatar = NGUITools.AddChild<EAvatar3D>(avatarBox);
		avatar.actor = this;
		// Waits for the asynchronous build to finish, so the avatar scale is read only after
		// loading.
		yield return StartCoroutine((avatar as EAvatar3D).MakeAvatarAsync (id));
		uiBox.transform.localPosition = new Vector3 (0, Mathf.Min(100 * avatarBox.transform.localScale.y, avatar.Transform ().localScale.y * avatarBox.transform.localScale.y), uiBox.transform.localPosition.z);
	}
	public void ShowEnterAct()
	{
		avatar.act (avatar.ACT_INTRO);
	}

#region IMovable

	/// <summary>
	/// These alpha overrides are empty and do not invoke OnEndMotion.
	/// </summary>
	public override void BackAlpha(float duration, float delay, Vector3 to, UITweener.OnFinished OnEndMotion)
	{

	}
	public override void FrontEnemyAlpha(float duration, float delay, Vector3 to, Vector3 front, UITweener.OnFinished OnEndMotion)
	{

	}
	public override void AlphaOff(float duration, float delay, UITweener.OnFinished OnEndMotion)
	{
			
	}


	public override void AlphaOnMy(float duration, float delay, UITweener.OnFinished OnEndMotion)
	{

	}

	public override void AlphaOnTarget(float duration, float delay, Vector3 to, UITweener.OnFinished OnEndMotion)
	{



	}
	public override void MoveBack(float duration, float delay, Vector3 to, UITweener.OnFinished OnEndMotion)
	{
		// Ignores duration and delay: it jumps straight to the target and calls the callback with
		// null.
		gameObject.transform.localPosition = to;
		OnEndMotion(null);
	}
	public override void EvaStart(float duration, float delay, Vector3 to, UITweener.OnFinished OnEndMotion)
	{
		// Uses an ease-out tween that follows the game time scale. EvaEnd uses the same settings
		// to return to defPosition.
		TweenPosition tp = TweenPosition.Begin (gameObject, duration, to);

		tp.ignoreTimeScale = false;
		tp.method = UITweener.Method.EaseOut;
		tp.delay = delay;
		tp.onFinished = OnEndMotion;
	}
	public override void EvaEnd(float duration, float delay, UITweener.OnFinished OnEndMotion)
	{
		TweenPosition tp = TweenPosition.Begin (gameObject, duration, defPosition);

		tp.ignoreTimeScale = false;
		tp.method = UITweener.Method.EaseOut;
		tp.delay = delay;
		tp.onFinished = OnEndMotion;
	}

#endregion
#region Trigger

	public override void OnTrigger(string trigger, Transform at)
	{
		try
		{
			// Triggers take the form "command/argument". For example, "snd/hit" gives cmd[0] =
			// "snd" and cmd[1] = "hit". Unknown commands are ignored. An "eff" or "snd" trigger
			// without an argument throws, and the exception is logged and rethrown.
			string[] cmd = trigger.Split('/');
			switch(cmd[0]) 
			{
			case "atk":
				// Moves the current action, if there is one, into its damage state.
				if(_action != null) _action.SetState2Damage();
				break;
			case "eff":
				StartCoroutine (AttachEfx(cmd[1], at, true));

				break;
			case "snd":
				this.playSound(cmd[1]);
				break;
			case "zoomin":
				this.zoomin(at);
				break;
			case "zoomout":
				this.zoomout();
				break;
			case "fadein":
				this.fadein ();
				break;
			case "fadeout":
				this.fadeout ();
				break;
			case "flash":
				flash ();
				break;
			case "shake":
				this.doShake();
				break;
			default:
				break;
			}
		}
		catch(System.Exception ex)
		{
			Debug.Log(ex);
			throw ex;

		}
	}
	private IEnumerator AttachEfx(string effName, Transform at, bool attach)
	{
		if(effName.Length<=0) yield break;

		ABManager.AssetLoader loader = ABManager.Instans.GetLoader ();
		// Loads "Effect/<name>.prefab" and then polls isDone in case the coroutine returns before
		// the loader finishes.
		yield return StartCoroutine(loader.LoadAsset ("Effect/" + effName, ".prefab"));
		while(!loader.isDone) yield return null;
		
		GameObject go = loader.ExtracT<GameObject>(effName);
		if (go == null) 
		{
			Debug.LogError ("Cannot load the asset!!!![" + effName + "]");
			yield break;
		}
		
		// Adds the auto-destruct component only if it is missing, before handing the effect to
		// _main.
		if (go.GetComponent<NcAutoDestruct>() == null)go.AddComponent<NcAutoDestruct> ();
		_main.addFXEffect (go, at, attach);
		loader.Unload ();
	}
	
	private void playSound(string snd)
	{
		ESoundManager.Instance.Play (snd);
	}
	private void doShake()
	{
		_main.GetShaker ().Run (0);
	}
	private void zoomin(Transform target)
	{
		_main.SetZoomIn (target, 0.2f);
	}
	private void zoomout()
	{
		_main.SetZoomOut (0.2f, 0);
	}
	private void fadein()
	{
		_main.ReleaseCurtain (1f);
	}
	private void fadeout()
	{
		_main.SetCurtain (Color.black, 0.5f, 1f, false);
	}
	private void flash()
	{
		_main.SetCurtain (Color.white, 0.9f, 1f, true);
	}
	#endregion
	#endregion
	#endregion
	/// <summary>
	/// Draws a small red sphere at the object's local position in the editor scene view.
	/// </summary>
	void OnDrawGizmos () {
		Gizmos.color = Color.red;
		Gizmos.DrawSphere(transform.localPosition, 0.05f);
	}
}
