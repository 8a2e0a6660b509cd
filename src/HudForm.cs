/*
 * Holds a reference to one UILabel for other code to use.
 */
using UnityEngine;

public class HudForm : MonoBehaviour {

	public UILabel label;

}
