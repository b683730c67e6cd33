/*
 * Plays a one-shot ice attack. StartAttack starts the power-up, the attack animation and the sound
 * together. TriggerElements runs on each update and launches a single ice ball when the timeline
 * crosses _attackAnimTime. The ball flies for _travelTime, and its arrival calls TargetReached,
 * which stops the ball, applies the hit and spawns the detonation. In megazord battles
 * CalculateTotalTime scales the _travelTime field itself, so the later flight and camera follow
 * use the same longer value.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Attack_iceage4 : Attack_Base
{
    string _attackAnimation = "iceage_atk_4";
    string _attackSound = "Audio/BattleSfx/iceage_atk_4";

    float _attackAnimTime = 2.10f;

    float _travelTime = 0.6f;

    float _extraAnimationPad = 1.0f;

    /// <summary>
    /// Example: normally 2.10 + 0.6 + 1.0 = 3.70 s; in a megazord battle _travelTime becomes 0.6 ×
    /// 1.55 = 0.93 and the total is 4.03 s.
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
        // Fires only on the update whose interval spans 2.10 s, e.g. lastTime 2.08 and currentTime
        // 2.12, so the projectile spawns once even though this runs every update.
        if(lastTime < _attackAnimTime &&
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
        // The ten finger charges appear 1.0 s in, well before the projectile leaves at 2.10 s.
        yield return new WaitForSeconds(1.0f);

        float start = 0.0f;
        float end = 1.2f;

        IceageAttackComponents.SpawnIceballChargeFinger(_actor, start, end, BattleCharacter.boneEnum.bone_fingerLeft_1);
        IceageAttackComponents.SpawnIceballChargeFinger(_actor, start, end, BattleCharacter.boneEnum.bone_fingerLeft_2);
        IceageAttackComponents.SpawnIceballChargeFinger(_actor, start, end, BattleCharacter.boneEnum.bone_fingerLeft_3);
        IceageAttackComponents.SpawnIceballChargeFinger(_actor, start, end, BattleCharacter.boneEnum.bone_fingerLeft_4);
        IceageAttackComponents.SpawnIceballChargeFinger(_actor, start, end, BattleCharacter.boneEnum.bone_fingerLeft_5);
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
        // TargetReached is passed as the arrival callback, and the ball leaves from the left-hand
        // bone.
        IceageAttackComponents.SpawnIceBallProjectile(_travelTime, _actor, _target, BattleCharacter.boneEnum.bone_leftHand, TargetReached);
    }

    public void TargetReached(GameObject projectile)
    {
        // The projectile is stopped before HitTarget and the detonation run, so damage lines up
        // with the visible impact.
        IceageAttackComponents.DestroyIceBallPojectile(projectile);
        SpawnDetonation();
    }

    private void SpawnDetonation()
    {
        HitTarget();
        IceageAttackComponents.SpawnIceballDetonation(_target);
    }
}
