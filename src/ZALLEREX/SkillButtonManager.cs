/*
 * Drives five skill buttons for the clicked user actor. SetSkillButtons fills the slots by skill
 * slot number and enables them only when SP is full, no skill is reserved and CanTurn, CanSkill
 * and Chaos are all 0. It also places the row beside the actor's info box. onClickedSkill reserves
 * the chosen skill, shows its icon, plays a sound, then deselects the actor and hides the box.
 * Init must run first, because it wires each button's onClick.
 */
using UnityEngine;
using System.Collections.Generic;

namespace ZALLEREX
{
	public class SkillButtonManager : MonoBehaviour 
	{
		public BattleMain main;
		public GameObject skillBox;
		public GameObject skill_list;
		/// <summary>
		/// SetSkillButtons reads indexes 0 to 4 directly, so at least five buttons must be
		/// assigned.
		/// </summary>
		public SkillButton[] skillButtons = new SkillButton[5];
		
		private bool _skillEnabled = true;
		
		// Use this for initialization
		void Start () 
		{
			skillBox.gameObject.SetActive(false);	
		}
		
		public void Init()
		{
			skillBox.gameObject.SetActive(false);
			// _skillEnabled starts true, so this call disables every button.
			setSkillBtnEnable( false );	
			
			foreach(SkillButton btn in skillButtons)
			{
				btn.onClick = onClickedSkill;
			}
		}
		
		public void SetSelectedSkill(IActor act)
		{
			// Only the currently clicked actor refreshes the buttons; calls for any other actor do
			// nothing.
			if( BattleActorClickManager.Instance().GetClickedUserActor() != act )
			{
				return;
			}
			
			foreach(SkillButton btn in skillButtons)
			{
				// The same test applies to every button, so all five are enabled or disabled
				// together.
				if( act.IsMaxSp() && act.reservedSkillData == null && act.additive.CanTurn == 0 && act.additive.CanSkill == 0 && act.additive.Chaos == 0)
				{
					btn.isEnabled = true;
				}
				else
				{
					btn.isEnabled = false;
				}
					
				if(act.reservedSkillData != null && btn.skill == act.reservedSkillData)
				{
					btn.SetSelected(true);
				}
				else
				{
					btn.SetSelected(false);
				}
			}
		}
		
		public void SetSkillButtons(IActor act)
		{
			if(act != null)
				skillBox.gameObject.SetActive(true);
			else
			{
				skillBox.gameObject.SetActive(false);
				return;
			}
			
			int slotCnt = act.skills.Count;
			
			for(int i = 0; i < 5; ++i)
			{
				SkillButton skill = skillButtons[i];
				skill.gameObject.SetActive(true);
				skill.SetSelected(false);
				
				// Slot i is shown only when i is below the skill count, and it is found by mSlot
				// rather than by list position. With skills in slots 0, 1 and 3, slot 2 gets null.
				if( slotCnt > i )
				{
					Debug.Log("GetSkillBySlotNo(i, act.skills) >>" + GetSkillBySlotNo(i, act.skills).mSkillInfoNo);
					
					skill.SetSkill(GetSkillBySlotNo(i, act.skills));
					
					if(act.reservedSkillData != null && act.reservedSkillData == skill.skill)
					{
						skill.SetSelected(true);
					}
					
					// Full SP here means SP of at least 100, while SetSelectedSkill asks IsMaxSp.
					if ( act.SP >= 100.0f  && act.reservedSkillData == null && act.additive.CanTurn == 0 && act.additive.CanSkill == 0 && act.additive.Chaos == 0 )
					{
						skill.isEnabled = true;
					}
					else
					{
						skill.isEnabled = false;
					}
				}
				else
				{
					skill.gameObject.SetActive(false);
				}
			}
			
			//스킬버튼 위치 조정
			float tmpX = act.infoBox.transform.localPosition.x;
			// The row starts 200 right of the info box. At box index 5 it moves 100 left per extra
			// skill; at any other index except 0 it moves 50 left. Index 2 with 3 skills gives
			// x+100; index 5 with 3 skills gives x.
			tmpX += 200;
			
			if(act.infoBox.index == 0) {}
			else if( act.infoBox.index == 5 )
			{
				if(slotCnt != 1){
					tmpX -= ((slotCnt-1) * 100);
				}
			}
			else
			{
				tmpX -= (slotCnt-1) * 50;
			}
			
			skill_list.transform.localPosition = new Vector3(tmpX, skill_list.transform.localPosition.y, skill_list.transform.localPosition.z);
		}
		
		private SkillInfo GetSkillBySlotNo(int slotNo, List<SkillInfo> skills)
		{
			foreach(SkillInfo skill in skills)
			{
				if(skill.mSlot == slotNo)
					return skill;
			}
			return null;
		}
		
		public void setSkillBtnEnable(bool enable)
		{
			// A call that matches the current flag does nothing, so buttons set one by one
			// elsewhere are not reset.
			if(_skillEnabled == enable) return;
			
			_skillEnabled = enable;
			foreach(SkillButton btn in skillButtons)
			{
				btn.isEnabled = enable;
			}
		}
		
		public void onClickedSkill(SkillButton skill)
		{
			if(skill.skill == null) return;
			
			IActor user = BattleActorClickManager.Instance().GetClickedUserActor();
			if(user == null) return;
			
			Debug.Log("select skill");
			
			// A blocked actor keeps its current reservation.
			if( user.additive.CanTurn != 0 || user.additive.CanSkill != 0 || user.additive.Chaos != 0)
			{
				return;
			}
			
			user.reservedSkillData = skill.skill;
			user.ShowSkillIcon(skill.skill.mForm.icon);
			ESoundManager.Instance.Play( "event_31" );
			SetSelectedSkill( user );
			
			// Unity's object truth test: the deselect runs only when the actor has a live info
			// box.
			if( user.infoBox )
			{
				user.infoBox.SetSelected(false);
				user.selectEffect.SetActive(false);
				SetSkillButtons( null );
				BattleActorClickManager.Instance().RemoveSelectUser();
			}
		}
	}
}
