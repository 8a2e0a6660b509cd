/*
 * Runs one item use as a per-frame state machine. RunItem records the user and the item and arms
 * TARGETTING. Each Update call then moves one step: target selection, stock decrement and server
 * notice, effect application, then a one-second wait before END. Targets come from the battle's
 * turn list, filtered by the item form's who and rangeType codes. Update returns false only once
 * END finds every living actor idle, so the caller keeps calling it until then.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

#pragma warning disable 219
namespace ZALLEREX
{
	public class ActionItem
	{
		private BattleMain _main;
		private List<IActor> _targetList;
		private ActorListManager _listManager;
		private ItemButton _item;
		private IActor _selectedActor;

		public ActionItem(BattleMain main) {
			this._main = main;
		}
		#region properties

		public List<IActor> targetList {
			get{ return this._targetList; }
			set{this._targetList = value;}
		}

		public ActorListManager listManager {
			set{this._listManager = value;}
		}

		#endregion
			
		// 行動状態
		private enum ActionState
		{
			NONE = -1,
			WAIT = 0,
			// ターゲット設定
			TARGETTING,
			// 攻撃準備
			USE_BEFORE,
			// 使用中
			USE,
			// 終了
			END,
		}
		/// <summary>
		/// _state holds an ActionState as an int; NONE is a timed wait that switches to _next once
		/// _time reaches _delay.
		/// </summary>
		protected int _state;
		protected float _time;
		protected int _next;
		protected float _delay;

		protected void setState(int s) {
			this._state = s;
		}

		/// <summary>
		/// Timed transition. Example: setState(END, 1f) parks in NONE, and END starts on the first
		/// Update where the summed deltaTime reaches 1 second.
		/// </summary>
		protected void setState(int s, float delay) {
			this._state = (int)ActionState.NONE;
			this._next = s;
			this._delay = delay;
			this._time = 0f;
		}

		/// <returns>The attack.</returns>
		/// <param name="actor">Actor.</param>
		public bool RunItem(IActor actor, ItemButton item) {
			this._selectedActor = actor;
			this._item = item;
			this.listManager = this._main.actorListManager;
			this.setState((int)ActionState.TARGETTING);
			return true;
		}
		public bool Update() {
			// Time piles up every frame in every state, but only the NONE branch reads it.
			this._time += Time.deltaTime;
			switch (this._state) {
				// WAIT
				case (int)ActionState.NONE:
					if (this._time >= this._delay) {
						this._time = 0f;
						this._state = this._next;
						// After the wait fires, the delay goes back to float.MaxValue, so a later
						// entry into NONE without a fresh delay would not fire again.
						this._delay = float.MaxValue;
					}
					break;
				// STOP
				case (int)ActionState.WAIT:
					break;
				// ターゲット設定
				case (int)ActionState.TARGETTING:
					// The machine is parked in WAIT before the step runs. The step sets the next
					// state itself on success, and a false result sends it to END.
					this.setState((int)ActionState.WAIT);
					if (!this.setTarget()) {
						this.setState((int)ActionState.END);
					}
					break;
				// 攻撃準備
				case (int)ActionState.USE_BEFORE:
					this.setState((int)ActionState.WAIT);
					if (!this.useBefore()) {
						this.setState((int)ActionState.END);
					}
					break;
				case (int)ActionState.USE:
					this.setState((int)ActionState.WAIT);
					this.use();
					break;
				// 行動後処理
				case (int)ActionState.END:
					// END repeats every frame until all living actors are idle; false tells the
					// caller the item use is over.
					if (this.WaitAllAction()) {
						return false;
					}
					break;
			}
			return true;
		}

		/// <summary>
		/// Actionに対象を設定します
		/// </summary>
		/// <returns><c>true</c>, if target was set, <c>false</c> otherwise.</returns>
		/// <param name="actor">Actor.</param>
		private bool setTarget() {
			if (null == this._item) {
				return false;
			}
			// getTarget returns null when no actor qualifies; useBefore then goes to END without
			// using up the item.
			this._targetList = this.getTarget(this._item, this._selectedActor);
			this.setState((int)ActionState.USE_BEFORE);
			return true;
		}

		private bool useBefore() {
			if (null == this.targetList) {
				return false;
			}
			// Both counts drop by one, and the UI and inventory refresh, before any effect
			// applies; this happens only once a target list exists.
			this._item.item.mCount--;
			this._item.item.mCount4Battle--;
			this._main.SendUseItem(this._item.item);
			this._item.Refresh ();
			GameInfo.Instance.mUserInfo.RefreshInvenItem (this._item.item);
			this.setState(((int)ActionState.USE));
			return true;
		}

		/// <summary>
		/// 使用開始
		/// </summary>
		/// <returns>The an use.</returns>
		private bool use() {
			DataFormItem form = this._item.item.mForm;
			ESoundManager.Instance.Play (form.snd);
			foreach (IActor target in this._targetList) {
				// Every target gets the first additive and the effect. The second additive is
				// tried only if Add accepted the first.
				bool success = target.additive.Add (
					Additive.GetAdditive (
						form.add1,
						form.add1_turn,
						form.add1_value,
						form.add1_category,
						form.add1_rate,
						target,
						target,
						true
					)
				);

				target.MakeEffectFX (form.eff);

				if (success) {
					target.additive.Add (
						Additive.GetAdditive (
							form.add2,
							form.add2_turn,
							form.add2_value,
							this._item.item.mForm.add2_category,
							form.add2_rate,
							target,
							target,
							true
						)
					);
				}
				
				if (target.infoBox) {
					target.infoBox.ShowLockOn ();	
				}
			}
			// A one-second wait before END gives the effects time to play out before WaitAllAction
			// is checked.
			this.setState ((int)ActionState.END, 1f);
			return true;
		}

		private List<IActor> getTarget(ItemButton item, IActor target) {
			List<IActor> targetsAll = new List<IActor> ();
			List<IActor> targets = new List<IActor>();
			int who = item.item.mForm.who;
			// A who value above 10 selects dead actors. For example, who 11 matches dead enemies
			// and who 1 matches living ones. Actors with LP of 0 or less are always skipped. Other
			// who values add no one, so the result is null.
			bool isDead = who > 10;
			foreach (IActor chara in this._main.actorListManager.turnList) {
				if (chara.isDead != isDead || chara.LP <= 0) {
					continue;
				}
				if (who == 1 || who == 11) {
					if (chara.isEnemy) {
						targetsAll.Add(chara);
					}
				} else if (who == 3 || who == 13) {
					if (!chara.isEnemy) {
						targetsAll.Add(chara);
					}
				} else if (who == 4 || who == 14) {//全員
					targetsAll.Add(chara);
				}
			}
			
			if (targetsAll.Count == 0) {
				return null;
			}
			
			// The anchor parameter is overwritten with a random candidate. With 4 candidates and
			// Random.value 0.6, the index is (int)2.4 = 2.
			target = targetsAll [(int)(targetsAll.Count * UnityEngine.Random.value)];
			
			// rangeType 4 takes every candidate, 3 takes those sharing the anchor's j, and 2 those
			// sharing its i. The anchor matches itself, so it is always included; any other value
			// takes the anchor alone.
			switch (item.item.mForm.rangeType) {
			// 全体
			case 4:
				foreach(IActor bc in targetsAll) {
					targets.Add(bc);
				}
				break;
				// range 2
				// j
			case 3:
				foreach(IActor bc in targetsAll) {
					if (bc.location.j == target.location.j) {
						targets.Add(bc);
					}
				}
				break;
				// range 3
				// i
			case 2:
				foreach(IActor bc in targetsAll) {
					if (bc.location.i == target.location.i) {
						targets.Add(bc);
					}
				}
				break;
			default:
				targets.Add(target);
				break;
			}
			return targets;
		}

		/// <summary>
		/// True only when every non-dead actor in the turn list has ACTION_STATE 0; dead actors are
		/// ignored.
		/// </summary>
		public bool WaitAllAction(){
			foreach (IActor chara in this._listManager.turnList) {
				if (!chara.isDead && (int)chara.ACTION_STATE != 0) {
					return false;
				}
			}
			return true;
		}
	}
}
