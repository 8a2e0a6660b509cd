/*
 * In edit mode or play, ticking findNow clears the console and walks every descendant once. It
 * logs the slash-joined path and the z of each object whose local z is at least heighst or at most
 * lowest.
 */
using UnityEngine;

[ExecuteInEditMode]
public class TestDepthFinder : MonoBehaviour {
	public bool findNow = false;
	
	public int heighst = 0x04;
	
	public int lowest = -4;

	
	// Update is called once per frame
	void Update () {
		if (findNow == false) {
			return;
		}
		Debug.ClearDeveloperConsole();
		findNow = false;
		Fine (transform, "");
	}
	
	
	
	void Fine(Transform t, string parent) {
		foreach (Transform o in t) {
			float z = o.gameObject.transform.localPosition.z;
			if (z >= heighst || z <= lowest) {
				Debug.Log (parent+o.name+"  "+o.gameObject.transform.localPosition.z);
			}		
			Fine(o, (parent+o.name+" / "));
		}
	}
	
}
