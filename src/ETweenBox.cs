/*
 * Collects every UITweener on this object and its descendants, starts them together, and counts
 * the finished Once-style tweens to raise onComplete. After completion it can destroy or
 * deactivate itself. When isDefaultable is set, it snapshots each tweened object's starting
 * transform or alpha so ResetTween can restore them. A positive delay is handled by a separate
 * ETweenBoxDelay object.
 */
using UnityEngine;
using System.Collections.Generic;

public class ETweenBox : MonoBehaviour 
{

	public completeHandler onComplete;
	public clickHandler onClick;
	public float delay;

	public bool isDefaultable;
	/// <summary>
	/// A cached tween list. Null means the next MakeChilds call rebuilds it.
	/// </summary>
	private List<UITweener> childs;
	public bool checkChildEveryTime;
	/// <summary>
	/// defaults1 holds transform snapshots for non-alpha tweens, and defaults2 holds alpha
	/// snapshots for alpha tweens.
	/// </summary>
	private List<DefaultForm> defaults1;
	private List<DefaultForm> defaults2;

	/// <summary>
	/// The number of active Once-style tweens in the current run, compared against completeCount.
	/// </summary>
	private int _childCnt;
	private int completeCount;

	private ETweenBoxDelay _delayBox;
	private bool _isAutoDestory;
	public bool isAutoDeactive;

	#region Public
	public delegate void completeHandler (ETweenBox chapter);
	public delegate void Finished(ETweenBox chapter);
	public delegate void clickHandler ();
	#endregion

	void Start () 
	{
		MakeChilds ();
	}

	public void ResetChilds()
	{
		childs = null;
		MakeChilds ();
	}
	void MakeChilds () 
	{
		if (childs != null) return;
	
		childs = new List<UITweener> ();
		UITweener[] tweens = gameObject.GetComponents<UITweener> ();
		foreach (UITweener tween in tweens) 
		{
			AddChild (tween);
		}
		
		FindTweenChild (transform);
	}

	void AddChild(UITweener tween)
	{
		// Each tween starts disabled, so it waits for a run, and reports its finish to
		// CompleteTween on this object.
		tween.eventReceiver = gameObject;
		tween.enabled = false;
		tween.ignoreTimeScale = false;
		tween.callWhenFinished = "CompleteTween";
		childs.Add (tween);

		if (isDefaultable) 
		{
			// A false result sends alpha tweens on to the alpha snapshot. A non-alpha object that
			// already has a snapshot also returns false, but MakeDefaultForm2 then ignores it.
			if(!MakeDefaultForm1(tween))
				MakeDefaultForm2(tween);
		}
	}

	public void ResetTween()
	{
		if(!isDefaultable)
		{
			Debug.LogError("this tweenBox is not isDefaultable");
			return;
		}

		if(defaults1 != null)
		{
			foreach(DefaultForm df in defaults1)
			{
				if(df.target == null) continue;
				df.target.transform.localScale = df.scale; 
				df.target.transform.localPosition = df.location; 
				df.target.transform.localRotation = df.rotation;
			}
		}
		
		if(defaults2 != null)
		{
			foreach(DefaultForm df in defaults2)
			{
				// Writes the alpha back through whichever alpha field was filled when the snapshot
				// was taken.
				if(df.targetAlpha1 != null)
					df.targetAlpha1.alpha = df.alpha; 
				else
					df.targetAlpha2.alpha = df.alpha; 
			}
		}
	}


	bool MakeDefaultForm1(UITweener tween)
	{
		if(tween is TweenAlpha ) return false;
		
		

		
		if(defaults1 == null) defaults1 = new List<DefaultForm>();
		
		foreach(DefaultForm df in defaults1)
		{
			// Keeps one snapshot per GameObject. The first tween registered wins, and the values
			// are those present at registration.
			if(df.target == tween.gameObject) return false;
		}
		
		DefaultForm form = new DefaultForm();
		form.target = tween.gameObject;
		form.name = tween.gameObject.name;
		form.location = tween.gameObject.transform.localPosition; 
		form.scale = tween.gameObject.transform.localScale; 
		form.rotation = tween.gameObject.transform.localRotation;
		defaults1.Add(form);
		return true;
	}

