/*
 * Runs one skill use in battle as a per-frame state machine: RunSkill stores the skill and starts
 * targeting, and the caller then invokes Update every frame until it returns false. Update walks
 * through targeting, an optional hero cut-in, pre-attack hooks, the attack animation, per-target
 * damage and added effects, and a wait for every living actor to finish acting. Timed transitions
 * go through the NONE state, which holds _next until _delay seconds have passed. The evade and
 * critical rolls for the first target are made once before the cut-in and reused at damage time.
 * CanSkill4AI and HaveToHealSkill4AI answer AI questions from team state alone.
 */
using System.Collections.Generic;
using UnityEngine;

namespace ZALLEREX {
    public class Skill : ActionBase, IAction {
		/// <summary>
		/// Steps of Update's switch, stored as an int in _state; NONE is the timed hold and WAIT is
		/// an idle step that does nothing.
		/// </summary>
		private enum ActionState
		{
			NONE = -1,
			WAIT = 0,
			TARGETTING = 1,
			SCREEN_EFFECT = 2,
			ATTACK_BEFORE = 3,
			ATTACK = 4,
			DAMAGE = 5,
			DAMAGE_WAIT = 6,
			DAMAGE_POST = 7,
			POSET_ATTACK = 8,
			SECOND_ACTION = 9,
			END = 10,
		}

		private BattleMain _main;
		private SkillInfo _skill;

		/// <summary>
		/// Current ActionState value; Update switches on it once per call.
		/// </summary>
		protected int _state;
		/// <summary>
		/// Seconds accumulated by Update; compared only while in NONE, and reset when a delayed
		/// step begins and when it fires.
		/// </summary>
		protected float _time;

		/// <summary>
		/// State to enter once the NONE hold ends, with _delay as the hold length in seconds.
		/// </summary>
		protected int _next;
		protected float _delay;

		/// <summary>
		/// Evade and critical rolls for firstTarget, made in SCREEN_EFFECT so that the hero cut-in
		/// decision and the later damage agree.
		/// </summary>
		private bool targetCri = false;
		private bool targetEva = false;
		private IActor firstTarget = null;

		public Skill( BattleMain main, IActor actor ) {
			_main = main;
			_currentActor = actor;
		}

		/// <summary>
		/// Immediate switch; it takes effect on the next Update call, because each call runs only
		/// one case of the switch.
		/// </summary>
		protected void setState( int s ) {
			_state = s;
		}

		/// <summary>
		/// Delayed switch: parks in NONE, and Update moves to s once _time reaches delay. Example:
		/// setState(ATTACK, 0.5f) at 60 frames per second holds for about 30 frames.
		/// </summary>
		protected void setState( int s, float delay ) {
			_state = (int)ActionState.NONE;
			_next = s;
			_delay = delay;
			_time = 0;
		}

		/// <summary>
		/// Plain attacks are not run by this action: it only logs an error and returns false.
		/// </summary>
		public bool RunAttack( IActor actor ) {
			Debug.LogError( "RunAttack Error" );
			return false;
		}

		/// <summary>
		/// Entry point; Update then drives the skill. Returns true whether or not targets exist,
		/// since a targeting failure only shows on a later frame as END.
		/// </summary>
		public bool RunSkill( SkillInfo skill ) {
			_skill = skill;
			setState((int)ActionState.TARGETTING);
			return true;
		}

