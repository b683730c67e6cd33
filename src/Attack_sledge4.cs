/*
 * Runs a single kick attack from the right foot. Start-up spawns a kick charge on that bone and
 * plays the animation and sound. The first update past 0.7 s launches one kick projectile that the
 * camera follows, and its first reported arrival hits the target and spawns a kick detonation.
 */
using UnityEngine;

/// <summary>
/// Attack 4
/// </summary>
public class Attack_sledge4 : Attack_Base
{
	string _attackAnimation = "sledge_atk_4";
	string _attackSound = "Audio/BattleSfx/sledge_atk_4";
	float _attackAnimTime = 0.7f;
	float _travelTime = 0.6f;
    float _extraAnimationPad = 1f;
    bool detonationSpawned = false;

    protected override float CalculateTotalTime()
    {
        // Megazord battles multiply the stored flight time by 1.55, giving 0.93 s and a total of
        // 0.7 + 0.93 + 1 = 2.63 s instead of 2.3 s.
        if (BattleScene.Instance && BattleScene.Instance.IsMegazordBattle())
            _travelTime *= 1.55f; // We'll need to travel a long way in Megazord battles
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
		if( lastTime < _attackAnimTime && currentTime >= _attackAnimTime )
			SpawnProjectile();
	}

    void StartPowerUp()
	{
        Camera_RemoveStrafe(0.7f * _totalTime); // No strafe, but if we start one, remove it at strafe ratio

        SledgeAttackComponents.SpawnKickCharge(_actor, 0f, 1.5f,
            BattleCharacter.boneEnum.bone_rightFoot);
    }

    void StartAttackAnimation()
	{
		_actor.SendMessage("AnimateToAttack", _attackAnimation);
	}

	void SpawnProjectile()
	{
        Camera_FollowAttack(_travelTime);
        SledgeAttackComponents.SpawnKickProjectile(_travelTime, _actor, _target,
            BattleCharacter.boneEnum.bone_rightFoot, TargetReached);
	}

	public void TargetReached(GameObject projectile)
	{
        SledgeAttackComponents.DestroyKickPojectile(projectile);

        // Every arriving projectile is destroyed, but HitTarget runs only on the first arrival.
        if (detonationSpawned)
        {
            return;
        }

        detonationSpawned = true;
        SpawnDetonation();
    }

	void SpawnDetonation()
	{
        HitTarget();
        SledgeAttackComponents.SpawnKickDetonation(_target);
    }
}
