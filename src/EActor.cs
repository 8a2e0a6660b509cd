/*
 * A battle actor built on IActor. It switches turn states for burning mode, toggles the HP gauge,
 * the stat arrows and the targeting mark, and builds its avatar, styling the gauge once that
 * avatar is ready. It also runs tween-based fade, move and evade motions. Each motion method takes
 * an OnEndMotion callback that the tween receives as its finish handler, so callers chain the next
 * step from there. ShowEvaMotion passes the EVA_START and EVA_END pair to an ActorMotionManager,
 * with OnDamageActFinished as the callback.
 */
using UnityEngine;

public class EActor : IActor {
	public UISprite targettingMark;
	public GameObject markStatUp;
	public GameObject markStatDown;
	public GameObject statusBox;
	
	private ActorMotionManager _motionManager = new ActorMotionManager(0);
	
	public override void OnBurningMode() {
		TURN_STATE = ActorState.BURNING_STAY;
		// For enemies, GotBurning replaces the BURNING_STAY that was just set with BURNING_GOT.
		// Other actors stay in BURNING_STAY.
		if(isEnemy) {
			GotBurning();
		}
		
		if(infoBox) {
			infoBox.OnBurningMode();
		}
	}
	
	public override void OffBurningMode() {
		// Only BURNING_STAY is reset to STAY. An actor in BURNING_GOT or any other state keeps
		// that state.
		if(TURN_STATE == ActorState.BURNING_STAY) {
			TURN_STATE = ActorState.STAY;
		}
	}
	
	public override void GotBurning() {
		TURN_STATE = ActorState.BURNING_GOT;
	}
	
	public override void ShowHPGage(bool val) {
		statusBox.SetActive(val);
	}
	
	public override void SetStatUpMark(int val) {
		// A value of 1 shows the up arrow and -1 shows the down arrow. Any other value hides both.
		markStatUp.SetActive(val == 1);
		markStatDown.SetActive(val == -1);
	}
	
	public override void SetTargettingMode(bool sel, bool isHeal) {
		if(targettingMark.gameObject == null) return;
		if(sel) {
			if(isHeal) {
				targettingMark.spriteName = "battle_target_mass_green";
			} else {
				targettingMark.spriteName = "battle_target_mass";
			}
			// Alpha is reset to 0 first, so selecting always fades in from invisible. Deselecting
			// fades out from whatever alpha the mark currently has.
			targettingMark.alpha = 0;
			TweenAlpha.Begin(targettingMark.gameObject, 0.3f, 1).ignoreTimeScale = false;
		} else {
			TweenAlpha.Begin(targettingMark.gameObject, 0.3f, 0).ignoreTimeScale = false;
		}
	}
	
	public override void ShowEvaMotion() {
		ActorMotionManager.MOTION[] motions = {
			ActorMotionManager.MOTION.EVA_START,
			ActorMotionManager.MOTION.EVA_END
		};
		_motionManager.Run(this, this, motions, OnDamageActFinished);
	}
	
	public override void MakeAvatar(string id, bool isBack) {
		avatar = AvatarUtil.MakeAvatar(id, avatarBox.transform, isBack);
				
		// If the EAvatar has not finished building, gauge setup is handed to its onAvatarMaked
		// callback; otherwise it runs at once.
		if(((EAvatar)avatar).isDone) {
			MakeHpGage ();
		} else {
			((EAvatar)avatar).onAvatarMaked = new EAvatar.OnAvatarMaked(MakeHpGage);
		}
		
		avatar.actor = this;
	}
	
	public override System.Collections.IEnumerator MakeAvatarAsync(string id, bool isBack) {
		Debug.LogWarning("MakeAvatarAsync is empty!");
		yield break;
	}
	
	private void MakeHpGage() {
		avatarShadow.atlas = ((EAvatar)avatar).mSpr.atlas;
		avatarShadow.spriteName = "chara_shadow";
		avatarShadow.depth = -1;
	
		// Places the UI box at the smaller of two heights, each multiplied by the avatar box's y
		// scale: 100, or the avatar's y scale. Example: with a box scale of 1.2 and an avatar y
		// scale of 90, min(120, 108) = 108.
		uiBox.transform.localPosition = new Vector3(0, 
			Mathf.Min(100 * avatarBox.transform.localScale.y, avatar.Transform().localScale.y * avatarBox.transform.localScale.y), 
			uiBox.transform.localPosition.z);

		// hp / sp
		if(isEnemy) {
			// The same gauge image shows an HP sprite for enemies and an SP sprite for the
			// player's actors.
			hpGageImg.spriteName = "battle_hpmini";
		} else {
			hpGageImg.spriteName = "battle_spmini";
		}
		
		// Leaders get a larger, shifted background, and their gauge and type badge are enlarged by
		// 1.2.
		if(isLeader) {
			hpGageBg.spriteName = "battle_leader_hpmini_bg";
			hpGageBg.transform.localPosition = new Vector3(-12.5f, 1.5f, 0);
			hpGageBg.transform.localScale = new Vector3(57, 30, 1);
			gageHP.transform.localScale = gageHP.transform.localScale * 1.2f;
			typeBadge.transform.localScale = typeBadge.transform.localScale * 1.2f;
			typeBadge.transform.localPosition = new Vector3(-22, 0, -2);
		} else {
			hpGageBg.spriteName = "battle_hpspmini_bg";
			hpGageBg.transform.localPosition = new Vector3(0, 0, 0);
			hpGageBg.transform.localScale = new Vector3(40, 8, 1);
		}
		
		((EAvatar)avatar).mSpr.material.shader = Shader.Find("Unlit/Transparent Colored ZTest Off");
	}
	
