/*
 * Runs one ranger kick attack. StartAttack spawns a power-up effect on the right foot, starts the
 * animation and plays the sound. When the animation time is crossed, TriggerElements launches a
 * projectile from the right foot toward the target. The projectile's arrival calls TargetReached,
 * which removes the projectile, applies the hit and spawns the kick detonation.
 */
using UnityEngine;

public class Attack_rangerKick5 : Attack_Base
{
    // specific attack info
    private string _attackAnimation = "ranger_atk_kick_5";
    private string _attackSound = "Audio/BattleSfx/ranger_atk_kick_5";
    private float _attackAnimTime = 1.3f;
    private float _travelTime = 0.7f;
    private float _extraAnimationPad = 1f;

    protected override float CalculateTotalTime()
    {
        // 1.3 + 0.7 + 1 = 3.0 seconds: wind-up, flight, then a pad after impact.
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
        // Fires once, on the tick whose interval crosses 1.3 seconds, even when frames skip past
        // it.
        if (lastTime < _attackAnimTime && currentTime >= _attackAnimTime)
        {
            SpawnProjectile();
        }
    }
    private void StartPowerUp()
    {
        Camera_RemoveStrafe( 0.7f * _totalTime );
        // The two numbers are specific to this kick and are passed to the helper unchanged.
        RangerAttackComponents.SpawnPowerUpKick(_actor, _color, _color2, _magnitude, 1.0f, 0.6f, BattleCharacter.boneEnum.bone_rightFoot);
    }
    private void StartAttackAnimation()
    {
        _actor.SendMessage("AnimateToAttack",_attackAnimation);
    }

    private void SpawnProjectile()
    {
        Camera_FollowAttack(_travelTime);
        RangerAttackComponents.SpawnKickProjectile(_travelTime, _color, _color2, _magnitude,_actor, _target, BattleCharacter.boneEnum.bone_rightFoot, this.TargetReached );
    }
    /// <summary>
    /// The projectile is removed first; the hit is then applied before the effect spawns.
    /// </summary>
    public void TargetReached(GameObject projectile)
    {
        RangerAttackComponents.DestroyKickPojectile(projectile);
        SpawnDetonation();
    }
    private void SpawnDetonation()
    {
        HitTarget();
        RangerAttackComponents.SpawnKickDetonation(_color, _color2, _magnitude, _target);
    }
}
