/*
 * Fills the boss raid header from the current raid: the boss name, a group label for common raids
 * only, and the HP text and gauge. It also shows a popup with a friend's attack damage on request.
 */
using UnityEngine;

namespace ZALLEREX
{
    public class BossInfoManager : MonoBehaviour
    {
        public UILabel txtName;
        public UISprite gageHp;
        public UILabel txthp;
		public UILabel txtGroup;
		
		public ETweenBox goFriendAttack;
		public UILabel txtFriendAttack;
		
		void Start()
		{
			RaidInfo raid = null;
			if(GameInfo.Instance.curRaidType == RaidInfo.eType.COMMON)
			{
				raid = BossRaid.raidInfo;
			}
			else if(GameInfo.Instance.curRaidType == RaidInfo.eType.BOSS_CHALLENGE)
			{
				raid = GameInfo.Instance.ChallengeInfo;
			}
			MercenaryInfo boss = raid.boss;
			
			//보스 몬스터 이름
            txtName.text = boss.mForm.name;
			
			//보스 그룹 번호
			if(GameInfo.Instance.curRaidType == RaidInfo.eType.COMMON)
			{
				txtGroup.text = DataString.Get("BOSSRAID_GROUP" + BossRaid.raidInfo.groupId);
			}
			else
			{
				txtGroup.text = string.Empty;
			}
			
			//보스 HP 세팅
			SetHp(raid.bossMaxHp, raid.bossHp, (float)raid.bossHp / (float)raid.bossMaxHp );
		}
		
        public void SetHp(int maxHp, int currentHp, float per)
        {
            // For example, 123456 of 200000 gives per 0.61728 and the text "123,456(61.728%)". per
            // also sets the gauge fill, which expects 0 to 1.
            txthp.text = currentHp.ToString("###,##0") +"("+ (per * 100f).ToString("N3") + "%)";
            gageHp.fillAmount = per;
        }
		
		public void ShowFriendAttack(int damage)
		{
			txtFriendAttack.text = damage.ToString("###,##0") ;
			goFriendAttack.Run();
		}
		
		
    }
}
