/*
 * Plays a list of motion steps on an actor in order. Each step starts a tween on the actor and
 * passes OnEndMotion as its callback, so a step begins only when the one before it ends. Run
 * stores the actor, target, list and completion callback, caches the target's position, and starts
 * the chain. RunNextMotion moves an index forward and fires the completion callback once the list
 * runs out. If the actor is dead when a step is due, the chain ends at once. Every step lasts 0.2
 * seconds minus sendback hundredths.
 */
using UnityEngine;

public class ActorMotionManager {

	public enum MOTION {
		BACK_ALPHA,			//뒤로가골 반투명하게 만들기
		FRONT_ENEMY_ALPHA,	//적 정면으로가서 약간 크게 반투명하기 보여주기
		ALPHAOFF,			//약간 투명해지기
		ALPHAON_MY,			//원래대로 돌아가기(타입나눔)
		EVA_START,			//회피준비
		EVA_END,			//회피해제
		ALPHAON_TARGET,		//원래대로 돌아가기(멀티타격용)
		MOVE_BACK,			//제자리로 돌아가기
	}

	public delegate void onCompleteMotion();

	private IActor _target;
	private IActor _actor;
	private MOTION[] _list;
	private int _motionIdx;
	private onCompleteMotion _completeFn;
	/// <summary>
	/// Hundredths of a second taken off every step's 0.2 duration. For example, 5 gives 0.15 and 20
	/// gives zero.
	/// </summary>
	private int sendback;
	
	/// <summary>
	/// Captured once in Run. Later front and back positions are computed from this cached value,
	/// not from the target's live transform.
	/// </summary>
	private Vector3 _targetLoc;

	public ActorMotionManager(int isSendBack) {
		sendback = isSendBack;
	}
	public void Run(IActor actor, IActor target, MOTION [] list, onCompleteMotion completeFn) {
		_list = list;
		_target = target;
		_actor = actor;
		_motionIdx = 0;
		_completeFn = completeFn;
		// With a null target, _targetLoc keeps the value from the previous Run, or zero on first
		// use.
		if(target != null){
			if ( target is UnityEngine.MonoBehaviour) {
				if (target.isHogeBoss) {
					_targetLoc = target.goalPosition;
				} else {
					_targetLoc = ((MonoBehaviour)target).gameObject.transform.localPosition;
				}
			} else {
				_targetLoc = Vector3.zero;
			}
		}
		RunNextMotion();
	}

	private void RunNextMotion() {
		// The callback is cleared after it is invoked, so a further call once the list has ended
		// does not fire it again.
		if (_list.Length <= _motionIdx) {
			if (_completeFn != null) {
				_completeFn();
				_completeFn = null;
			}
			return;
		}
		// Post-increment: runs the step at the current index and leaves the index on the next one.
		RunMotionAt(_list[_motionIdx ++]);
	}

	/// <summary>
	/// Resets the finished tween's delay to zero while the component is briefly disabled, then
	/// starts the next step. Steps with no actor pass null and skip the reset.
	/// </summary>
	private void OnEndMotion(UITweener tween) {
		if (tween != null) {
			tween.enabled = false;
			tween.delay = 0f;
			tween.enabled = true;
		}
		RunNextMotion();
	}

	private void RunMotionAt(MOTION motion) {
		if (_actor.isDead) {
			// Setting the index to int.MaxValue makes RunNextMotion treat the list as finished.
			// The remaining steps are skipped but the completion callback still fires.
			_motionIdx = int.MaxValue;
			RunNextMotion();
			return;
		}
		switch (motion) {
		case MOTION.BACK_ALPHA:			BackAlpha();			break;
		case MOTION.FRONT_ENEMY_ALPHA:	FontEnemyAlpha();		break;
		case MOTION.ALPHAOFF:			AlphaOff();				break;
		case MOTION.ALPHAON_MY:			AlphaOnMy();			break;
		case MOTION.EVA_START:			EvaStart();				break;
		case MOTION.EVA_END:			EvaEnd();				break;
		case MOTION.ALPHAON_TARGET:		AlphaOnTarget();		break;
		case MOTION.MOVE_BACK:			MoveBack();				break;
		}
	}


