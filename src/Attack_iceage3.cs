/*
 * Fires an ice kick. StartAttack starts one ice charge at the right foot bone and begins the
 * animation and sound, TriggerElements launches an ice ball from that same foot at the 0.66 s
 * mark, and the ball's arrival callback destroys it, applies the hit and spawns the detonation.
 */
using UnityEngine;

public class Attack_iceage3 : Attack_Base
{
    private string _attackAnimation = "iceage_atk_3";

    private string _attackSound = "Audio/BattleSfx/iceage_atk_3";

    private float _attackAnimTime = 0.66f;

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
        // The condition holds on a single update, so one ball is launched per attack.
        if(lastTime < _attackAnimTime && currentTime >= _attackAnimTime)
        {
            SpawnProjectile();
        }
    }

    private void StartPowerUp()
    {
        Camera_RemoveStrafe(0.7f * _totalTime);

        IceageAttackComponents.SpawnIceballCharge(_actor, 0.0f, 1.25f, BattleCharacter.boneEnum.bone_rightFoot);
    }

    private void StartAttackAnimation()
    {
        _actor.SendMessage("AnimateToAttack", _attackAnimation);
    }

    private void SpawnProjectile()
    {
        Camera_FollowAttack(_travelTime);
        
        // Starts at the same right-foot bone that the charge was placed on.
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
