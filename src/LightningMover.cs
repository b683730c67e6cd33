/*
 * Moves an object to a target along a jagged path. Move builds a point list from the start, one
 * randomly offset point per arc, and the target. It then starts a coroutine that walks those
 * points segment by segment over the given time and calls the callback at the end. A zero or
 * negative time jumps straight to the target instead.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class LightningMover : MonoBehaviour
{
	private GameobjectMoverComponent.OnMoveComplete _callback;
	private float _totalTime;
	private Vector3 _startPosition;
	private Vector3 _targetPosition;
	private List<Vector3> arcPoints = new List<Vector3>();
	private Coroutine _moveCoroutine;

	public void Move(Vector3 targetPosition, float time, int numArcs, float arcRadius, GameobjectMoverComponent.OnMoveComplete callback = null)
	{
		// If the time is 0, we are moving immediately
        if (time <= 0)
        {
            gameObject.transform.position = targetPosition;
            if (callback != null)
            {
                callback(gameObject);
            }
            return;
        }
        
		_startPosition = transform.position;
		_targetPosition = targetPosition;
		_callback = callback;
		_totalTime = time;
		int arcs = numArcs;
		// The point list is start, one offset point per arc, then the target, so it always holds
		// numArcs + 2 entries. It is cleared here, so a second Move on the same object starts
		// a fresh path.
		arcPoints.Clear();
		arcPoints.Add(_startPosition);
		for (int i = 0; i < arcs; i++)
		{
			// Each offset length is random in [-arcRadius, arcRadius]; a negative value points the
			// other way.
			float radius = Random.Range(-arcRadius, arcRadius);

            Vector3 directionVec = targetPosition - transform.position;
			// A random unit vector in the XY plane is rotated from the Z axis onto the travel
			// direction, so the offset lies across the line of travel.
			Quaternion newRotation = Quaternion.FromToRotation(new Vector3(0, 0, 1), directionVec);
            Quaternion randRot = Quaternion.AngleAxis(Random.Range(0, 360), Vector3.forward);
            Vector3 pos = randRot * Vector3.right;
            Vector3 newPost = newRotation * pos ;
            Vector3 moveSpot = Vector3.Normalize(newPost);
            moveSpot *= radius;

            // Anchors are spaced evenly: with 4 arcs they sit at 0.2, 0.4, 0.6 and 0.8 of the way.
            float lerpTime = (float)(i + 1) / ((float)(arcs + 1));

            Vector3 newFixedPosition = Vector3.Lerp(_startPosition, _targetPosition, lerpTime);
            newFixedPosition += moveSpot;
            arcPoints.Add(newFixedPosition);
        }

		arcPoints.Add(_targetPosition);

		// A coroutine already started is stopped, so only the new one moves the object.
		if (_moveCoroutine != null)
		{
			StopCoroutine(_moveCoroutine);
		}
		_moveCoroutine = StartCoroutine(MoveCoroutine());
	}

	IEnumerator MoveCoroutine()
	{
		float time = 0;
		while (time < _totalTime)
		{
			time += Time.deltaTime;
			float t = Mathf.Clamp(time / _totalTime, 0, 1);

			// With 6 points there are 5 segments. A t of 0.5 gives 2.5, so the code uses points 2
			// and 3, with startT 0.4, endT 0.6 and moveT 0.5.
			int startIndex = Mathf.Clamp(Mathf.FloorToInt(t * (arcPoints.Count - 1)), 0, arcPoints.Count - 1);
			int endIndex = Mathf.Clamp(Mathf.CeilToInt(t * (arcPoints.Count - 1)), 0, arcPoints.Count - 1);
			
			float startT = (float)startIndex / (arcPoints.Count-1);
			float endT = (float)endIndex / (arcPoints.Count-1);
			float tRange = endT - startT;

			float moveT = 0;
			// When t lands exactly on a point, both indices match and tRange is 0, so moveT stays
			// 0 and that point is used.
			if (tRange != 0)
			{
				moveT = (t - startT) / tRange;
			}
			Vector3 startPosiiton = arcPoints[startIndex];
			Vector3 endPosition = arcPoints[endIndex];

			Vector3 position = Vector3.Lerp(startPosiiton, endPosition, moveT);

			transform.position = position;

			yield return null;
		}

		// The final snap makes the end position exact whatever the last frame's step was.
		transform.position = _targetPosition;
		if (_callback != null)
		{
			_callback(gameObject);
		}
	}
}
