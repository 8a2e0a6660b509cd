/*
 * Passes this button's type string to onClicked on each click.
 */
using UnityEngine;

public class SimpleButton : MonoBehaviour {
	
	public delegate void OnClicked(string type);
	public OnClicked onClicked;	
	public string type = "none";
	
	public void OnClick()
	{
		onClicked(type);
	}
}
