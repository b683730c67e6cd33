/*
 * Runs a repeating scale pulse on the object's transform, with a wait before and after each pulse,
 * and calls a completion callback when the run ends. A run ends after one pulse when loop is
 * false, or when FinishSignal has been called. Pulse stores its parameters and the current scale
 * as the rest size, and PulseCoroutine reads them. _coroutineRunning blocks a second Pulse while a
 * run is active.
 */
using UnityEngine;
using System.Collections;

public class GameObjectPulserComponent : MonoBehaviour
{
  public delegate void OnPulseComplete(GameObject gameObject);
  private OnPulseComplete _callback = null;

  private GameObject _gameObject = null;
  private float _pulseRate = 0.0f;
  private float _sizeVariation = 0.0f;
  private float _beginDelay = 0.0f;
  private float _endDelay = 0.0f;
  private float _piMod = 2.0f;
  private float _pulseT = 0.0f;
  private Vector3 _initialSize;
  private bool _loop = true;
  private bool _finishSignalRecieved = false;
  private bool _coroutineRunning = false;
  private bool _internalRunning = false; // can only to true if _coroutineRunning is true !!

  public void Pulse(float pulseRate, float sizeVariation, float beginDelay, float endDelay, GameObjectPulserComponent.OnPulseComplete callback, float piMod = 2.0f, bool loop = true)
  {
    // _coroutineRunning is set by the coroutine's first statements, which StartCoroutine runs
    // before it returns, so a second call in the same frame is already refused.
    if(_coroutineRunning)
    {
      Debug.Log("Tried to start pulse coroutine when one is already running!");
      return;
    }

    _callback = callback;
    _pulseRate = pulseRate;
    _sizeVariation = sizeVariation;
    _beginDelay = beginDelay;
    _endDelay = endDelay;
    _piMod = piMod;
    _loop = loop; 
    _finishSignalRecieved = false;
    _coroutineRunning = false;
    _internalRunning = false;
    _initialSize = transform.localScale;
    StartCoroutine(PulseCoroutine());
  }

  public void FinishSignal()
  {
    _finishSignalRecieved = true;
  }

  private IEnumerator PulseCoroutine()
  {
    _coroutineRunning = true;
    _internalRunning = true;

    while(_internalRunning)
    {
      _pulseT = 0.0f;
      yield return new WaitForSeconds(_beginDelay);

      // A finish signal that arrives during the begin delay ends the run here, before another
      // pulse starts, and the callback runs once.
      if (_finishSignalRecieved)
      {
        if (_callback != null)
        {
          _callback(gameObject);
        }
        _coroutineRunning = false;
        yield break;
      }

      while (_pulseT < 1.0f)
      {
        // _pulseRate is the pulse length in seconds: with 0.5, each second of frames adds 2 to
        // _pulseT, and Min stops it at exactly 1.
        _pulseT = Mathf.Min(1.0f,_pulseT + Time.deltaTime / _pulseRate);
        // With the default _piMod of 2 the sine makes a full cycle. At _pulseT 0.25 the factor is
        // 1 and the scale is _initialSize * (1 + _sizeVariation), at 0.75 it is _initialSize * (1
        // - _sizeVariation), and at 1 it is back near rest.
        float sizeMod = Mathf.Sin(_pulseT * 3.14159f * _piMod);
        transform.localScale = _initialSize + _initialSize * sizeMod * _sizeVariation;
        yield return null;
      }

      yield return new WaitForSeconds(_endDelay);

      // A finish signal seen here ends the loop after the end delay instead of waiting through
      // another begin delay.
      if (_loop == false || _finishSignalRecieved)
      {
        _internalRunning = false;
      }
    }

    if (_callback != null)
    {
      _callback(gameObject);
    }
    _coroutineRunning = false;
  }
}
