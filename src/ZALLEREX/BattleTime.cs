/*
 * Keeps the battle clock. It adds elapsed time while both pause flags allow, shows the time as six
 * digit sprites, and drives Time.timeScale through the STOP, RUNNING and PAUSE states with
 * adjustable speed and slow motion. Counting and state are independent: Update checks the chapter
 * and net flags, while the OnGUI display and timeScale changes check the state. Outside boss
 * raids, colosseum and tutorial, passing the stage's berserk time triggers berserk mode once. In
 * boss raids the digits are not drawn and raid data is requested every 10 seconds. OnGUI also
 * reloads server time about every 600 seconds.
 */
using UnityEngine;
namespace ZALLEREX
{
    public class BattleTime : MonoBehaviour
    {

        public enum State
        {
            STOP,
            RUNNING,
            PAUSE
        }

        public const string NO_NAME = "battle_info_count";
        public BattleMain main;
        public UISprite comma1;
        public UISprite comma2;

        public UISprite[] nos = new UISprite[6];


        SecFloat _time;
        SecFloat _speed;
        State _state;
        bool _isBossRaid;
        bool _checkTimeCountByNet = true;
        /// <summary>
        /// The chapter flag starts false, so the clock does not advance until
        /// ResumeTimeCountByChapter is called.
        /// </summary>
        bool _checkTimeCountByChapter = false;

        float lastCheckTime = 0;
		/// <summary>
		/// Unix time after which server time is reloaded; it is pushed 600 seconds ahead on each
		/// reload.
		/// </summary>
		int serverTimeLastDt;

		bool isBerserk;
		bool isOverTime;


        public float time
        {
            get
            {
                return (float)_time;
            }
            protected set
            {
                _time = (SecFloat)value;
            }
        }

        public float speed
        {
            get
            {
                return (float)_speed;
            }

            // The value is always stored but applied to timeScale only while RUNNING; StartTime
            // and ResumeTime apply it later.
            set
            {
                _speed = (SecFloat)value;
                if (state != State.RUNNING)
                    return;
                Time.timeScale = (float)_speed;
            }
        }

        public State state
        {
            get
            {
                return _state;
            }
        }

		void Awake()
		{
			serverTimeLastDt =  GameInfo.Instance.GetCurrentUnixTime() + 600;
            _speed = (SecFloat)1f;
			time = 0; 
			SetTime(time);
            if (GlobalPlacement.Instance().isBossRaid)
            {
                _isBossRaid = true;
            }
            else
            {
                _isBossRaid = false;
            }
		}
		void Update()
		{
			// Time.deltaTime is scaled by timeScale, so speed and slow motion change how fast the
			// clock runs, and PauseTime's zero stops it.
			if (!_checkTimeCountByChapter || !_checkTimeCountByNet) return;
            time += Time.deltaTime;

			if (main.core.stageData != null
			    && !GlobalPlacement.Instance ().isBossRaid
			    && !GlobalPlacement.Instance ().isColosseum
			    && !ATManager.getInstance().IsTutorialMode()
			    && !isBerserk
			    && time > main.core.stageData.berserkTime
			    && main.core.stageData.berserkState)
			{
				isBerserk = true;
				main.BerserkMode();
			}
		}

		public void PauseTimeCountByChapter() {
			_checkTimeCountByChapter = false;
		}
		
		public void ResumeTimeCountByChapter() {
			_checkTimeCountByChapter = true;
		}

		public void PauseTimeCountByNet() {
			_checkTimeCountByNet = false;
		}
		
		public void ResumeTimeCountByNet() {
			_checkTimeCountByNet = true;
		}
		
        public void OnSlow(float val)
        {
            if (state != State.RUNNING)
                return;
            Time.timeScale = val;
        }

        /// <summary>
        /// Restores the current speed, not 1. The delay uses WaitForSeconds in scaled time, so a
        /// delay of 1 at timeScale 0.5 waits about 2 real seconds.
        /// </summary>
        public void OffSlow(float delay)
        {
            if (delay > 0)
                StartCoroutine(OffSlowDelay(delay));
            else
                Time.timeScale = speed;
        }

        System.Collections.IEnumerator OffSlowDelay(float delay)
        {
            yield return new WaitForSeconds(delay);
            Time.timeScale = speed;
        }

        public void StartTime()
        {
            time = 0;
            _state = State.RUNNING;
            Time.timeScale = speed;
        }

        public bool ResumeTime()
        {
            // Only a PAUSE state resumes; STOP and RUNNING return false without touching
            // timeScale.
            if (_state != State.PAUSE)
                return false;

            _state = State.RUNNING;
            Time.timeScale = speed;
            return true;
        }

        public void PauseTime()
        {
            _state = State.PAUSE;
            Time.timeScale = 0;
        }

        /// <summary>
        /// Leaves timeScale as it is, as PauseTimeIgnoreTimeScale does.
        /// </summary>
        public void StopTime()
        {
            _state = State.STOP;
        }

        public void PauseTimeIgnoreTimeScale()
        {
            _state = State.PAUSE;
        }

        public void ResetSpeed()
        {
            Time.timeScale = 1;
        }

        void OnGUI()
        {
			if(serverTimeLastDt < GameInfo.Instance.GetCurrentUnixTime()){
				GameInfo.Instance.loadServerTime();
				serverTimeLastDt =  GameInfo.Instance.GetCurrentUnixTime() + 600;
			}
			
			if (_state != State.RUNNING)
                return;

            // Measured in battle time, so pauses and speed changes stretch the real interval
            // between raid requests.
            if (_isBossRaid && time > lastCheckTime + 10)
            {
                lastCheckTime = time;
                main.GetRaidData();
            }

            SetTime(time);
        }

        private void SetTime(float time)
        {           
            if (_isBossRaid)
            {
                return;
            }

			// Works in hundredths. For example, 83.456 gives t = 8345, a = 1, b = 23 and c = 45,
			// shown as 01:23:45. From 100 minutes on, a / 10 exceeds 9.
			int t = (int)(time * 100);
            int a = t / 6000;
            nos[0].spriteName = NO_NAME + (a / 10);
            nos[1].spriteName = NO_NAME + (a % 10);

            int b = (t / 100) % 60;
            nos[2].spriteName = NO_NAME + (b / 10);
            nos[3].spriteName = NO_NAME + (b % 10);

            int c = t % 100;
            nos[4].spriteName = NO_NAME + (c / 10);
            nos[5].spriteName = NO_NAME + (c % 10);

            foreach (UISprite check in nos)
            {
                check.MakePixelPerfect();
            }

			// A limitTime of 0 means no limit. The digits and commas turn red once, the first time
			// the clock passes the limit.
			if(!isOverTime 
				&& main._reward.limitTime != 0 
				&& main._reward.limitTime < time){
				isOverTime = true;
				foreach (UISprite check in nos){
					check.color = Color.red;
				}
				comma1.color = Color.red;
				comma2.color = Color.red;
			}

        }


    }
}
