/*
 * A state machine keyed by strings and driven by coroutines. AddState registers states,
 * SetFirstState names the start and Begin launches it. SwitchState starts the named state's
 * coroutine and resets the state timer. The timer advances only through ManualUpdate while
 * running, and End stops the counting but does not stop any coroutine.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class FSM : MonoBehaviour
{
	public delegate IEnumerator StateMethod();
	
	Dictionary<string, StateMethod> _states;

	string _firstStateName;
	string _currentStateName;
	float _stateTime;
	bool _running;
	
	private bool _verboseOutput;
	
	public System.Collections.IEnumerator _currentMethod;

	public FSM()
	{
		_states = new Dictionary<string, StateMethod>();
	}

	public void UseVerboseOutput(bool useVerbose)
	{
		_verboseOutput = useVerbose;
	}

	public void AddState(string stateName, StateMethod stateMethod)
	{
		if (_states.ContainsKey(stateName))
		{
			Debug.Log("A state with that name already exists!");
		}

		// Dictionary.Add throws ArgumentException on a duplicate name, after the log above.
		_states.Add(stateName, stateMethod);
	}

	public void SetFirstState(string firstStateName)
	{
		_firstStateName = firstStateName;
	}

	public void SwitchState(string stateName)
	{
		// Get state method	
		StateMethod stateMethod;
		if ( ! _states.TryGetValue(stateName, out stateMethod) )
		{
			Debug.Log("!! FAILED TO FIND STATE FOR: " + stateName);
			return;
		}

		_currentStateName = stateName;
		_stateTime = 0f;
		_running = true;

		// StartCoroutine runs the state method up to its first yield before the verbose log below
		// is written.
		StartCoroutine(stateMethod());

		if (_verboseOutput)
		{
			Debug.Log("Switching to state: " + stateName);
		}
	}

	public void Begin()
	{
		if ( ! IsValid())
		{
			Debug.Log("Tried to start an invalid FSM!");
			return;
		}

		SwitchState(_firstStateName);
	}

	public void End()
	{
		_running = false;
		_stateTime = 0f;
	}

	public void ManualUpdate(float deltaT)
	{
		if (!_running)
		{
			return;
		}

		_stateTime += deltaT;
	}

	public bool IsCurrentState(string stateName)
	{
		// The comparison is case-sensitive. Two nulls compare equal, so null matches before any
		// state has started.
		return string.Compare(stateName, _currentStateName) == 0;
	}

	public bool IsRunning()
	{
		return _running;
	}

	public float GetStateTime() { return _stateTime; }

	public string GetCurrentState() { return _currentStateName; }

	public bool IsValid()
	{
		// Checks only that a first-state name is set and that at least one state exists. If that
		// name was never registered, SwitchState logs and returns.
		return _firstStateName != null && _states.Count > 0;
	}

	/// <summary>
	/// bob is static, so one 1000-step cap is shared by every FSM instance and every call to Test.
	/// </summary>
	static int bob = 0;
	public IEnumerator Test()
	{
		while (_stateTime < 5.0f && bob < 1000)
		{
			Debug.Log("State Time: " + _stateTime.ToString());
			Debug.Log("Bob: " + bob.ToString());
			++bob;
			yield return null;
		}
	}
}
