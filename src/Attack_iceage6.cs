/*
 * Kicks one ice ball from the right foot. A charge effect on the foot starts at once, the ball
 * leaves when the timeline crosses 0.6 s, and its arrival runs the hit and detonation through
 * TargetReached. Megazord battles stretch _travelTime from 0.6 to 0.93, giving a total of 2.53 s
 * instead of 2.2 s.
 */
using UnityEngine;

public class Attack_iceage6 : Attack_Base
{
    string _attackAnimation = "iceage_atk_6";
    string _attackSound = "Audio/BattleSfx/iceage_atk_6";
    float _attackAnimTime = 0.6f;

    float _travelTime = 0.6f;

    float _extraAnimationPad = 1.0f;

    protected override float CalculateTotalTime()
    {
        if (BattleScene.Instance && BattleScene.Instance.IsMegazordBattle())
        {
            _travelTime *= 1.55f;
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
        if (lastTime < _attackAnimTime &&
            currentTime >= _attackAnimTime)
        {
            SpawnProjectile();
        }
    }

    private void StartPowerUp()
    {
        Camera_RemoveStrafe(0.7f * _totalTime);
        // No coroutine is used here, so the charge is parented to the foot at the same moment the
        // animation starts.
        IceageAttackComponents.SpawnIceballCharge(_actor, 0.0f, 1.1f, BattleCharacter.boneEnum.bone_rightFoot);
    }

    private void StartAttackAnimation()
    {
        _actor.SendMessage("AnimateToAttack", _attackAnimation);
    }

    private void SpawnProjectile()
    {

        Camera_FollowAttack(_travelTime);
        // Launch point and charge share the right-foot bone, so the ball appears where the charge
        // was shown.
        IceageAttackComponents.SpawnIceBallProjectile(_travelTime, _actor, _target, BattleCharacter.boneEnum.bone_rightFoot, TargetReached);
    }

    public void TargetReached(GameObject projectile)
    {
        IceageAttackComponents.DestroyIceBallPojectile(projectile);
        SpawnDetonation();
    }

    private void SpawnDetonation()
    {
        HitTarget();
        IceageAttackComponents.SpawnIceballDetonation(_target);
    }
}
