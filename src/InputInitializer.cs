using UnityEngine;

public class InputInitializer : MonoBehaviour
{
	public string baseString;
	
	// Use this for initialization
	void Start ()	
	{	
		// Searches the siblings' subtree through the parent, so the input does not need to be on
		// this object.
		UIInput inputComp = transform.parent.GetComponentInChildren<UIInput>();
		if(inputComp != null)
		{
			inputComp.defaultText = baseString;
		}	
	}
	
	// Update is called once per frame
	void Update ()
	{
	}
}
