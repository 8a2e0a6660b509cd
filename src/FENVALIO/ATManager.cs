/*
 * Holds step data (ATContent with its ATSubContent entries) and shows one sub-step at a time
 * through ATControler. SetData dims the background unless the scene is "battleMain" or OffBg is
 * set, and fills the text box. It then either moves the object named by at_button under the
 * controller so it sits in front, or points the touch mark at the object named by button4Mark. The
 * result goes out through onCompleteContent. True means move on. False means the step is on screen
 * and waiting. While an object is moved, OnTouch is ignored until UnLoadBtn puts the object back.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using WELDAREL_ENUM;
using WELDAREL_ITEM;
using ZALLEREX;
using SELSALIX;
using SYVEVIO;

namespace FENVALIO
{

	public class ATContent
	{
		public string sceneLevel;
		public ATSubContent[] subs;
		public bool ignoreStepSave;
		public bool needBattleAutoPlacement;

		public int loadStateNo;
		public bool skipIfAlone;

		public int[] needItems;
		public int[] needMons;
		public int needGold;
		public bool needCompleteEvent;
		public bool isIncreasedStep;
	}

	/// <summary>
	/// Settings for one sub-step as read by ATControler.SetData; an empty at_button, text or
	/// button4Mark means that part is not used.
	/// </summary>
	public class ATSubContent
	{
		public ATManager.Function function;
		public string at_button = string.Empty;
		public bool autoComplete;
		public string text = string.Empty;
		public string button4Mark = string.Empty;
		public bool increaseContentIndex;
		public bool wait;
		public bool OffBg;

		/// <summary>
		/// Seconds the screen stays locked after the step appears; zero or less means no lock.
		/// </summary>
		public float waitTouch;
	}

	public class ATControler : MonoBehaviour
	{
		public UILabel txt;

		public GameObject goTouchMark;
		public GameObject goTxtBox;

		public UISprite bg;

		public CompleteSubContent onCompleteContent;

		/// <summary>
		/// Called with true when the step ends by touch, autoComplete or OnCompleteContent, and
		/// with false after a button was moved or could not be found.
		/// </summary>
		public delegate void CompleteSubContent(bool showNext);
		
		/// <summary>
		/// The moved object with its original local position and parent, kept so UnLoadBtn can
		/// restore it.
		/// </summary>
		private GameObject btn;
		private Vector3 btnLoc;
		private Transform btnParent;
		/// <summary>
		/// When set, OnTouch ignores touches, so the step must be ended some other way.
		/// </summary>
		private bool wait;

		public void SetData(ATSubContent con, string scene) 
		{
			// Fades the background to 0.6 alpha over 0.2 seconds; otherwise it is hidden at once.
			if (scene != "battleMain" && !con.OffBg)
				TweenAlpha.Begin (bg.gameObject, 0.2f, 0.6f);
			else
				bg.alpha = 0;

			wait = con.wait;

			this.goTxtBox.SetActive (con.text != string.Empty);
			txt.text = con.text;
			// ShowButton returns false only when at_button is empty, so button4Mark is used only
			// in that case.
			if (!ShowButton (con.at_button))
			{
				SetTouchMark(con.button4Mark);
			}

			// This can follow a false report already made by ShowButton in the same call.
			if (con.autoComplete)
				this.onCompleteContent (true);

			if(con.waitTouch > 0)
			{
				StartCoroutine(WaitTouch(con.waitTouch));
			}
		}

		IEnumerator WaitTouch(float delay)
		{
			ScreenLock.Instance.LockWithoutImg();
			yield return new WaitForSeconds(delay);
			ScreenLock.Instance.UnLockWithoutImg();
		}


		bool ShowButton(string btnName)
		{
			// Any previously moved object is restored before a new one is looked up.
			UnLoadBtn ();

			if (btnName == string.Empty) 
			{
				this.goTouchMark.SetActive (false);
				btn = null;
				return false;
			} 
			else 
			{
				this.goTouchMark.SetActive (true);
			}

			Debug.Log(btnName);

			// In the Inn scene, a slot with that name is searched for first, in sceneLv's slots
			// when sceneLv is active; GameObject.Find is the fallback.
			Inn inn = FindObjectOfType<Inn>();
			if(inn != null)
			{
				InnMerSlot s = null;
				if(inn.sceneLv.gameObject.activeInHierarchy)
				{
					s = inn.sceneLv._slots.Find(x=> x.name == btnName);
				}
				else
				{
					s = inn._slots.Find(x=> x.name == btnName);
				}	
				Debug.Log("slot :" + s);
				if(s != null)
				{
					btn = s.gameObject;
				}
				else
				{
					btn = GameObject.Find (btnName);
				}
			}
			else
			{
				btn = GameObject.Find (btnName);
			}
			Debug.Log("btn :" + btn);
			// Reports false and returns true, so SetData does not try SetTouchMark.
			if(btn == null)
			{
				Debug.LogError("btn :" + btn);
				this.onCompleteContent (false);
				return true;
			}

			// Assigning the parent keeps the world position, so the x and y read back are already
			// relative to the controller; only z changes, to -0.5.
			btnLoc = btn.transform.localPosition;
			btnParent = btn.transform.parent;
			btn.transform.parent = this.transform;
			btn.transform.localPosition = new Vector3(btn.transform.localPosition.x, btn.transform.localPosition.y, -0.5f);

			if(btn.GetComponent<ActorInfoBox>() != null)
			{
				btn.GetComponent<ActorInfoBox>().SavePosition(true);
			}
			// While a stage slot is moved, its UIDragPanelContents is turned off.
			if(btn.GetComponent<FieldStageSlot>() != null)
			{
				btn.GetComponent<UIDragPanelContents>().enabled = false;
			}

			goTouchMark.transform.localPosition = new Vector3(btn.transform.localPosition.x, btn.transform.localPosition.y, -10);

			// Turning the object off and on again makes it run its OnDisable and OnEnable handlers
			// at the new place.
			btn.SetActive (false);
			btn.SetActive (true);
			
			this.onCompleteContent (false);

			return true;
		}

		private void SetTouchMark(string btnName)
		{
			if(btnName == string.Empty)
				return;
			GameObject at_b = GameObject.Find (btnName);

			// The mark sits on the target's world x and y, one unit lower in z.
			this.goTouchMark.transform.position = new Vector3 (at_b.transform.position.x, at_b.transform.position.y, 
			                                                   at_b.transform.position.z - 1f);
			this.goTouchMark.SetActive (true);
		}

		public void UnLoadBtn ()
		{
			if (this.btn == null)
				return;
			this.btn.transform.parent = this.btnParent;
			this.btn.transform.localPosition = this.btnLoc;
			btn.SetActive (false);
			btn.SetActive (true);

			if (this.btn.GetComponent<ActorInfoBox> () != null) {
				this.btn.GetComponent<ActorInfoBox> ().SavePosition (true);
			}
			// An object with this name is destroyed instead of being kept after it is restored.
			if (this.btn.name == "AT_popup_ok") {
				Destroy (this.btn.gameObject);
			}
			this.btn = null;
		}

		void OnTouch() 
		{
			// A touch ends the step only when no object is moved and wait is off; it then plays a
			// sound and reports true.
			if (null != btn || wait)
				return;
			ESoundManager.Instance.Play ("event_7");
			onCompleteContent (true);
		}

		public void OnCompleteContent()
		{
			if (onCompleteContent != null)
				this.onCompleteContent (true);
		}

		public void OnClickFieldStageSlot ()
		{
			if (this.btn != null)
			{
				// Forwards the click to the FieldStageSlot on the moved object, if it has one.
				FieldStageSlot s = this.btn.GetComponent<FieldStageSlot>();
				if (s)
				{
					s.OnClick();
				}
			}
		}

		public void OnClickVillageStageSlot()
		{

		}
	}
}
