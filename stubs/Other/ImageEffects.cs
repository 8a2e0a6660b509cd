// Stand-in for the camera image-effect scripts (bloom with lens flares, vignetting): they hold their strength and report how long their ramp takes; nothing is drawn.
using UnityEngine;

public class CSBloomAndLensFlares : MonoBehaviour
{
	public float bloomIntensity;
	public bool fadingIn;
	public iTween.EaseType easeType;

	/// <summary>Starts the bloom ramp; the ramp takes as many seconds as the value's size.</summary>
	public float Play(float value, bool isIn, iTween.EaseType ease)
	{
		bloomIntensity = value;
		fadingIn = isIn;
		easeType = ease;
		return Mathf.Abs(value);
	}
}

public class CSVignetting : MonoBehaviour
{
	public float intensity;
	public float duration = 1f;

	/// <summary>Starts the vignette ramp and returns its length in seconds.</summary>
	public float Play(float value)
	{
		intensity = value;
		return duration;
	}
}
