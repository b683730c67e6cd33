/*
 * Throws three claw projectiles at 0.76, 1.10 and 1.45 s, timed to land at the same moment. Only
 * the first to arrive applies the hit and the claw detonation. A coroutine delays the claw
 * power-up by 0.45 s, and only the middle shot moves the camera. Every shot is tilted −8° about
 * the X axis.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Attack_megazordClaw1 : Attack_Base
{
    /// <summary>
    /// Shared by all three projectiles and set by the first arrival in TargetReached.
    /// </summary>
    bool detonationSpawned;
    string _attackAnimation = "megazord_atk_claw_1";
    string _attackSound = "Audio/BattleSfx/megazord_atk_claw_1";

    static float _attackAnimTime = 0.76f;

    static float _attackAnimTime2 = 1.10f;

    static float _attackAnimTime3 = 1.45f;

    /// <summary>
    /// Evaluated once per type, in order: shootDuration = 1.45 − 0.76 = 0.69, _travelTime ≈ 1.775,
    /// _travelTime2 = 1.775 − 0.34 = 1.435, _travelTime3 = 1.435 − 0.35 = 1.085, so all three land
    /// at 2.535 s.
    /// </summary>
    static float shootDuration = _attackAnimTime3 - _attackAnimTime;
    static float _travelTime = shootDuration + 1.0849999f;
    static float _travelTime2 = _travelTime - (_attackAnimTime2 - _attackAnimTime);
    static float _travelTime3 = _travelTime2 - (_attackAnimTime3 - _attackAnimTime2);

    float _extraAnimationPad = 1.0f;

    protected override float CalculateTotalTime()
    {
        // 0.76 + 1.775 + 1.0 = 3.535 s, one second after the shared landing.
        return _attackAnimTime + _travelTime + _extraAnimationPad;
    }

    protected override void StartAttack()
    {
        StartPowerUp();

        StartAttackAnimation();

        _actor.GetComponent<BattleCharacter>().PlaySfx(_attackSound);
    }

    protected override void TriggerElements(float lastTime, float currentTime)
    {
        if (lastTime < _attackAnimTime &&
            currentTime >= _attackAnimTime)
        {
            SpawnProjectile(_travelTime);
        }

        if (lastTime < _attackAnimTime2 &&
            currentTime >= _attackAnimTime2)
        {
            SpawnProjectileWithCam(_travelTime2);
        }

        if (lastTime < _attackAnimTime3 &&
            currentTime >= _attackAnimTime3)
        {
            SpawnProjectile(_travelTime3);
        }
    }

    private void StartPowerUp()
    {
        Camera_RemoveStrafe(0.7f * _totalTime);
        StartCoroutine(PowerUpCoroutine());
    }

    IEnumerator PowerUpCoroutine()
    {
        // The power-up begins 0.45 s in, before the first shot at 0.76 s.
        yield return new WaitForSeconds(0.45f);

        MegazordAttackComponents.SpawnPowerUpClaw(_actor, _magnitude, 0.0f, 1.65f, BattleCharacter.boneEnum.bone_megaClaw);
    }

    private void StartAttackAnimation()
    {
        _actor.SendMessage("AnimateToAttack", _attackAnimation);
    }


    private void SpawnProjectileWithCam(float travelTime)
    {
        Camera_FollowAttack(travelTime);

        Quaternion flipRot = Quaternion.Euler(new Vector3(-8.0f, 0, 0));
        MegazordAttackComponents.SpawnClawProjectile(travelTime, _magnitude, flipRot, _actor, _target, TargetReached);
    }

    private void SpawnProjectile(float travelTime)
    {

        Quaternion flipRot = Quaternion.Euler(new Vector3(-8.0f, 0, 0));
        // The two shots that skip the camera also pass true as the extra argument; the camera shot
        // omits it.
        MegazordAttackComponents.SpawnClawProjectile(travelTime, _magnitude, flipRot, _actor, _target, TargetReached, true);
    }

    public void TargetReached(GameObject projectile)
    {
        MegazordAttackComponents.DestroyClawPojectile(projectile);
        //This ensures three projectiles only hit once.
        if (detonationSpawned)
            return;

        detonationSpawned = true;
        SpawnDetonation();
    }

    private void SpawnDetonation()
    {
        HitTarget();
        MegazordAttackComponents.SpawnClawDetonation(_magnitude, _target.transform.position);
    }
}
