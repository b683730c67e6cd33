/*
 * Animates a faint hand in three chained coroutines: it fades up to alpha 0.2 over the hover time,
 * swats down over the swat time, then fades out and destroys itself. Init must be called to store
 * the timings and callback and to start the chain. The callback fires when the swat ends, before
 * the fade-out starts.
 */
using System.Collections;
using UnityEngine;
using st;

public class GiantHandSwatter : MonoBehaviour
{    
    private float _totalAlpha = 0.2f;
    private float _hoverTime;
    private float _swatTime;
    private float maxAngle = -30f;

    private Quaternion startingRotation;
    private GameobjectMoverComponent.OnMoveComplete _targetReachedDelegate;

    public void Init(float hoverTime, float swatTime, GameobjectMoverComponent.OnMoveComplete targetReached)
    {
        _targetReachedDelegate = targetReached;
        _hoverTime = hoverTime;
        _swatTime = swatTime;
        startingRotation = transform.rotation;
        // The hand starts tilted -30 degrees about z from its spawn rotation, and the swat turns
        // it back to startingRotation.
        transform.rotation *= Quaternion.Euler(0, 0, maxAngle); 
        StartCoroutine(FadeUpCoroutine());
    }

    private IEnumerator FadeUpCoroutine()
    {
        float time = 0f;
        float totalTime = _hoverTime;
        while (time < totalTime)
        {
            time += Time.deltaTime;
            // Clamping makes the last frame land exactly on full alpha even when the accumulated
            // time overshoots.
            float t = Mathf.Clamp(time / totalTime, 0f, 1f);
            Utils.SetAlpha(gameObject, t * _totalAlpha);
            yield return null;
        }
        StartCoroutine(SwatCoroutine());
    }

    private IEnumerator SwatCoroutine()
    {
        float time = 0f;
        float totalTime = _swatTime;
        Vector3 startPosition = this.transform.position;
        while (time < totalTime)
        {
            time += Time.deltaTime;
            float t = Mathf.Clamp(time / totalTime, 0f, 1f);
            // heightT is 1.24 × sin(0.3π) ≈ 1.0 at t = 0, peaks at 1.24 near t ≈ 0.29, and reaches
            // 0 at t = 1. The y expression reduces to startPosition.y × heightT, so a hand
            // starting at y 3 rises to about 3.72 and ends at y 0.
            float heightT = 1.24f * Mathf.Sin(Mathf.Lerp(Mathf.PI * 0.3f, Mathf.PI, t));
            transform.position = new Vector3(startPosition.x, 0.1f + (startPosition.y * heightT - 0.1f), startPosition.z);

            float angle = Mathf.Lerp(maxAngle, 0f, t);
            transform.rotation = startingRotation * Quaternion.Euler(0, 0, angle); 
            yield return null;
        }
        // The callback runs after the final frame of the swat, when the hand is at full swing, and
        // before the fade-out begins.
        _targetReachedDelegate(this.gameObject);
        StartCoroutine(FadeOutCoroutine());
    }

    private IEnumerator FadeOutCoroutine()
    {
        float time = 0f;
        float totalTime = 0.2f;
        while (time < totalTime)
        {
            time += Time.deltaTime;
            float t = Mathf.Clamp(time / totalTime, 0f, 1f);
            Utils.SetAlpha(gameObject, _totalAlpha - t * _totalAlpha);
            yield return null;
        }
        yield return new WaitForSeconds(2f);
        Destroy(gameObject);
    }
}
