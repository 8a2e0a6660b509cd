using System;
using UnityEngine;

/// <summary>
/// Counts a number of seconds down on a label (hh:mm:ss) and calls back when the time is up.
/// </summary>
public class EtmTimeChecker : MonoBehaviour
{
	UILabel _label;
	Action _onTimeOver;
	float _endTime;
	bool _isRunning = false;
	int _lastShown = -1;

	/// <summary>
	/// Starts the countdown of sec seconds, shown on label; onTimeOver runs once when it reaches
	/// zero. A new call replaces the running countdown.
	/// </summary>
	public void SetTimeCheckerAll(int sec, Action onTimeOver, UILabel label)
	{
		_label = label;
		_onTimeOver = onTimeOver;
		_endTime = Time.realtimeSinceStartup + sec;
		_lastShown = -1;
		_isRunning = true;

		if (_label != null)
			_label.gameObject.SetActive(true);

		Check();
	}

	void Update()
	{
		if (_isRunning)
			Check();
	}

	void Check()
	{
		int remain = Mathf.CeilToInt(_endTime - Time.realtimeSinceStartup);
		if (remain <= 0)
		{
			_isRunning = false;
			if (_label != null)
				_label.text = string.Empty;

			if (_onTimeOver != null)
				_onTimeOver();
			return;
		}

		if (remain != _lastShown)
		{
			_lastShown = remain;
			if (_label != null)
				_label.text = UIUtil.GetTimeStringHHMMSS(remain);
		}
	}
}
