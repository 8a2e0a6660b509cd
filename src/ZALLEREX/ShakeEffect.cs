/*
 * Shakes a target's local position at random within ±width and ±height for duration seconds after
 * a delay, then puts it back. Run restores any shake in progress before capturing the rest
 * position, so repeated runs do not drift.
 */
using UnityEngine;

namespace ZALLEREX{
	public class ShakeEffect : MonoBehaviour {

		public GameObject target;
		public float width = 10f;
		public float height = 10f;
		public float duration = 1f;
		public float delay = 0.5f;
		public int skipValue;
		bool _isStarted = false;
		float _dealyDs = 0f;
		float _durationDs = 0f;
		int _skipVlaueDs = 0;
		Vector3 _defPos;

		public void Run(){
			Run (0.5f);
		}
		
		public void Run(float d){
			delay = d;
			_dealyDs = 0f;
			_durationDs = 0f;
			_skipVlaueDs = 0;
			if(_isStarted && target != null){
				target.transform.localPosition = _defPos;
			}
			_isStarted = true;
			if(target == null){
				target = gameObject;
			}
			_defPos = target.transform.localPosition;
		}
		
		void Update () {
			if(_isStarted == false){
				return;
			}
			
			// Paused frames are ignored, so they count toward neither the delay nor the duration.
			if(Time.deltaTime <= 0f){
				return;
			}
			
			if(delay > _dealyDs){
				_dealyDs += Time.deltaTime;
				return;
			}
			
			// Moves only on every (skipValue+1)th frame. For example, skipValue 2 moves on every
			// third frame. The duration counts only on those frames, so the shake lasts longer in
			// real time.
			if(_skipVlaueDs++ < skipValue){
				return;
			}
			_skipVlaueDs = 0;
			
			_durationDs += Time.deltaTime;
			if(duration < _durationDs){
				_isStarted = false;
				target.transform.localPosition = _defPos;
			}else{
				target.transform.localPosition = new Vector3 (_defPos.x+(Random.value*width*2f)-width, _defPos.y+(Random.value*height*2f)-height, _defPos.z);
			}
		}
	}
}
