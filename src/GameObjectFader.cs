/*
 * Fades one GameObject's renderer material color from a start color to an end color over a
 * duration, advanced by external Update calls. Set configures the fade, Begin starts it, and
 * Update advances it and calls the callback once on completion. Stop pauses it. A time of zero or
 * less applies the end color and calls back immediately inside Set.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class GameObjectFader
{
	public delegate void OnFadeComplete(GameObject gameObject);

	GameObject			_gameObject;
	OnFadeComplete		_callback;
	float				_fadeT;
	float				_time;
	Color				_startColor;
	Color				_endColor;

	bool				_isRunning;

	public GameObjectFader()
	{
	}

	public bool IsRunning
	{
		get { return _isRunning; }
	}

	public void Update(float deltaT)
	{
		if (!IsRunning) { return; }

		// Move from our start to our end
		_fadeT = Mathf.Min(1.0f, _fadeT + (deltaT / _time));
		
		// In Unity, .material gives this renderer its own material instance, so only this object's
		// color changes.
		_gameObject.GetComponent<Renderer>().material.color = Color.Lerp(_startColor, _endColor, _fadeT);

		// Have we finished this movement?
		if (_fadeT >= 1.0f)
		{
			_isRunning = false;

			_callback(_gameObject);
		}
	}

	public void Set(GameObject gameObject, Color endColor, float time, OnFadeComplete callback)
	{
		// The start color is read when Set is called, not when Begin is called.
		Set (gameObject, gameObject.GetComponent<Renderer>().material.color, endColor, time, callback);
	}

	public void Set(GameObject gameObject, Color startColor, Color endColor, float time, OnFadeComplete callback)
	{
		// Immediately fade to the target color
		if (time <= 0.0f)
		{
			_isRunning = false;
			// Clearing _gameObject means a later Begin stays stopped instead of resuming an
			// earlier fade.
			_gameObject = null;

			gameObject.GetComponent<Renderer>().material.color = endColor;

			callback(gameObject);
			return;
		}

		_fadeT = 0.0f;

		_gameObject = gameObject;

		_startColor = startColor;
		_endColor = endColor;

		_callback = callback;
		_time = time;
	}

	public void Begin()
	{
		// Without a pending Set, Begin leaves the fader stopped.
		_isRunning = (_gameObject != null);
	}

	public void Stop()
	{
		_isRunning = false;
	}
}
