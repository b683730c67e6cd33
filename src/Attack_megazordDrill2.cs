/*
 * Runs one drill attack on a timeline. At start it spawns a drill power-up, plays the attack
 * animation and plays the sound. Once elapsed time crosses _attackAnimTime, it launches a drill
 * projectile from the drill bone toward _target. On arrival, TargetReached destroys the
 * projectile, applies the hit and spawns a detonation at the target.
 */
using UnityEngine;

public class Attack_megazordDrill2 : Attack_Base {

    private string _attackAnimation = "megazord_atk_drill_2";
    private string _attackSound = "Audio/BattleSfx/megazord_atk_drill_2";
    private float _attackAnimTime = 0.65f;
    private float _travelTime = 1.55f;
    private float _extraAnimationPad = 1f;


    //Intialization
    protected override float CalculateTotalTime()
    {
        // Adds the three phases: 0.65 + 1.55 + 1 = 3.2 seconds.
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
        // Fires only on the tick whose interval spans 0.65. With lastTime 0.6 and currentTime 0.7
        // it spawns once; on the next tick lastTime is 0.7, so it cannot fire again, even after a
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
        MegazordAttackComponents.SpawnPowerUpDrill(_actor, _magnitude, 0.4f, 0.65f, BattleCharacter.boneEnum.bone_megaDrill);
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
