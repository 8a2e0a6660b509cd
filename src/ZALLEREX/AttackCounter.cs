/*
 * Runs a counter-attack against the single actor given at construction, so targeting only marks
 * that actor. The state machine follows the same path as the other attacks: approach motion,
 * attack animation, damage, then a wait for all living turn-list actors to reach STAY. Each hit
 * rolls evasion and critical chance and shows a counter line and effect, and ShowLastAttackEffect
 * runs after the loop. If the acting actor's isHogeBoss is set, the machine parks in DAMAGE_WAIT
 * and deals damage only when SetState2Damage is called.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace ZALLEREX
{
    public class AttackCounter : AttackBase
    {
        /* STATIC/PROTECTED/PRIVATE ATTRIBUTES */

        bool _isTypeCounter = false;

        /* CONSTRUCTORS */

        public AttackCounter(IActor target, bool isTypeCounter)
        {
            // The list holds exactly the constructor's target; GetTarget is never called.
            _targetList = new List<IActor>();
            _targetList.Add(target);

            this._isTypeCounter = isTypeCounter;
        }

        /* ABSTRACTS */

        /* PROPERTIES */

        /* ATTRIBUTES */

        /* METHODS */
        public override void SetState2Damage()
        {
            // Ignored outside DAMAGE_WAIT, so an early or repeated call cannot skip ahead or apply
            // damage twice.
            if (_state != (int)ActionState.DAMAGE_WAIT) return;
            setState((int)ActionState.DAMAGE);
        }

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
                    // Setting WAIT before the step lets the step's own transition win. setTarget
                    // here always returns true, so this step never leads to END.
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
            // The constructor's target becomes orignTarget, the destination of the approach
            // motion.
            this.orignTarget = this._targetList[0];

            ShowTargetMark(true);

            setState((int)ActionState.ATTACK_BEFORE);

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

            // isHogeBoss actors wait in DAMAGE_WAIT for an outside SetState2Damage call instead of
            // taking damage on the next frame.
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
            setState((int)ActionState.END);
            return false;
        }

        /* EVENTS */

        void onAttackActFinished()
        {
            ActorMotionManager.MOTION[] motion =
                    new ActorMotionManager.MOTION[] { ActorMotionManager.MOTION.ALPHAOFF, ActorMotionManager.MOTION.ALPHAON_MY };

            // The return motion runs against the constructor's target, then moves to DAMAGE_POST.
            _motionManager2.Run(_currentActor, _targetList[0], motion, endAttackMotionComplete);
        }

        void endAttackMotionComplete()
        {
            setState((int)ActionState.DAMAGE_POST);
        }

        void DoDamage()
        {
            foreach (IActor target in _targetList)
            {
                if (target.isDead) continue;

                // Evasion chance is EVA_RATE divided by HIT_RATE: EVA_RATE 20 against HIT_RATE 80
                // gives 0.25, so about 25% of counters miss.
                bool eva = target.EVA_RATE * 0.01f / (_currentActor.HIT_RATE * 0.01f) > UnityEngine.Random.value;
                bool cri = false;
                if (!eva)
                {
                    // Only hits roll for a critical, using CRI_RATE as a percent chance that
                    // ModifyCri may then change. The talk line and effect also appear only on
                    // hits, and the constructor flag chooses TYPE_COUNTER over COUNTER.
                    cri = _currentActor.CRI_RATE * 0.01f > UnityEngine.Random.value;
                    cri = _currentActor.additive.ModifyCri(target, cri);

                    _currentActor.ShowTalk(TalkBoxManager.GetCounter());

                    if (_isTypeCounter)
                    {
                        _currentActor.MakeEffect(ActorEffect.EFFECTS.TYPE_COUNTER);
                    }
                    else
                    {
                        _currentActor.MakeEffect(ActorEffect.EFFECTS.COUNTER);
                    }
                }

                string voice = "e_9000";

                // A critical adds a screen shake and switches the voice key.
                if (cri)
                {
                    //クリティカル
                    this._currentActor.main.GetShaker().Run();
                    voice = "e_9002";
                }

                // eva also goes to GetDamage, so the target's Additive35 effects are skipped on a
                // miss.
                target.DoDamage(GetDamage(target, eva, AttackBase.CheckType(this._currentActor.battleType, target.battleType)),
                    cri,
					eva,
					target.avatar.ACT_DAMAGED, _currentActor, voice);
            }

            // Runs once after every target has been handled.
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
            /// DAMAGE_WAIT is the hold used for isHogeBoss actors. All values start at 0, keeping
            /// -1 free for the base delay state.
            /// </summary>
            DAMAGE_WAIT,
            DAMAGE_POST,
            POSET_ATTACK,
            END,
        }
    }
}
