/*
 * Runs one ranger punch attack. StartAttack spawns a power-up effect on the left hand, starts the
 * animation and plays the sound. When the animation time is crossed, TriggerElements launches a
 * projectile from the left hand toward the target. The projectile's arrival calls TargetReached,
 * which removes the projectile, applies the hit and spawns the punch detonation.
 */
using UnityEngine;

public class Attack_rangerPunch3 : Attack_Base
{
    // specific attack info
    private string _attackAnimation = "ranger_atk_punch_3";
    private string _attackSound = "Audio/BattleSfx/ranger_atk_punch_3";
    private float _attackAnimTime = 0.45f;
    private float _travelTime = 0.7f;
    private float _extraAnimationPad = 1f;

    protected override float CalculateTotalTime()
    {
        // 0.45 + 0.7 + 1 = 2.15 seconds: wind-up, flight, then a pad after impact.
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
        // Fires once, on the tick whose interval crosses 0.45 seconds, even when frames skip past
        // it.
        if (lastTime < _attackAnimTime && currentTime >= _attackAnimTime)
        {
            SpawnProjectile();
        }
    }
    private void StartPowerUp()
    {
        Camera_RemoveStrafe( 0.7f * _totalTime );
        // The two numbers are passed to the helper unchanged; the power-up and the projectile both
        // use the left hand.
        RangerAttackComponents.SpawnPowerUpPunch(_actor, _color, _color2, _magnitude, 0.2f, 1.0f, BattleCharacter.boneEnum.bone_leftHand);
    }
    private void StartAttackAnimation()
    {
        _actor.SendMessage("AnimateToAttack",_attackAnimation);
    }

    private void SpawnProjectile()
    {
        Camera_FollowAttack(_travelTime);
        RangerAttackComponents.SpawnPunchProjectile(_travelTime, _color, _color2, _magnitude,_actor, _target, BattleCharacter.boneEnum.bone_leftHand, this.TargetReached );
    }
    /// <summary>
    /// The projectile is removed first; the hit is then applied before the effect spawns.
    /// </summary>
    public void TargetReached(GameObject projectile)
    {
        RangerAttackComponents.DestroyPunchPojectile(projectile);
        SpawnDetonation();
    }
    private void SpawnDetonation()
    {
        HitTarget();
        RangerAttackComponents.SpawnPunchDetonation(_color, _color2, _magnitude, _target);
    }
}
