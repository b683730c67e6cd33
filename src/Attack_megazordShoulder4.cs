/*
 * Runs one shoulder attack on a timeline. At start it spawns a shoulder power-up at the tRexTail
 * bone, plays the attack animation and plays the sound. Once elapsed time crosses _attackAnimTime,
 * it fires a shoulder projectile from that same tail bone toward _target. On arrival,
 * TargetReached destroys the projectile, applies the hit and spawns a detonation at the target.
 */
using UnityEngine;

public class Attack_megazordShoulder4 : Attack_Base {

    private string _attackAnimation = "megazord_atk_shoulder_4";
    private string _attackSound = "Audio/BattleSfx/megazord_atk_shoulder_4";
    private float _attackAnimTime = 2.1f;
    private float _travelTime = 2.1699998f;
    private float _extraAnimationPad = 1f;


    //Intialization
    protected override float CalculateTotalTime()
    {
        // Adds the three phases: 2.1 + 2.1699998 + 1, about 5.27 seconds.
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
        // Fires only on the tick whose interval spans 2.1. With lastTime 2.08 and currentTime 2.12
        // it spawns once; on the next tick lastTime is 2.12, so it cannot fire again, even after a
        // large time step.
        if (lastTime < _attackAnimTime && currentTime >= _attackAnimTime)
        {
            SpawnProjectile();
        }
    }

    //Powerups
    private void StartPowerUp()
    {
        Camera_RemoveStrafe(0.7f * _totalTime);
        MegazordAttackComponents.SpawnPowerUpShoulder(_actor, _magnitude, 0.5f, 2f, BattleCharacter.boneEnum.bone_tRexTail);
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
        MegazordAttackComponents.SpawnShoulderProjectile(_travelTime, _magnitude, _actor, _target, BattleCharacter.boneEnum.bone_tRexTail, TargetReached);
    }
    /// <summary>
    /// Public because it is the arrival callback given to SpawnShoulderProjectile.
    /// </summary>
    public void TargetReached(GameObject projectile)
    {
        GameObject.Destroy(projectile);
        SpawnDetonation();
    }

    //Detonation
    private void SpawnDetonation()
    {
        HitTarget();
        MegazordAttackComponents.SpawnShoulderDetonation(_magnitude, _target.transform.position);
    }
}
