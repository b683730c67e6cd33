/*
 * Fires a single blaster shot. A power-up on the blaster bone starts the attack, and one
 * projectile leaves at 0.73 s and travels 1.55 s. On arrival the target takes the hit and a
 * detonation spawns at its position. Unlike the ice attacks there is no megazord scaling, so the
 * total is always 0.73 + 1.55 + 1.0 = 3.28 s.
 */
using UnityEngine;

public class Attack_megazordBlaster1 : Attack_Base
{ 
    string _attackAnimation = "megazord_atk_blaster_1";
    string _attackSound = "Audio/BattleSfx/megazord_atk_blaster_1";

    float _attackAnimTime = 0.73f;


    float _travelTime = 1.55f;


    float _extraAnimationPad = 1.0f;

    protected override float CalculateTotalTime()
    {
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
        // The same _magnitude is passed to the power-up, the projectile and the detonation.
        MegazordAttackComponents.SpawnPowerUpBlaster(_actor, _magnitude, 0.0f, 0.55f, BattleCharacter.boneEnum.bone_megaBlaster);
    }

    private void StartAttackAnimation()
    {
        _actor.SendMessage("AnimateToAttack", _attackAnimation);
    }

    private void SpawnProjectile()
    {

        Camera_FollowAttack(_travelTime);

        MegazordAttackComponents.SpawnBlasterProjectile(_travelTime, _magnitude, _actor, _target, BattleCharacter.boneEnum.bone_megaBlaster, TargetReached);
    }

    public void TargetReached(GameObject projectile)
    {
        MegazordAttackComponents.DestroyBlasterPojectile(projectile);
        SpawnDetonation();
    }

    private void SpawnDetonation()
    {
        HitTarget();
        // The detonation uses the target's position at the moment of arrival, not at launch.
        MegazordAttackComponents.SpawnBlasterDetonation(_magnitude, _target.transform.position);
    }
}
