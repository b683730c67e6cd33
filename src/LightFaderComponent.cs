/*
 * Fades the object's light intensity to zero over a given time with eased timing, then calls an
 * optional completion callback. FadeOut checks for a Light and sets zero at once for a zero or
 * negative time. Otherwise it restarts FadeCoroutine, which fades from the intensity the light has
 * when the coroutine starts.
 */
using UnityEngine;
using System.Collections;

public class LightFaderComponent : MonoBehaviour 
{
  public delegate void OnFadeComplete(GameObject gameObject);
  private OnFadeComplete _callback;

  private float _totalTime = 0.0f;
  private Vector3 _startPosition;
  private Vector3 _targetPosition;

  public void FadeOut(float time, OnFadeComplete callback = null)
  {
    _callback = callback;
    _totalTime = time;

    // With no Light the callback still runs at once, since there is nothing to fade.
    if (!gameObject.GetComponent<Light>())
    {
      if (!gameObject.GetComponent<Renderer>())
      {
        Debug.LogError("Attacjed a LightFaderComponent script to a gameobject without a light: " + gameObject.name);
      }
      if (_callback != null)
      {
        callback(gameObject);
      }
      return;
    }

    if (_totalTime <= 0.0f)
    {
      gameObject.GetComponent<Light>().intensity = 0;
      return;
    }

    StopAllCoroutines();
    StartCoroutine(FadeCoroutine());
  }

  private IEnumerator FadeCoroutine()
  {
    float startIntensity = gameObject.GetComponent<Light>().intensity;
    float targetIntensity = 0;
    float time = 0.0f;
    while (time < _totalTime)
    {
      time += Time.deltaTime;
      float fadeT = Mathf.Clamp(time / _totalTime, 0.0f, 1.0f);
      // SmoothStep makes the dimming slow at the start and the end; at the midpoint half the
      // starting intensity remains.
      float smoothT = Mathf.SmoothStep(0.0f, 1.0f, fadeT);
      float intensity = Mathf.Lerp(startIntensity, targetIntensity, smoothT);
      gameObject.GetComponent<Light>().intensity = intensity;
      yield return null;
    }

    gameObject.GetComponent<Light>().intensity = 0;

    if(_callback != null)
    {
      _callback(gameObject);
    }
  }
}
