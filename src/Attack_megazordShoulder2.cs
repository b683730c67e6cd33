/*
 * Runs one shoulder attack on a timeline. At start it spawns a shoulder power-up at the tRexHead
 * bone, plays the attack animation and plays the sound. Once elapsed time crosses _attackAnimTime,
 * it fires a shoulder projectile from that bone toward _target. On arrival, TargetReached destroys
 * the projectile, applies the hit and spawns a detonation at the target.
 */
using UnityEngine;

public class Attack_megazordShoulder2 : Attack_Base {

    private string _attackAnimation = "megazord_atk_shoulder_2";
    private string _attackSound = "Audio/BattleSfx/megazord_atk_shoulder_2";
    private float _attackAnimTime = 1.25f;
    private float _travelTime = 2.1699998f;
    private float _extraAnimationPad = 1f;


    //Intialization
    protected override float CalculateTotalTime()
    {
        // Adds the three phases: 1.25 + 2.1699998 + 1, about 4.42 seconds.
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
        // Fires only on the tick whose interval spans 1.25. With lastTime 1.23 and currentTime
        // 1.27 it spawns once; on the next tick lastTime is 1.27, so it cannot fire again, even
        // after a large time step.
        if (lastTime < _attackAnimTime && currentTime >= _attackAnimTime)
        {
            SpawnProjectile();
        }
    }

    //Powerups
    private void StartPowerUp()
    {
        Camera_RemoveStrafe(0.7f * _totalTime);
        MegazordAttackComponents.SpawnPowerUpShoulder(_actor, _magnitude, 0.5f, 1.35f, BattleCharacter.boneEnum.bone_tRexHead);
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
        MegazordAttackComponents.SpawnShoulderProjectile(_travelTime, _magnitude, _actor, _target, BattleCharacter.boneEnum.bone_tRexHead, TargetReached);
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
