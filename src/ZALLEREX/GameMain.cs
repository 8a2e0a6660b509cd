/*
 * Runs the turn flow of a battle. BattleMain calls updateByBattleMain once per frame after
 * StartGame. In OUTTURN, TP and SP accumulate round-robin, a pending item is run, the next queued
 * actor acts, and a timed "burning" event is offered to a random living actor. In INTURN, the code
 * waits until every living actor is back in STAY; OnTurnEnd then checks for game over or wave
 * clear and returns to OUTTURN. In ITEM, ActionItem runs until it reports that it has finished.
 * _currentActor, _burningActor and two round-robin cursors carry state between frames.
 */
using System.Collections.Generic;
using UnityEngine;
using System;

namespace ZALLEREX
{
	public class GameMain
	{
		/// <summary>
		/// Scales the random waits, in seconds, between burning events: the first wait is 5 to 65
		/// and later waits are 15 to 75.
		/// </summary>
		private const float BURNING_TIME = 60;

		public enum STATE
		{
			STAY = 0,
			INTURN,
			OUTTURN,
			WAVE_CLEAR,
			ITEM,
			GAMEOVER,
			GIVE_UP
		}

		private GameMain.STATE _CURRENT_STATE;
		public bool isAiMode;
		private BattleMain _main;
		private ActorListManager _actorListManager;
		private IActor _currentActor;
		private ActionItem _itemAction;
		private SkillInfo burning4Special;
		private SkillInfo burning4Attack;
		private SkillInfo burning4Defence;
		private SkillInfo burning4Recovary;
		private SkillInfo burning4Support;
		/// <summary>
		/// Round-robin cursors that persist across frames. _increaseIdx4Skill is shared by updateSp
		/// and IncreaseSp.
		/// </summary>
		private int _increaseIdx4Tp;
		private int _increaseIdx4Skill;
		private float _burningValue;
		/// <summary>
		/// Set to -1 outside the colosseum. updateBurning advances it only while it is &gt;= 0, so
		/// the NPC burning timer never fires there.
		/// </summary>
		private float _burningValue4Cls;
		public float Tutorial_MaxBurningTime = BURNING_TIME;
		public float _burningTIme = UnityEngine.Random.value * BURNING_TIME + 5;
		private float _burningTIme4Cls = UnityEngine.Random.value * BURNING_TIME + 5;
		private IActor _burningActor;
		public float burninValueBonus = 1;

		public ItemButton selectedItem;
		public IActor selectedItemTarget;
		private int _burningCnt;

		public bool burningMode = true;

		private IActor _skillActor;

		public CounterManager counterManager = new CounterManager();
		public GameMain.STATE CURRENT_STATE {
			get { return this._CURRENT_STATE; }
			set{ this._CURRENT_STATE = value; }
		}
		
		/// <summary>
		/// The setup block runs only on the first call, while _main is null, so later calls ignore
		/// a different main. Every call resets the burning count and the state.
		/// </summary>
		public void StartGame(BattleMain main){
			if(_main == null){
				this._main = main;
				this._actorListManager = main.actorListManager;
				this._itemAction = new ActionItem (this._main);
				BattleActorClickManager.Instance ().SetUserClickEvent (_actorListManager);
				MakeBurningSkill ();
				MakeFullTp ();

				if(GlobalPlacement.Instance().isColosseum){
					_burningValue4Cls = 0f;
				}else{
					_burningValue4Cls = -1f;
				}
			}
			_burningCnt = 0;
			this._CURRENT_STATE = GameMain.STATE.OUTTURN;
			this._main.itemBtnManager.setItemBtnEnable (true);
		}

		/// <summary>
		/// Gives every actor the TP increment needed by the fastest actor. For example, a top
		/// TP_SPEED of 200 gives f = 100 / 2 = 50. turnList must not be empty, because actor is
		/// dereferenced after the loop.
		/// </summary>
		private void MakeFullTp(){
			IActor actor = null;
			foreach(IActor b in this._actorListManager.turnList) {
				if(actor == null || actor.TP_SPEED < b.TP_SPEED){
					actor = b;
				}
			}
			float f = 100.0f / (actor.TP_SPEED * 0.01f);
			foreach(IActor b in this._actorListManager.turnList) {
				b.UpdateTp(f);
			}
		}

