// 物理攻撃の状態遷移を扱う
using System;

#pragma warning disable 219
namespace ZALLEREX
{
	public class Attack : AttackBase {
		// 攻撃行動
		private enum ActionState
		{
			// 待機
			WAIT = 0,
			// ターゲット設定
			TARGETTING,
			// 攻撃準備
			ATTACK_BEFORE,
			// ダメージ固定 → ダメージ
			ATTACK,
			// ダメージ待機
			DAMAGE_WAIT,
			// ダメージ
			DAMAGE,
			/** ダメージ後 */
			DAMAGE_POST,
			/** ダメージ後の追加行動進行中 */
			POSET_ATTACK,
			// カウンター中
			SECOND_ACTION,
			// 終了
			END,
		}
		/// <summary>
		/// Follow-up action, either a double attack or a counter; Update drives it while in
		/// SECOND_ACTION.
		/// </summary>
		private IAction _secondAction;
		/// <summary>
		/// A new one is made on each RunAttack. DoDamage queues counter candidates into it, and
		/// checkCounter asks it through RunCount whether to start one.
		/// </summary>
		private CounterManager counterManager;
		
		// バック中の仲間
		private IActor _insteadsendBackActor;
		/// <summary>
		/// The two substitutes swapped into _targetList[0]. While either is set, DoDamage never
		/// rolls an evasion.
		/// </summary>
		private IActor _sendBackActor;

		public Attack ()
		{
		}


		/// <returns>The attack.</returns>
		/// <param name="actor">Actor.</param>
		public override bool RunAttack(IActor actor) {
			// Both substitutes are cleared so a swap from the previous attack does not carry over.
			this._currentActor = actor;
			this._sendBackActor = null;
			this._insteadsendBackActor = null;
			setState((int)ActionState.TARGETTING);
			counterManager = new CounterManager ();
		return true;
		}

		/// <summary>
		/// Rejects the original target itself, actors on the other side and chaotic actors. Only
		/// the first accepted actor takes slot 0; later calls change nothing. orignTarget must
		/// already be set by setTarget.
		/// </summary>
		public void SetInsteadSendBack(IActor actor) {
			if (orignTarget == actor) {
				return;
			}
			
			if (orignTarget.isEnemy != actor.isEnemy) {
				return;
			}
			
			if(actor.isChaos) {
				return;
			}
			
			if (null == this._insteadsendBackActor) {
				this._targetList [0] = actor;
				this._insteadsendBackActor = actor;
				return;
			}
		}

		/// <summary>
		/// Same filters as SetInsteadSendBack, but this gives way to any instead-substitute already
		/// chosen. Among several candidates the higher HP wins: an 80 HP holder is replaced by a
		/// 120 HP candidate, and a tie keeps the earlier one.
		/// </summary>
		public void SetSendBack(IActor actor) {
			if (orignTarget == actor) {
				return;
			}
		
			if (orignTarget.isEnemy != actor.isEnemy) {
				return;
			}
		
			if(actor.isChaos) {
				return;
			}
			
			if (null != this._insteadsendBackActor) {
				return;
			}
		
			if(null == this._sendBackActor) {
				this._targetList [0] = actor;
				this._sendBackActor = actor;
				return;
			}else {
				if(this._sendBackActor.HP < actor.HP) {
					this._targetList [0] = actor;
					this._sendBackActor = actor;
					return;
				}
			}
		}
		
