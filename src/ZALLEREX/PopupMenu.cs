/*
 * Pause panel for a battle. OnPopup freezes battle time, shows the panel and sets four toggle
 * sprites from stored preferences, where 0 means on. Each toggle handler flips its key between 0
 * and 1, saves, and applies the change to sound or to every actor in the turn list. ClosePopup and
 * OnDisable both resume time, and OnDisable also removes the panel from ScreenLock's popup stack.
 * Escape closes the panel only when it is the top popup, no lock image is shown and the pending
 * delay frames have run out.
 */
using UnityEngine;

namespace ZALLEREX
{
	public class PopupMenu : MonoBehaviour
	{
		public BattleMain main;
		public BattleTime battleTime;
		
		public UISprite btnBGM;
		public UISprite btnSnd;
		public UISprite btnGage;
		public UISprite btnStatus;
		
		/// <summary>
		/// Returns before pausing when the player has already given up or main refuses a pause, so
		/// time is never frozen without the panel showing.
		/// </summary>
		public void OnPopup()
		{
			if ( main.giveUp) {
				return;
			}
			
			if( !main.IsPossiblePause() )
			{
				return;
			}
			
			battleTime.PauseTime();
			
			this.gameObject.SetActive(true);
			
			// PlayerPrefs.GetInt returns 0 for a missing key, so a setting never saved shows as
			// on.
			SetButton( btnBGM, PlayerPrefs.GetInt( PlayerPrefsString.GetBGM() ) == 0 );
			SetButton( btnSnd, PlayerPrefs.GetInt( PlayerPrefsString.GetSound() ) == 0 );
			SetButton( btnGage, PlayerPrefs.GetInt( PlayerPrefsString.GetBattleGage() ) == 0 );
			SetButton( btnStatus, PlayerPrefs.GetInt( PlayerPrefsString.GetBattleStatus() ) == 0 );
		}
		
		private void SetButton( UISprite btn, bool val )
		{
			if( val )
			{
				btn.spriteName = "ui_lskill_btn_seton";
			}
			else
			{
				btn.spriteName = "ui_lskill_btn_setoff";
			}
		}
		
		public void ClosePopup()
		{
			battleTime.ResumeTime();
			this.gameObject.SetActive(false);
		}
		
		void OnBGM()
		{
			// Only a stored 1 counts as off; 0 or a missing key is treated as on and flips to 1.
			if( PlayerPrefs.GetInt( PlayerPrefsString.GetBGM() ) == 1 )
			{
				PlayerPrefs.SetInt( PlayerPrefsString.GetBGM(), 0 );
				ESoundManager.Instance.SetBgm( true );
				btnBGM.spriteName = "ui_lskill_btn_seton";
			}
			else
			{
				PlayerPrefs.SetInt( PlayerPrefsString.GetBGM(), 1 );
				ESoundManager.Instance.SetBgm( false );
				btnBGM.spriteName = "ui_lskill_btn_setoff";
			}
			
			PlayerPrefs.Save();
		}
		
		void OnSound()
		{
			if( PlayerPrefs.GetInt( PlayerPrefsString.GetSound() ) == 1 )
			{
				PlayerPrefs.SetInt( PlayerPrefsString.GetSound(), 0 );
				ESoundManager.Instance.SetSound( true );
				btnSnd.spriteName = "ui_lskill_btn_seton";
			}
			else
			{
				PlayerPrefs.SetInt( PlayerPrefsString.GetSound(), 1 );
				ESoundManager.Instance.SetSound( false );
				btnSnd.spriteName = "ui_lskill_btn_setoff";
			}
			
			PlayerPrefs.Save();
		}
		
		void OnGage()
		{
			bool bGage;
			
			if( PlayerPrefs.GetInt( PlayerPrefsString.GetBattleGage() ) == 1 )
			{
				PlayerPrefs.SetInt( PlayerPrefsString.GetBattleGage(), 0 );
				btnGage.spriteName = "ui_lskill_btn_seton";
				bGage = true;
			}
			else
			{
				PlayerPrefs.SetInt( PlayerPrefsString.GetBattleGage(), 1 );
				btnGage.spriteName = "ui_lskill_btn_setoff";
				bGage = false;
			}
			
			PlayerPrefs.Save();
			
			// Pushes the new setting to every actor at once so the gauges change while the panel
			// is still open.
			foreach( IActor user in main.actorListManager.turnList )
			{
				user.ShowHPGage( bGage );
			}
		}
		
		void OnStatus()
		{
			bool bStatus; 
			
			if( PlayerPrefs.GetInt( PlayerPrefsString.GetBattleStatus() ) == 1 )
			{
				PlayerPrefs.SetInt( PlayerPrefsString.GetBattleStatus(), 0 );
				btnStatus.spriteName = "ui_lskill_btn_seton";
				bStatus = true;
			}
			else
			{
				PlayerPrefs.SetInt( PlayerPrefsString.GetBattleStatus(), 1 );
				btnStatus.spriteName = "ui_lskill_btn_setoff";
				bStatus = false;
			}
			
			PlayerPrefs.Save();
			
			foreach( IActor user in main.actorListManager.turnList )
			{
				user.additiveBox.gameObject.SetActive( bStatus );
			}
		}
		
		void OnExitHanddler(GameObject go)
		{
			// Boss raids refuse giving up with a message; otherwise OK on the confirm popup runs
			// OnExitBattle.
			if (GlobalPlacement.Instance().isBossRaid) {
				Popup.Show(DataString.Get("BATTLE_CANT_GIVEUP"));
				return;
			}
			var popuip = Popup.Show(DataString.Get ("BATTLE_GIVEUP"), Popup.Type.OKCANCEL);
			
			popuip.clickOk = OnExitBattle;
		}
		
		void OnExitBattle()
		{
			// giveUp is set before closing so any later OnPopup returns at once.
			main.giveUp = true;
			ClosePopup();
		}
		
		void Update(){
			ScreenLock.PushPopupStack(this);
		
			// Each nonzero frame uses up one count and skips input; a negative count is reset to
			// 0. With a count of 2, Escape is first read on the third frame.
			if( ScreenLock._gamePaugeDelayFrame != 0 ){
				if((--ScreenLock._gamePaugeDelayFrame) < 0) ScreenLock._gamePaugeDelayFrame = 0;
				return;
			}
			
			//키보드 뒤로가기 체킹
			if(Input.GetKeyUp(KeyCode.Escape))
			{
				if( ScreenLock.IsTopPopup(this) )
				{
					if( ScreenLock.Instance.isLockedImg() ) return;
					
					ScreenLock._isBackKeyObject = this;
					ScreenLock._isBackKey = true;
					Debug.Log("\n DiCE BackKey");
					ClosePopup();
				}
			}
		}
		
		void OnDisable(){
			// Time is resumed here as well, because the panel can be disabled without ClosePopup.
			battleTime.ResumeTime();
			Debug.Log(" Game Pause Exit ");
			ScreenLock.PushPopupStack(this);
			
			if( ScreenLock.IsTopPopup(this) )
			{
				ScreenLock.ErasePopupStack(this);
				ScreenLock._isBackKeyObject = null;
			}
		}
	}
}
