using System;
using UnityEngine;

/// <summary>
/// Counts the time spent on a puzzle while it runs, ticking every frame.
/// </summary>
public class GridTimer : MonoBehaviour
{
	bool _running;

	public float elapsedTime { get; set; }

	public event Action Tick;

	public void Resume()
	{
		_running = true;
	}

	public void Stop()
	{
		_running = false;
	}

	void Update()
	{
		if (!_running)
			return;

		elapsedTime += Time.deltaTime;
		if (Tick != null)
			Tick();
	}
}
