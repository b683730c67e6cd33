/*
 * Controls a black overlay whose alpha can be set directly or faded over time, and which can
 * follow another object. FadeTo records the start and target alpha and runs one coroutine that
 * eases the alpha with SmoothStep, then calls the optional callback. Starting a new fade stops the
 * old coroutine and replaces its callback, which then never fires. Update repositions the overlay
 * each frame while an anchor is set.
 */
using UnityEngine;
using System.Collections;

public class ScreenOverlay : MonoBehaviour {

    public delegate void OnFadeComplete();
    OnFadeComplete _fadeCallback;

    float _startAlpha;
    float _currentAlpha;
    float _targetAlpha;
    float _fadeTime;
    float _fadeT;

    GameObject _anchor = null;
    Vector3 _offsetFromAnchor = new Vector3();

    Coroutine _fadeCoroutine = null;

    public void SetAlpha(float alpha)
    {
        Color col = Color.black;

        _currentAlpha = alpha;
        col.a = _currentAlpha;
        gameObject.GetComponent<Renderer>().material.color= col;
    }

    public void SetPosition(Vector3 position)
    {
        gameObject.transform.position = position;
    }

    public void SetAnchor(GameObject anchor, Vector3 offsetFromAnchor)
    {
        _anchor = anchor;
        _offsetFromAnchor = offsetFromAnchor;
    }

    public void ClearAnchor()
    {
        _anchor = null;
    }

    public void FadeTo(float targetAlpha, float time, OnFadeComplete callback=null)
    {
        _fadeCallback = callback;
        _targetAlpha = targetAlpha;
        // Fades start from the alpha last set through SetAlpha, which is 0 on a fresh component.
        _startAlpha = _currentAlpha;
        _fadeTime = time;
        _fadeT = 0.0f;

        if (_fadeCoroutine != null)
        {
            StopCoroutine(_fadeCoroutine);
            _fadeCoroutine = null;
        }

        // A zero or negative time applies the target at once, which also avoids dividing by zero
        // in the coroutine.
        if (time <= 0.0f)
        {
            SetAlpha(_targetAlpha);
            if(_fadeCallback!=null) { _fadeCallback(); }
            _fadeCallback = null;
        }
        else
        {
            _fadeCoroutine = StartCoroutine(FadeTo());
        }
    }

    void Start()
    {
    }

    void Update()
    {
        if (_anchor != null)
        {
            SetPosition(_anchor.transform.position + _offsetFromAnchor);
        }
    }

    IEnumerator FadeTo()
    {
        while (_fadeT < 1.0f)
        {
            _fadeT += Time.deltaTime / _fadeTime;

            SetAlpha(Mathf.SmoothStep(_startAlpha, _targetAlpha, _fadeT));

            yield return null;
        }

        _fadeCoroutine = null;
        if (_fadeCallback != null) { _fadeCallback(); }
        _fadeCallback=null;

    }
}
