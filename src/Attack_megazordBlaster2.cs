/*
 * Fires three blaster shots at 0.55, 1.40 and 2.20 s, with travel times chosen so that all three
 * arrive together. Only the first arrival applies the hit and the detonation. The camera follows
 * the middle shot. Timing lives in static fields that are computed once per type.
 */
using UnityEngine;

public class Attack_megazordBlaster2 : Attack_Base
{
    /// <summary>
    /// Shared by all three projectiles and set by the first one that reaches TargetReached.
    /// </summary>
    bool detonationSpawned;

    string _attackAnimation = "megazord_atk_blaster_2";
    string _attackSound = "Audio/BattleSfx/megazord_atk_blaster_2";

    static float _attackAnimTime = 0.55f;
    static float _attackAnimTime2 = 1.40f;
    static float _attackAnimTime3 = 2.20f;

    /// <summary>
    /// Static initializers run in textual order, so these must stay below the times they read.
    /// Worked: shootDuration = 2.20 − 0.55 = 1.65, _travelTime ≈ 2.735, _travelTime2 = 2.735 − 0.85
    /// = 1.885, _travelTime3 = 1.885 − 0.80 = 1.085, so every shot lands at 3.285 s.
    /// </summary>
    static float shootDuration = _attackAnimTime3 - _attackAnimTime;
    static float _travelTime = shootDuration + 1.0849999f;
    static float _travelTime2 = _travelTime - (_attackAnimTime2 - _attackAnimTime);
    static float _travelTime3 = _travelTime2 - (_attackAnimTime3 - _attackAnimTime2);

    float _extraAnimationPad = 1.0f;

    protected override float CalculateTotalTime()
    {
        // Uses the first shot's flight: 0.55 + 2.735 + 1.0 = 4.285 s, which ends 1.0 s after all
        // three land.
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
            // Each check is independent, so a long frame crossing two marks spawns both shots in
            // the same update.
            SpawnProjectile(_travelTime);
        }

        if(lastTime < _attackAnimTime2 && 
            currentTime >= _attackAnimTime2)
        {
            SpawnProjectileWithCam(_travelTime2);
        }

        if (lastTime < _attackAnimTime3 &&
            currentTime >= _attackAnimTime3)
        {
            SpawnProjectile(_travelTime3);
        }
    }

    private void StartPowerUp()
    {
        Camera_RemoveStrafe(0.7f * _totalTime);
        MegazordAttackComponents.SpawnPowerUpBlaster(_actor, _magnitude, 0.1f, 2.0f, BattleCharacter.boneEnum.bone_megaBlaster);
    }

    private void StartAttackAnimation()
    {
        _actor.SendMessage("AnimateToAttack", _attackAnimation);
    }

    private void SpawnProjectileWithCam(float travelTime)
    {
        Camera_FollowAttack(travelTime);
        MegazordAttackComponents.SpawnBlasterProjectile(travelTime, _magnitude, _actor, _target, BattleCharacter.boneEnum.bone_megaBlaster, TargetReached); 
    }

    private void SpawnProjectile(float travelTime)
    {
        MegazordAttackComponents.SpawnBlasterProjectile(travelTime, _magnitude, _actor, _target, BattleCharacter.boneEnum.bone_megaBlaster, TargetReached);
    }

    public void TargetReached(GameObject projectile)
    {
        MegazordAttackComponents.DestroyBlasterPojectile(projectile);
        //This ensures three projectiles only hit once.
        if (detonationSpawned)
            return;

        detonationSpawned = true;
        SpawnDetonation();
    }

    private void SpawnDetonation()
    {
        HitTarget();
        MegazordAttackComponents.SpawnBlasterDetonation(_magnitude, _target.transform.position);
    }
}
