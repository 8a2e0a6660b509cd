/*
 * A singleton component that forwards offerwall, install and action requests to an Android native
 * bridge. Awake attaches that bridge to the same GameObject, so every call below needs Awake to
 * have run first.
 */
using UnityEngine;

public class LineAdsExtenstion : MonoBehaviour {
	
	private LineAdsSdkNativeBridgeAndroid androidNative;
	
	// Use this for initialization
	void Awake () {
	
		androidNative = gameObject.AddComponent<LineAdsSdkNativeBridgeAndroid>();
	}
	
	private static LineAdsExtenstion instance;
	
    public static LineAdsExtenstion Instance {
      get {
        if (instance == null) {
          instance = FindObjectOfType( typeof( LineAdsExtenstion ) ) as LineAdsExtenstion;
          // With no instance in the scene, a new GameObject is created and kept across scene
          // loads.
          if ( instance == null ) {
            GameObject obj = new GameObject("LineAdsExtenstion");
            instance = obj.AddComponent( typeof( LineAdsExtenstion ) ) as LineAdsExtenstion;
            DontDestroyOnLoad( instance );
          }
        }
        return instance;
      }
    }
	
	public void CreateInstance()
	{
		Debug.Log("LineAdsExtenstion - CreateInstance()");
	}
	
	public void OpenOfferwall()
	{
		Debug.Log("OpenOfferwall");
		androidNative.openOfferwallLandscape();
	}
	
	public void RequestInstall(string mid)
	{
		Debug.Log("RequestInstall [" + mid + "]");
		// The id is set on the bridge before requestInstall, which also receives LGExtension's
		// isReal flag.
		androidNative.UserId = mid;
		androidNative.requestInstall(LGExtension.Instance.isReal);
	}
	
	public void RequestAction()
	{
		Debug.Log("RequestAction");
		androidNative.requestAction();
	}
	
}
