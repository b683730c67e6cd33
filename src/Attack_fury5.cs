/*
 * Plays a sword attack in three timed phases: StartAttack charges the weapon and starts the
 * animation and sound, TriggerElements launches a spinning blade once the animation time is
 * crossed, and TargetReached, the blade's arrival callback, destroys the blade, applies the hit
 * and spawns the detonation. The total time is the animation time plus the flight time plus a
 * one-second pad.
 */
using UnityEngine;

public class Attack_fury5 : Attack_Base
{
    private string _attackAnimation = "fury_atk_5";

    private string _attackSound = "Audio/BattleSfx/fury_atk_5";

    private float _attackAnimTime = 1.0f;

    private float _travelTime = 0.6f;

    private float _extraAnimationPad = 1.0f;

    protected override float CalculateTotalTime()
    {
        if(BattleScene.Instance && BattleScene.Instance.IsMegazordBattle())
        {
            _travelTime = _travelTime * 1.55f;
        }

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
        if(lastTime < _attackAnimTime && currentTime >= _attackAnimTime)
        {
            SpawnProjectile();
        }
    }

    private void StartPowerUp()
    {
        Camera_RemoveStrafe(0.7f * _totalTime);

        FuryAttackComponents.SpawnSwordCharge(_actor, 0.0f, 1.8f);
    }

    private void StartAttackAnimation()
    {
        _actor.SendMessage("AnimateToAttack", _attackAnimation);
    }

    private void SpawnProjectile()
    {
        Camera_FollowAttack(_travelTime);

        Quaternion projectileRotation = Quaternion.Euler(new Vector3(-90.0f, 180.0f, 0.0f));
        FuryAttackComponents.SpawnBladeProjectile(_travelTime, projectileRotation, _actor, _target, TargetReached);
    }

    public void TargetReached(GameObject projectile)
    {
        Destroy(projectile);

        SpawnDetonation();
    }

    private void SpawnDetonation()
    {
        HitTarget();

        FuryAttackComponents.SpawnSwordDetonation(_target);
    }
}
