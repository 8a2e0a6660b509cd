/*
 * Declares an empty component with no fields or behaviour of its own.
 */
using UnityEngine;
using NGUI4ECOL;

public class EHugeBoss4Tool : MonoBehaviour
{
	
}
