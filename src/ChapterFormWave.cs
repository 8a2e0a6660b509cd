/*
 * Declares four public sprite fields and has no behaviour of its own.
 */
using UnityEngine;

public class ChapterFormWave : ETweenBox {
	public UISprite noCurrent1;
	public UISprite noCurrent2;
	public UISprite noTotal1;
	public UISprite noTotal2;
}
