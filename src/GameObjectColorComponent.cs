/*
 * Animates an object's colour from a start colour to a target colour over a given time, then calls
 * an optional completion callback. StartColoring stores the colours, duration and callback in
 * fields that the one coroutine reads each frame, and a new call stops the previous coroutine
 * first.
 */
using UnityEngine;
using System.Collections;

public class GameObjectColorComponent : MonoBehaviour 
{
  public delegate void OnColorComplete(GameObject gameObject);
  private OnColorComplete _callback = null;

  private float _totalTime = 0.0f;
  private Coroutine _colorCoroutine = null;
  private Color _startColor;
  private Color _targetColor;

  public void StartColoring(Color startColor, Color targetColor, float time, GameObjectColorComponent.OnColorComplete callback = null)
  {
    // A zero or negative time skips the animation: the target colour is applied and the callback
    // runs before StartColoring returns.
    if(time <= 0.0f)
    {
      SetColor(targetColor);
      if (callback != null)
      {
        callback(gameObject);
      }
      return;
    }

    _startColor = startColor;
    _targetColor = targetColor;
    _callback = callback;
    _totalTime = time;
    // Stopping the old coroutine drops its callback; only the newest callback is kept in
    // _callback.
    if (_colorCoroutine != null)
    {
      StopCoroutine(_colorCoroutine);
    }
    _colorCoroutine = StartCoroutine(ColorCoroutine());
  }

  private void SetColor(Color col)
  {
    st.Utils.SetColorOnGameObject(gameObject, col);
  }

  private IEnumerator ColorCoroutine()
  {
    float time = 0.0f;
    while(time < _totalTime)
    {
      time += Time.deltaTime;
      float colorT = Mathf.Clamp(time / _totalTime, 0.0f, 1.0f);
      Color col = Color.Lerp(_startColor, _targetColor, colorT);
      SetColor(col);
      yield return null;
    }

    if(_callback != null)
    {
      _callback(gameObject);
    }
  }
}
