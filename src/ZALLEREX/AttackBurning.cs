/*
 * Runs an attack that reports every hit as a critical with no evasion roll. RunAttack stores the
 * acting actor and sets TARGETTING. Each Update then steps through targeting with the shared
 * GetTarget, an optional approach motion, the attack animation, and damage to each living target.
 * It then waits until all living turn-list actors are idle before ending. Update returns false
 * only in END, after the target marks are cleared.
 */
using UnityEngine;

namespace ZALLEREX
{
    public class AttackBurning : AttackBase
    {
        /* STATIC/PROTECTED/PRIVATE ATTRIBUTES */

        /* CONSTRUCTORS */

        public AttackBurning()
        {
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

            this.setState((int)ActionState.TARGETTING);

            return true;
        }

        public override bool Update()
        {
            if (base.Update())
                return true;

            switch (_state)
            {
                // WAIT idles; the machine leaves it only when a step method or callback sets the
                // next state.
                case (int)ActionState.WAIT:
                    break;

                case (int)ActionState.TARGETTING:
                    // Each step sets WAIT first so the step's own setState wins. The other order
                    // would overwrite the step's transition and leave the machine stuck in WAIT.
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
                    // Re-checked every frame until every living turn-list actor is back in STAY.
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
            // Returns false, ending the action, when GetTarget finds nothing; otherwise the first
            // entry becomes orignTarget.
            this._targetList = GetTarget(_currentActor);
            if (_targetList == null || _targetList.Count == 0) return false;
            this.orignTarget = this._targetList[0];

            ShowTargetMark(true);

            setState((int)ActionState.ATTACK_BEFORE);

            return true;
        }

        void attackBefore()
        {
            // For ATTACK_TYPE 1, an approach motion toward orignTarget starts with no callback,
            // and the machine moves to ATTACK without waiting for it.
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
            // ATTACK_TYPE 1 chains a return motion after the attack animation; other types go
            // straight to endAttackMotionComplete. DAMAGE is set right after ActAttack, so damage
            // lands on the next Update rather than from the callback.
            if (this._currentActor.ATTACK_TYPE == 1)
            {
                this._currentActor.ActAttack(onAttackActFinished);
            }
            else
            {
                this._currentActor.ActAttack(endAttackMotionComplete);
            }

            setState((int)ActionState.DAMAGE);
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

            // Runs the ALPHAOFF and ALPHAON_MY motions against the first target, then reaches
            // DAMAGE_POST through the completion callback.
            _motionManager2.Run(_currentActor, _targetList[0], motion, endAttackMotionComplete);
        }

        void endAttackMotionComplete()
        {
            // This is the only route to DAMAGE_POST, so after damage the action sits in WAIT until
            // the animation callback fires.
            setState((int)ActionState.DAMAGE_POST);
        }

        void DoDamage()
        {
            // Each living target gets a screen shake and GetDamage with eva false, so the target's
            // Additive35 effects always apply. DoDamage receives true for the critical flag and
            // false for evasion.
            foreach (IActor target in _targetList)
            {
                if (target.isDead) continue;

                string voice = "e_9002";

                //クリティカル

                this._currentActor.main.GetShaker().Run();

                target.DoDamage(GetDamage(target, false, AttackBase.CheckType(this._currentActor.battleType, target.battleType)),
                    true,
                    false,
                    target.avatar.ACT_DAMAGED, _currentActor, voice);
            }
        }

        enum ActionState
        {
            /// <summary>
            /// Values start at 0 and are stored in the base _state; -1 must stay free for the base
            /// delay state.
            /// </summary>
            WAIT,
            TARGETTING,
            ATTACK_BEFORE,
            ATTACK,
            DAMAGE,
            DAMAGE_POST,
            POSET_ATTACK,
            END,
        }
    }
}
