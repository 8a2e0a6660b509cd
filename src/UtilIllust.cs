/*
 * Fades a UITexture by its horizontal distance from its draggable panel's clip center, recomputed
 * on every OnGUI call; the second behaviour is the same fade scaled to at most 0.7. The alpha is
 * ((d / 1280) - 1)^4, so d = 0 gives 1, d = 640 gives 0.0625, d = 1280 gives 0, and beyond that
 * the value rises again.
 */
using UnityEngine;


public class UtilIllust
{
	public UtilIllust ()
	{
	}
}

public class AllowAlphaScaleFromLocX:MonoBehaviour
{

	public void OnGUI ()
	{
		if (Camera.main == null) {
			return;
		}
		Camera mainCam = Camera.main;  // Cache camera reference
		UIDraggablePanel c = NGUITools.FindInParents<UIDraggablePanel> (gameObject);
		Vector4 clip = c.panel.clipRange;
		Transform myTrans = c.panel.cachedTransform;
		Vector3 ts = myTrans.localPosition;
		// Panel position plus clip offset gives the clip center used as the reference point.
		ts.x += clip.x;
		ts.y += clip.y;
		Vector3 objPos = mainCam.transform.InverseTransformPoint(transform.position);
		// The distance is truncated to a whole number before the fade is computed.
		int Xdist = (int)Mathf.Abs( objPos.x - ts.x );
		float t = Xdist / 1280.0f - 1 ;
		float a = Mathf.Pow(t, 2);

		UITexture ts2 = gameObject.GetComponent<UITexture>();
		if (ts2 == null) {
			return;
		}
		ts2.alpha = a * a;

	}
}

public class AllowAlphaScaleFromLocX2:MonoBehaviour
{
	
	public void OnGUI ()
	{
		if (Camera.main == null) {
			return;
		}
		Camera mainCam = Camera.main;  // Cache camera reference
		UIDraggablePanel c = NGUITools.FindInParents<UIDraggablePanel> (gameObject);
		Vector4 clip = c.panel.clipRange;
		Transform myTrans = c.panel.cachedTransform;
		Vector3 ts = myTrans.localPosition;
		ts.x += clip.x;
		ts.y += clip.y;
		Vector3 objPos = mainCam.transform.InverseTransformPoint(transform.position);
		int Xdist = (int)Mathf.Abs( objPos.x - ts.x );
		float t = Xdist / 1280.0f - 1 ;
		float a = Mathf.Pow(t, 2);
		
		UITexture ts2 = gameObject.GetComponent<UITexture>();
		if (ts2 == null) {
			return;
		}
		// Same curve multiplied by 0.7, so a texture at the center shows alpha 0.7.
		ts2.alpha = a * a * 0.7f;
		
	}
}
