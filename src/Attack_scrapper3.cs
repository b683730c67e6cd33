/*
 * Runs a giant-hand swat on the target, scheduling everything from StartAttack: the hand spawns at
 * once and a timed coroutine moves the camera, so TriggerElements has nothing to do. The hand
 * calls TargetReached when its swat ends, and detonationSpawned lets only the first call apply the
 * hit and spawn the detonation. The camera follow has a normal path and a megazord-battle path,
 * and both use the same four phase durations.
 */
using System.Collections;
using UnityEngine;

public class Attack_scrapper3 : Attack_Base
{
    private bool detonationSpawned;

    private string _attackAnimation = "scrapper_atk_3";

    private string _attackSound = "Audio/BattleSfx/scrapper_atk_3";

    /// <summary>
    /// Camera phases in seconds: travel to the target, hold, lift, then swat. Travel plus hold is
    /// 1.5, which is the hover time SpawnGiantHand passes to the hand.
    /// </summary>
    private float _cameraTravelTime = 1.2f;
    private float _cameraWaitTime = 0.3f;
    private float _cameraUpTime = 0.2f;
    private float _cameraSwatTime = 0.2f;

    private float _extraAnimationPad = 1.0f;

    protected override float CalculateTotalTime()
    {
        // 1.2 + 0.3 + 0.2 + 0.2 + 1.0 = 2.9 seconds.
        return _cameraTravelTime + _cameraWaitTime + _cameraUpTime + _cameraSwatTime + _extraAnimationPad;
    }

    protected override void StartAttack()
    {
        StartPowerUp();
        StartAttackAnimation();
        _actor.GetComponent<BattleCharacter>().PlaySfx(_attackSound);
    }

    protected override void TriggerElements(float lastTime, float currentTime)
    { }

    private void StartPowerUp()
    {
        Camera_RemoveStrafe(0.7f * _totalTime);
        Camera_FollowAttack(_cameraTravelTime);
        ScrapperAttackComponents.SpawnGiantHand(_actor, _target, TargetReached);
    }

    private void StartAttackAnimation()
    {
        _actor.SendMessage("AnimateToAttack", _attackAnimation);
    }

    public void TargetReached(GameObject projectile)
    {
        if (detonationSpawned)
        {
            return;
        }
        detonationSpawned = true;
        SpawnDetonation();
    }

    private void SpawnDetonation()
    {
        HitTarget();
        ScrapperAttackComponents.SpawnHandDetonation(_target);
    }

    protected override void Camera_FollowAttack(float cameraTravelTime)
    {
        if(_isTestingEnvironment) {
            return;
        }

        if (BattleScene.Instance.IsMegazordBattle())
        {
            Camera_FollowAttack_Megazord(cameraTravelTime);
            return;
        }

        // The look-at height scales with the target's localScale, so a target with a y scale of 2
        // is looked at 2.4 above its position.
        Vector3 targetCenter = new Vector3(0.0f, 1.2f, 0.0f);
        targetCenter.Scale(_target.transform.localScale);
        Vector3 lookAtPosition = _target.transform.position + targetCenter;
        Vector3 dollyDirection = new Vector3(2.0f, 5.0f, -3.5f);
        // The z offset is mirrored when the camera currently sits past the actor on z, which keeps
        // the camera on the side it is already on.
        if (CameraController.Instance.GetCurrentPosition().z > _actor.transform.position.z)
        {
            dollyDirection.z *= -1.0f;
        }
        Vector3 cameraPosition = lookAtPosition + dollyDirection;
        CameraController.Instance.TransitionView(lookAtPosition, cameraPosition, cameraTravelTime, 0.0f);
        StartCoroutine(Camera_FollowSwatter(lookAtPosition, cameraPosition));
    }

    private void Camera_FollowAttack_Megazord(float cameraTravelTime)
    {
        Vector3 targetCenter = new Vector3(0.0f, 2.5f, 0.0f);
        Vector3 lookAtPosition = _target.transform.position + targetCenter;
        Vector3 dollyDirection = new Vector3(3.0f, 0.0f, -3.0f);
        if (CameraController.Instance.GetCurrentPosition().z > _actor.transform.position.z)
        {
            dollyDirection.z *= -1.0f;
        }
        // Unlike the normal path, this places the camera relative to the target's position rather
        // than the look-at point. The offset has no height, so the camera sits level with the
        // target's base.
        Vector3 cameraPosition = _target.transform.position + dollyDirection;
        CameraController.Instance.TransitionView(lookAtPosition, cameraPosition, cameraTravelTime, 0.0f);
        StartCoroutine(Camera_FollowSwatter_Megazord(lookAtPosition));
    }

    private IEnumerator Camera_FollowSwatter(Vector3 origLookAt, Vector3 origPos)
    {
        // Waits out the 1.5 s of travel and hold, then raises both the look-at point and the
        // camera by 0.5 over 0.2 s.
        yield return new WaitForSeconds(_cameraTravelTime + _cameraWaitTime);

        Vector3 lookAt = origLookAt + new Vector3(0.0f, 0.5f, 0.0f);
        Vector3 position = origPos + new Vector3(0.0f, 0.5f, 0.0f);
        CameraController.Instance.TransitionView(lookAt, position, _cameraUpTime, 0.0f);
        yield return new WaitForSeconds(_cameraUpTime);

        lookAt = _target.transform.position;
        // The drop is measured from wherever the camera is when this runs: it moves 4 down while
        // turning toward the target's position.
        position = CameraController.Instance.GetCurrentPosition() + new Vector3(0.0f, -4.0f, 0.0f);
        CameraController.Instance.TransitionView(lookAt, position, _cameraSwatTime, 0.0f);
    }

    private IEnumerator Camera_FollowSwatter_Megazord(Vector3 origLookAt)
    {
        yield return new WaitForSeconds(_cameraTravelTime + _cameraWaitTime);

        Vector3 lookAt = origLookAt + new Vector3(0.0f, 0.5f, 0.0f);
        // In megazord battles only the look-at point moves; the camera position stays where it is.
        CameraController.Instance.TransitionLookAt(lookAt, _cameraUpTime);
        yield return new WaitForSeconds(_cameraUpTime);

        lookAt = _target.transform.position + new Vector3(0.0f, 0.8f, 0.0f);
        CameraController.Instance.TransitionLookAt(lookAt, _cameraSwatTime);
    }
}
