using UnityEngine;

/// <summary>
/// Swings the object's z rotation away from zero and back, e.g. a wobbling emoticon.
/// </summary>
public class RotationAwayZero : MonoBehaviour
{
	public float angle = 15f;
	public float speed = 8f;

	float mTime;

	void OnEnable()
	{
		mTime = 0f;
	}

	void Update()
	{
		mTime += Time.deltaTime;
		transform.localRotation = Quaternion.Euler(0f, 0f, angle * Mathf.Sin(mTime * speed));
	}

	void OnDisable()
	{
		transform.localRotation = Quaternion.identity;
	}
}