		#region Method for implementation
		/// <summary>
		/// If base.Update returns true, this frame stops there. This method returns false only from
		/// END.
		/// </summary>
		public override bool Update() {
            if (base.Update())
            {
                return true;
            }
			switch(this._state) {
				// 待機
					case (int)ActionState.WAIT:
				// DAMAGE_WAIT stays parked until SetState2Damage moves it to DAMAGE.
				case (int)ActionState.DAMAGE_WAIT:
						break;
				// ターゲット設定
				// default => ATTACK_BEFORE
					case (int)ActionState.TARGETTING:
					this.setState((int)ActionState.WAIT);
						if (!this.setTarget()) {
							this.setState((int)ActionState.END);
						}
					break;
				// 攻撃準備
				// default => ATTACK
					case (int)ActionState.ATTACK_BEFORE:
					this.setState((int)ActionState.WAIT);
					this.attackBefore();
					break;
				// ダメージ固定 → ダメージ
				// default => DAMAGE
					case (int)ActionState.ATTACK:
					this.setState((int)ActionState.WAIT);
					this.attack();
					break;
				// ダメージ
				// default => DAMAGE_POST
				case (int)ActionState.DAMAGE:
					this.setState((int)ActionState.WAIT);
					this.Damage();
					break;
					// 攻撃後処理
				case (int)ActionState.DAMAGE_POST:
					// Post-attack work waits until every living actor is idle; WAIT is set first
					// so attackPost runs once.
					if (this.WaitAllAction()) {
						this.setState((int)ActionState.WAIT);
						attackPost();
					}
					break;
				// 2次行動
				case (int)ActionState.SECOND_ACTION:
					// When the follow-up finishes, checkCounter runs again, so counters can chain
					// after a double attack or after another counter.
					if (!this._secondAction.Update()) {
						this.checkCounter();
					}
					break;
				// 終了
				case (int)ActionState.END:
					this.ShowTargetMark(false);
					return false;
			}
            return true;
		}
		#endregion
		#region private method

		/// <summary>
		/// Actionに対象を設定します
		/// </summary>
		/// <returns><c>true</c>, if target was set, <c>false</c> otherwise.</returns>
		/// <param name="actor">Actor.</param>
		private bool setTarget() {
			// A target forced by the attacker's additives comes first, and normal selection is the
			// fallback; if both are empty the attack goes to END.
			this._targetList = this._currentActor.additive.GetTarget();
			if (null == this._targetList || this._targetList.Count == 0) {
				this._targetList = this.GetTarget(this._currentActor);
			}
			if (null == this._targetList || this._targetList.Count == 0) {
				return false;
			}
			// orignTarget is saved before any substitute can replace slot 0, then ATTACK_BEFORE
			// starts after a one-second wait.
			orignTarget = this._targetList [0];
			this.setState((int)ActionState.ATTACK_BEFORE, 1f);
			this._currentActor.attackIcon.Run ();
			this.ShowTargetMark(true);
			return true;
		}

		/// <summary>
		/// Attack Effects.AttackBefore
		/// </summary>
		private void attackBefore() {
			// Every living actor's AttackBefore hook runs with this attack before any motion, so
			// changes made there are in place when attack() runs.
			foreach (IActor chara in this._listManager.turnList) {
				if (chara.isDead) {
					continue;
				}
				chara.additive.AttackBefore(this);
			}
			
			// 遠距離になるとき
			if (this._currentActor.ATTACK_TYPE == 1) {
				// For ATTACK_TYPE 1 the attacker plays this motion pair toward orignTarget.
				ActorMotionManager.MOTION[] motion2 = new ActorMotionManager.MOTION[] {
					ActorMotionManager.MOTION.BACK_ALPHA,
					ActorMotionManager.MOTION.FRONT_ENEMY_ALPHA
				};
				this._motionManager2.Run (this._currentActor, this.orignTarget, motion2, null);
			}
			this.setState((int)ActionState.ATTACK);
		}