	// straight
	public override void BackAlpha(float duration, float delay, Vector3 to, UITweener.OnFinished OnEndMotion) {
		// Fades the avatar out while moving the whole actor to `to`. Only the position tween
		// carries the delay, easing and finish callback. goalPosition records the destination at
		// once.
		TweenAlpha.Begin(avatar.GameObject(), duration, 0).ignoreTimeScale = false;
		TweenPosition tp = TweenPosition.Begin (this.gameObject, duration, to);
		tp.ignoreTimeScale = false;
		tp.method = UITweener.Method.EaseOut;
		tp.delay = delay;
		tp.onFinished = OnEndMotion;
		goalPosition = to;
	}

	// move
	public override void FrontEnemyAlpha(float duration, float delay, Vector3 to, Vector3 front, UITweener.OnFinished OnEndMotion) {
		// Jumps to `front` first, then fades in while sliding to `to`.
		transform.localPosition = front;
		TweenAlpha.Begin(avatar.GameObject(), duration, 1f).ignoreTimeScale = false;
		TweenPosition tp = TweenPosition.Begin (this.gameObject, duration, to);
		tp.ignoreTimeScale = false;
		tp.method = UITweener.Method.EaseOut;
		tp.delay = delay;
		tp.onFinished = OnEndMotion;
		goalPosition = to;
	}
	
	public override void AlphaOff(float duration, float delay, UITweener.OnFinished OnEndMotion) {
		// Fades out without moving the actor and leaves goalPosition unchanged.
		TweenAlpha ta = TweenAlpha.Begin (this.avatar.GameObject(), duration, 0);
		ta.ignoreTimeScale = false;
		ta.method = UITweener.Method.EaseOut;
		ta.delay = delay;
		ta.ignoreTimeScale = false;
		ta.onFinished = OnEndMotion;
	}
	
	public override void AlphaOnMy(float duration, float delay, UITweener.OnFinished OnEndMotion) {
		// Snaps back to defPosition before fading in, so no position tween runs.
		transform.localPosition = defPosition;
		TweenAlpha ta = TweenAlpha.Begin(this.avatar.GameObject(), duration, 1f);
		ta.ignoreTimeScale = false;
		ta.method = UITweener.Method.EaseOut;
		ta.delay = delay;
		ta.onFinished = OnEndMotion;
		goalPosition = defPosition;
	}
	
	public override void AlphaOnTarget(float duration, float delay, Vector3 to, UITweener.OnFinished OnEndMotion) {
		// Places the actor one unit lower on z than the target point, while goalPosition stores
		// the unchanged `to`.
		Vector3 t = new Vector3(to.x, to.y, to.z - 1);
		transform.localPosition = t;
		TweenAlpha ta = TweenAlpha.Begin(avatar.GameObject(), duration, 1f);
		ta.ignoreTimeScale = false;
		ta.method = UITweener.Method.EaseOut;
		ta.delay = delay;
		ta.onFinished = OnEndMotion;
		goalPosition = to;
	}
	
	// return
	public override void MoveBack(float duration, float delay, Vector3 to, UITweener.OnFinished OnEndMotion) {
		// Ignores duration and delay. It snaps to `to` and calls OnEndMotion with null straight
		// away.
		gameObject.transform.localPosition = to;
		OnEndMotion(null);
	}
	
	// evade
	public override void EvaStart(float duration, float delay, Vector3 to, UITweener.OnFinished OnEndMotion) {
		TweenPosition tp = TweenPosition.Begin (this.gameObject, duration, to);
		tp.ignoreTimeScale = false;
		tp.method = UITweener.Method.EaseOut;
		tp.delay = delay;
		tp.onFinished = OnEndMotion;
	}
	
	public override void EvaEnd(float duration, float delay, UITweener.OnFinished OnEndMotion) {
		// Tweens back to defPosition, undoing the move made by EvaStart.
		TweenPosition tp = TweenPosition.Begin (this.gameObject, duration, defPosition);
		tp.ignoreTimeScale = false;
		tp.method = UITweener.Method.EaseOut;
		tp.delay = delay;
		tp.onFinished = OnEndMotion;
	}
	
	public override void OnTrigger(string trigger, Transform at) {
		
	}
}
