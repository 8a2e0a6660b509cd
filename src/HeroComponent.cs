/*
 * Scales and fades an item in a draggable NGUI panel by its horizontal distance from the point
 * given by the panel position plus clipRange x and y. It marks the item selected when it is near
 * that point. Nothing happens until StartMotion saves the base scale.
 */
using UnityEngine;

public class HeroComponent : MonoBehaviour
{
	public DataFormHero mHero;
	public bool isSelected
	{
		get
		{
			return _isSelected;
		}
	}
	
	private bool _isSelected;
	public Vector3 mOrgScale;
	
	public void StartMotion()
	{
		isStarted = true;
		mOrgScale = transform.localScale;
	}
	
	void Update()
	{
		if (!isStarted) return;
		
		UIPanel thisPanel = NGUITools.FindInParents<UIDraggablePanel>(gameObject).panel;
		Camera panelCamera = Camera.main;
		Vector4 camerarect = thisPanel.clipRange;	// CameraRect(최대X, 최대Y, 넓이, 높이) 클리핑 사이즈
		
		Transform panelTransform = thisPanel.cachedTransform;				// Panel 0,0
		Vector3 rect = panelTransform.localPosition;
		
		rect.x += camerarect.x;
		rect.y += camerarect.y;
		
		Vector3 posVect = panelCamera.transform.InverseTransformPoint(transform.position);	// 내꺼의 위치
		float abs = (int)Mathf.Abs(posVect.x - rect.x);
		
		// gauge falls from 1 at the point to 0 at 1280 units; scale follows gauge squared and
		// texture alpha gauge to the fourth, e.g. 640 gives 0.25 scale and 0.0625 alpha.
		float gauge = -abs / 1280 + 1; 
		float gaugeAlpha =  Mathf.Pow((abs / 1280) - 1, 2);
		
		transform.localScale = mOrgScale * gauge * gauge;

		UITexture tex =  gameObject.GetComponent<UITexture>();
		
		if (tex == null) return;
		float temp = Mathf.Abs(abs);
		
		// make pixel transprant
		if (temp < 100)
		{
			tex.color = Color.white * (-abs / 100 + 1);
		}
		else
		{
			tex.color = Color.white * 0.1f;
		}
		tex.alpha = gaugeAlpha * gaugeAlpha;
		
		Vector3 zpos = tex.transform.localPosition;
		// Depth steps by one per 100 units, e.g. 250 gives z 2.
		zpos.z = Mathf.Floor(temp / 100);	// make depth at average first when image is dulpicated.
		
		tex.transform.localPosition = zpos;		

		
		// checkSelected
		_isSelected = temp < 50;
	}
	
	private bool isStarted;
}
