/*
 * Fires a single blaster shot with a later charge. The power-up is requested with the arguments
 * 0.55 and 0.45, and the projectile leaves at 1.1 s and flies 1.55 s. On arrival the target takes
 * the hit and a blast spawns at its position. Total time is a fixed 1.1 + 1.55 + 1.0 = 3.65 s,
 * with no megazord adjustment.
 */
using UnityEngine;

public class Attack_megazordBlaster3 : Attack_Base
{
    string _attackAnimation = "megazord_atk_blaster_3";
    string _attackSound = "Audio/BattleSfx/megazord_atk_blaster_3";

    float _attackAnimTime = 1.1f;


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
        MegazordAttackComponents.SpawnPowerUpBlaster(_actor, _magnitude, 0.55f, 0.45f, BattleCharacter.boneEnum.bone_megaBlaster);
    }

    private void StartAttackAnimation()
    {
        _actor.SendMessage("AnimateToAttack", _attackAnimation);
    }

    private void SpawnProjectile()
    {

        Camera_FollowAttack(_travelTime);

        // TargetReached is the arrival callback, so HitTarget runs when the shot lands rather than
        // when it is fired.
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
