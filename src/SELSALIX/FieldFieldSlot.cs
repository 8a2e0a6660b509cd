/*
 * Drives one field button in a world's field list. SetData fills it from a DataFormField or marks
 * it closed, Select and UnSelect swap its icon between the _select and _up sprites, and a click
 * either shows a refusal popup or calls the onSelectField delegate. Special fields also show a
 * countdown and a remaining daily entry count, read from the shared GameData field record; OnGUI
 * refreshes the countdown while that panel is active. SetInActiveData turns an empty slot into a
 * greyed placeholder.
 */
using UnityEngine;
using ETC;
using SELSALIX;

namespace SELSALIX
{
	public class FieldFieldSlot : MonoBehaviour
	{
		public delegate void OnSelectField (FieldFieldSlot slot);
		
		public UISprite icon;
		public TweenPosition iconTween;
		public UISprite iconLock;
		public GameObject goName;
		public UILabel txtName;
		public GameObject goTimeLimite;
		public UILabel txtJoinLimit;
		public UILabel txtTimeLimit;
		public UISprite nameBackGround;
		
		[HideInInspector]
		public DataFormField data;
		[HideInInspector]
		public bool isOpend;
		[HideInInspector]
		public bool isInActive;
		/// <summary>
		/// OnClick invokes this directly, so it has to be set before an opened, active slot can be
		/// clicked.
		/// </summary>
		public OnSelectField onSelectField;
		public Field main;
		
		public GameObject friendCountObj;
		
		public UISprite dayCountCase;
		
		public void SetData (DataFormField fdata)
		{
			data = fdata;
			iconTween.enabled = false;
			// A null field leaves the slot closed with its tween off, and later clicks show the
			// FIELD_CANT_PREFIELD popup.
			if (fdata == null) {
				isOpend = false;
				return;
			}
			txtName.text = data.fieldName;
			// The name stays hidden until the slot is selected.
			goName.SetActive(false);
			isInActive = false;
			icon.spriteName = "field_list_icon_" + fdata.fieldIcon + "_up";
			iconLock.gameObject.SetActive(false);
			icon.MakePixelPerfect();
			SetTimeLimit();
			isOpend = true;
		}
		
		/// <summary>
		/// Runs on every GUI event while the time-limit panel is active. It recounts the seconds
		/// left until end_dt and shows them as hours, minutes and seconds, with a past end time
		/// shown as zero. This replaces the minutes-and-seconds text that SetTimeLimit writes from
		/// timeLimit.
		/// </summary>
		void OnGUI(){
			
			if(!goTimeLimite.activeSelf){return;}
			
			if(data != null)
			{
				long currentMakeTime = data.end_dt - GameInfo.Instance.GetCurrentUnixTime();
				if (currentMakeTime < 0) {
					currentMakeTime = 0;
				}
				txtTimeLimit.text = UIUtil.GetTimeStringHHMMSS (currentMakeTime);
			}
		}
		
		/// <summary>
		/// Needs data to be non-null. It reads counters that FieldWorld.ResultSpecialFieldData
		/// stores in GameData.Instance.mField, so those must be loaded before special fields are
		/// set.
		/// </summary>
		public void SetTimeLimit ()
		{
			if (data.fieldType == (int)FieldUtil.eFieldType.Special) {
				goTimeLimite.SetActive (true);
				DataField timeData = GameData.Instance.mField;
				// Once at least one entry is used, the count label and its frame appear and the
				// timer shifts right to make room; otherwise the timer is centred and both are
				// hidden.
				if (timeData.joinCount > 0) {
					txtTimeLimit.transform.localPosition = new Vector3(25.0f,0.0f,0.0f);
					
					txtJoinLimit.gameObject.SetActive(true);
					dayCountCase.gameObject.SetActive(true);
					
					dayCountCase.transform.localPosition = new Vector3(-54.82877f, 0.0f,0.0f);
					// Shows remaining entries over the daily limit: with limit 3, 2 joins and 1
					// extension, 3 - 2 + 1 = 2, so "2/3".
					txtJoinLimit.text = (timeData.dayCountLimit - timeData.joinCount + timeData.extendCnt).ToString () + "/" + timeData.dayCountLimit;
					txtJoinLimit.transform.localPosition = new Vector3(-52.50934f,0.0f ,-50.0f);
				} else {
					txtTimeLimit.transform.localPosition = new Vector3(0.0f,0.0f,0.0f);
					txtJoinLimit.gameObject.SetActive(false);
					dayCountCase.gameObject.SetActive(false);
				}
					
				
				int currentTime = timeData.timeLimit - GameInfo.Instance.GetCurrentUnixTime ();
				if (currentTime < 0) {
					currentTime = 0;
				}
				txtTimeLimit.text = UIUtil.GetTimeStringMMSS (currentTime);
			} else {
				goTimeLimite.SetActive (false);
			}
		}
		
		public void Select ()
		{
			icon.spriteName = "field_list_icon_" + data.fieldIcon + "_select";
			icon.MakePixelPerfect();
			goName.SetActive(true);
			// Starts the position tween; UnSelect turns it off again.
			iconTween.enabled = true;
		}
		
		public void UnSelect ()
		{
			icon.spriteName = "field_list_icon_" + data.fieldIcon + "_up";
			icon.MakePixelPerfect();
			goName.SetActive(false);
			iconTween.enabled = false;
			// Reset rewinds the tween so the next Select plays it from the start.
			iconTween.Reset ();
		}
		
		void OnClick ()
		{
			ESoundManager.Instance.Play("event_7");
			// Closed slots are rejected before inactive ones, so a placeholder from
			// SetInActiveData, which sets isOpend to true, gets the DUNGEON_NOT_OPEN_MENT message
			// instead.
			if (!isOpend) {
				//열리지 않은 필드입니다.
				Popup.Show (DataString.Get ("FIELD_CANT_PREFIELD"));
				return;
			}
			if (isInActive) {
				Popup.Show (DataString.Get ("DUNGEON_NOT_OPEN_MENT"));
				return;
			}
			onSelectField (this);
		}
		
		public void SetInActiveData ()
		{
			// The name background is first set to the wide size. It is narrowed below only when
			// the slot becomes a placeholder.
			nameBackGround.transform.localScale =new Vector3(195f,40f,1);
			// Acts only on a slot without data, turning it into a greyed, clickable placeholder
			// named "???".
			if (data == null) {
				isInActive = true;
				iconTween.enabled = false;
				isOpend = true;
				iconLock.gameObject.SetActive (false);
				txtName.text = "???";
				icon.MakePixelPerfect();
				goTimeLimite.SetActive (false);
				icon.color = new Color (0.5f, 0.5f, 0.5f, 1);
				goName.SetActive(true);
				nameBackGround.transform.localScale =new Vector3(63f,40f,1);
			}
		}
	}
}
