/*
 * Effect component that destroys its own game object in Awake, before it can take part in play.
 */
using UnityEngine;


//////////////////////////////////////////////////////////////////////////
//
// Effect Script NcDontActive
//
//////////////////////////////////////////////////////////////////////////

public class NcDontActive : NcEffectBehaviour 
{
	void Awake()
	{
		Destroy(gameObject);
	}

	void OnEnable()
	{

	}
}
