/*
 * Portrait widget for one actor in the battle HUD. SetActor binds an actor and links the actor
 * back through act.infoBox. Each OnGUI call then polls that actor to show at most one status mark,
 * fill the SP gauge and toggle the ready state. Selection, readiness and status drive position
 * tweens among three saved positions (default, up and down). A click either claims a pending
 * burning event or is forwarded to the actor's avatar.
 */
using UnityEngine;

namespace ZALLEREX
{
	public class ActorInfoBox : MonoBehaviour {

		public UISprite[] faces = new UISprite[2];
		public UISprite[] bgs = new UISprite[2];

		public ETweenBox burningMark;
		public ETweenBox burningMarkTuto;
		public UISprite spFullIcon;
		public UISprite gageSP;
		public UISprite selectMark;
		public UISprite statusBg;
		public UISprite statusIcon;
		public ETweenBox markLockOn;
		public UITweener readyTween;
		public UISprite limitUpIcon;
		public SkillCounter counter;
		public BattleMain main;
		[HideInInspector]
		public IActor actor;
		UISprite faceIcon;
		UISprite char_bg;
		Vector3 defPos;
		Vector3 upPos;
		Vector3 downPos;
		public int index;
		/// <summary>
		/// Caches the last status shown: 0 none, 1 escaped, 2 dead or down, 3 stunned, 4
		/// skill-locked, 5 confused. The sprite, tween and colour changes then run only when the
		/// status changes, even though OnGUI runs several times per frame.
		/// </summary>
		int gudStatus;
		Color defColor = Color.white;
		Color grayColor = new Color(0.3f, 0.59f, 0.11f, 1.0f);
		[HideInInspector]
		public bool isEnable;
		bool isSelected;
		bool isReady;
		public UISprite named;
		public GameObject spObj;

		void Awake() {
			counter.gameObject.SetActive (false);
		}
		
		/// <summary>
		/// Sets all three positions to the current local position, so the up, default and down
		/// tweens currently aim at the same point.
		/// </summary>
		public void SavePosition(bool forActionTutorial = false){
			defPos = transform.localPosition;
			upPos = new Vector3 (defPos.x, defPos.y, defPos.z);
			downPos = new Vector3 (defPos.x, defPos.y, defPos.z);
			TweenPosition tp = TweenPosition.Begin (gameObject, 0.1f, downPos);
			tp.method = UITweener.Method.BounceIn;
		}

		public void SetActor( IActor act, int idx ) {
			this.index = idx;
			this.isEnable = true;
			// bgs and faces are indexed by the actor's atlas_index, which must therefore be a
			// valid index into these arrays.
			this.char_bg = this.bgs[act.atlas_index] as UISprite;
			this.char_bg.gameObject.SetActive (true);
			thumbnailLoader.setFaceIcon (this.faces, ref this.faceIcon, act.atlas_index);
			this.faceIcon.gameObject.SetActive (true);
			act.infoBox = this;
			// actor is assigned before SetReady, because SetReady passes this.actor on to the
			// skill button manager.
			this.actor = act;
			this.SetSelected (false);
			this.SetReady (false);
			this.faceIcon.spriteName = act.avaid;
			this.faceIcon.MakePixelPerfect ();
			this.burningMark.onComplete = new ETweenBox.completeHandler (this.BurningTimeEnd);
			UIUtil.SetLimitUpIcon (limitUpIcon, actor.limitBreakCount);
			named.gameObject.SetActive (false);
			this.burningMarkTuto.onComplete = new ETweenBox.completeHandler (this.BurningTimeEndTuto);
			spObj.gameObject.SetActive (true);
		}

