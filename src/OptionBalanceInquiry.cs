/*
 * Fills the balance popup with the free and paid star and gold counts that Option.resultInquiry
 * stored on GameInfo's user info; Exit deactivates the popup and destroys it.
 */
using UnityEngine; 

public class OptionBalanceInquiry : MonoBehaviour 
{
	public UILabel	star_free;
	public UILabel	star_change;
	
	public UILabel	gold_free;
	public UILabel	gold_change;
	
	public UserInfo	mUserInfo;
	
	/**
	 * 보유 결제 골드를 설정
	 */
	public void SetData()
	{
		mUserInfo = GameInfo.Instance.mUserInfo;
		
		star_free.text		= mUserInfo.mFreeStar.ToString();
		// The change labels show the paid amounts.
		star_change.text	= mUserInfo.mPaidStar.ToString();
		
		gold_free.text		= mUserInfo.mFreeGold.ToString();
		gold_change.text	= mUserInfo.mPaidGold.ToString();
		
		Debug.Log("UI OptionBalanceInquiry Setting...");
		Debug.Log("star_free:"+star_free.text +" star_change:"+star_change.text+" gold_free:"+gold_free.text+" gold_change:"+gold_change.text);
		
	}
	
	public void Exit()
	{
		this.gameObject.SetActive(false);
		Destroy(this.gameObject);
	}
}
