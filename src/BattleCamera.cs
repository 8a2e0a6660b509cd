/*
 * Animates a camera's orthographic size through timed zoom phases and pans its position toward a
 * point. Eff_ZoomIn and Eff_ZoomOut record the current size as the start, take a target size and
 * three phase durations from a ZoomOption or from defaults, and set the phase. Each frame, Update
 * advances a small state machine: ZoomIn and ZoomOut interpolate the size linearly, and ZoomHold
 * waits and then heads back toward the shared baseFOV. Start must find a Camera and allocate the
 * timing array before any zoom call is made.
 */
using UnityEngine;
using ZALLEREX;

public class BattleCamera : MonoBehaviour
{
	public enum STATE
	{
		Idle    = 0,
		ZoomIn  = 1,
		ZoomHold= 2,
		ZoomOut = 3
	};

	/// <summary>
	/// srcFOV and destFOV hold orthographic sizes, not field-of-view angles, because both are read
	/// from or written to camera.orthographicSize. times holds the in, hold and out durations in
	/// seconds.
	/// </summary>
	public struct ZoomEffParam {
		public float srcFOV;
		public float destFOV;
		public float[] times;
	};

	/// <summary>
	/// When auto is true, the zoom runs through the hold phase and then returns to baseFOV. When it
	/// is false, the zoom stops in Idle at destFOV. The two-argument constructor uses 0.1 s in,
	/// 0.55 s hold and 0.1 s out.
	/// </summary>
	public class ZoomOption{
		public bool auto;
		public float destFOV;
		public float[] times = new float[3];
		public int type;
		
		public ZoomOption(bool a, float dest){
			auto = a;
			destFOV = dest;
			times[0] = .1f;
			times[1] = .55f;
			times[2] = .1f;
			type = 0;
		}
		
		public ZoomOption(bool a, float dest, float t0, float t1, float t2){
			auto = a;
			destFOV = dest;
			times[0] = t0;
			times[1] = t1;
			times[2] = t2;
			type = 0;
		}
		
		public ZoomOption(bool a, float dest, float t0, float t1, float t2, int tp){
			auto = a;
			destFOV = dest;
			times[0] = t0;
			times[1] = t1;
			times[2] = t2;
			type = tp;
		}
	}
	
	private Camera camera;
	/// <summary>
	/// This value is static, so every BattleCamera shares it, and the hold phase always returns
	/// toward this size.
	/// </summary>
	private static float _baseFOV = 1.1f;
	public static float baseFOV{
		get{return _baseFOV;}
		set{_baseFOV = value;}
	}
	
	private STATE curState;
	private STATE nextState;
	private float stateTimer;
	private ZoomEffParam curZoomEffParam;
	
	public void Eff_Focus(Vector3 targetPos)
	{
		Eff_Focus(targetPos, .0f);
	}

	public void Eff_Focus(Vector3 targetPos, float delay)
	{
		// Moves 40% of the way toward the target in x and y while keeping the camera's z. For
		// example, a camera at (0,0,-10) and a target at (10,5,0) give (4,2,-10), reached by a 0.3
		// s ease-out tween.
		Vector3 diff = targetPos - base.transform.position;
		diff *= .4f;
		diff += base.transform.position;
		diff.z = base.transform.position.z;
		TweenPosition t = TweenPosition.Begin(this.gameObject, 0.3f, diff);
		t.method = UITweener.Method.EaseOut;
		t.delay = delay;
	}
	
	public void Eff_ZoomIn(BattleCamera.ZoomOption option)
	{
		this.curState = BattleCamera.STATE.ZoomIn;
		this.stateTimer = 0f;
		// Starting from the live size lets a new zoom begin from wherever a previous one left off,
		// without a jump.
		this.curZoomEffParam.srcFOV = this.camera.orthographicSize;
		if (option != null) this.curZoomEffParam.destFOV = option.destFOV;
		// A null option keeps the previous destFOV and uses the default timing below.
		if (option == null) {
			this.nextState = BattleCamera.STATE.ZoomHold;
			this.curZoomEffParam.times[0] = .1f;
			this.curZoomEffParam.times[1] = .55f;
			this.curZoomEffParam.times[2] = .1f;
		} else {
			if(option.auto){
				this.nextState = BattleCamera.STATE.ZoomHold;
			}else{
				this.nextState = BattleCamera.STATE.Idle;
			}
			this.curZoomEffParam.times[0] = option.times[0];
			this.curZoomEffParam.times[1] = option.times[1];
			this.curZoomEffParam.times[2] = option.times[2];
		}
	}
	
