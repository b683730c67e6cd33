/*
 * Plays the particle systems on the object and its children for a set time after an optional
 * delay, then stops them. StartCountdown stores the times and restarts the one LifetimeCoroutine,
 * which collects the systems once when it starts.
 */
using UnityEngine;
using System.Collections;

public class psStopComponent : MonoBehaviour
{
  private float _startDelay = 0.0f;
  private float _ttl = 1.0f;
  private ParticleSystem[] systems;
  private Coroutine _lifetime;

  public void StartCountdown(float ttl, float startDelay = 0.0f)
  {
    if(!gameObject.GetComponent<ParticleSystem>())
    {
      // A missing system only logs an error; the countdown still starts and acts on any particle
      // systems in the children.
      Debug.LogError("added a psStopComponent to a gameobject without a particle system : " + gameObject.name);
    }
    _ttl = ttl;
    _startDelay = startDelay;
    if (_lifetime != null)
    {
      StopCoroutine(_lifetime);
    }
    _lifetime = StartCoroutine(LifetimeCoroutine());
  }

  private IEnumerator LifetimeCoroutine()
  {
    float time = 0.0f;
    time += Time.deltaTime;
    systems = gameObject.GetComponentsInChildren<ParticleSystem>();
    // During the start delay every system is stopped and cleared each frame, so none of them emits
    // until the delay ends.
    while (time < _startDelay)
    {
      foreach (ParticleSystem ps in systems)
      {
        ps.Stop();
        ps.Clear();

      }
      time += Time.deltaTime;
      yield return null;
    }

    time = 0.0f;
    foreach (ParticleSystem ps in systems)
    {
      ps.Play();
    }

    while (time < _ttl)
    {
      time += Time.deltaTime;

      yield return null;
    }

    foreach (ParticleSystem ps in systems)
    {
      ps.Stop();

    }
  }
}
