// Stand-in for NGUI's UIPanel: groups widgets; holds alpha and the clip rectangle as plain values.
using UnityEngine;

public class UIPanel : MonoBehaviour
{
	[SerializeField] float mAlpha = 1f;
	[SerializeField] Vector4 mClipRange = Vector4.zero;
	[SerializeField] Vector2 mClipSoftness = new Vector2(40f, 40f);

	Transform mTrans;

	public Transform cachedTransform { get { if (mTrans == null) mTrans = transform; return mTrans; } }

	/// Alpha applied to every widget of the panel.
	public float alpha { get { return mAlpha; } set { mAlpha = Mathf.Clamp01(value); } }

	/// Clip rectangle: centre x, centre y, width, height in the panel's local space.
	public Vector4 clipRange { get { return mClipRange; } set { mClipRange = value; } }

	public Vector2 clipSoftness { get { return mClipSoftness; } set { mClipSoftness = value; } }
}
