/*
 * Repeats a normal attack for several rounds, retargeting each round; the round count is set at
 * construction. Each round prefers the targets from the actor's additive GetTarget and falls back
 * to the shared GetTarget. It shows the attack icon and marks, plays the approach and attack
 * motions, rolls evasion and critical for each living target, and waits for all living turn-list
 * actors to be idle. attackPost then returns to TARGETTING or ends. isHogeBoss actors hold in
 * DAMAGE_WAIT until SetState2Damage is called.
 */
using System;
using UnityEngine;

namespace ZALLEREX
{
    public class AttackDouble : AttackBase
    {
        /* STATIC/PROTECTED/PRIVATE ATTRIBUTES */
        private int attackCount = 0;

        /* CONSTRUCTORS */

        public AttackDouble(int count)
        {
            // The counter is consumed by attackPost to decide whether another round starts.
            this.attackCount = count;
        }
        public override void SetState2Damage()
        {
            // Ignored outside DAMAGE_WAIT, so a stray call cannot skip ahead.
            if (_state != (int)ActionState.DAMAGE_WAIT) return;
            setState((int)ActionState.DAMAGE);
        }
        /* ABSTRACTS */

        /* PROPERTIES */

        /* ATTRIBUTES */

        /* METHODS */

        /* OVERRIDES */
        public override bool RunAttack(IActor actor)
        {
            this._currentActor = actor;
            this.listManager = this._currentActor.main.actorListManager;

            setState((int)ActionState.TARGETTING);

            return true;
        }

        public override bool Update()
        {
            if (base.Update())
                return true;

            switch (_state)
            {
                case (int)ActionState.WAIT:
                    break;

                case (int)ActionState.TARGETTING:
                    // Setting WAIT first lets the step's own transition win. A failed retarget
                    // ends the whole action, even in a later round.
                    setState((int)ActionState.WAIT);
                    if (!setTarget()) setState((int)ActionState.END);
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

                case (int)ActionState.DAMAGE_POST:
                    if (WaitAllAction())
                    {
                        setState((int)ActionState.WAIT);
                        attackPost();
                    }
                    break;

                case (int)ActionState.END:
                    ShowTargetMark(false);
                    return false;
            }

            return true;
        }

        /* PRIVATE_METHODS */

        bool setTarget()
        {
            // Targets from the actor's additive take priority; the shared GetTarget is used only
            // when that list is null or empty. The round ends if both are empty.
            this._targetList = this._currentActor.additive.GetTarget();

            if (this._targetList == null || this._targetList.Count == 0)
            {
                this._targetList = GetTarget(_currentActor);
            }

            if (this._targetList == null || this._targetList.Count == 0)
            {
                return false;
            }
            this.orignTarget = this._targetList[0];

            setState((int)ActionState.ATTACK_BEFORE);

            // The icon and marks are shown each round, after the next state has already been set.
            _currentActor.attackIcon.Run();

            ShowTargetMark(true);

            return true;
        }

        void attackBefore()
        {
            // For ATTACK_TYPE 1, the approach motion starts without a callback and ATTACK follows
            // at once.
            if (_currentActor.ATTACK_TYPE == 1)
            {
                ActorMotionManager.MOTION[] motion =
                new ActorMotionManager.MOTION[] { ActorMotionManager.MOTION.BACK_ALPHA, 
													ActorMotionManager.MOTION.FRONT_ENEMY_ALPHA };

                _motionManager2.Run(_currentActor, orignTarget, motion, null);
            }

            setState((int)ActionState.ATTACK);
        }

        void attack()
        {
            if (this._currentActor.ATTACK_TYPE == 1)
            {
                this._currentActor.ActAttack(onAttackActFinished);
            }
            else
            {
                this._currentActor.ActAttack(endAttackMotionComplete);
            }

            // isHogeBoss actors wait in DAMAGE_WAIT for SetState2Damage; others take damage on the
            // next frame.
            if (this._currentActor.isHogeBoss)
            {
                setState((int)ActionState.DAMAGE_WAIT);
            }
            else
            {
                setState((int)ActionState.DAMAGE);
            }
        }

        void Damage()
        {
            DoDamage();
        }

        bool attackPost()
        {
            // Pre-decrement trace: attackCount 3 becomes 2 and retargets, then 1 and ends, giving
            // two rounds; with 2 the action ends after one round.
            if ((--attackCount) > 1)
            {
                setState((int)ActionState.TARGETTING);
            }
            else
            {
                setState((int)ActionState.END);
            }
            return false;
        }

        /* EVENTS */

        void onAttackActFinished()
        {
            ActorMotionManager.MOTION[] motion =
                    new ActorMotionManager.MOTION[] { ActorMotionManager.MOTION.ALPHAOFF, ActorMotionManager.MOTION.ALPHAON_MY };

            // Uses the current round's first target, which may differ from earlier rounds.
            _motionManager2.Run(_currentActor, _targetList[0], motion, endAttackMotionComplete);
        }

        void endAttackMotionComplete()
        {
            // Marks are cleared here so the next round's ShowTargetMark starts from the new list;
            // END clears them again.
            ShowTargetMark(false);
            setState((int)ActionState.DAMAGE_POST);
        }

        void DoDamage()
        {
            foreach (IActor target in _targetList)
            {
                if (target.isDead) continue;

                // Evasion chance is EVA_RATE divided by HIT_RATE: 30 against 90 gives about a 33%
                // miss. Only hits roll a critical, which ModifyCri may change, and only hits show
                // the double-attack line.
                bool eva = target.EVA_RATE * 0.01f / (_currentActor.HIT_RATE * 0.01f) > UnityEngine.Random.value;
                bool cri = false;
                if (!eva)
                {
                    cri = _currentActor.CRI_RATE * 0.01f > UnityEngine.Random.value;
                    cri = _currentActor.additive.ModifyCri(target, cri);
                    _currentActor.ShowTalk(TalkBoxManager.GetDoubleAttack());
                }

                string voice = "e_9000";

                if (cri)
                {
                    //クリティカル
                    this._currentActor.main.GetShaker().Run();
                    voice = "e_9002";
                }

                // eva also goes to GetDamage, so the target's Additive35 effects apply only to
                // hits.
                target.DoDamage(GetDamage(target, eva, AttackBase.CheckType(this._currentActor.battleType, target.battleType)),
                    cri,
					eva,
					target.avatar.ACT_DAMAGED, _currentActor, voice);
            }

            // Runs once per round, after all targets have been handled.
            ShowLastAttackEffect();
        }

        /* STATIC:PROTECTED:PRIVATE_METHODS */

        /* NESTED */

        enum ActionState
        {
            WAIT,
            TARGETTING,
            ATTACK_BEFORE,
            ATTACK,
            DAMAGE,
            /// <summary>
            /// DAMAGE_WAIT is the isHogeBoss hold. All values start at 0 and are stored in the base
            /// _state, keeping -1 for the base delay state.
            /// </summary>
            DAMAGE_WAIT,
            DAMAGE_POST,
            POSET_ATTACK,
            END,
        }
    }
}