		/// <summary>
		/// 攻撃開始
		/// </summary>
		/// <returns>The an attack.</returns>
		private void attack() {
			// ActAttack starts the attacker's motion; onAttackActFinished runs when that motion
			// ends.
			this._currentActor.ActAttack (new IActor.actFinished (this.onAttackActFinished));
			if (null != this._sendBackActor && this._sendBackActor != this._currentActor) {
				// A substitute that has turned chaotic is released, losing its additive 29 if it
				// has one.
				if(this._sendBackActor.isChaos){
					Additive29 additive = this._sendBackActor.additive.FindAdditive<Additive29> ();
					if (additive != null){
						this._sendBackActor.additive.RemoveByAddNo (29);
					}
					this._sendBackActor = null;
					return;
				}
				ActorMotionManager.MOTION[] motionsSend = new ActorMotionManager.MOTION[] {
					ActorMotionManager.MOTION.ALPHAOFF,
					ActorMotionManager.MOTION.ALPHAON_TARGET
				};
				this._motionManager3.Run (this._sendBackActor, this.orignTarget, motionsSend, null);
				// The substitute moves to the original target's default position, and the original
				// target plays MOVE_BACK.
				this._sendBackActor.goalPosition = this.orignTarget.defPosition;
				this._sendBackActor.ShowTalk (TalkBoxManager.GetSendback());
				// もしかしてターゲットが味方で前に出てしまう？
				ActorMotionManager.MOTION[] motion = new ActorMotionManager.MOTION[] {
					ActorMotionManager.MOTION.MOVE_BACK
				};
				this._motionManager1.Run (this.orignTarget, this.orignTarget, motion, null);
			}
			// Same swap for the instead-substitute, but without removing any additive.
			if (null != this._insteadsendBackActor && this._insteadsendBackActor != this._currentActor) {
				if(this._insteadsendBackActor.isChaos){
					this._insteadsendBackActor = null;
					return;
				}
				ActorMotionManager.MOTION[] motionsSend = new ActorMotionManager.MOTION[] {
					ActorMotionManager.MOTION.ALPHAOFF,
					ActorMotionManager.MOTION.ALPHAON_TARGET
				};
				this._motionManager3.Run (this._insteadsendBackActor, this.orignTarget, motionsSend, null);
				this._insteadsendBackActor.goalPosition = this.orignTarget.defPosition;
				this._insteadsendBackActor.ShowTalk (TalkBoxManager.GetInsteadSendback ());
				// もしかしてターゲットが味方で前に出てしまう？
				ActorMotionManager.MOTION[] motion = new ActorMotionManager.MOTION[] {
					ActorMotionManager.MOTION.MOVE_BACK
				};
				this._motionManager1.Run (this.orignTarget, this.orignTarget, motion, null);
			}

			//外部呼び出しでダメージを稼働させるため
			if (!_currentActor.isHogeBoss)
				this.setState((int)ActionState.DAMAGE);
			else
				this.setState((int)ActionState.DAMAGE_WAIT);
		}

		/// <summary>
		/// HPゲージを減らして欲しい時などに呼ぶ
		/// </summary>
		public override void SetState2Damage () {
			// Attackers flagged isHogeBoss park in DAMAGE_WAIT after attack(). Calls in any other
			// state are ignored, so an early or repeated call cannot apply damage twice.
			if (this._state != (int)ActionState.DAMAGE_WAIT)
				return;
			this.setState((int)ActionState.DAMAGE);
		}

		#region damage

		// Damageモーションに入る時にHPを変更する
		private void Damage(){
			this.DoDamage ();
		}
		#endregion

		// ダメージ後処理
		private bool attackPost() {

			// A double attack is rolled first; counters are checked here only if none starts, and
			// otherwise after the double attack ends.
			if (!this.checkDoubleAttack()) {
				this.checkCounter();
			}
			return false;
		}

		#region double attack

		/// <summary>
		/// 連続攻撃かどうかを判定する。
		/// </summary>
		/// <returns><c>true</c>, if double attack was checked, <c>false</c> otherwise.</returns>
		private bool checkDoubleAttack() {
			// DOUBLE_ATTACK_RATE is a percent: at 25 the ratio is 0.25, so a double attack starts
			// when Random.value < 0.25.
			float ratio = _currentActor.DOUBLE_ATTACK_RATE * 0.01f;
			if (UnityEngine.Random.value < ratio) {
				this._secondAction = new AttackDouble((int)_currentActor.additive.DOUBLE_ATTACK_COUNT);
				this._secondAction.RunAttack (this._currentActor);
				this.setState((int)ActionState.SECOND_ACTION);
				return true;
			}
			return false;
		}
		#endregion
		#region counter
		private void checkCounter() {
			
			// When RunCount reports nothing to run, the attack ends.
			if (counterManager.RunCount ()) {
				this._secondAction = new AttackCounter (this._currentActor, counterManager.isTypeCount);
				this._secondAction.RunAttack (counterManager.attacker);
				this.setState((int)ActionState.SECOND_ACTION);
			}else {
				this.setState((int)ActionState.END);
			}
		}
		#endregion

		public void SetSecondAction(IAction action) {
		}