		/// <summary>
		/// Builds one burning skill per battle type, once per battle, for StartBurning to use.
		/// </summary>
		private void MakeBurningSkill(){
			burning4Attack = new SkillInfo(40101);
			burning4Defence = new SkillInfo(40201);
			burning4Recovary = new SkillInfo(40301);
			burning4Support = new SkillInfo(40401);
			burning4Special = new SkillInfo(40501);
		}

		/// <summary>
		/// A battle type with no case here still increases the count but starts no skill.
		/// </summary>
		private void StartBurning (IActor actor) {
			_burningCnt++;
			switch(actor.battleType){
				case BattleType.DEFENCE:	// Defence
					NextTurnSkill(actor, this.burning4Defence, true); break;
				case BattleType.RECOVARY:	// Recovary
					NextTurnSkill(actor, this.burning4Recovary, true); break;
				case BattleType.SUPPORT:	// Support
					NextTurnSkill(actor, this.burning4Support, true); break;
				case BattleType.ATTACK:	// Attack
					NextTurnSkill(actor, this.burning4Attack, true); break;
				case BattleType.SPATTACK:	// SP
					NextTurnSkill(actor, this.burning4Special, true); break;
			}
		}

		private bool NextTurnAttack(IActor actor, bool isBurning) {
			// A burning attack skips the pre-turn effects and the TP cost that a normal turn pays.
			if (!isBurning) {
				actor.additive.RunTurnBefore();
				actor.UseTpByAttack();
			}
			bool flag = actor.DoAttack(isBurning);
			// Enters INTURN only when the attack actually started. The caller ends the turn itself
			// on failure.
			if (flag) {
				this._CURRENT_STATE = GameMain.STATE.INTURN;
				this._currentActor = actor;
				if(!actor.isHogeBoss){
					this._main.battleCam.Eff_Focus(this._currentActor.goalPosition);
				}
			}
			return flag;
		}

		private bool NextTurnSkill(IActor actor, SkillInfo skill, bool isBurning) {
			bool flag = actor.DoSkill(skill, isBurning);
			if (flag) {
				this._CURRENT_STATE = GameMain.STATE.INTURN;
				this._currentActor = actor;
				if(!actor.isHogeBoss){
					this._main.battleCam.Eff_Focus(this._currentActor.goalPosition);
					// With auto set to true, the zoom holds and then returns to baseFOV by itself.
					this._main.battleCam.Eff_ZoomIn(new BattleCamera.ZoomOption(true, 0.95f));
				}
			}
			return flag;
		}
		
		/// <summary>
		/// Item turns skip the actor's end-of-turn effects, as do dead actors and burning attacks.
		/// Game over is checked before wave clear, so game over wins when both are true.
		/// </summary>
		private void OnTurnEnd(bool isItemTurn) {
			if(!isItemTurn && this._currentActor != null){
				if(!this._currentActor.isDead && !this._currentActor.isBurringAttack){
					this._currentActor.additive.OnTurnEnded();
				}
			}
			_currentActor = null;
			_CURRENT_STATE = STATE.OUTTURN;
			_main.RefreshBossHp();
			if(_actorListManager.isGameOver()){
				GameOver();
			}
			else if(_actorListManager.isGameClear()){
				this._CURRENT_STATE = GameMain.STATE.WAVE_CLEAR;
				this._main.itemBtnManager.setItemBtnEnable(false);
				this._main.skillBtnManager.setSkillBtnEnable(false);
				Debug.Log("============= wave clear =============");
			}
		}

		private void GameOver () {
			this._CURRENT_STATE = GameMain.STATE.GAMEOVER;
			this._main.itemBtnManager.setItemBtnEnable (false);
			this._main.skillBtnManager.setSkillBtnEnable (false);
			Debug.Log("=========== game over ===========");
		}

		private void updateAdditive()
		{
			foreach(IActor b in this._actorListManager.turnList) {
				if(!b.isDead){
					b.UpdateAdditive();
				}
			}
		}
		
