/*
 * Fires the longest single blaster shot. The power-up is requested with 0.8 and 0.8, and the
 * projectile launches as the timeline passes 1.7 s and flies 1.55 s. The hit and the blast then
 * land at the target. Total time is fixed at 1.7 + 1.55 + 1.0 = 4.25 s.
 */
using UnityEngine;

public class Attack_megazordBlaster4 : Attack_Base
{
    string _attackAnimation = "megazord_atk_blaster_4";
    string _attackSound = "Audio/BattleSfx/megazord_atk_blaster_4";

    float _attackAnimTime = 1.7f;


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
        // Compares against the previous update's time, so the shot fires once, on the update that
        // first reaches 1.7 s.
        if (lastTime < _attackAnimTime &&
            currentTime >= _attackAnimTime)
        {
            SpawnProjectile();
        }
    }

    private void StartPowerUp()
    {
        Camera_RemoveStrafe(0.7f * _totalTime);
        MegazordAttackComponents.SpawnPowerUpBlaster(_actor, _magnitude, 0.8f, 0.8f, BattleCharacter.boneEnum.bone_megaBlaster);
    }

    private void StartAttackAnimation()
    {
        _actor.SendMessage("AnimateToAttack", _attackAnimation);
    }

    private void SpawnProjectile()
    {
        Camera_FollowAttack(_travelTime);

        // The blaster bone serves as both the launch point and the power-up site, so the shot
        // leaves from where the power-up was spawned.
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
        MegazordAttackComponents.SpawnBlasterDetonation(_magnitude, _target.transform.position);
    }
}