		// 攻撃者のモーションが終わったら
		/**
		 * 攻撃を行う座標に移動が終了した。攻撃開始
		 */
		private void onAttackActFinished() {
			// For ATTACK_TYPE 1, the attacker's own return motion calls endAttackMotionComplete,
			// and both substitutes are sent back. Otherwise the send-back substitute's motion
			// carries the callback first, then the instead-substitute's, and with neither the
			// callback runs at once.
			if (this._currentActor.ATTACK_TYPE == 1) {
				ActorMotionManager.MOTION[] motion = new ActorMotionManager.MOTION[] {
					ActorMotionManager.MOTION.ALPHAOFF,
					ActorMotionManager.MOTION.ALPHAON_MY
				};
				this._motionManager2.Run (this._currentActor, null, motion, this.endAttackMotionComplete);
				if (null != this._sendBackActor) {
					// orignTarget goes back into slot 0, and both it and the substitute fade back
					// to their default positions.
					this._targetList [0] = this.orignTarget;
					ActorMotionManager.MOTION[] motionSend = new ActorMotionManager.MOTION[] {
						ActorMotionManager.MOTION.ALPHAOFF,
						ActorMotionManager.MOTION.ALPHAON_MY
					};
					this._sendBackActor.goalPosition = this._sendBackActor.defPosition;
					this._motionManager3.Run (this._sendBackActor, null, motionSend, null);
					ActorMotionManager.MOTION[] motionBack = new ActorMotionManager.MOTION[] {
						ActorMotionManager.MOTION.ALPHAOFF,
						ActorMotionManager.MOTION.ALPHAON_MY
					};
					this.orignTarget.goalPosition = this.orignTarget.defPosition;
					this._motionManager1.Run (this.orignTarget, null, motionBack, null);
				}
				if (null != this._insteadsendBackActor) {
					this._targetList [0] = this.orignTarget;
					ActorMotionManager.MOTION[] motionSend = new ActorMotionManager.MOTION[] {
						ActorMotionManager.MOTION.ALPHAOFF,
						ActorMotionManager.MOTION.ALPHAON_MY
					};
					this._insteadsendBackActor.goalPosition = this._insteadsendBackActor.defPosition;
					this._motionManager3.Run (this._insteadsendBackActor, null, motionSend, null);
					ActorMotionManager.MOTION[] motionBack = new ActorMotionManager.MOTION[] {
						ActorMotionManager.MOTION.ALPHAOFF,
						ActorMotionManager.MOTION.ALPHAON_MY
					};
					this.orignTarget.goalPosition = this.orignTarget.defPosition;
					this._motionManager1.Run (this.orignTarget, null, motionBack, null);
				}
			}else {
				if (null != this._sendBackActor) {
					this._targetList [0] = this.orignTarget;
					ActorMotionManager.MOTION[] motionSend = new ActorMotionManager.MOTION[] {
						ActorMotionManager.MOTION.ALPHAOFF,
						ActorMotionManager.MOTION.ALPHAON_MY
					};
					this._sendBackActor.goalPosition = this._sendBackActor.defPosition;
					this._motionManager3.Run (this._sendBackActor, null, motionSend, this.endAttackMotionComplete);
					ActorMotionManager.MOTION[] motionBack = new ActorMotionManager.MOTION[] {
						ActorMotionManager.MOTION.ALPHAOFF,
						ActorMotionManager.MOTION.ALPHAON_MY
					};
					this.orignTarget.goalPosition = this.orignTarget.defPosition;
					this._motionManager1.Run (this.orignTarget, null, motionBack, null);
				}else if(null != this._insteadsendBackActor ) {
					this._targetList [0] = this.orignTarget;
					ActorMotionManager.MOTION[] motionSend = new ActorMotionManager.MOTION[] {
						ActorMotionManager.MOTION.ALPHAOFF,
						ActorMotionManager.MOTION.ALPHAON_MY
					};
					this._insteadsendBackActor.goalPosition = this._insteadsendBackActor.defPosition;
					this._motionManager3.Run (this._insteadsendBackActor, null, motionSend, this.endAttackMotionComplete);
					ActorMotionManager.MOTION[] motionBack = new ActorMotionManager.MOTION[] {
						ActorMotionManager.MOTION.ALPHAOFF,
						ActorMotionManager.MOTION.ALPHAON_MY
					};
					this.orignTarget.goalPosition = this.orignTarget.defPosition;
					this._motionManager1.Run (this.orignTarget, null, motionBack, null);
				}else{
					// 近接の場合は色変えは必要ない
					this.endAttackMotionComplete ();
				}
			}
		}