		public void updateByBattleMain() {
			// A give-up request waits while an item is running, so the item can finish first.
			if (this._main.giveUp && this.CURRENT_STATE != STATE.ITEM) {
				this.CURRENT_STATE = STATE.GIVE_UP;
			} else {
				this.updateAdditive();
			}
			switch(this._CURRENT_STATE) {
				case STATE.STAY:
				case STATE.WAVE_CLEAR:
				case STATE.GAMEOVER:
				case STATE.GIVE_UP:
					break;
				case STATE.INTURN:
					updateBurning(Time.deltaTime);
					// The turn lasts while any living actor is out of STAY. TP and SP tick only
					// while that actor is not attacking or using a skill. OnTurnEnd runs once
					// every living actor is in STAY.
					foreach(IActor b in this._actorListManager.turnList) {
						if(b.TURN_STATE != ActorState.STAY && !b.isDead){
							if(b.TURN_STATE != ActorState.ATTACK && b.TURN_STATE != ActorState.SKILL){
								updateTp(Time.deltaTime);
								updateSp(Time.deltaTime);
							}
							return;
						}
					}
					OnTurnEnd(false);
					break;
				case STATE.OUTTURN:
					updateBurning (Time.deltaTime);
					this.updateTp(Time.deltaTime);
					this.updateSp(Time.deltaTime);
					// IncreaseSp returns true only when it started an item, and in that frame
					// IncreaseTp is skipped.
					if (!this.IncreaseSp()) {
						this.IncreaseTp();
					}
					break;
				case STATE.ITEM:
					if(_itemAction.Update() == false)
					{
						_main.itemBtnManager.setItemBtnEnable(true);
						this.OnTurnEnd (true);
					}
					break;
				default:
					break;
			}
		}

		/// <summary>
		/// Consumes a pending item selection once. The selection fields are cleared so that the
		/// item runs only one time.
		/// </summary>
		private bool CheckItem(){
			if(selectedItem != null){
				this._CURRENT_STATE = STATE.ITEM;
				this._itemAction.RunItem (selectedItemTarget, selectedItem);
				this.selectedItem = null;
				this.selectedItemTarget = null;
				return true;
			}
			return false;
		}

		private void updateBurning(float deltaTime) {
			// The timers pause while burning mode is off and while a chosen burning actor has not
			// yet been resolved.
			if(burningMode == false || _burningActor != null)
			{
				return;
			}

			_burningValue += deltaTime * burninValueBonus;
			if(_burningValue4Cls >= 0)
			{
				_burningValue4Cls += deltaTime * burninValueBonus;		
			}
		}

		/// <summary>
		/// TP grows three times faster than real time. If an actor reaches full TP, it is queued
		/// and the loop returns without moving the cursor. For example, with three actors and the
		/// cursor at 0, if actor 1 fills up, the cursor stays at 1 and the next frame starts from
		/// it.
		/// </summary>
		private void updateTp(float deltaTime) {
			deltaTime *= 3.0f;
			int listLen = this._actorListManager.turnList.Count;
			for(int i = 0; i < listLen; i++) {
				if (this._increaseIdx4Tp >= listLen) {
					this._increaseIdx4Tp = 0;
				}
				IActor a = this._actorListManager.turnList [this._increaseIdx4Tp];
				if(!a.isDead){
					a.UpdateTp(deltaTime);
					if (a.IsMaxTp()) {
						this._actorListManager.AddNextList(a);
						return;
					}
				}
				this._increaseIdx4Tp++;
			}
		}

		/// <summary>
		/// SP grows at about two thirds of real time, and the cursor always moves on. Dead actors
		/// and actors that already reserved a skill are skipped. At full SP with no stun, lock or
		/// confusion, only enemies, actors in AI mode or auto-AI actors pick a skill here; player
		/// actors wait for input.
		/// </summary>
		private void updateSp(float deltaTime) {
			deltaTime *= 0.667f;
			int listLen = this._actorListManager.turnList.Count;
			for(int i = 0; i < listLen; i++) {
				if (this._increaseIdx4Skill >= listLen) {
					this._increaseIdx4Skill = 0;
				}
				IActor a = this._actorListManager.turnList[this._increaseIdx4Skill++];
				if (a.isDead || a.reservedSkillData != null) {
				} else {
					a.UpdateSp(deltaTime);
					if (a.IsMaxSp() && a.additive.CanTurn == 0 && a.additive.CanSkill == 0 && a.additive.Chaos == 0) {
						if(a.isEnemy || this.isAiMode || a.autoAi){
							a.SelectSkillByAI();
							if(a.reservedSkillData != null){
								this._actorListManager.AddNextList(a);
							}
						}
					}
				}
			}
		}

