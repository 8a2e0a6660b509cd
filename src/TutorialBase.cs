/*
 * Loads a page-by-page popup by id and shows its TutorialContent pages in order, destroying itself
 * after the last page. Show adds the prefab under the object named "Camera" and calls SetData,
 * which hides every page and shows the first. Each OnNextClick, or an Escape press while this
 * popup is on top and no escape event is pending, hides the current page and shows the next. Past
 * the last page, ClosePopup fades out, calls onCompleteTutorial, and destroys the object a frame
 * later. isClosed blocks any further advance in that frame.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;


public class TutorialBase : MonoBehaviour
{
	public UIPanel panel;
	public CompleteTutorial onCompleteTutorial;

	public TutorialContent[] contents;

	/// <summary>
	/// Index of the next page to show; the page on screen is _currentIdx - 1.
	/// </summary>
	private int _currentIdx;

	bool isClosed = false;

	public UIAnchor[] Anchos;

	private void ClosePopup()
	{
		isClosed = true;
		StartCoroutine(Destroy());
	}

	private IEnumerator Destroy()
	{
		float duration = 0.1f;
		TweenAlpha.Begin(gameObject, duration, 0);
		GameInfo.Instance.PressedEscapeKey();
		if(onCompleteTutorial != null)
		{
			onCompleteTutorial();
		}
		yield return null;
		Destroy(gameObject);
	}


	public delegate void CompleteTutorial();

	public static TutorialBase Show(string id)
	{
		GameObject camerage = GameObject.Find("Camera");
		GameObject popup = NGUITools.AddChild(camerage ,UnityEngine.Resources.Load("tutorial/tutorial_"+id) as GameObject);
		TutorialBase pop = popup.GetComponent<TutorialBase>(); 
		pop.SetData(id);
		return pop;
	}

	public void SetData(string id)
	{
		this.gameObject.SetActive(true);
		this.transform.localPosition = new Vector3(0,0,-510);
		this.transform.localScale = Vector3.one;
		
		foreach(TutorialContent c in this.contents)
		{
			c.gameObject.SetActive(false);
		}

		_currentIdx = 0;

		ShowNext();
	}

	void ShowNext()
	{
		// With 3 pages, SetData shows page 0 and sets the index to 1. Two advances show pages 1
		// and 2, and the third finds index 3, which is not below Length, so it closes.
		if(this.contents.Length <= this._currentIdx)
		{
			this.ClosePopup();			
			Debug.Log("tutorial complete");
			return;
		}

		if(this._currentIdx > 0)
		{
			this.contents[this._currentIdx -1].Off();			
		}

		this.contents[this._currentIdx].On();
		this._currentIdx++;
	}

	void OnNextClick(GameObject go)
	{
		if(this.isClosed)
		{
			return;
		}		
		ShowNext();
	}

	public void SetAnchoCamera(Camera camera)
	{
		if(Anchos.Length <= 0) return;
		
		foreach(UIAnchor ancho in Anchos)
		{
			ancho.uiCamera = camera;
		}
	}
	void Update()
	{
		// Registers this popup every frame so IsTopPopup can compare it.
		ScreenLock.PushPopupStack(this);
		
		if (Input.GetKeyUp (KeyCode.Escape)) 
		{
			if (ScreenLock.IsTopPopup(this)) 
			{
				if(GameInfo.Instance.IsEscapeEventNone())
				{
					this.OnNextClick (null);
				}
			}
		}

	}
}
