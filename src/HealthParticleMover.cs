/*
 * Moves its object from where it is to a target over a set time, optionally bowed sideways along
 * an arc, and passes the object to a callback on arrival. MoveWithArc only computes the arc offset
 * and sets a flag, which the next MoveCoroutine picks up.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class HealthParticleMover : MonoBehaviour {

    public delegate void OnMoveComplete(GameObject gameObject);
    private OnMoveComplete _callback;

    private float _totalTime;
    private Vector3 _startPosition;
    private Vector3 _targetPosition;

    private bool _hasArc;
    private Vector3 _arcOffset = Vector3.zero;

    private Coroutine _moveCoroutine;

    public void MoveWithArc(Vector3 targetPosition, float time, float arcAngle, float arcMagnitude, OnMoveComplete callback = null)
    {
        // Arc direction: the right vector is turned by arcAngle about z, then by the rotation that
        // takes +z onto the travel direction. The result is normalised and scaled to arcMagnitude.
        Vector3 min = targetPosition - transform.position;
        Quaternion rotateModelVector = Quaternion.FromToRotation(new Vector3(0.0f, 0.0f, 1.0f), min);
        Quaternion rotateArcToUp = Quaternion.AngleAxis(arcAngle, Vector3.forward);
        Vector3 arc = rotateArcToUp * Vector3.right;
        Vector3 arcMaxTarget = rotateModelVector * arc;
        _arcOffset = Vector3.Normalize(arcMaxTarget);
        _arcOffset *= arcMagnitude;
        _hasArc = true;
        Move(targetPosition, time, callback);
    }

    public void Move (Vector3 targetPosition, float time, OnMoveComplete callback = null)
    {
        // A zero or negative time snaps to the target, clears the arc flag and calls back at once.
        if(time <= 0)
        {
            gameObject.transform.position = targetPosition;
            _hasArc = false;
            if(callback != null)
            {
                callback(gameObject);
            }
            return;
        }

        _startPosition = transform.position;
        _targetPosition = targetPosition;
        _callback = callback;
        _totalTime = time;
        // Stops a move that is already running before starting the new one.
        if(_moveCoroutine != null)
        {
            StopCoroutine(_moveCoroutine);
        }
        _moveCoroutine = StartCoroutine(MoveCoroutine());
    }

    private IEnumerator MoveCoroutine()
    {
        // Copies and clears the flag so a later plain Move does not inherit the arc.
        bool hasArc = _hasArc;
        _hasArc = false;
        float time = 0.0f;
        while(time < _totalTime)
        {
            time += Time.deltaTime;
            float moveT = Mathf.Clamp(time / _totalTime, 0, 1);
            Vector3 position = Vector3.Lerp(_startPosition, _targetPosition, moveT);

            if (hasArc)
            {
                // sin(pi·t) is 0 at both ends and 1 halfway, so the full offset is reached at the
                // midpoint only.
                float arc = Mathf.Sin(moveT * Mathf.PI);
                Vector3 arcAdd = Vector3.Lerp(Vector3.zero, _arcOffset, arc);

                position += arcAdd;
            }

            transform.position = position;
            yield return null;
        }
        // Sets the exact target after the last frame, then hands the object to the stored
        // callback.
        transform.position = _targetPosition;
        if(_callback != null)
        {
            _callback(gameObject);
        }
    }

}
