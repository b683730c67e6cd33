/*
 * Performs the slowest single claw strike. A power-up on the claw bone starts 0.7 s in, and one
 * untilted projectile leaves at 1.8 s and flies 1.24 s. On arrival the target takes the hit and a
 * claw detonation spawns at its position. Total time is fixed at 1.8 + 1.24 + 1.0 = 4.04 s.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Attack_megazordClaw4 : Attack_Base
{
    string _attackAnimation = "megazord_atk_claw_4";
    string _attackSound = "Audio/BattleSfx/megazord_atk_claw_4";

    float _attackAnimTime = 1.8f;


    float _travelTime = 1.24f;


    float _extraAnimationPad = 1.0f;

    protected override float CalculateTotalTime()
    {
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
            SpawnProjectile();
        }
    }

    private void StartPowerUp()
    {
        Camera_RemoveStrafe(0.7f * _totalTime);

        StartCoroutine(PowerUpCoroutine());
    }

    IEnumerator PowerUpCoroutine()
    {
        // The power-up starts 0.7 s in, 1.1 s before the claw is thrown, and is passed 1.4 as its
        // duration.
        yield return new WaitForSeconds(0.7f);

        MegazordAttackComponents.SpawnPowerUpClaw(_actor, _magnitude, 0.0f, 1.4f, BattleCharacter.boneEnum.bone_megaClaw);
    }

    private void StartAttackAnimation()
    {
        _actor.SendMessage("AnimateToAttack", _attackAnimation);
    }

    private void SpawnProjectile()
    {
        Camera_FollowAttack(_travelTime);

        // Zero Euler angles give the identity rotation, so unlike the triple claw attack this
        // projectile is not tilted.
        Quaternion flipRot = Quaternion.Euler(new Vector3(0, 0, 0));
        MegazordAttackComponents.SpawnClawProjectile(_travelTime, _magnitude, flipRot, _actor, _target, TargetReached);
    }

    public void TargetReached(GameObject projectile)
    {
        // The projectile is stopped first; then damage is applied and the blast is placed at the
        // target's current position.
        MegazordAttackComponents.DestroyClawPojectile(projectile);
        SpawnDetonation();
    }

    private void SpawnDetonation()
    {
        HitTarget();
        MegazordAttackComponents.SpawnClawDetonation(_magnitude, _target.transform.position);
    }
}
