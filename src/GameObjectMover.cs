/*
 * Moves one GameObject in a straight line from a start position to a target over a duration,
 * advanced by external Update calls. Set configures the move, Begin starts it, and Update advances
 * it and calls the callback once on arrival. Stop pauses it. A time of zero or less places the
 * object at the target and calls back immediately inside Set.
 */
using UnityEngine;

public class GameObjectMover
{
	public delegate void OnMoveComplete(GameObject gameObject);

	GameObject			_gameObject;
	OnMoveComplete		_callback;
	float				_moveT;
	float				_time;
	Vector3				_startPosition;
	Vector3				_movementVector;

	bool				_isRunning;

	public GameObjectMover()
	{
	}

	public bool IsRunning
	{
		get { return _isRunning; }
	}

	public void Update(float deltaT)
	{
		if ( ! IsRunning ) { return; }

		// Move from our start to our end
		_moveT = Mathf.Min(1.0f, _moveT + (deltaT / _time));
		
		// The position moves along the stored offset. Going from (0,0,0) to (4,0,0), it is at
		// (1,0,0) when t is 0.25.
		_gameObject.transform.position = _startPosition + _moveT * _movementVector;

		// Have we finished this movement?
		if (_moveT >= 1.0f)
		{
			_isRunning = false;

			_callback(_gameObject);
		}
	}

	public void Set(GameObject gameObject, Vector3 targetPosition, float time, OnMoveComplete callback)
	{
		// The start is read from the current position when Set is called, not when Begin is
		// called.
		Set (gameObject, gameObject.transform.position, targetPosition, time, callback);
	}

	public void Set(GameObject gameObject, Vector3 startPosition, Vector3 targetPosition, float time, OnMoveComplete callback)
	{
		// Immediately move to the target
		if (time <= 0.0f)
		{
			_isRunning = false;
			// Clearing _gameObject means a later Begin stays stopped instead of resuming an
			// earlier move.
			_gameObject = null;

			gameObject.transform.position = targetPosition;

			callback(gameObject);
			return;
		}

		_moveT = 0.0f;

		_gameObject = gameObject;

		_startPosition = startPosition;
		// Storing the offset once makes each Update a single multiply-add from the fixed start.
		_movementVector = targetPosition - startPosition;

		_callback = callback;
		_time = time;
	}

	public void Begin()
	{
		_isRunning = (_gameObject != null);
	}

	public void Stop()
	{
		_isRunning = false;
	}
}
