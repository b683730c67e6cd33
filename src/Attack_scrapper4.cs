/*
 * Kicks a projectile from the actor's right foot at the target. A foot charge effect starts with
 * the attack, and the projectile launches 0.85 s in with the camera following it for its travel
 * time. The first arrival applies the hit and spawns the kick detonation.
 */
using UnityEngine;

public class Attack_scrapper4 : Attack_Base
{
    private bool detonationSpawned;

    private float _attackAnimTime = 0.85f;
    private float _travelTime = 0.6f;

    private string _attackAnimation = "scrapper_atk_4";
    private string _attackSound = "Audio/BattleSfx/scrapper_atk_4";
    private float _extraAnimationPad = 1.0f;

    protected override float CalculateTotalTime()
    {
        // In megazord battles the stored travel time is multiplied by 1.55, from 0.6 to 0.93 s,
        // and SpawnProjectile later uses that larger value too. The total becomes 0.85 + 0.93 +
        // 1.0 = 2.78 s instead of 2.45 s.
        if(BattleScene.Instance && BattleScene.Instance.IsMegazordBattle()) {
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
        if (lastTime < _attackAnimTime && currentTime >= _attackAnimTime)
        {
            SpawnProjectile();
        }
    }

    private void StartPowerUp()
    {
        Camera_RemoveStrafe(0.7f * _totalTime);
        // The charge starts 0.4 s in and lasts 0.5 s on the right foot, the same bone the
        // projectile later starts from.
        ScrapperAttackComponents.SpawnKickCharge(_actor, 0.4f, 0.5f, BattleCharacter.boneEnum.bone_rightFoot);
    }

    private void StartAttackAnimation()
    {
        _actor.SendMessage("AnimateToAttack", _attackAnimation);
    }

    private void SpawnProjectile()
    {
        Camera_FollowAttack(_travelTime);
        ScrapperAttackComponents.SpawnKickProjectile(_travelTime, _actor, _target, BattleCharacter.boneEnum.bone_rightFoot, TargetReached);
    }

    public void TargetReached(GameObject projectile)
    {
        ScrapperAttackComponents.DestroyKickPojectile(projectile);

        if (detonationSpawned)
        {
            return;
        }
        detonationSpawned = true;
        SpawnDetonation();
    }

    private void SpawnDetonation()
    {
        HitTarget();
        ScrapperAttackComponents.SpawnKickDetonation(_target);
    }
}
