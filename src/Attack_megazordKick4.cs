/*
 * Runs one kick attack on a timeline. At start it plays the attack animation and sound and starts
 * a coroutine that spawns the kick power-up on the right foot after a delay. Once elapsed time
 * crosses _attackAnimTime, it launches a kick projectile toward _target. On arrival, TargetReached
 * removes the projectile, applies the hit and spawns a detonation at the target.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class Attack_megazordKick4 : Attack_Base
{
    private string _attackAnimation = "megazord_atk_kick_4";
    private string _attackSound = "Audio/BattleSfx/megazord_atk_kick_4";
    private float _attackAnimTime = 0.9f;
    private float _travelTime = 1.0849999f;
    private float _extraAnimationPad = 1f;


    //Intialization
    protected override float CalculateTotalTime()
    {
        // Adds the three phases: 0.9 + 1.0849999 + 1, about 2.985 seconds.
        return _attackAnimTime + _travelTime + _extraAnimationPad;
    }

    //Startings
    protected override void StartAttack()
    {
        StartPowerUp();
        StartAttackAnimation();
        _actor.GetComponent<BattleCharacter>().PlaySfx(_attackSound);
    }

    //Triggers
    protected override void TriggerElements(float lastTime, float currentTime)
    {
        // Fires only on the tick whose interval spans 0.9. With lastTime 0.88 and currentTime 0.92
        // it spawns once; on the next tick lastTime is 0.92, so it cannot fire again.
        if (lastTime < _attackAnimTime && currentTime >= _attackAnimTime)
        {
            SpawnProjectile();
        }
    }

    //Powerups
    private void StartPowerUp()
    {
        Camera_RemoveStrafe(0.7f * _totalTime);

        StartCoroutine(PowerUpCoroutine());
    }

    /// <summary>
    /// Waits 0.4 seconds after StartPowerUp before spawning the power-up, so it appears 0.5 seconds
    /// before the projectile launches at 0.9.
    /// </summary>
    IEnumerator PowerUpCoroutine()
    { 
        yield return new WaitForSeconds(0.4f);
        MegazordAttackComponents.SpawnPowerUpKick(_actor, _magnitude, 0f, 0.65f, BattleCharacter.boneEnum.bone_rightFoot);
    }

    //Animations
    private void StartAttackAnimation()
    {
        _actor.SendMessage("AnimateToAttack", _attackAnimation);
    }

    //Projectiles
    private void SpawnProjectile()
    {
        Camera_FollowAttack(_travelTime);
        MegazordAttackComponents.SpawnKickProjectile(_travelTime, _magnitude, _actor, _target, BattleCharacter.boneEnum.bone_rightFoot, TargetReached);
    }
    /// <summary>
    /// Public because it is the arrival callback given to SpawnKickProjectile.
    /// </summary>
    public void TargetReached(GameObject projectile)
    {
        MegazordAttackComponents.DestroyKickPojectile(projectile);
        SpawnDetonation();
    }

    //Detonation
    private void SpawnDetonation()
    {
        HitTarget();
        MegazordAttackComponents.SpawnKickDetonation(_magnitude, _target.transform.position);
    }
}
