/*
 * Follows the same flow as the other ice attacks, but with one hand. It runs a delayed charge on
 * the five right-hand fingers, then throws one arced ice ball from the right hand at 1.0 s. The
 * ball's arrival triggers the hit and the detonation through TargetReached. CalculateTotalTime
 * scales _travelTime in place for megazord battles, so the flight and the camera follow share the
 * scaled value.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Attack_iceage5 : Attack_Base
{

    string _attackAnimation = "iceage_atk_5";
    string _attackSound = "Audio/BattleSfx/iceage_atk_5";

    float _attackAnimTime = 1.0f;


    float _travelTime = 0.9f;


    float _extraAnimationPad = 1.0f;

    /// <summary>
    /// Example: 1.0 + 0.9 + 1.0 = 2.9 s normally; in a megazord battle _travelTime becomes 0.9 ×
    /// 1.55 = 1.395 and the total is 3.395 s.
    /// </summary>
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
        // Only the update that first reaches 1.0 s passes both tests, so exactly one ball is
        // thrown per crossing.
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
        // Charges start 0.3 s in, 0.7 s before the ball is thrown at _attackAnimTime.
        yield return new WaitForSeconds(0.3f);

        float start = 0.0f;
        float end = 1.0f;

        IceageAttackComponents.SpawnIceballChargeFinger(_actor, start, end, BattleCharacter.boneEnum.bone_fingerRight_1);
        IceageAttackComponents.SpawnIceballChargeFinger(_actor, start, end, BattleCharacter.boneEnum.bone_fingerRight_2);
        IceageAttackComponents.SpawnIceballChargeFinger(_actor, start, end, BattleCharacter.boneEnum.bone_fingerRight_3);
        IceageAttackComponents.SpawnIceballChargeFinger(_actor, start, end, BattleCharacter.boneEnum.bone_fingerRight_4);
        IceageAttackComponents.SpawnIceballChargeFinger(_actor, start, end, BattleCharacter.boneEnum.bone_fingerRight_5);
        yield break;
    }

    private void StartAttackAnimation()
    {
        _actor.SendMessage("AnimateToAttack", _attackAnimation);
    }

    private void SpawnProjectile()
    {

        Camera_FollowAttack(_travelTime);

        // Passing false keeps the arc at the fixed arcY of 2.0 rather than a random one.
        IceageAttackComponents.SpawnArcedIceBallProjectile(_travelTime, _actor, _target, BattleCharacter.boneEnum.bone_rightHand, TargetReached, false);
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
