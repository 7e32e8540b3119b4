/*
 * Calls NotifyMethod on this GameObject every Interval seconds while running, with StartTimer
 * setting the baseline; with RunOnce the component destroys itself after the first call.
 */
using UnityEngine;

public class LocalTimer : MonoBehaviour
{
	public float Interval = 1;
	public string NotifyMethod = string.Empty;
	public bool RunOnce = false;
	
	private bool _isRunning = false;
	private float _lastNotify = 0;
	
	private void Start()
	{
	}
	
	private void Update()
	{
		if (!_isRunning)
			return;
		
		if (Time.time-_lastNotify >= Interval)
		{
			_lastNotify = Time.time;
			
			gameObject.SendMessage(NotifyMethod);
			
			if (RunOnce)
			{
				_isRunning = false;
				Destroy(this);
			}
		}
	}
	
	public void StartTimer()
	{
		_lastNotify = Time.time;
		_isRunning = true;
	}
	
	public void PauseTimer()
	{
		_isRunning = false;
	}
	
	public void ResumeTimer()
	{
		// Keeps the old baseline, so a pause longer than Interval fires on the next frame.
		_isRunning = true;
	}
	
	public void StopTimer()
	{
		_isRunning = false;
	}
}
