using UnityEngine;
using System.Collections;

/// <summary>
/// Base of the popups. SetBase places the popup in front of the ones already open (each open
/// popup takes one depth step towards the camera) and fades its panel in; the close calls give the
/// step back, fade out and destroy the object. The popup stack for the back key is kept by the
/// subclasses themselves, through ScreenLock.PushPopupStack in Update and ProcPopupStack in
/// OnDisable.
/// </summary>
public class PopupBase : MonoBehaviour
{
	public delegate void ResultHandler();

	private const float POPUP_Z = -300f;
	/// <summary>
	/// Popups shown over the scene fader (-520), e.g. network errors during a scene change.
	/// </summary>
	private const float POPUP_UP_Z = -600f;
	private const float DEPTH_STEP = 10f;
	private const float FADE_DURATION = 0.2f;

	/// <summary>
	/// Number of popups holding a depth step.
	/// </summary>
	private static int _depthCount = 0;

	public UIPanel panel;

	[HideInInspector] public ResultHandler clickOk;
	[HideInInspector] public ResultHandler clickCancel;
	/// <summary>
	/// Called once when the popup starts closing.
	/// </summary>
	[HideInInspector] public System.Action closed;

	[HideInInspector] public bool isClosed = false;
	[HideInInspector] public bool isUpPosition = false;
	/// <summary>
	/// Lets the back key close a popup that has no OK or Cancel button.
	/// </summary>
	[HideInInspector] public bool _isSelfDestroy = false;

	private bool _hasDepth = false;
	private bool _isClosing = false;

	/// <summary>
	/// Takes a depth step the first time only, so a popup that redraws itself and calls this again
	/// stays where it is.
	/// </summary>
	protected void SetBase(PopupBase pop)
	{
		pop.isClosed = false;
		if (!pop._hasDepth)
		{
			pop._hasDepth = true;
			float z = (pop.isUpPosition ? POPUP_UP_Z : POPUP_Z) - DEPTH_STEP * _depthCount;
			_depthCount++;
			pop.transform.localPosition = new Vector3(0, 0, z);
			pop.transform.localScale = Vector3.one;
		}

		if (pop.panel != null)
			pop.panel.alpha = 1.0f;
		TweenAlpha.Begin(pop.gameObject, FADE_DURATION, 1.0f).from = 0.1f;
	}

	/// <summary>
	/// Gives back the popup's depth step; a second call for the same popup does nothing.
	/// </summary>
	public void DecreaseDepths(PopupBase pop)
	{
		if (!pop._hasDepth)
			return;
		pop._hasDepth = false;
		_depthCount--;
		if (_depthCount < 0)
			_depthCount = 0;
	}

	public void ClosePopupDecreasDepths(PopupBase pop)
	{
		pop.ClosePopup();
	}

	/// <summary>
	/// Fades out and destroys the popup. It is marked closed at once, so the buttons ignore
	/// further clicks during the fade.
	/// </summary>
	public void ClosePopup()
	{
		if (_isClosing)
			return;
		_isClosing = true;
		isClosed = true;
		DecreaseDepths(this);

		if (closed != null)
			closed();

		if (gameObject.activeInHierarchy)
			StartCoroutine(DestroyAfterFade());
		else
			Destroy(gameObject);
	}

	IEnumerator DestroyAfterFade()
	{
		TweenAlpha.Begin(gameObject, FADE_DURATION, 0f);
		yield return new WaitForSeconds(FADE_DURATION);
		Destroy(gameObject);
	}

	/// <summary>
	/// Destroys the popup in this frame, without the fade.
	/// </summary>
	public void ClosePopupImmediate()
	{
		bool wasClosing = _isClosing;
		_isClosing = true;
		isClosed = true;
		DecreaseDepths(this);

		if (!wasClosing && closed != null)
			closed();

		Destroy(gameObject);
	}

	/// <summary>
	/// OnDisable helper: the popup leaves the back-key stack if it is the top one.
	/// </summary>
	protected void ProcPopupStack(Object obj)
	{
		ScreenLock.PushPopupStack(obj);
		if (ScreenLock.IsTopPopup(obj))
		{
			ScreenLock.ErasePopupStack(obj);
			ScreenLock._isBackKeyObject = null;
		}
	}
}
