/*
 * Shared machinery for attack actions that advance frame by frame. A subclass's RunAttack stores
 * the acting actor and list manager and picks a starting state. Its Update override first calls
 * the base Update, which runs the timed NONE state used by the delayed setState overload.
 * GetTarget builds the target list from the list manager's user and NPC lists, and GetDamage turns
 * attack and defence into a damage number. ShowTargetMark marks or unmarks targets, and
 * WaitAllAction lets a subclass hold until every living turn-list actor is idle. The state fields
 * are shared with subclasses, whose own enum values are stored in _state.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace ZALLEREX
{
    public abstract class AttackBase : ActionBase, IAction
    {
        /* STATIC/PROTECTED/PRIVATE ATTRIBUTES */

        protected IActor orignTarget;
        /// <summary>
        /// Current state as an int: -1 is the base NONE delay state, and every other value belongs
        /// to the subclass's own enum.
        /// </summary>
        protected int _state;
        /// <summary>
        /// Grows by Time.deltaTime on every Update and is reset only by the delayed setState and
        /// when a delay ends, so it measures time spent in NONE.
        /// </summary>
        protected float _time;
        /// <summary>
        /// State to enter once the delay set by the delayed setState has passed.
        /// </summary>
        protected int _next;
        /// <summary>
        /// Seconds to wait in NONE; set to float.MaxValue after each wait ends.
        /// </summary>
        protected float _delay;

        /* CONSTRUCTORS */

        /* ABSTRACTS */

        public abstract bool RunAttack(IActor actor);

        /* PROPERTIES */

        List<IActor> IAction.targetList
        {
            // Explicit IAction accessors forward to the inherited targetList and listManager
            // members.
            set
            {
                targetList = value;
            }

            get
            {
                return targetList;
            }
        }
        ActorListManager IAction.listManager
        {
            set
            {
                listManager = value;
            }
        }

        /* ATTRIBUTES */

        protected ActorMotionManager _motionManager1 = new ActorMotionManager(0);
        protected ActorMotionManager _motionManager2 = new ActorMotionManager(0);
        protected ActorMotionManager _motionManager3 = new ActorMotionManager(1);

        /* METHODS */

        protected void setState(int s)
        {
            // Switches at once without touching _time or the delay fields.
            _state = s;
        }

        /// <summary>
        /// Parks the machine in NONE and schedules s. For example, setState(3, 0.5f) makes the base
        /// Update return true each frame until _time reaches 0.5 seconds, then _state becomes 3.
        /// </summary>
        protected void setState(int s, float delay)
        {
            _state = -1;
            _next = s;
            _delay = delay;
            _time = 0;
        }

        /// <summary>
        /// Hook for subclasses that hold in a damage-wait state; it does nothing here.
        /// </summary>
        public virtual void SetState2Damage()
        {
        }

        /// <summary>
        /// Builds the actor list for one attack: a pool of living candidates, then one main target,
        /// then an area set by RANGE or a splash roll. Returns null when no candidate is alive.
        /// </summary>
        protected List<IActor> GetTarget(IActor attacker)
        {
            List<IActor> targetList = new List<IActor>();
            IActor target = null;

            //チャオ状態ならランダム
            List<IActor> candidate = new List<IActor>();
            // If the attacker has isChaos set, there is a 70% chance of drawing from the list it
            // does not normally attack: a non-enemy with sideRate below 0.7 goes to userList, and
            // an enemy goes to userList only at 0.7 or above. Each side falls back to the other
            // list when empty, and the attacker itself is always skipped.
            if (attacker.isChaos)
            {
                float sideRate = UnityEngine.Random.Range(0.0f, 1.0f);
                if (sideRate < 0.7f && !attacker.isEnemy || sideRate >= 0.7f && attacker.isEnemy)
                {
                    foreach (IActor actor in this._listManager.userList)
                    {
                        if (actor.isDead) continue;
                        if (attacker == actor) continue;
                        candidate.Add(actor);
                    }
                    if (candidate.Count == 0)
                    {
                        foreach (IActor actor in this._listManager.npcList)
                        {
                            if (actor.isDead) continue;
                            if (attacker == actor) continue;
                            candidate.Add(actor);
                        }
                    }
                }
                else
                {
                    foreach (IActor actor in this._listManager.npcList)
                    {
                        if (actor.isDead) continue;
                        if (attacker == actor) continue;
                        candidate.Add(actor);
                    }
                    if (candidate.Count == 0)
                    {
                        foreach (IActor actor in this._listManager.userList)
                        {
                            if (actor.isDead) continue;
                            if (attacker == actor) continue;
                            candidate.Add(actor);
                        }
                    }
                }
            }
            else
            {
                // Normal case: enemies attack userList and everyone else attacks npcList. There is
                // no fallback, so an empty side returns null below.
                if (attacker.isEnemy)
                {
                    foreach (IActor actor in this._listManager.userList)
                    {
                        if (actor.isDead) continue;
                        candidate.Add(actor);
                    }
                }
                else
                {
                    foreach (IActor actor in this._listManager.npcList)
                    {
                        if (actor.isDead) continue;
                        candidate.Add(actor);
                    }
                }
            }

            if (candidate.Count == 0) return null;

            //ターゲッティングで判定

            List<IActor> frontList = new List<IActor>();
            List<IActor> backList = new List<IActor>();

            // Targeting rules come from _currentActor's additive, while side and RANGE come from
            // the attacker argument.
            int target_aggro = 0;
            IActor target_hp = null;
            foreach (IActor actor in candidate)
            {
                // With TARGETTING_HP active, the lowest-HP candidate wins, and the earlier one
                // wins ties because the comparison is strict. The row lists stay empty in this
                // branch, but target is always set here.
                if (_currentActor.additive.TARGETTING_HP > 0)
                {
                    if (target_hp == null || target_hp.HP > actor.HP) target_hp = actor;
                    target = target_hp;
                }
                else
                {
                    // Otherwise the candidate with the highest positive AGGRO wins, with the
                    // earlier one winning ties. Every candidate is also sorted into the front row
                    // (location.j == 0) or the back rows.
                    if (actor.additive.AGGRO > 0)
                    {
                        if (target_aggro <= 0 || target_aggro < actor.additive.AGGRO)
                        {
                            target_aggro = (int)(actor.additive.AGGRO);
                            target = actor;
                        }
                    }

                    if (actor.location.j == 0)
                    {
                        frontList.Add(actor);

                    }
                    else
                    {
                        backList.Add(actor);
                    }
                }
            }

            //targetが無ければランダム
            if (target == null)
            {
                // With no HP or aggro pick, ATTACK_TYPE 1 attackers choose at random from the
                // front row and others from the back rows. Each falls back to the other group when
                // its own is empty.
                List<IActor> randomCandidate = new List<IActor>();
                if (_currentActor.ATTACK_TYPE == 1)
                {
                    if (frontList.Count > 0) randomCandidate = frontList;
                    else randomCandidate = backList;
                }
                else
                {
                    if (backList.Count > 0) randomCandidate = backList;
                    else randomCandidate = frontList;
                }
                int index = UnityEngine.Random.Range(0, randomCandidate.Count);
                target = randomCandidate[index];
            }

            int range = attacker.RANGE;
            if (target == null)
            {
                Debug.LogError("targetting error");
                return null;
            }

            if (target != null)
            {
                // Random.value * 100 lies between 0 and 100, so a rate of 30 fires about 30% of
                // the time. Vertical splash needs a front-row target and sets range 2 (its
                // column). Horizontal splash is rolled only if vertical did not fire, and it sets
                // range 3 (its row).
                if (target.location.j == 0 && _currentActor.additive.SPLASH_VERTICAL_RATE > UnityEngine.Random.value * 100)
                {
                    range = 2;
                    _currentActor.ShowTalk(TalkBoxManager.GetSplashVertical());
                }
                else if (_currentActor.additive.SPLASH_HORIZEN_RATE > UnityEngine.Random.value * 100)
                {
                    range = 3;
                    _currentActor.ShowTalk(TalkBoxManager.GetSplashHorizen());
                }
            }

            // Range 4 takes every candidate, 3 those in the target's row j, 2 those in its column
            // i, and any other value just the target. The target is itself a candidate, so ranges
            // 2 to 4 include it.
            switch (range)
            {
                case 4:
                    foreach (IActor actor in candidate)
                    {
                        targetList.Add(actor);
                    }
                    break;

                case 3:
                    foreach (IActor actor in candidate)
                    {
                        if (actor.location.j == target.location.j)
                        {
                            targetList.Add(actor);
                        }
                    }
                    break;

                case 2:
                    foreach (IActor actor in candidate)
                    {
                        if (actor.location.i == target.location.i)
                        {
                            targetList.Add(actor);
                        }
                    }

                    // Orders the column from front to back by j, so callers reading element 0 get
                    // the front-most actor. The comparer never returns 0, so actors sharing a j
                    // may come out in either order.
                    targetList.Sort(
                        delegate(IActor a1, IActor a2)
                        {
                            return a1.location.j < a2.location.j ? -1 : 1;
                        }
                    );

                    break;

                default:
                    targetList.Add(target);
                    break;
            }

            return targetList;
        }

        public static int CheckType(int attacker, int target)
        {
            // Returns 0 for any pair of battle types.
            return 0;
        }

        /// <summary>
        /// Damage is attack minus defence, passed through the attacker's and then the target's
        /// ModifyDamage, halved when type is -1, and floored at 10% of attack. Example with both
        /// modifiers passing the value through: attack 100 and defence 120 give -20, and the floor
        /// raises it to 10.
        /// </summary>
        protected int GetDamage(IActor target, bool eva, int type)
        {
            // The TEMP copies are reset from the base stats on each call. On a hit, the target's
            // Additive35 entries are then applied to the attacker before the difference is taken.
            this._currentActor.TEMP_PHYSICS_ATTACK = this._currentActor.PHYSICS_ATTACK;
            target.TEMP_PHYSICS_DEF = target.PHYSICS_DEF;

            if (!eva)
            {
                List<Additive35> additive35s = target.additive.FindAdditives<Additive35>();
                foreach (Additive35 add in additive35s)
                {
                    add.Apply(this._currentActor);
                }
            }

            int damage = 0;

            damage = this._currentActor.TEMP_PHYSICS_ATTACK - target.TEMP_PHYSICS_DEF;
            damage = this._currentActor.additive.ModifyDamage(target, this._currentActor, damage, true);
            damage = target.additive.ModifyDamage(target, this._currentActor, damage, false);

            if (type == -1) damage = (int)(damage * 0.5f);

            // This reads TEMP_PHYSICS_ATTACK after the Additive35 step, so a zero attack there
            // gives 0 instead of the floor.
            if (this._currentActor.TEMP_PHYSICS_ATTACK == 0) return 0;

            // Mathf.Max compares floats and the cast truncates: attack 55 gives a floor of 5.5,
            // which becomes 5.
            return (int)Mathf.Max(this._currentActor.TEMP_PHYSICS_ATTACK * 0.1f, damage);
        }

        protected void ShowTargetMark(bool sel)
        {
            // A null or empty list does nothing; null entries are skipped.
            if (_targetList == null || _targetList.Count == 0) return;
            foreach (IActor target in _targetList)
            {
                if (target != null)
                {
                    target.SetTargettingMode(sel, false);
                }
            }
        }

        /* OVERRIDES */

        public virtual bool RunSkill(SkillInfo skill)
        {
            Debug.LogError("skill run error");
            return false;
        }

        public virtual bool Update()
        {
            // Time always accumulates. In NONE the method returns true, so the subclass skips its
            // own switch that frame; otherwise it returns false.
            _time += Time.deltaTime;

            switch (_state)
            {
                case (int)ActionState.NONE:
                    if (_time >= _delay)
                    {
                        _time = 0;
                        _state = _next;
                        _delay = float.MaxValue;
                    }
                    return true;
            }

            return false;
        }

        /// <summary>
        /// True when every living actor in the turn list is in STAY; dead actors are ignored, and
        /// an empty list counts as idle.
        /// </summary>
        public bool WaitAllAction()
        {
            foreach (IActor actor in _listManager.turnList)
            {
                if (actor.isDead == true)
                {
                    continue;
                }
                if (actor.ACTION_STATE != ActorState.STAY)
                {
                    return false;
                }
            }
            return true;
        }

        /* PRIVATE_METHODS */

        /* STATIC:PROTECTED:PRIVATE_METHODS */

        /* NESTED */
        private enum ActionState
        {
            /// <summary>
            /// The delay state is -1 so it cannot clash with subclass enum values, which start at
            /// 0.
            /// </summary>
            NONE = -1,
        }
    }
}