	public void Eff_ZoomOut(BattleCamera.ZoomOption option)
	{
		// Set up the same way as Eff_ZoomIn, but it begins in the ZoomOut phase and is timed by
		// times[2]. If the phase ends with nextState ZoomHold, the hold phase then zooms out again
		// to baseFOV.
		this.curState = BattleCamera.STATE.ZoomOut;
		this.stateTimer = 0f;
		this.curZoomEffParam.srcFOV = this.camera.orthographicSize;
		if (option != null) this.curZoomEffParam.destFOV = option.destFOV;
		if (option == null) {
			this.nextState = BattleCamera.STATE.ZoomHold;
			this.curZoomEffParam.times[0] = .1f;
			this.curZoomEffParam.times[1] = .55f;
			this.curZoomEffParam.times[2] = .1f;
		} else {
			if(option.auto){
				this.nextState = BattleCamera.STATE.ZoomHold;
			}else{
				this.nextState = BattleCamera.STATE.Idle;
			}
			this.curZoomEffParam.times[0] = option.times[0];
			this.curZoomEffParam.times[1] = option.times[1];
			this.curZoomEffParam.times[2] = option.times[2];
		}
	}
	
	private void Start()
	{
		this.camera = base.gameObject.GetComponent<Camera>();
		if (this.camera == null)
		{
			Debug.LogError("Not Found Camera@MainCamera.");
			return;
		}

		this.curState = BattleCamera.STATE.Idle;
		this.stateTimer = 0f;
		// Eff_ZoomIn and Eff_ZoomOut write into this array, so neither may be called before Start
		// has run.
		this.curZoomEffParam.times = new float[3];
	}

	private void Update()
	{
		this.UpdateState(Time.deltaTime);
	}

	private void LateUpdate() {
	}

	private void UpdateState(float delta) {
		if (this.curState == STATE.Idle) {
			this.UpdateState_Idle (delta);
		} else if (curState == STATE.ZoomIn) {
			this.UpdateState_ZoomIn (delta);
		} else if (curState == STATE.ZoomHold) {
			this.UpdateState_ZoomHold (delta);
		} else if (curState == STATE.ZoomOut) {
			this.UpdateState_ZoomOut (delta);
		}
	}

	private void UpdateState_Idle(float delta) {
	}

	private void UpdateState_ZoomIn(float delta) {
		stateTimer += delta;
		// A zero duration needs no special case, because the first frame passes this test and
		// snaps to destFOV before any division happens.
		if (this.stateTimer >= this.curZoomEffParam.times [0]) {
			if (this.nextState == STATE.Idle) {
				this.curState = STATE.Idle;
			} else {
				this.curState = STATE.ZoomHold;
				this.nextState = STATE.ZoomOut;
			}
			this.nextState = STATE.ZoomOut;
			this.stateTimer = 0f;
			this.camera.orthographicSize = this.curZoomEffParam.destFOV;
		} else {
			// For example, src 1.1, dest 0.95, times[0] 0.1 and timer 0.05 give rate 0.5 and a
			// size of 1.025.
			float rate = this.stateTimer / this.curZoomEffParam.times [0];
			float v = this.curZoomEffParam.destFOV - this.curZoomEffParam.srcFOV;
			this.camera.orthographicSize = this.curZoomEffParam.srcFOV + v * rate;
		}
	}

	private void UpdateState_ZoomHold(float delta) {
		this.stateTimer += delta;
		if (this.stateTimer >= this.curZoomEffParam.times [1]) {
			this.curState = STATE.ZoomOut;
			this.nextState = STATE.Idle;
			this.stateTimer = 0f;
			// The held size becomes the start and baseFOV becomes the target, so the next ZoomOut
			// phase eases back to the base size.
			this.curZoomEffParam.srcFOV = this.curZoomEffParam.destFOV;
			this.curZoomEffParam.destFOV = _baseFOV;
		}
	}
	
	private void UpdateState_ZoomOut(float delta) {
		this.stateTimer += delta;
		if (this.stateTimer >= this.curZoomEffParam.times [2]) {
			if (this.nextState == STATE.Idle) {
				this.curState = STATE.Idle;
			} else {
				this.curState = STATE.ZoomHold;
				this.nextState = STATE.ZoomIn;
			}
			this.stateTimer = 0;
			this.camera.orthographicSize = this.curZoomEffParam.destFOV;
		} else {
			float rate = this.stateTimer / this.curZoomEffParam.times [2];
			float v = this.curZoomEffParam.destFOV - this.curZoomEffParam.srcFOV;
			this.camera.orthographicSize = this.curZoomEffParam.srcFOV + v * rate;
		}
	}

	public void SetZoom(float diff)
	{
		// Sets the size directly, but a zoom phase that is still running overwrites it on the next
		// Update.
		this.camera.orthographicSize = (diff);
	}
}