	void MakeDefaultForm2(UITweener tween)
	{
		if(!(tween is TweenAlpha )) return;
		
		
		
		if(defaults2 == null) defaults2 = new List<DefaultForm>();
		
		foreach(DefaultForm df in defaults2)
		{
			if(df.target == tween.gameObject) return;
		}
		
		DefaultForm form = new DefaultForm();
		form.name = tween.gameObject.name;
		form.target = tween.gameObject;
		if(tween is TweenAlphaEveryChilds)
		{
			form.targetAlpha2 = tween  as TweenAlphaEveryChilds;
			form.alpha = form.targetAlpha2.alpha;
		}
		else
		{
			form.targetAlpha1 = tween  as TweenAlpha;
			form.alpha = form.targetAlpha1.alpha;
		}

		defaults2.Add(form);
	}

	void FindTweenChild(Transform trans)
	{
		// Walks the hierarchy depth-first. Inactive children are registered too, and they are
		// filtered out when the tweens run.
		foreach (Transform child in trans) 
		{
			UITweener[] tweens = child.GetComponents<UITweener> ();
			foreach(UITweener tween in tweens) AddChild(tween);
			FindTweenChild(child);
		}
	}
	void CompleteTween(UITweener tween)
	{
		completeCount++;
		// Loop and ping-pong tweens are not counted. With no active Once-style tweens the counts
		// never match, so onComplete is not raised.
		if(completeCount==_childCnt)
		{
			OnCompleteTween();
		}
	}
	void OnCompleteTween()
	{
		if(onComplete != null) onComplete(this);
		if(_isAutoDestory)
		{
			// Also removes the delay helper, if one was created.
			if(_delayBox != null) Destroy(_delayBox.gameObject);
			Destroy(gameObject);
		}
		else if(isAutoDeactive)
		{
			gameObject.SetActive(false);
		}
	}
	public void Run()
	{
		// A positive delay creates a helper object that hides this box and calls RunIgnoreDelay
		// after waiting.
		if(delay>0f)
		{
			GameObject go = new GameObject("ETweenBox");
			
			_delayBox = go.AddComponent(typeof(ETweenBoxDelay)) as ETweenBoxDelay;
			_delayBox.delay = delay;
			_delayBox.target = this;
			_delayBox.Run();
		}
		else
		{
			RunIgnoreDelay();
		}
	}
	
	public void OnClick()
	{
		if(onClick != null)	onClick();
	}
	
	public void SetAutoDestroy(bool val)
	{
		_isAutoDestory = val;
	}

	public void RunIgnoreDelay()
	{
		if(!gameObject.activeSelf)
		{
			gameObject.SetActive(true);
		}

		// Forces a rebuild so tweens added since the last run are picked up.
		if(checkChildEveryTime)
		{
			childs = null;
		}
		
		MakeChilds ();
		
		// For example, with two Once tweens and one looping tween, _childCnt becomes 2 and
		// completion fires when the second Once tween finishes.
		completeCount = 0;
		_childCnt = 0;
		foreach (UITweener child in childs) 
		{
			if(child == null || !child.gameObject.activeSelf) continue;
			if(child.style == UITweener.Style.Once)_childCnt++;
			
			child.enabled = true;
			child.Reset();
			if(child is TweenAlphaEveryChilds)
				(child  as TweenAlphaEveryChilds).CheckChilds();
			child.Play(true);
		}
	}
	
	public void EndMotion()
	{
		// Samples far past the end so every tween jumps to its final state.
		foreach (UITweener child in childs) child.Sample (9999, true);
	}

	public void SetDefault()
	{
		MakeChilds ();
		if(childs == null) return;
		foreach (UITweener child in childs)
		{
			// Returns each tween to its start and leaves it disabled until the next run.
			child.Reset ();
			child.enabled = false;
		}
	}

	private class DefaultForm
	{
		public GameObject target;
		public TweenAlpha targetAlpha1;
		public TweenAlphaEveryChilds targetAlpha2;
		public Vector3 location; 
		public Vector3 scale; 
		public Quaternion rotation;
		public float alpha = 1;
		public string name;
	}
}
