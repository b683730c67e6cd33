/*
 * Fires a one-handed ice attack. StartAttack starts ice charges on the five right-hand finger
 * bones and begins the animation and sound, TriggerElements launches a single ice ball from the
 * right hand at the 0.8 s mark, and the ball's arrival callback destroys it, applies the hit and
 * spawns the detonation.
 */
using UnityEngine;

public class Attack_iceage2 : Attack_Base
{
    private string _attackAnimation = "iceage_atk_2";

    private string _attackSound = "Audio/BattleSfx/iceage_atk_2";

    private float _attackAnimTime = 0.8f;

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
        // Camera strafe is dropped for 70% of the base _totalTime before the charges start.
        Camera_RemoveStrafe(0.7f * _totalTime);

        float start = 0.0f;
        float end = 1.4f;

        //right hand
        IceageAttackComponents.SpawnIceballChargeFinger(_actor, start, end, BattleCharacter.boneEnum.bone_fingerRight_1);
        IceageAttackComponents.SpawnIceballChargeFinger(_actor, start, end, BattleCharacter.boneEnum.bone_fingerRight_2);
        IceageAttackComponents.SpawnIceballChargeFinger(_actor, start, end, BattleCharacter.boneEnum.bone_fingerRight_3);
        IceageAttackComponents.SpawnIceballChargeFinger(_actor, start, end, BattleCharacter.boneEnum.bone_fingerRight_4);
        IceageAttackComponents.SpawnIceballChargeFinger(_actor, start, end, BattleCharacter.boneEnum.bone_fingerRight_5);
    }

    private void StartAttackAnimation()
    {
        _actor.SendMessage("AnimateToAttack", _attackAnimation);
    }

    private void SpawnProjectile()
    {
        Camera_FollowAttack(_travelTime);
        
        IceageAttackComponents.SpawnIceBallProjectile(_travelTime, _actor, _target, BattleCharacter.boneEnum.bone_rightHand, TargetReached);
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