		/**
		 * 攻撃を行う座標に移動が終了した。攻撃開始
		 */
		private void endAttackMotionComplete() {
			this.setState ((int)ActionState.DAMAGE_POST);
		}

		private void DoDamage() {
            // These totals span all targets, so the drain, SP and hook steps after the loop run at
            // most once per attack.
            int typeCount = 0;
            bool is_evaHit_ = false;
            bool isCriticalHit = false;
            int AttackPower = 0;

			foreach (IActor target in _targetList) {
				if (target.isDead) {
					continue;
				}

				// --------------------------
				//回避率適応後権限計算
				// 回避していたり、バック・かばうをしている状態では回避確立を -100 %にする
				var eva			= target.EVA_RATE * 0.01f;
				var hit			= _currentActor.HIT_RATE * 0.01f;
				// Example: EVA_RATE 20 and HIT_RATE 80 give 0.25, so the target evades when
				// Random.value < 0.25; with a substitute set it never evades.
				bool evaHit		= (eva / hit) > UnityEngine.Random.value && 
									null == _sendBackActor && null == _insteadsendBackActor;
				
				bool cri = false;
				// Criticals are rolled only on hits that were not evaded, and the attacker's
				// additives may then override the roll.
				if (!evaHit) {
					cri = (_currentActor.CRI_RATE * 0.01f > UnityEngine.Random.value);
					cri = _currentActor.additive.ModifyCri (target, cri);
				}
				
				int attackType = 0;
				// Bossの場合は攻撃タイプ相性検査を飛ばす
				if (!target.isHogeBoss) {
					// Boss targets skip both the type check and the counter roll; typeCount counts
					// targets whose attackType is 1.
					attackType = AttackBase.CheckType (this._currentActor.battleType, target.battleType);			
					
					if (attackType == 1) {
						typeCount++;
					}
					
					// COUNT_RATE is a percent: at 30 the target queues a counter when
					// Random.value*100 < 30.
					if (UnityEngine.Random.value * 100 < target.COUNT_RATE) {
						this.counterManager.AddCounterManager(target, this._currentActor, false);
					}
				}
                //----------
                string seCue_ = "e_9000";
                // A critical shakes the screen and switches the sound cue passed to the target.
                if (cri) {
                    this._currentActor.main.GetShaker ().Run();
                    seCue_ = "e_9002";
                }
				// --------------------------------
				var damage = target.DoDamage (this.GetDamage (target, evaHit, attackType), cri, evaHit, target.avatar.ACT_DAMAGED, this._currentActor,seCue_);
				// AttackPower sums the damage each target reports.
				AttackPower += damage;

                foreach (IAdditiveAttackEffect atkEff in _currentActor.additive.attackEffect)
                {
                    atkEff.AddAttackEffect(target);
                }


                //------
                if (evaHit){
                    is_evaHit_ = true;
                }
                if (cri){
                    isCriticalHit = true;
                }
			}

			// Drain heals only when the total damage is positive and the drain additive returns a
			// positive value.
			if (AttackPower > 0) {
				var drain = _currentActor.additive.FindAdditive<Additive170>();
				if (drain != null) {
					var recoverlingValue = drain.GetDrainValue(AttackPower);
					if (recoverlingValue > 0) {
						_currentActor.ChangeHp(recoverlingValue);
						_currentActor.MakeHudHeal(recoverlingValue);
					}
				}
			}
            ShowLastAttackEffect();

			//---------
			// 得意属性の場合SPが 10% 回復する
			if (typeCount > 0) {
				this._currentActor.ShowTalk(TalkBoxManager.GetTypeStrong());
				this._currentActor.MakeEffect (ActorEffect.EFFECTS.SP_RECOVERY);
				// 10 SP per type-strong target: two targets give (int)(100 * 0.2) = 20.
				this._currentActor.SP += (int)(100 * (typeCount * 0.1f));
			}
			// These hooks run once per attack, however many targets evaded or took criticals.
			if (is_evaHit_) {
				this._currentActor.additive.RunEnemyEvaAfter ();
			}
			if (isCriticalHit) {
				this._currentActor.additive.RunCri ();
			}
		}
		#endregion
	}
}
