/*
 * Shows only the illustration at the index HeroUtil gives for the hero and hides the rest, then
 * plays a sound and starts the inherited Run.
 */
using UnityEngine;

public class ChapterFormSkill : ETweenBox {
	public GameObject illuBox;
	public UISprite[] illu = new UISprite[7];
	
	public void Run(int heroInfoNo) {
		int imageIndex = HeroUtil.GetImageIndex(heroInfoNo);
		int count = illu.Length;
		for(int i = 0; i < count; i++) {
			illu[i].gameObject.SetActive(i == imageIndex);
		}
		
		ESoundManager.Instance.Play("hero_cri");
		Run();
	}
}