		public bool Update() {
			// Time is added before the switch, so a NONE hold counts the current frame.
			_time += Time.deltaTime;

			switch(_state) {
			case (int)ActionState.NONE:
				// Once the delay has passed, the next state runs on the following call; _delay is
				// reset to float.MaxValue so that any later hold needs a fresh delay.
				if(_time >= _delay) {
					_time = 0;
					_state = _next;
					_delay = float.MaxValue;
				}
				return true;
			case (int)ActionState.WAIT:
				break;
			case (int)ActionState.TARGETTING:
				// Each handler first parks in WAIT and then overwrites that with its own next
				// state, so a handler that sets nothing leaves the skill idle.
				setState((int)ActionState.WAIT);
				// setTarget advances to SCREEN_EFFECT on success; with no targets the skill ends
				// without any effects.
				if(!setTarget()) {
					setState((int)ActionState.END);
				}
				break;
			case (int)ActionState.SCREEN_EFFECT:
				setState((int)ActionState.WAIT);
				targetCri = false;
				targetEva = false;

				// The first target gets its evade and critical rolls here, and only skills with
				// who == 1 roll at all; for other skills both stay false.
				firstTarget = _targetList[0];
				if (_skill.mForm.who == 1) {
					targetEva = GetEva( firstTarget );
					if(!targetEva) {
						targetCri = GetCri(firstTarget);
					}
				}

				// A critical from a player-side actor that is a registered hero starts the chapter
				// manager's skill sequence and holds ATTACK_BEFORE for 2.8 seconds; enemy actors
				// and non-critical hits go on at once.
				if( targetCri && !_currentActor.isEnemy && GameData.Instance.mHeros.IsHero(_currentActor.heroInfoNo) ) {
					_main.chapterManager.RunSkill(_currentActor.heroInfoNo);
					setState((int)ActionState.ATTACK_BEFORE, 2.8f);
				}
				else {
					setState((int)ActionState.ATTACK_BEFORE);
				}

				break;
			case (int)ActionState.ATTACK_BEFORE:
				setState((int)ActionState.WAIT);
				attackBefore();
				break;
			case (int)ActionState.ATTACK:
				setState((int)ActionState.WAIT);
				attack();
				break;
			case (int)ActionState.DAMAGE:
				setState((int)ActionState.WAIT);
				Damage();
				break;
			// Left only through SetState2Damage; attack() leads here for isHogeBoss actors.
			case (int)ActionState.DAMAGE_WAIT:
				break;
			case (int)ActionState.DAMAGE_POST:
				// Stays in DAMAGE_POST, polling each frame, until WaitAllAction reports that all
				// living actors are idle.
				if(WaitAllAction()) {
					setState((int)ActionState.WAIT);
					attackPost();
				}
				break;
			case (int)ActionState.POSET_ATTACK:
				break;
			case (int)ActionState.SECOND_ACTION:
				// Half-second pause before END.
				setState((int)ActionState.END, 0.5f);
				break;
			case (int)ActionState.END:
				// Clears target markers and returns false, telling the caller the skill has
				// finished; later calls keep returning false.
				ShowTargetMark(false, false);
				return false;
			}

			return true;
		}

		private bool setTarget() {
			// Targets supplied by the actor's additives take priority; the skill's own selection
			// runs only when they give none.
			_targetList = _currentActor.additive.GetTarget();
			if(_targetList == null || _targetList.Count == 0) {
				_targetList = GetTarget(_currentActor);
			}
			if(_targetList == null || _targetList.Count == 0) {
				return false;
			}

			// Heal skills are marked differently from attacks; the marks stay until END.
			ShowTargetMark(true, IsHealSkill());

			setState((int)ActionState.SCREEN_EFFECT);

			return true;
		}

		/// <summary>
		/// Turns targeting marks on or off for each non-null actor in _targetList.
		/// </summary>
		private void ShowTargetMark(bool sel, bool isHeal) {
			if( _targetList == null || _targetList.Count == 0 ) { return; }
			
			foreach(IActor actor in _targetList) {
				if(actor != null) {
					actor.SetTargettingMode(sel, isHeal);
				}
			}
		}

		private void attackBefore() {
			// Every living actor in turn order gets an AttackBefore hook with this skill before
			// the attack sound and effects play.
			foreach( IActor cur in _listManager.turnList ) {
				if(cur.isDead) {
					continue;
				}
				cur.additive.AttackBefore(this);
			}

			ESoundManager.Instance.Play(_skill.mForm.sndAttack );
			_currentActor.MakeEffectFX(_skill.mForm.effAttack);

			ESoundManager.Instance.Play(_skill.mForm.sndEffCenter );
			_currentActor.MakeCenterEffectFX(_skill.mForm.effCenter);

			setState((int)ActionState.ATTACK, 0.5f);
		}

		private void attack() {
			// The skill-use speech bubble is skipped for actors with isBurringAttack set.
			if(!_currentActor.isBurringAttack) {
				_currentActor.ShowTalk(TalkBoxManager.GetSkillUseMsg(_skill));
			}
			_currentActor.ActSkill(_skill.mForm.actAttack, null);

			// Both branches wait effDelay seconds; normal actors then deal damage on their own,
			// while isHogeBoss actors stop in DAMAGE_WAIT until SetState2Damage is called.
			if (!_currentActor.isHogeBoss) {
				float delay = _skill.mForm.effDelay;
				setState((int)ActionState.DAMAGE, delay);
			} else {
				float delay = _skill.mForm.effDelay;
				setState((int)ActionState.DAMAGE_WAIT, delay);
			}
		}