	/// <summary>
	/// Shifts loc diagonally by dest: to smaller x and y when isBack is false, to larger ones when
	/// true. The new z is derived from the new y. For example, (100, 50) with isBack false and dest
	/// 42 gives (58, 8) and z = 1 + 8/2 = 5.
	/// </summary>
	public static Vector3 getFrontPosition(Vector3 loc, bool isBack, int dest) {
		if (isBack) {
			loc.x += dest;
			loc.y += dest;
		} else {
			loc.x -= dest;
			loc.y -= dest;
		}
		loc.z = 1f + loc.y / 2f;
		return loc;
	}

	private Vector3 getFrontPosition(IActor target) {
		return getFrontPosition(_targetLoc, target.avatar.isBack, 42);
	}

	/// <summary>
	/// Mirror of getFrontPosition. The same example, (100, 50) with isBack false and dest 42, gives
	/// (142, 92) and z = 47.
	/// </summary>
	public static Vector3 getBackPosition(Vector3 loc, bool isBack, int dest) {
		if (isBack) {
			loc.x -= dest;
			loc.y -= dest;
		} else {
			loc.x += dest;
			loc.y += dest;
		}
		loc.z = 1f +loc.y / 2f;
		return loc;
	}

	private Vector3 getBackPosition(IActor target) {
		return getBackPosition(_targetLoc, target.avatar.isBack, 42);
	}

	private void BackAlpha() {
		if (_actor == null) {
			OnEndMotion(null);
			_actor.goalPosition = _actor.defPosition;
			return;
		}
		// Offsets from the actor's own current position by 21, half the 42 used around the target.
		Vector3 loc = getBackPosition(_actor.transform.localPosition, _actor.avatar.isBack, 21);
		_actor.BackAlpha(0.2f - sendback/ 100f, 0f, loc, OnEndMotion);
	}
	private void FontEnemyAlpha() {
		if (_actor == null) {
			OnEndMotion(null);
			_actor.goalPosition = _actor.defPosition;
			return;
		}
		Vector3 loc = getFrontPosition(_target);
		// A second point 63 from the target, beyond the 42 used for the standing position, passed
		// on as scaleLoc.
		Vector3 scaleLoc = getFrontPosition(_targetLoc, _target.avatar.isBack, 63);
		_actor.FrontEnemyAlpha(0.2f - sendback/100f, 0f, loc, scaleLoc, OnEndMotion);
	}
	private void AlphaOff() {
		if (_actor == null) {
			OnEndMotion(null);
			return;
		}
		_actor.AlphaOff(0.2f - sendback/100f, 0f, OnEndMotion);
	}
	private void AlphaOnMy() {
		if (_actor == null) {
			OnEndMotion(null);
			_actor.goalPosition = _actor.defPosition;
			return;
		}
		_actor.AlphaOnMy(0.2f - sendback/100f, 0f, OnEndMotion);
	}
	private void AlphaOnTarget() {
		if (_actor == null) {
			OnEndMotion(null);
			_actor.goalPosition = _target.defPosition;
			return;
		}
		_actor.AlphaOnTarget(0.2f - sendback/100f, 0f, _target.defPosition, OnEndMotion);
	}
	private void MoveBack() {
		if (_actor == null) {
			OnEndMotion(null);
			return;
		}
		Vector3 loc = getBackPosition(_targetLoc, _target.avatar.isBack, 42);
		_actor.MoveBack(0.2f- sendback/100f, 0f, loc, OnEndMotion);
	}
	private void EvaStart() {
		if (_actor == null) {
			OnEndMotion(null);
			return;
		}
		// Backs off 21 from the cached target position using the target's isBack. Both evasion
		// steps pass 0.4 where every other step passes 0.
		Vector3 loc = getBackPosition(_targetLoc, _target.avatar.isBack, 21);
		_actor.EvaStart(0.2f- sendback/100f, 0.4f, loc, OnEndMotion);
	}
	private void EvaEnd() {
		if (_actor == null) {
			OnEndMotion(null);
			return;
		}
		_actor.EvaEnd(0.2f- sendback/100f, 0.4f, OnEndMotion);
	}
}
