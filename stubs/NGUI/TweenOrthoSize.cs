// Stand-in for NGUI's TweenOrthoSize: tweens the orthographic size of the camera on its object.
using UnityEngine;

public class TweenOrthoSize : UITweener
{
	public float from = 1f;
	public float to = 1f;

	Camera mCam;

	/// Camera this tween drives.
	public Camera cachedCamera { get { if (mCam == null) mCam = GetComponent<Camera>(); return mCam; } }

	/// Current orthographic size of the camera.
	public float orthoSize
	{
		get { return (cachedCamera != null) ? cachedCamera.orthographicSize : 0f; }
		set { if (cachedCamera != null) cachedCamera.orthographicSize = value; }
	}

	protected override void OnUpdate (float factor, bool isFinished) { orthoSize = from * (1f - factor) + to * factor; }

	/// Starts a tween from the current size to to over duration seconds.
	public static TweenOrthoSize Begin (GameObject go, float duration, float to)
	{
		TweenOrthoSize comp = UITweener.Begin<TweenOrthoSize>(go, duration);
		comp.from = comp.orthoSize;
		comp.to = to;
		comp.EndIfInstant();
		return comp;
	}
}
