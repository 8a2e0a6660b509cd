using UnityEngine;


//////////////////////////////////////////////////////////////////////////
//
// Effect Script Sample
//
//////////////////////////////////////////////////////////////////////////

public class EffectScriptSample : NcEffectBehaviour 
{
	/// <summary>
	/// Empty sample: every Unity message handler is declared but does nothing.
	/// </summary>
	void Awake()
	{

	}

	// Use this for initialization
	void Start()
	{
	}
	
	// Update is called once per frame
	void Update()
	{
	}

	void FixedUpdate()
	{
	}

	public void LateUpdate()
	{
	}

	void OnDrawGizmos()
	{
		
	}

}
