// Stand-in for FXMaker's effect base classes (NcEffectBehaviour, NcAutoDestruct): effect speed hand-on and timed self-destruction.
using UnityEngine;

public class NcEffectBehaviour : MonoBehaviour
{
	public virtual void OnUpdateEffectSpeed(float fSpeedRate, bool bRuntime)
	{
	}

	/// <summary>Hands a new speed rate to every effect component on target and below it.</summary>
	public static void AdjustSpeedRuntime(GameObject target, float fSpeedRate)
	{
		if (target == null)
			return;
		foreach (NcEffectBehaviour effect in target.GetComponentsInChildren<NcEffectBehaviour>(true))
			effect.OnUpdateEffectSpeed(fSpeedRate, true);
	}
}

public class NcAutoDestruct : NcEffectBehaviour
{
	public float m_fLifeTime = 2f;

	private float mElapsed;
	private float mSpeedRate = 1f;

	void Update()
	{
		mElapsed += Time.deltaTime * mSpeedRate;
		if (m_fLifeTime > 0f && mElapsed >= m_fLifeTime)
			Destroy(gameObject);
	}

	public override void OnUpdateEffectSpeed(float fSpeedRate, bool bRuntime)
	{
		mSpeedRate = fSpeedRate;
	}
}
