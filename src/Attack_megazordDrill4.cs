/*
 * Runs one drill attack on a timeline. At start it spawns a drill power-up, plays the attack
 * animation and plays the sound. Once elapsed time crosses _attackAnimTime, it launches a drill
 * projectile from the drill bone toward _target. On arrival, TargetReached destroys the
 * projectile, applies the hit and spawns a detonation at the target.
 */
using UnityEngine;

public class Attack_megazordDrill4 : Attack_Base {

    private string _attackAnimation = "megazord_atk_drill_4";
    private string _attackSound = "Audio/BattleSfx/megazord_atk_drill_4";
    private float _attackAnimTime = 1.5f;
    private float _travelTime = 1.705f;
    private float _extraAnimationPad = 1f;


    //Intialization
    protected override float CalculateTotalTime()
    {
        // Adds the three phases: 1.5 + 1.705 + 1 = 4.205 seconds.
        return _attackAnimTime + _travelTime + _extraAnimationPad;
    }

    //Startings
    protected override void StartAttack()
    {
        StartPowerUp();
        StartAttackAnimation();
        _actor.GetComponent<BattleCharacter>().PlaySfx(_attackSound);
    }

    //Triggers
    protected override void TriggerElements(float lastTime, float currentTime)
    {
        // Fires only on the tick whose interval spans 1.5. With lastTime 1.48 and currentTime 1.52
        // it spawns once; on the next tick lastTime is 1.52, so it cannot fire again, even after a
        // large time step.
        if (lastTime < _attackAnimTime && currentTime >= _attackAnimTime)
        {
            SpawnProjectile();
        }
    }

    //Powerups
    private void StartPowerUp()
    {
        Camera_RemoveStrafe(0.7f * _totalTime);
        MegazordAttackComponents.SpawnPowerUpDrill(_actor, _magnitude, 0.45f, 1.1f, BattleCharacter.boneEnum.bone_megaDrill);
    }

    //Animations
    private void StartAttackAnimation()
    {
        _actor.SendMessage("AnimateToAttack", _attackAnimation);
    }

    //Projectiles
    private void SpawnProjectile()
    {
        Camera_FollowAttack(_travelTime);
        MegazordAttackComponents.SpawnDrillProjectile(_travelTime, _magnitude, _actor, _target, BattleCharacter.boneEnum.bone_megaDrill, TargetReached);
    }
    /// <summary>
    /// Public because it is handed to SpawnDrillProjectile as the arrival callback. The projectile
    /// is destroyed before the detonation is spawned.
    /// </summary>
    public void TargetReached(GameObject projectile)
    {
        GameObject.Destroy(projectile);
        SpawnDetonation();
    }

    //Detonation
    private void SpawnDetonation()
    {
        HitTarget();
        MegazordAttackComponents.SpawnDrillDetonation(_magnitude, _target.transform.position);
    }
}
