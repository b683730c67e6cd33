/*
 * Runs a single blaster shot. At start it charges the blaster tip and plays the animation and
 * sound. When the attack clock crosses _attackAnimTime it launches one projectile that the camera
 * follows, and the projectile's arrival hits the target and spawns a detonation.
 * CalculateTotalTime adds the fire time, the flight time and a padding second.
 */
using UnityEngine;

/// <summary>
/// Attack 1
/// </summary>
public class Attack_sledge1 : Attack_Base
{
	string _attackAnimation = "sledge_atk_1";
	string _attackSound = "Audio/BattleSfx/sledge_atk_1";
	float _attackAnimTime = 1.0f;
	float _travelTime = 0.6f;
    float _extraAnimationPad = 1f;
    bool detonationSpawned = false;

    protected override float CalculateTotalTime()
    {
        // In a Megazord battle the flight time grows from 0.6 to 0.93 s, so the total is 2.93 s
        // instead of 2.6 s. The field itself is scaled, so the new value stays on this instance.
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

        SledgeAttackComponents.SpawnBlasterCharge(_actor, 0f, 2.2f,
            BattleCharacter.boneEnum.bone_sledgeBlasterTip);
    }

    void StartAttackAnimation()
	{
		_actor.SendMessage("AnimateToAttack", _attackAnimation);
	}

	void SpawnProjectile()
	{
        Camera_FollowAttack(_travelTime);
        SledgeAttackComponents.SpawnBlasterProjectile(_travelTime, _actor, _target,
            BattleCharacter.boneEnum.bone_sledgeBlasterTip, TargetReached);
    }

	public void TargetReached(GameObject projectile)
	{
        SledgeAttackComponents.DestroyBlasterPojectile(projectile);

        // The arriving projectile is always destroyed, but only the first arrival hits the target
        // and detonates.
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
        SledgeAttackComponents.SpawnBlasterDetonation(_target);
    }
}
