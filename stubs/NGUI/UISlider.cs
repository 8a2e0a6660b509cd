// Stand-in for NGUI's UISlider: a 0-1 value (a gauge or a draggable slider) that reports each change.
using UnityEngine;

public class UISlider : MonoBehaviour
{
	/// The slider whose change is being reported.
	public static UISlider current;

	public delegate void OnValueChange (float val);

	/// Object that gets functionName(float) on a change.
	public GameObject eventReceiver;
	public string functionName = "OnSliderChange";
	public OnValueChange onValueChange;
	/// Number of steps (0 or 1 = smooth).
	public int numberOfSteps = 0;

	[SerializeField] float rawValue = 1f;

	/// Value of the slider (0 to 1, snapped to numberOfSteps). Setting it reports the change.
	public float sliderValue
	{
		get
		{
			float val = rawValue;
			if (numberOfSteps > 1) val = Mathf.Round(val * (numberOfSteps - 1)) / (numberOfSteps - 1);
			return val;
		}
		set { Set(value); }
	}

	void Set (float input)
	{
		float val = Mathf.Clamp01(input);
		if (val < 0.001f) val = 0f;

		float prevStep = sliderValue;
		rawValue = val;
		float nextStep = sliderValue;

		if (prevStep != nextStep)
		{
			current = this;
			if (eventReceiver != null && !string.IsNullOrEmpty(functionName))
				eventReceiver.SendMessage(functionName, nextStep, SendMessageOptions.DontRequireReceiver);
			if (onValueChange != null) onValueChange(nextStep);
			current = null;
		}
	}
}
