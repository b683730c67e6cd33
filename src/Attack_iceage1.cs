/*
 * Fires a two-handed ice attack. StartAttack starts ice charges on all ten finger bones and begins
 * the animation and sound, TriggerElements launches one ice ball from each hand at the 1.1 s mark,
 * and both balls report their arrival to TargetReached. Only the first arrival applies the hit and
 * spawns the detonation, which a flag on the instance tracks.
 */
using UnityEngine;

public class Attack_iceage1 : Attack_Base
{
    private string _attackAnimation = "iceage_atk_1";

    private string _attackSound = "Audio/BattleSfx/iceage_atk_1";

    private float _attackAnimTime = 1.1f;

    private float _travelTime = 0.6f;

    private float _extraAnimationPad = 1.0f;

    /// <summary>
    /// Set by the first projectile to arrive, so the second one cannot hit the target again.
    /// </summary>
    private bool detonationSpawned = false;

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

        // All ten finger charges share these same start and end values.
        float start = 0.0f;
        float end = 1.4f;

        //left hand
        IceageAttackComponents.SpawnIceballChargeFinger(_actor, start, end, BattleCharacter.boneEnum.bone_fingerLeft_1);
        IceageAttackComponents.SpawnIceballChargeFinger(_actor, start, end, BattleCharacter.boneEnum.bone_fingerLeft_2);
        IceageAttackComponents.SpawnIceballChargeFinger(_actor, start, end, BattleCharacter.boneEnum.bone_fingerLeft_3);
        IceageAttackComponents.SpawnIceballChargeFinger(_actor, start, end, BattleCharacter.boneEnum.bone_fingerLeft_4);
        IceageAttackComponents.SpawnIceballChargeFinger(_actor, start, end, BattleCharacter.boneEnum.bone_fingerLeft_5);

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

        // Both balls share one flight time and the same arrival callback.
        IceageAttackComponents.SpawnIceBallProjectile(_travelTime, _actor, _target, BattleCharacter.boneEnum.bone_leftHand, TargetReached);
        IceageAttackComponents.SpawnIceBallProjectile(_travelTime, _actor, _target, BattleCharacter.boneEnum.bone_rightHand, TargetReached);
    }

    public void TargetReached(GameObject projectile)
    {
        // Each ball is destroyed whether or not it is the one that triggers the hit.
        IceageAttackComponents.DestroyIceBallPojectile(projectile);

        // Later arrivals return here, so HitTarget runs once per attack instance.
        if(detonationSpawned)
        {
            return;
        }

        detonationSpawned = true;

        SpawnDetonation();
    }

    private void SpawnDetonation()
    {
        HitTarget();

        IceageAttackComponents.SpawnIceballDetonation(_target);
    }
}
