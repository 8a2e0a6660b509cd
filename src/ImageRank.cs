/*
 * Shows ranks up to 10 as a mark sprite and higher ranks as label text.
 */
using UnityEngine;

/// <summary>
///seperate number & mark for ranking
/// </summary>
public class ImageRank : MonoBehaviour {
	public UISprite rankMark;
	public GameObject rankCount;
	public UILabel txtRank;
	
	public void SetRank(int rank){
		if(rank <= 10){
			rankMark.gameObject.SetActive(true);
			// Rank 3, for example, uses "rank_mark_03".
			rankMark.spriteName = "rank_mark_" +rank.ToString("00");
			rankCount.SetActive(false);
		}else{
			rankMark.gameObject.SetActive(false);
			rankCount.SetActive(true);
			txtRank.text = rank.ToString();
		}
	}
}
