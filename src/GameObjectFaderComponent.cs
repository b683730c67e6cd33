/*
 * Fades the object's renderer material to zero alpha over a given time with eased timing, then
 * calls a completion callback. FadeOut checks the renderer and its colour property and handles
 * instant fades directly. Otherwise it restarts FadeCoroutine, which reads the current colour as
 * its start.
 */
using UnityEngine;
using System.Collections;

public class GameObjectFaderComponent : MonoBehaviour 
{
  public delegate void OnFadeComplete(GameObject gameObject);
  private OnFadeComplete _callback = null;

  private float _totalTime = 0.0f;
  private Vector3 _startPosition;
  private Vector3 _targetPosition;

  public void FadeOut(float time, GameObjectFaderComponent.OnFadeComplete callback)
  {
    _callback = callback;
    _totalTime = time;

    // With no renderer or no _Color property there is nothing to fade, so an error is logged and
    // the callback still runs at once.
    if (!gameObject.GetComponent<Renderer>() || !gameObject.GetComponent<Renderer>().material.HasProperty("_Color"))
    {
      if (!gameObject.GetComponent<Renderer>())
      {
        Debug.LogError("Attacjed a GameObjectFaderComponent script to a gameobject without a renderer: " + gameObject.name);
      }
      if (gameObject.GetComponent<Renderer>() && !gameObject.GetComponent<Renderer>().material.HasProperty("_Color"))
      {
        Debug.LogError("Attacjed a GameObjectFaderComponent script to a gameobject with a material without a color property: " + gameObject.name);
      }
      if (_callback != null)
      {
        callback(gameObject);
      }
      return;
    }

    if (_totalTime <= 0.0f)
    {
      Color col = gameObject.GetComponent<Renderer>().material.color;
      col.a = 0.0f;
      gameObject.GetComponent<Renderer>().material.color = col;
      if (_callback != null)
      {
        callback(gameObject);
      }
      return;
    }

    // StopAllCoroutines ends any fade already running on this component; the new fade begins from
    // whatever alpha that fade had reached.
    StopAllCoroutines();
    StartCoroutine(FadeCoroutine());
  }

  private IEnumerator FadeCoroutine()
  {
    Color startColor = gameObject.GetComponent<Renderer>().material.color;
    Color targetColor = startColor;
    targetColor.a = 0.0f;
    float time = 0.0f;
    while (time < _totalTime)
    {
      time += Time.deltaTime;
      float moveT = Mathf.Clamp(time / _totalTime, 0.0f, 1.0f);
      // SmoothStep eases the start and the end: at a quarter of the time moveT is 0.25 and smoothT
      // is 0.15625, and at half time both are 0.5.
      float smoothT = Mathf.SmoothStep(0.0f, 1.0f, moveT);
      Color col = Color.Lerp(startColor, targetColor, smoothT);
      gameObject.GetComponent<Renderer>().material.color = col;
      yield return null;
    }

    gameObject.GetComponent<Renderer>().material.color = targetColor;

    if(_callback != null)
    {
      _callback(gameObject);
    }
  }
}
