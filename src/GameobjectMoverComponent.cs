/*
 * Moves the object to a target position over time with linear interpolation and calls a completion
 * callback on arrival. The path can be bent by an arc offset that peaks midway. MoveWithArc and
 * MoveWithArc_SingleAxis only set the arc fields and then call Move. Move records the start,
 * target and duration and restarts the one move coroutine. MoveCoroutine copies and clears the arc
 * flags when it starts, so an arc applies to one move only.
 */
using UnityEngine;
using System.Collections;

public class GameobjectMoverComponent : MonoBehaviour
{
  public delegate void OnMoveComplete(GameObject gameObject);
  private OnMoveComplete _callback = null;

  private float _totalTime = 0.0f;
  private Vector3 _startPosition;
  private Vector3 _targetPosition;
  private bool _hasArc = false;
  private Vector3 _arcOffset = Vector3.zero;
  private Coroutine _moveCoroutine = null;

  //********* ARC SINGLE AXIS **********
  public enum ArcAxis
  {
    AXIS_X,
    AXIS_Y,
    AXIS_Z
  }
  // set by user
  private bool hasSingleAxisArc = false;
  private ArcAxis _arcAxis;
  private float _singleAxisArcMagnitude;
  //******** END ARC SINGLE AXIS ********

  public void MoveWithArc_SingleAxis(Vector3 targetPosition, float time, ArcAxis arcAxis, float arcMagnitude, GameobjectMoverComponent.OnMoveComplete callback = null)
  {
    hasSingleAxisArc = true;
    _arcAxis = arcAxis;
    // The arc's size and sign along the chosen axis are random: with arcMagnitude 2 the peak
    // offset is anywhere from -2 to 2.
    _singleAxisArcMagnitude = Random.Range(-arcMagnitude, arcMagnitude);


    Move(targetPosition, time, callback);
  }

  public void MoveWithArc(Vector3 targetPosition, float time, float arcAngle, float arcMagnitude, GameobjectMoverComponent.OnMoveComplete callback = null)
  {
    _hasArc = true;
    Vector3 rightVector = targetPosition - transform.position;
    // rotation1 turns +Z onto the direction to the target. Rotating Vector3.right by arcAngle
    // degrees about Z and then by rotation1 gives a vector at right angles to the travel
    // direction, and arcAngle spins it around that direction.
    Quaternion rotation1 = Quaternion.FromToRotation(new Vector3(0, 0, 1), rightVector);           // target bearing
    Quaternion rotation2 = Quaternion.AngleAxis(arcAngle, Vector3.forward);                         // perpendicular
    Vector3 arcVec  = rotation2 * Vector3.right;
    Vector3 arcVecRotated = rotation1 * arcVec;
    _arcOffset = Vector3.Normalize(arcVecRotated);
    _arcOffset = _arcOffset * arcMagnitude;
    Move(targetPosition, time, callback);
  }

  public void Move(Vector3 targetPosition, float time, GameobjectMoverComponent.OnMoveComplete callback = null)
  {
    // A zero or negative time snaps to the target, clears any arc set for this move and calls the
    // callback at once.
    if(time <= 0.0f)
    {
      gameObject.transform.position = targetPosition;
      _hasArc = false;
      hasSingleAxisArc = false;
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
    if (_moveCoroutine != null)
    {
      // Stopping the old coroutine ends its move without a callback; _callback now holds only the
      // newest one.
      StopCoroutine(_moveCoroutine);
    }
    _moveCoroutine = StartCoroutine(MoveCoroutine());
  }

  private IEnumerator MoveCoroutine()
  {
    bool hasArc = _hasArc;
    bool singleAxisArc = hasSingleAxisArc;
    _hasArc = false;
    hasSingleAxisArc = false;
    float time = 0.0f;
    while(time < _totalTime)
    {
      time += Time.deltaTime;
      float moveT = Mathf.Clamp(time / _totalTime, 0.0f, 1.0f);
      Vector3 position = Vector3.Lerp(_startPosition, _targetPosition, moveT);

      if (hasArc)
      {
        // sin(moveT * π) is 0 at both ends and 1 midway, so the arc leaves the start and end
        // points in place; at moveT 0.5 the full _arcOffset is added.
        float arc = Mathf.Sin(moveT * Mathf.PI);
        Vector3 offset = Vector3.Lerp(Vector3.zero, _arcOffset, arc);
        position += offset;
      }

      // Handle singleAxisArc
      if (singleAxisArc)
      {
        float arc = Mathf.Sin(moveT * Mathf.PI);
        float combinedArc = arc * _singleAxisArcMagnitude;
        Vector3 offset = Vector3.zero;

        switch (_arcAxis)
        {
          case ArcAxis.AXIS_X:
            {
              offset += Vector3.right * combinedArc;
              break;
            }
          case ArcAxis.AXIS_Y:
            {
              offset += Vector3.up * combinedArc;
              break;
            }
          case ArcAxis.AXIS_Z:
            {
              offset += Vector3.forward * combinedArc;
              break;
            }

        }
        position += offset;
      }



      transform.position = position;
      yield return null;
    }

    // sin(π) is not exactly zero in floating point, so the final position is set directly to the
    // target.
    transform.position = _targetPosition;

    if(_callback != null)
    {
      _callback(gameObject);
    }
  }
}
