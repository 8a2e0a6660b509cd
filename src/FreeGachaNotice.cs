/*
 * Shows the notice and shakes it when both free-gacha flags are set.
 */
using UnityEngine;

public class FreeGachaNotice : MonoBehaviour {
	public GameObject notice;

	public void checkNotice () {
		if(GameInfo.Instance.OnfreeGacha && GameInfo.isFreeGachaActive){
			notice.SetActive(true);
			notice.GetComponent<ShakeAnchor>().StartUpDownShake();
		}
	
		}
	}
