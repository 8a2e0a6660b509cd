// Stand-in for NGUI's UICamera: the UI event camera; finds the camera for a layer and delivers taps and other events as messages.
using System.Collections.Generic;
using UnityEngine;

public class UICamera : MonoBehaviour
{
	static List<UICamera> mList = new List<UICamera>();
	static GameObject mSel = null;

	/// Object that has the input focus (an input field being typed in). Changing it sends
	/// OnSelect(false) to the old object and OnSelect(true) to the new one.
	public static GameObject selectedObject
	{
		get { return mSel; }
		set
		{
			if (mSel == value) return;
			if (mSel != null) Notify(mSel, "OnSelect", false);
			mSel = value;
			if (mSel != null) Notify(mSel, "OnSelect", true);
		}
	}

	/// Object under the mouse or finger.
	public static GameObject hoveredObject;

	Camera mCam;

	/// The Camera on this object.
	public Camera cachedCamera { get { if (mCam == null) mCam = GetComponent<Camera>(); return mCam; } }

	void Awake () { mList.Add(this); }

	void OnDestroy () { mList.Remove(this); }

	/// The first UICamera whose camera draws the given layer, or null.
	public static UICamera FindCameraForLayer (int layer)
	{
		int layerMask = 1 << layer;
		mList.RemoveAll(c => c == null);

		for (int i = 0; i < mList.Count; ++i)
		{
			UICamera cam = mList[i];
			Camera uc = cam.cachedCamera;
			if ((uc != null) && (uc.cullingMask & layerMask) != 0) return cam;
		}
		return null;
	}

	/// Sends funcName (with obj as its argument) to every script on go.
	public static void Notify (GameObject go, string funcName, object obj)
	{
		if (go != null) go.SendMessage(funcName, obj, SendMessageOptions.DontRequireReceiver);
	}

	/// What a tap on go delivers: OnPress(true), OnPress(false), then OnClick. Nothing reaches an
	/// inactive object, one whose collider is off, or a disabled button.
	public static void Click (GameObject go)
	{
		if (go == null || !go.activeInHierarchy) return;
		Collider col = go.GetComponent<Collider>();
		if (col != null && !col.enabled) return;
		UIButton button = go.GetComponent<UIButton>();
		if (button != null && !button.isEnabled) return;
		UIImageButton imageButton = go.GetComponent<UIImageButton>();
		if (imageButton != null && !imageButton.isEnabled) return;

		Notify(go, "OnPress", true);
		Notify(go, "OnPress", false);
		Notify(go, "OnClick", null);
	}
}
