using UnityEngine;

/// <summary>
/// Pulses the object's scale away from its normal size and back, e.g. a popping emoticon.
/// </summary>
public class ScaleAwayOne : MonoBehaviour
{
	public float amount = 0.15f;
	public float speed = 8f;

	Vector3 mBaseScale;
	float mTime;

	void Awake()
	{
		mBaseScale = transform.localScale;
	}

	void OnEnable()
	{
		mTime = 0f;
	}

	void Update()
	{
		mTime += Time.deltaTime;
		transform.localScale = mBaseScale * (1f + amount * Mathf.Abs(Mathf.Sin(mTime * speed)));
	}

	void OnDisable()
	{
		transform.localScale = mBaseScale;
	}
}
