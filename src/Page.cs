/*
 * Builds a row of page-indicator dots from a template sprite under a UIGrid and lights one dot at
 * a time.
 */
using UnityEngine;
using System.Collections.Generic;

public class Page : MonoBehaviour {
	public UISprite			mSprite;
	
	private UIGrid 			mGrid;	
	private List<UISprite>	mPages;
	
	[HideInInspector]
	public int 				mCurrentPage = -1;
	
	/// <summary>
	/// Returns false if the template or the grid is missing. The row moves left by half its width
	/// to centre it: 5 pages with cellWidth 20 shift x by -50. With 0 pages, SetPage(0) fails and
	/// no dot is lit.
	/// </summary>
	public bool	Init(int pages)
	{
		if(mSprite == null) {
			return false;
		}
		
		mGrid = GetComponent<UIGrid>();
		if(mGrid == null) {
			return false;
		}
		
		mPages = new List<UISprite>(pages);
		for(int i = 0; i < pages; i++) {
			GameObject go = NGUITools.AddChild(gameObject, mSprite.gameObject);
			go.SetActive(true);
			UISprite sprite	= go.GetComponent<UISprite>();
			
			sprite.MakePixelPerfect();
			mPages.Add(sprite);
		}
	
		mGrid.repositionNow = true;
		
		// 갯수에 따라 위치를 가운데로 옮겨준다
		Vector3 v	= transform.localPosition;
		v.x			-= mGrid.cellWidth * pages / 2.0f;
		transform.localPosition = v;
		
		SetPage(0);

		return true;
	}
	
	/// <summary>
	/// Init must run first, since mPages is created there; an out-of-range index returns false and
	/// leaves the current dot lit.
	/// </summary>
	public bool	SetPage(int idx)
	{
		if(mCurrentPage == idx) {
			return true;
		}
		else if(idx < 0 || idx > mPages.Count - 1) {
			return false;
		}
		
		if(mCurrentPage >= 0) {
			mPages[mCurrentPage].spriteName = "common_page_mark_off";
		}
		
		mCurrentPage = idx;
		mPages[mCurrentPage].spriteName = "common_page_mark";
		
		return true;
	}
	
} //Page
