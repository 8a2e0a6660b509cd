/*
 * Reports battle events to the server as JSON requests: an item use and a mercenary death. The
 * request code and identifying fields depend on the mode: common or challenge boss raid,
 * colosseum, or normal stage. Boss raid requests go through Query4BossRaid. CheckComplete fires
 * onComplete once both send counters are zero; the counters are public and nothing here changes
 * them.
 */
using UnityEngine;
using System;
using LitJson;
namespace ZALLEREX
{
    public class BattleNetManaer : MonoBehaviour
    {
        public BattleMain main;
        [HideInInspector]
        public int itemSendSum = 0;

        [HideInInspector]
        public int npcSendSum = 0;

        [HideInInspector]
        public OnComplete onComplete;

        [HideInInspector]
        public delegate void OnComplete();

        /// <summary>
        /// 사용했던 아이템 수량 차감 서버에 알림
        /// </summary>
        /// <param name="item"></param>
        public void SendUseItem(ItemInfo item)
        {
            JsonWriter jw = null;
            if (GlobalPlacement.Instance().isBossRaid)
            {
                if (GameInfo.Instance.curRaidType == RaidInfo.eType.COMMON)
                {
                    jw = NetUtil.GetDefaultJsonWriter(30080);
                    jw.WritePropertyName("log_no"); jw.Write(BossRaid.raidInfo.logNo);
                }
                else if (GameInfo.Instance.curRaidType == RaidInfo.eType.BOSS_CHALLENGE)
                {
                    jw = NetUtil.GetDefaultJsonWriter(40080);
                    jw.WritePropertyName("log_no"); jw.Write(GameInfo.Instance.ChallengeInfo.logNo);
                }
            }
            else if(GlobalPlacement.Instance().isColosseum){
                jw = NetUtil.GetDefaultJsonWriter(6050);
                jw.WritePropertyName("battle_no"); jw.Write(main.battleNo);
            }
			 else {
				jw = NetUtil.GetDefaultJsonWriter(3070);
				jw.WritePropertyName("hero_no"); jw.Write(GameInfo.Instance.mUserInfo.GetCurrentHero().mHeroNo);
				jw.WritePropertyName("wave_no"); jw.Write(main.currentWave);
				jw.WritePropertyName("battle_no"); jw.Write(main.battleNo);
			}		
			// Each use reports a count of 1, appended after the mode-specific fields.
			jw.WritePropertyName("item_no"); jw.Write(item.mItemNo);
			jw.WritePropertyName("item_cnt"); jw.Write(1);
			jw.WriteObjectEnd();

			if (GlobalPlacement.Instance().isBossRaid) {
				// Handlers are passed as method names in strings together with this GameObject;
				// the first name matches ResultUseItem below.
				Connector.Instance.Query4BossRaid(jw.ToString(), gameObject, "ResultUseItem", "ShowMessageIgnoreWithoutLock", true);
            }
			else {
				Connector.Instance.Query(jw.ToString(), gameObject, "ResultUseItem", "ShowMessageIgnoreWithoutLock", true);
			}
        }

        void ResultUseItem(Result res)
        {
        }

            //자신의 죽었다는 것을 서버에 알림
		public bool SendMerDead (int merNo)
		{
            // Boss raid and friendly match do no reporting and return false; the method returns
            // true only after a query is sent.
            if (GlobalPlacement.Instance().isBossRaid || GlobalPlacement.Instance().isFriendlyMath)
            {
                return false;
            }
			
			JsonWriter jw = null;
			if(GlobalPlacement.Instance().isColosseum){
				jw = NetUtil.GetDefaultJsonWriter(6060);
			}else{
				jw = NetUtil.GetDefaultJsonWriter (3080);
				jw.WritePropertyName ("wave_no");
				jw.Write (main.currentWave);
			}
			jw.WritePropertyName ("battle_no");
			jw.Write (main.battleNo);
			jw.WritePropertyName ("mercenary_no");
			jw.Write (merNo);
			jw.WriteObjectEnd ();
			Connector.Instance.Query (jw.ToString (), gameObject, "ResultMerDead", "ShowMessageIgnoreWithoutLock", true);
			// Called right after sending as well as in ResultMerDead, so onComplete can fire
			// before the response arrives if both counters are already zero.
			CheckComplete ();
			return true;
		}

		
		void ResultMerDead(Result res){
			// A missing or wrongly typed field is only logged, and CheckComplete still runs.
			try{
				int merNo = (int)res.output ["data"] ["mercenary_no"];
			}catch(Exception e){Debug.LogError(e.Message);}
			CheckComplete();
		} 

        private void CheckComplete()
        {
            // onComplete is cleared after it fires, so each assignment fires at most once.
            if (npcSendSum == 0 && itemSendSum == 0 && onComplete != null)
            {
                onComplete();
                onComplete = null;
            }
        }

    }
}
