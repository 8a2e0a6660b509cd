// Stand-in for the LINE Ads SDK Android native bridge: install/action reports and the offerwall only log.
using UnityEngine;

public class LineAdsSdkNativeBridgeAndroid : MonoBehaviour
{
	public string UserId;

	public void requestInstall(bool isReal)
	{
		Debug.Log("LineAds - requestInstall userId:" + UserId + " real:" + isReal);
	}

	public void requestAction()
	{
		Debug.Log("LineAds - requestAction userId:" + UserId);
	}

	/// <summary>How many times the offerwall was opened (tests read it).</summary>
	public static int OfferwallOpened;

	public void openOfferwallLandscape()
	{
		Debug.Log("LineAds - openOfferwallLandscape");
		OfferwallOpened++;
	}
}