		public void SetState2Damage() {
			// Ignored unless the state is already DAMAGE_WAIT; a call made during the effDelay
			// hold, while the state is still NONE, has no effect.
			if(_state != (int)ActionState.DAMAGE_WAIT) {
				return;
			}
			Debug.Log(5);
			setState( (int)ActionState.DAMAGE );
		}

		private bool GetCri(IActor target) {
			// CRI_RATE is a percentage, so 25 gives Random.value < 0.25. The actor's additives may
			// then change the result, and a CRITICAL_MAX_SKILL effect in either slot, add1 first,
			// gets the last say.
			bool cri = Random.value < ((_currentActor.CRI_RATE) * 0.01f);
			cri = _currentActor.additive.ModifyCri(target, cri);
			int attach = _skill.mForm.add1;
			switch(attach) {
			case AdditiveFactory.CRITICAL_MAX_SKILL:
				cri = Additive139.ModifyCri( _currentActor, _skill.add1_rate, cri );
				break;
			}
			attach = _skill.mForm.add2;
			switch(attach) {
			case AdditiveFactory.CRITICAL_MAX_SKILL:
				cri = Additive139.ModifyCri( _currentActor, _skill.add2_rate, cri );
				break;
			}
			return cri;
		}

		private bool GetEva(IActor target) {
			// The evade chance is EVA_RATE divided by the product of HIT_RATE and the skill's hit,
			// all taken as fractions. Example: EVA_RATE 20, HIT_RATE 100 and hit 80 give 0.2 / 0.8
			// = 0.25, a 25% chance; a ratio above 1 always evades.
			return (target.EVA_RATE * 0.01f) / ((_currentActor.HIT_RATE * 0.01f) * (_skill.mForm.hit * 0.01f)) > Random.value;
		}

		private void Damage() {
			int healSum = 0;

			foreach(IActor target in _targetList) {
				bool eva = false;
				bool cri = false;
				// The first target reuses the rolls from SCREEN_EFFECT; further targets roll again
				// only for who == 1 skills.
				if(firstTarget == target) {
					eva = targetEva;
					cri = targetCri;
				} else if(_skill.mForm.who == 1) {
					eva = GetEva( target );
					if(!eva) {
						cri = GetCri(target);
					}
				}

				//ダメージ計算

				if(_skill.p_dmg != 0 || _skill.h_dmg != 0) {
					// A skill with both p_dmg and h_dmg at zero deals nothing but can still add
					// effects. DoDamage's return values are summed into healSum for the drain
					// step.
					int dmg = GetDamage(target, eva);
					dmg = modifyDamage( target, dmg );
					string effectCri = "e_9001";
					// Critical hits use a different hit effect name.
					if(cri) {
						effectCri = "e_9003";
					}
					healSum += target.DoDamage(dmg, cri, eva, _skill.mForm.actDamage, _currentActor, effectCri);
				}

				//回避されていなければ追加効果を付加
				if(!eva) {
					// The add2 effect is applied only if adding the add1 effect succeeded, and
					// neither is applied to a target that evaded.
					bool setFirst = target.additive.Add( Additive.GetAdditive(_skill.mForm.add1, _skill.add1_turn, _skill.add1_value, _skill.mForm.add1_category, _skill.add1_rate, target, _currentActor, true) );
					if(setFirst) {
						target.additive.Add( Additive.GetAdditive(_skill.mForm.add2, _skill.add2_turn, _skill.add2_value, _skill.mForm.add2_category, _skill.add2_rate, target, _currentActor, true) );
					}
				}

				// The screen shakes once per target for skills with physical damage.
				if(_skill.p_dmg != 0) {
					_main.GetShaker().Run();
				}

				target.MakeEffectFX(_skill.mForm.effDamage);
			}
			
			_currentActor.MakeWholeAttackEffectFX(_skill.mForm.effWhole);
			ESoundManager.Instance.Play(_skill.mForm.sndEffWhole );

			//ドレイン
			if(healSum > 0) {
				int sum = 0;
				// If both slots are DRAIN, the add2 value replaces the add1 value rather than
				// adding to it.
				if(_skill.mForm.add1 == AdditiveFactory.DRAIN) {
					sum = Additive39.GetDrainValue( _skill.add1_rate, _skill.add1_value, healSum );
				}
				if(_skill.mForm.add2 == AdditiveFactory.DRAIN) {
					sum = Additive39.GetDrainValue(_skill.add2_rate, _skill.add2_value, healSum);
				}
				if(sum > 0) {
					_currentActor.ChangeHp(sum);
					_currentActor.MakeHudHeal(sum);
				}
			}

			ShowLastAttackEffect();
			// DAMAGE_POST begins after one second and then waits on WaitAllAction.
			setState((int)ActionState.DAMAGE_POST, 1.0f);

			ESoundManager.Instance.Play(_skill.mForm.sndDamage );
		}

