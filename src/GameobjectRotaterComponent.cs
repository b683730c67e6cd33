/*
 * Rotates the object either continuously about its local axes at set speeds, or once from its
 * current rotation to a target over a given time. Per-axis speeds build up across RotateInfinite
 * calls, and one endless coroutine applies them every frame. RotateToTarget and RotateOverTime
 * share a second coroutine, which is restarted on each call.
 */
using UnityEngine;
using System.Collections;

public class GameobjectRotaterComponent : MonoBehaviour
{

  public enum Axis
  {
    x_axis,
    y_axis,
    z_axis
  }

  private float _xSpeed = 0.0f;
  private float _ySpeed = 0.0f;
  private float _zSpeed = 0.0f;
  private Quaternion _startRotation = Quaternion.identity;
  private Quaternion _targetRotation = Quaternion.identity;
  private float _totalRotationTime = 0;
  private bool _isEased = false;
  private Coroutine _infiniteRotationRoutine = null;
  private Coroutine _targetRotationRoutine = null;

  public void RotateInfinite(Axis axis, float speed)
  {
    switch (axis)
    {
      case Axis.x_axis:
        _xSpeed = speed;
        break;
      case Axis.y_axis:
        _ySpeed = speed;
        break;
      case Axis.z_axis:
        _zSpeed = speed;
        break;
    }

    // Each call restarts the single coroutine, so the speeds apply once per frame.
    if (_infiniteRotationRoutine != null)
    {
      StopCoroutine(_infiniteRotationRoutine);
    }
    _infiniteRotationRoutine = StartCoroutine(InfiniteRoation());
  }

  public void RotateOverTime(Quaternion changeInRotation, float rotationTime, bool isEased=true)
  {
    // Multiplying on the right applies changeInRotation in the object's local space, relative to
    // where it faces now.
    RotateToTarget(transform.rotation * changeInRotation, rotationTime, isEased);
  }

  public void RotateToTarget(Quaternion newRotation, float rotationTime, bool isEased=true)
  {
    _startRotation = transform.rotation;
    _targetRotation = newRotation;
    _totalRotationTime = rotationTime;
    _isEased = isEased;
    if (_targetRotationRoutine != null)
    {
      StopCoroutine(_targetRotationRoutine);
    }
    _targetRotationRoutine = StartCoroutine(TargetRotation());
  }

  private IEnumerator InfiniteRoation()
  {
    while (true)
    {
      // Speeds are in degrees per second; each is scaled by the frame's delta time.
      transform.Rotate(_xSpeed * Time.deltaTime, _ySpeed * Time.deltaTime, _zSpeed * Time.deltaTime);
      yield return null;
    }
  }

  private IEnumerator TargetRotation()
  {
    float time = 0;
    while(time < _totalRotationTime)
    {
      time += Time.deltaTime;
      // t can pass 1 on the last frame; Quaternion.Lerp clamps it, and the rotation is then set
      // exactly after the loop.
      float t = time / _totalRotationTime;
      if(_isEased)
      {
        t = Mathf.SmoothStep(0, 1, t);
      }
      transform.rotation = Quaternion.Lerp(_startRotation, _targetRotation, t);
      yield return null;
    }

    transform.rotation = _targetRotation;
    // Destroying this component after a timed rotation also ends any infinite rotation it was
    // running. A zero or negative rotationTime reaches this point at once.
    Destroy(this);
  }
}
