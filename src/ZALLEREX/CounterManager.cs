/*
 * Queues counterattacks as attacker-target pairs with a flag and hands them out one at a time.
 * RunCount skips pairs where either side is dead or the attacker has a nonzero CanAttack, CanTurn
 * or Chaos, and exposes the first usable pair through the properties.
 */
namespace ZALLEREX
{
    using System.Collections.Generic;
    public class CounterManager
    {

        /// <summary>
        /// Holds two entries per counter, attacker then target, so it always has twice as many
        /// entries as _type.
        /// </summary>
        private Queue<IActor> _list = new Queue<IActor>();
        private Queue<bool> _type = new Queue<bool>();
        private IActor _attacker;
        private IActor _target;
        private bool _isTypeCount;
        public void AddCounterManager(IActor attacker, IActor target, bool isTypeCount)
        {
            _list.Enqueue(attacker);
            _list.Enqueue(target);
            _type.Enqueue(isTypeCount);
        }

        public IActor attacker { get { return _attacker; } }
        public IActor target { get { return _target; } }
        public bool isTypeCount { get { return _isTypeCount; } }


        public bool RunCount()
        {
            if (_list.Count == 0)
            {
                return false;
            }
            _attacker = _list.Dequeue();
            _target = _list.Dequeue();
            _isTypeCount = _type.Dequeue();

            if (_attacker.isDead || _target.isDead || _attacker.additive.CanAttack != 0 || _attacker.additive.CanTurn != 0 || _attacker.additive.Chaos != 0)
            {
                // Recurses past unusable pairs. When the queue empties it returns false, and the
                // properties keep the last pair that was skipped.
                return RunCount();
            }
            return true;
        }

    }
}