		private bool attackPost() {
			setState((int)ActionState.SECOND_ACTION);
			return false;
		}

		private int GetDamage(IActor target, bool eva) {
			// Scales SKILL_ATTACK by p_dmg percent, so 200 at p_dmg 150 gives 300. Both TEMP
			// values are reset for each target, and Additive35 effects on a target that did not
			// evade may change them before use.
			_currentActor.TEMP_SKILL_ATTACK = (int)( _currentActor.SKILL_ATTACK * _skill.p_dmg * 0.01f );
			target.TEMP_PHYSICS_DEF = target.PHYSICS_DEF;
			if(!eva) {
				List<Additive35> list = target.additive.FindAdditives<Additive35>();
				foreach(Additive35 add in list) {
					add.Apply(_currentActor, _skill);
				}
			}

			int dmg = 0;
			// Special damage formulas in add1, then add2, return at once when their GetSkillDamage
			// reports true; otherwise the attacker's additives and finally the base formula are
			// tried in turn.
			switch(_skill.mForm.add1) {
			case AdditiveFactory.DAMAGE_65_100:
				if(Additive57.GetSkillDamage( _currentActor, target, _skill.add1_rate, _skill.add1_value, ref dmg)) {
					return dmg;
				}
				break;
			case AdditiveFactory.DAMAGE_HP:
				if(Additive66.GetSkillDamage( _currentActor, target, _skill, _skill.add1_rate, ref dmg)) {
					return dmg;
				}
				break;
			case AdditiveFactory.DAMAGE_RATE:
				if(Additive185.GetSkillDamage(_currentActor, target, _skill.add1_value, ref dmg)) {
					return dmg;
				}
				break;
			}
			switch(_skill.mForm.add2) {
			case AdditiveFactory.DAMAGE_65_100:
				if(Additive57.GetSkillDamage( _currentActor, target, _skill.add2_rate, _skill.add2_value, ref dmg)) {
					return dmg;
				}
				break;
			case AdditiveFactory.DAMAGE_HP:
				if(Additive66.GetSkillDamage( _currentActor, target, _skill, _skill.add2_rate, ref dmg)) {
					return dmg;
				}
				break;
			case AdditiveFactory.DAMAGE_RATE:
				if(Additive185.GetSkillDamage(_currentActor, target, _skill.add2_value, ref dmg)) {
					return dmg;
				}
				break;
			}

			if(!_currentActor.additive.GetSkillDamage(target, _skill, ref dmg)) {
				dmg = GetSkillDamage(target);
			}
			return dmg;
		}

		/**
		 * 属性・部族補正前のダメージ値
		 */
		private int GetSkillDamage(IActor target) {
			// Any positive h_dmg makes this a heal, even if p_dmg is also set.
			if(_skill.h_dmg <= 0) {
				if(_skill.p_dmg <= 0) { return 0; }
				// Attack minus defense, halved when CheckType returns -1, and never below 10% of
				// attack. Example: attack 300 and defense 320 give -20, raised to 30; attack 300
				// and defense 100 with -1 give 100.
				int dmgLocal = _currentActor.TEMP_SKILL_ATTACK - target.TEMP_PHYSICS_DEF;
				if(_currentActor.TEMP_SKILL_ATTACK == 0) { return 0; }

				if(AttackBase.CheckType(_currentActor.battleType, target.battleType) == -1) {
					dmgLocal = (int)(dmgLocal * 0.5f);
				}

				return (int)Mathf.Max( _currentActor.TEMP_SKILL_ATTACK * 0.1f, dmgLocal );
			}

			// Heals are negative damage: HEAL_POWER 120 at h_dmg 50 gives -60, which the target's
			// additives may then adjust.
			int heal = -(int) ((_currentActor.HEAL_POWER ) * _skill.h_dmg * 0.01f);
			return target.additive.ModifyHealDamage(heal);
		}