		void OnGUI() {
			if (this.actor == null) {
				return;
			}
			// The checks run in priority order, so only the first matching condition is shown. For
			// example, a stunned actor that has escaped shows only the escape mark.
			if (this.actor.isOuted) {
				if (this.gudStatus != 1) {
					this.gudStatus = 1;
					this.statusBg.gameObject.SetActive (true);
					this.statusIcon.gameObject.SetActive (true);
					this.statusIcon.spriteName = "battle_char_mark_escape";
					this.statusIcon.MakePixelPerfect ();
					TweenPosition tp = TweenPosition.Begin (gameObject, 0.1f, downPos);
					tp.method = UITweener.Method.BounceIn;
					this.faceIcon.color = this.grayColor;
				}
			} else if (this.actor.isDead) {
				if (this.gudStatus != 2) {
					this.gudStatus = 2;
					// A selected actor that dies is deselected, and its skill buttons are cleared.
					if(this.isSelected){
						this.main.skillBtnManager.SetSkillButtons(null);
						this.SetSelected(false);
					}
					this.spFullIcon.gameObject.SetActive(false);
					this.statusBg.gameObject.SetActive(true);
					this.statusIcon.gameObject.SetActive(true);
					// An actor with LP left shows the "dis" mark; an actor with no LP shows the
					// death mark.
					if(this.actor.LP > 0){
						this.statusIcon.spriteName = "battle_char_mark_dis";
					}else{
						this.statusIcon.spriteName = "battle_char_mark_death";
					}
					this.statusIcon.MakePixelPerfect ();
					TweenPosition tp = TweenPosition.Begin (gameObject, 0.1f, downPos);
					tp.method = UITweener.Method.BounceIn;
					this.faceIcon.color = this.grayColor;
				}
			} else if (this.actor.additive.CanTurn != (byte)0) {
				if (this.gudStatus != 3) {
					this.gudStatus = 3;
					this.statusBg.gameObject.SetActive (true);
					this.statusIcon.gameObject.SetActive (true);
					this.statusIcon.spriteName = "battle_char_mark_stun";
					this.statusIcon.MakePixelPerfect ();
				}
			} else if (this.actor.additive.CanSkill != (byte)0) {
				if (this.gudStatus != 4) {
					this.gudStatus = 4;
					this.statusBg.gameObject.SetActive (true);
					this.statusIcon.gameObject.SetActive (true);
					this.statusIcon.spriteName = "battle_char_mark_lock";
					this.statusIcon.MakePixelPerfect ();
				}
			} else if (this.actor.additive.Chaos != (byte)0) {
				if (this.gudStatus != 5) {
					this.gudStatus = 5;
					this.statusBg.gameObject.SetActive (true);
					this.statusIcon.gameObject.SetActive (true);
					this.statusIcon.spriteName = "battle_char_mark_confusion";
					this.statusIcon.MakePixelPerfect ();
				}
			} else if (this.gudStatus != 0) {
				this.gudStatus = 0;
				this.statusBg.gameObject.SetActive (false);
				this.statusIcon.gameObject.SetActive (false);
				this.faceIcon.color = this.defColor;
				if (this.actor.IsMaxSp () && this.actor.reservedSkillData == null) {
					this.spFullIcon.gameObject.SetActive (true);
				}
			}
			if (this.gageSP != null) {
				// The fill is SP/100, so an SP of 45 gives 0.45.
				this.gageSP.fillAmount = this.actor.SP / 100f;
			}

			// Ready means SP is full and no skill is reserved yet. SetReady's early return keeps
			// this from restarting the tween on every call.
			if (this.actor.IsMaxSp () && this.actor.reservedSkillData == null) {
				this.SetReady (true);
			} else {
				this.SetReady (false);
			}
		}
		
		public void SetSelected(bool sel){
			this.isSelected = sel;
			this.selectMark.gameObject.SetActive (sel);
			// A selected box rises and plays a sound. An unselected box falls back to the default
			// position if ready, otherwise to the down position.
			if (sel) {
				TweenPosition tp = TweenPosition.Begin (gameObject, 0.1f, upPos);
				tp.method = UITweener.Method.BounceIn;
				ESoundManager.Instance.Play ("event_30");
			} else if (this.isReady) {
				TweenPosition tp = TweenPosition.Begin (gameObject, 0.1f, defPos);
				tp.method = UITweener.Method.BounceIn;
			} else {
				TweenPosition tp = TweenPosition.Begin (gameObject, 0.1f, downPos);
				tp.method = UITweener.Method.BounceIn;
			}
		}
		
		void SetReady(bool sel) {
			if (this.isReady == sel) {
				return;
			}
			if (sel) {
				this.readyTween.enabled = true;
				this.readyTween.Reset ();
				this.readyTween.Play (true);
				// A selected box stays where it is; only an unselected box moves to the default
				// position when it becomes ready.
				if(!this.isSelected){
					TweenPosition tp = TweenPosition.Begin (gameObject, 0.1f, defPos);
					tp.method = UITweener.Method.BounceIn;
				}
			} else {
				TweenPosition tp = TweenPosition.Begin (gameObject, 0.1f, downPos);
				tp.method = UITweener.Method.BounceIn;
			}
			this.isReady = sel;
			// Runs on every real change of readiness, in both directions.
			this.main.skillBtnManager.SetSelectedSkill (this.actor);
			if (this.actor.isDead) {
				this.spFullIcon.gameObject.SetActive (false);
			} else {
				this.spFullIcon.gameObject.SetActive (sel);
			}
		}
		
		public void ShowLockOn(){
			this.markLockOn.Run ();
		}
		
		public void OnClick(){
			if (!isEnable){
				return;
			}
			// While the actor waits in BURNING_STAY, a click claims the burning event and ends the
			// mark at once, without waiting for the mark's tween to finish.
			if (this.actor.TURN_STATE == ActorState.BURNING_STAY) {
				this.actor.GotBurning ();
				this.BurningTimeEnd (null);
			} else {
				this.actor.avatar.OnClick ();
				ATManager.getInstance ().ShowSubContent ();
			}
		}

		public void OnBurningMode () {
			this.burningMark.gameObject.SetActive (true);
			this.burningMark.Run ();
		}

		/// <summary>
		/// Serves both as the burning mark's completion handler, when it times out, and as the
		/// click path. In both cases the mark is hidden and burning mode is switched off on the
		/// actor.
		/// </summary>
		private void BurningTimeEnd (ETweenBox chapter) {
			this.burningMark.gameObject.SetActive (false);
			this.actor.OffBurningMode ();
		}

		public void OnBurningTutorial (bool _view) {
			this.burningMarkTuto.gameObject.SetActive (_view);
			
			if (_view) {
				
				this.burningMarkTuto.Run ();
			}
		}

		public void SetNamed(bool isNamed){
		}

		private void BurningTimeEndTuto (ETweenBox chapter) {
			this.burningMarkTuto.gameObject.SetActive (false);
		}	
	}
}
