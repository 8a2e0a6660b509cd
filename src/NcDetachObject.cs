/*
 * Component added by Create that holds a linked object and passes effect speed changes on to it.
 */
using UnityEngine;

public class NcDetachObject : NcEffectBehaviour
{
	public static NcDetachObject Create(GameObject parentObj, GameObject linkObject)
	{
		NcDetachObject newObject = parentObj.AddComponent<NcDetachObject>();
		newObject.m_LinkGameObject = linkObject;

		return newObject;
	}

	public GameObject m_LinkGameObject = null;

	public override void OnUpdateEffectSpeed( float fSpeedRate, bool bRuntime )
	{
		// Speed changes made outside runtime are not forwarded.
		if( bRuntime )
		{
			NcEffectBehaviour.AdjustSpeedRuntime(m_LinkGameObject, fSpeedRate);
		}
	}
}
