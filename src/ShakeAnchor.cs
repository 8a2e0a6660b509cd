using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Shakes the anchors in ShakeAnchorList (its own transform when the list is empty) up and down
/// or left and right, with a swing that dies out over the shake, then puts them back.
/// </summary>
public class ShakeAnchor : MonoBehaviour
{
	public delegate void OnShakeFinished();

	public List<Transform> ShakeAnchorList = new List<Transform>();

	public float powerX = 10f;
	public float powerY = 10f;
	public float duration = 0.4f;
	public int count = 4;

	List<Transform> _anchors = new List<Transform>();
	List<Vector3> _origins = new List<Vector3>();
	bool _isShaking = false;

	public void SetOption(float x, float y)
	{
		powerX = x;
		powerY = y;
	}

	public void StartUpDownShake()
	{
		StartUpDownShake(null);
	}

	public void StartUpDownShake(OnShakeFinished onFinished)
	{
		StartShake(new Vector3(0f, powerY, 0f), onFinished);
	}

	public void StartLeftRightShake()
	{
		StartShake(new Vector3(powerX, 0f, 0f), null);
	}

	void StartShake(Vector3 power, OnShakeFinished onFinished)
	{
		// A shake still running is ended first, so the anchors start from their rest positions.
		if (_isShaking)
		{
			StopAllCoroutines();
			Restore();
		}

		_anchors.Clear();
		_origins.Clear();
		if (ShakeAnchorList.Count == 0)
		{
			_anchors.Add(transform);
		}
		else
		{
			_anchors.AddRange(ShakeAnchorList);
		}
		foreach (Transform t in _anchors)
		{
			_origins.Add(t != null ? t.localPosition : Vector3.zero);
		}

		_isShaking = true;
		StartCoroutine(Shake(power, onFinished));
	}

	IEnumerator Shake(Vector3 power, OnShakeFinished onFinished)
	{
		float time = 0f;
		while (time < duration)
		{
			float rate = time / duration;
			// count full swings, shrinking to nothing at the end
			Vector3 offset = power * (Mathf.Sin(rate * count * Mathf.PI * 2f) * (1f - rate));
			for (int i = 0; i < _anchors.Count; i++)
			{
				if (_anchors[i] != null)
					_anchors[i].localPosition = _origins[i] + offset;
			}
			yield return null;
			time += Time.deltaTime;
		}

		Restore();

		if (onFinished != null)
			onFinished();
	}

	void Restore()
	{
		for (int i = 0; i < _anchors.Count; i++)
		{
			if (_anchors[i] != null)
				_anchors[i].localPosition = _origins[i];
		}
		_isShaking = false;
	}

	void OnDisable()
	{
		if (_isShaking)
			Restore();
	}
}