		private int modifyDamage(IActor target, int dmg) {
			// MOD_DAMAGE (based on the target) and TRIBE_ADD (based on the attacker) apply in add1
			// then add2 order, followed by the attacker's additives with true and then the
			// target's with false; each step sees the previous result.
			switch(_skill.mForm.add1) {
			case AdditiveFactory.MOD_DAMAGE:
				dmg = Additive56.ModifySkillDamage( target, _skill.add1_value, _skill.add1_rate, dmg);
				break;
			case AdditiveFactory.TRIBE_ADD:
				dmg = Additive140.ModifySkillDamage ( _currentActor, _skill.add1_value, _skill.add1_rate, dmg);
				break;
			}
			switch(_skill.mForm.add2) {
			case AdditiveFactory.MOD_DAMAGE:
				dmg = Additive56.ModifySkillDamage( target, _skill.add2_value, _skill.add2_rate, dmg);
				break;
			case AdditiveFactory.TRIBE_ADD:
				dmg = Additive140.ModifySkillDamage(_currentActor, _skill.add2_value, _skill.add2_rate, dmg);
				break;
			}

			dmg = _currentActor.additive.ModifySkillDamage( target, _currentActor, dmg, true);
			dmg = target.additive.ModifySkillDamage(target, _currentActor, dmg, false);

			return dmg;
		}

		public bool HaveToHealSkill4AI() {
			// True when any living teammate is below 70% of max HP: HP_MAX 1000 with HP 699
			// qualifies, while HP 700 does not.
			List<IActor> list = _main.actorListManager.GetMyTeam(_currentActor.isEnemy);
			foreach(IActor cur in list) {
				if(cur.isDead) { continue; }
				if(cur.HP_MAX * 0.7f > cur.HP) {
					return true;
				}
			}
			return false;
		}

		public bool CanSkill4AI( SkillInfo skill ) {
			// Decides by aiType whether the skill is worth using now; unlisted types always return
			// true.
			switch(skill.mForm.aiType) {
			case 4:
			case 6:
				// Types 4 and 6 check for a living enemy only for ranges 5, 6 and 7; other ranges
				// pass.
				List<IActor> list = _main.actorListManager.GetEnemyTeam(_currentActor.isEnemy);
				if(skill.mForm == null){
					Debug.Log ("form error");
				}
				int range = skill.mForm.range;
				return CheckTargetInRange(range, list);

			case 1:
				list = _main.actorListManager.GetMyTeam(_currentActor.isEnemy);
				// Type 1 needs a living ally under half HP.
				foreach(IActor cur in list) {
					if(cur.isDead) { continue; }
					if(cur.HP_MAX * 0.5f > cur.HP) {
						return true;
					}
				}
				return false;

			case 2: //	復帰	
				list = _main.actorListManager.GetMyTeam(_currentActor.isEnemy);
				foreach(IActor cur in list) {
					// The revival check runs on every teammate, dead or alive, and leaves the
					// condition to Additive61.
					if(Additive61.IsCanRevival(cur)) {
						return true;
					}
				}
				return false;

			case 3: //	デバフ解除	
				list = _main.actorListManager.GetMyTeam(_currentActor.isEnemy);
				foreach(IActor cur in list) {
					if(cur.isDead) { continue; }
					if(cur.additive.GetDebuffCount() > 0) {
						return true;
					}
				}
				return false;
			case 5: //	BUFFスキル
				list = _main.actorListManager.GetEnemyTeam(_currentActor.isEnemy);
				foreach(IActor cur in list) {
					if(cur.isDead) { continue; }
					if(cur.additive.GetBuffCount() > 0) {
						return true;
					}
				}
				return false;


			default:
				return true;
			}
		}

		private bool IsHealSkill() {
			// Any who other than 1 and 11 counts as a heal, including the values that pick from
			// both sides; this drives the target marks and the heal branch of GetTarget.
			return (_skill.mForm.who != 1 && _skill.mForm.who != 11);
		}

