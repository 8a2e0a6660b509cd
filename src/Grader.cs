/*
 * Builds a row of max mark sprites, cloned from mSprite under a UIGrid, and lights the first ones
 * to show a grade. Init must succeed before SetGrade is used, and it starts every mark off.
 */
using UnityEngine;
using System.Collections.Generic;

public class Grader : MonoBehaviour
{
	public UISprite 			mSprite;
	
	UIGrid 						mGrid;
	List<UISprite>				mMarks;
	
	[HideInInspector] public int 				mGrade = 0;
	
	public string mMarkOn;
	public string mMarkOff;
	
	public bool Init(int max)
	{
		if (mSprite == null)
			return false;
		
		mGrid = GetComponent<UIGrid>();
		if (mGrid == null)
		{			
			return false;
		}
		
		mMarks = new List<UISprite>(max);
		for (int i = 0; i < max; ++i)
		{
			GameObject obj = NGUITools.AddChild(gameObject, mSprite.gameObject);
			obj.SetActive(true);
			
			UISprite sprite = obj.GetComponent<UISprite>();
			sprite.MakePixelPerfect();
			sprite.spriteName = mMarkOff;
			
			mMarks.Add(sprite);
		}
		
		mGrid.repositionNow = true;
		SetGrade(0);
		
		return true;
	}
	
	public void SetGrade(int gr)
	{	
		for (int i = 0, max = mMarks.Count; i < max; ++i)
		{
			// With 5 marks, SetGrade(3) lights marks 0 to 2; values above the count light all of
			// them, and zero or less light none.
			if (i < gr)
			{
				mMarks[i].spriteName = mMarkOn;
			}
			else
			{
				mMarks[i].spriteName = mMarkOff;
			}
		}
	}
	
}