		public int burrningCnt {
			get{ return this._burningCnt; }
		}

		// Tp 増加値を処理する
		private void IncreaseTp() {
			if(this.CheckItem()){
				return;
			}
			if(_burningActor != null){
				// BURNING_GOT means the player claimed the event, so the burning skill starts.
				// STAY clears the event. Any other state keeps waiting.
				switch (_burningActor.TURN_STATE) {
				case ActorState.BURNING_GOT:
					_burningActor.ShowTalk(TalkBoxManager.GetBurningMsg(_burningActor));
					_burningActor.TURN_STATE = ActorState.STAY;
					ESoundManager.Instance.Play ("event_36");
					StartBurning (_burningActor);
					_burningActor = null;
					break;
				case ActorState.STAY:
					_burningActor = null;
					_currentActor = null;
					break;
				}
				return;
			}
			if(_burningValue > _burningTIme || _burningValue4Cls > _burningTIme4Cls)
			{
				int cntDown = 0;
				List<IActor> list = null;
				// The user timer is checked first. If both timers expire in the same frame, the
				// NPC side is handled on a later frame.
				if(_burningValue > _burningTIme)
				{
					list = _actorListManager.userList;
					_burningValue = 0f;
					if(ATManager.getInstance().IsTutorialMode()){
						_burningTIme = Tutorial_MaxBurningTime;
					}else{
						_burningTIme = UnityEngine.Random.value * BURNING_TIME + 15;
					}
				}
				else
				{
					list = _actorListManager.npcList;
					_burningValue4Cls = 0f;
					_burningTIme4Cls = UnityEngine.Random.value * BURNING_TIME + 15;
				}
				// Tries up to 30 random picks to find a living actor. After that, a dead pick is
				// rejected by the check below.
				do{
					_burningActor = list[(int)(list.Count * UnityEngine.Random.value)];
					if(!_burningActor.isDead)
					{
						break;
					}
					else if(++cntDown >= 30)
					{
						break;
					}
				}while(true);
				// The event is offered only to an actor free of every restriction. Otherwise it is
				// dropped, and the timer has already been reset.
				if(_burningActor != null && !_burningActor.isDead && _burningActor.additive.CanAttack==0 && _burningActor.additive.CanSkill == 0 && _burningActor.additive.CanTurn == 0 && _burningActor.additive.Chaos == 0)
				{
					_burningActor.OnBurningMode();
					ESoundManager.Instance.Play ("event_35");
				}
				else
				{
					_burningActor = null;
				}
				return;
			}
			IActor actor = this._actorListManager.GetNextActor();
			if(actor != null){
				// A stunned, locked or confused actor loses its reserved skill and that skill's
				// icon.
				if (actor.additive.CanTurn != 0 || actor.additive.CanSkill != 0 || actor.additive.Chaos != 0) {
					if (actor.reservedSkillData != null) {
						actor.reservedSkillData = null;
						actor.RemoveSkillIcon ();
					}
				}
				// A reserved skill spends TP like an attack. A failed start ends the turn at once
				// so that the state does not stay stuck.
				if (actor.reservedSkillData != null) {
					actor.UseTpByAttack();
					if (!this.NextTurnSkill(actor, actor.reservedSkillData, false)) {
						this.OnTurnEnd(false);
					}
				} else if (actor.IsMaxTp() && !this.NextTurnAttack(actor, false)) {
					this.OnTurnEnd(false);
				}
			}
		}

		// Sp 増加値を処理する
		private bool IncreaseSp() {
			if(_burningActor != null)
			{
				return false;
			}
			if(this.CheckItem())
			{
				return true;
			}
			int listLen = this._actorListManager.turnList.Count;
			for(int i = 0; i < listLen; i++) {
				if (this._increaseIdx4Skill >= listLen) {
					this._increaseIdx4Skill = 0;
				}
				IActor a = this._actorListManager.turnList[this._increaseIdx4Skill];
				this._increaseIdx4Skill++;
				if(a.isDead){
					continue;
				}
				if (a.reservedSkillData != null) {
					this._actorListManager.AddNextList(a);
				}
			}
			return false;
		}
	}
}