		private bool CanTribeType(DataFormSkill skill, IActor target) {
			// Zero in the skill's battleType or tribeType means no filter on that field.
			if(_skill.mForm.battleType != 0 && _skill.mForm.battleType != target.battleType) { return false; }
			if(_skill.mForm.tribeType != 0 && _skill.mForm.tribeType != target.tribeType) { return false; }

			return true;
		}

		private List<IActor> GetTarget( IActor attacker ) {
			IActor target = null;
			bool isHealSkill = IsHealSkill();

			List<IActor> findActors = new List<IActor>();
			// who == 2 targets the attacker alone, though the range step below still applies to
			// that one-entry list.
			if(_skill.mForm.who == 2) {
				target = attacker;
				findActors.Add(target);
			} else {
				int who = this._skill.mForm.who;
				// who above 10 picks dead actors instead of living ones; actors with LP of zero or
				// less are always skipped. Values 1 and 11 pick the opposing side, 3 and 13 the
				// same side, 4 and 14 both sides; any other value finds nothing.
				bool isDead = _skill.mForm.who > 10;
				foreach( IActor cur in _main.actorListManager.turnList ) {
					if(cur.isDead != isDead || cur.LP <= 0) { continue; }
					switch(who) {
						case 1:
						case 11:
						if(cur.isEnemy != attacker.isEnemy && CanTribeType(_skill.mForm, cur)) {
							findActors.Add( cur );
						}
						break;
						case 3:
						case 13:
						if(cur.isEnemy == attacker.isEnemy && CanTribeType(_skill.mForm, cur)) {
							findActors.Add( cur );
						}
						break;
						case 4:
						case 14:
						if(CanTribeType(_skill.mForm, cur)) {
							findActors.Add( cur );
						}
						break;
					}
				}

				List<IActor> frontActors = new List<IActor>();
				List<IActor> backActors = new List<IActor>();
				int maxAggro = 0;
				foreach(IActor cur in findActors) {
					//ヘイト50%
					if(cur.additive.AGGRO > 0) {
						// The highest positive AGGRO wins, and on a tie the actor earlier in turn
						// order is kept. Actors are also split by location.j into the front row
						// (0) and the back row.
						if(maxAggro <= 0 || maxAggro < cur.additive.AGGRO) {
							maxAggro = cur.additive.AGGRO;
							target = cur;
						}
					}

					if(cur.location.j == 0) {
						frontActors.Add( cur );
					} else {
						backActors.Add( cur );
					}
				}

				//ヘイト0%
				if(target == null) {
					List<IActor> listCan = new List<IActor>();

					//前列
					if(_currentActor.ATTACK_TYPE == 1) {
						if(frontActors.Count > 0) {
							listCan = frontActors;
						} else {
							listCan = backActors;
						}
					//後列
					} else {
						if(backActors.Count > 0) {
							listCan = backActors;
						} else {
							listCan = frontActors;
						}
					}

					if(listCan.Count > 0) {
						int index = Random.Range(0, listCan.Count);
						target = listCan[index];
					}
				}

				// These picks override the aggro or random choice: heal skills with aiType 3 take
				// the most debuffed candidate and other heals the lowest HP fraction; on ties the
				// current pick stays.
				if(isHealSkill) {
					if( this._skill.mForm.aiType == 3 ) {
						foreach(IActor cur in findActors) {
							if(target == null || target.additive.GetDebuffCount() < cur.additive.GetDebuffCount()) {
								target = cur;
							}
						}
					} else {
						foreach(IActor cur in findActors) {
							if(target == null || target.HP / (float)target.HP_MAX > cur.HP / (float)cur.HP_MAX) {
								target = cur;
							}
						}
					}
				} else {
					// aiType 5 takes the candidate with the most buffs; otherwise, with a
					// TARGETTING_HP percent chance, it takes the lowest absolute HP.
					if(this._skill.mForm.aiType == 5) {
						foreach(IActor cur in findActors) {
							if(target == null || target.additive.GetBuffCount() < cur.additive.GetBuffCount() ) {
								target = cur;
							}
						}
					} else {
						if(_currentActor.additive.TARGETTING_HP > Random.value * 100f) {
							foreach(IActor cur in findActors) {
								if(target == null || cur.HP < target.HP ) {
									target = cur;
								}
							}
						} else {
							//********************
							//ランダム選択済み
							//********************
						}
					}
				}
			}

			int scope = this._skill.mForm.range;
			// SPLASH_EVERY_RATE is a percent chance to widen any skill to every candidate.
			if(_currentActor.additive.SPLASH_EVERY_RATE > Random.value * 100f) {
				scope = 4;
				_currentActor.ShowTalk(TalkBoxManager.GetSplashEvery());
			}

			List<IActor> calcActors = new List<IActor>();
			// The range decides which candidates are hit, and only the default single-target case
			// uses target. Ranges 2 and 3 take everyone who shares location.i or location.j with a
			// randomly chosen candidate.
			switch(scope) {
			case 4: //全体屈折
				foreach(IActor cur in findActors) {
					calcActors.Add(cur);
				}
				break;
			case 2: //列
				// With no candidate found, ranges 2, 3 and 8 leave the list empty.
				if(findActors.Count == 0) { break; }
				int listIndex = Random.Range(0, findActors.Count);
				IActor listActor = findActors[listIndex];
				foreach(IActor cur in findActors) {
					if(cur.location.i == listActor.location.i) {
						calcActors.Add(cur);
					}
				}
				break;
			case 3: //列をタゲった横一列
				if(findActors.Count == 0) { break; }
				int rowIndex = Random.Range(0, findActors.Count);
				IActor rowActor = findActors[rowIndex];
				foreach(IActor cur in findActors) {
					if(cur.location.j == rowActor.location.j) {
						calcActors.Add(cur);
					}
				}
				break;
			case 7:
				// Range 7 mirrors the attacker's location.i: 0 and 2 swap, and any other value is
				// kept, so 1 stays 1.
				int opposite = _currentActor.location.i;
				if(opposite == 0) { opposite = 2; }
				else if(opposite == 2) { opposite = 0; }

				foreach(IActor cur in findActors) {
					if(cur.location.i == opposite) {
						calcActors.Add(cur);
					}
				}
				break;
			case 5:
				// Range 5 takes row 0 and falls back to row 1 if that is empty; range 6 below does
				// the reverse.
				foreach(IActor cur in findActors) {
					if(cur.location.j == 0) {
						calcActors.Add(cur);
					}
				}
				if(calcActors.Count == 0) {
					foreach(IActor cur in findActors) {
						if(cur.location.j == 1) {
							calcActors.Add(cur);
						}
					}
				}
				break;
			case 6:
				foreach(IActor cur in findActors) {
					if(cur.location.j == 1) {
						calcActors.Add(cur);
					}
				}
				if(calcActors.Count == 0) {
					foreach(IActor cur in findActors) {
						if(cur.location.j == 0) {
							calcActors.Add(cur);
						}
					}
				}
				break;
			case 8:
				if(findActors.Count == 0) { break; }
				// Range 8 hits one random candidate, ignoring the aggro and the picks above.
				int id = Random.Range(0, findActors.Count);
				calcActors.Add(findActors[id]);
				break;
			default:
				//単体
				if(target != null) {
					calcActors.Add(target);
				}
				break;
			}

			return calcActors;
		}

		private void OnScreenEffFinished() {
		}

		public bool WaitAllAction() {
			// True when no living actor in turn order has a nonzero ACTION_STATE; dead actors are
			// not waited on.
			foreach(IActor cur in _listManager.turnList) {
				if(!cur.isDead && (int)cur.ACTION_STATE != 0) { return false; }
			}
			return true;
		}

		private bool CheckTargetInRange( int range, List<IActor> actors ) {
			// Counts only living actors and returns false when the required row or column is
			// empty; any other range returns true.
			int firstSize = 0;
			switch(range) {
			case 5:
				foreach(IActor cur in actors) {
					if(cur.location.j == 0 && !cur.isDead ) {
						firstSize++;
					}
				}
				if(firstSize == 0){
					return false;
				}
				break;
			case 6:
				foreach(IActor cur in actors) {
					if(cur.location.j == 1 && !cur.isDead) {
						firstSize++;
					}
				}
				if(firstSize == 0){
					return false;
				}
				break;
			case 7:
				int opposite = _currentActor.location.i;
				if(opposite == 0) { opposite = 2; }
				else if(opposite == 2) { opposite = 0; }
				foreach(IActor cur in actors) {
					if(cur.location.i == opposite && !cur.isDead) {
						firstSize++;
					}
				}
				if(firstSize == 0){
					return false;
				}
				break;
			}

			return true;
		}
	}
}
