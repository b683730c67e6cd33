/*
 * Runs one right-foot kick on a timeline. StartAttack begins the power-up, the animation and the
 * sound together. TriggerElements launches the projectile once the clock passes _attackAnimTime,
 * and the arrival callback removes the projectile, hits the target and spawns the detonation.
 */
using UnityEngine;

public class Attack_vivexKick1 : Attack_Base 
{		
	private string _attackAnimation = "vivex_atk_kick_1";
	private string _attackSound = "Audio/BattleSfx/vivex_atk_kick_1";
	private float _attackAnimTime = 0.45f;
	private float _travelTime = 0.7f;
	private float _extraAnimationPad = 1f;

	protected override float CalculateTotalTime()
	{		
		// The phases add up: 0.45 + 0.7 + 1 = 2.15 seconds.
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
		// Fires on the crossing frame only: lastTime 0.44 with currentTime 0.46 spawns once, and
		// on the next frame lastTime 0.46 fails the first test.
		if (lastTime < _attackAnimTime && currentTime >= _attackAnimTime)
		{
			SpawnProjectile();
		}
	}
	
	private void StartPowerUp()
	{
		Camera_RemoveStrafe(0.7f * _totalTime);
		VivexAttackComponents.PunchKickPowerUp(_actor, 0f, 0.7f, BattleCharacter.boneEnum.bone_rightFoot);
	}
	
	private void StartAttackAnimation()
	{
		_actor.SendMessage("AnimateToAttack", _attackAnimation);
	}
	
	private void SpawnProjectile()
	{
		Camera_FollowAttack(_travelTime);
		VivexAttackComponents.SpawnKickProjectile(_travelTime, _actor, _target, BattleCharacter.boneEnum.bone_rightFoot, TargetReached);
	}
	
	public void TargetReached(GameObject projectile)
	{
		Destroy(projectile);
		SpawnDetonation();
	}
	
	private void SpawnDetonation()
	{
		HitTarget();
		VivexAttackComponents.SpawnKickDetonation(_target);
	}
}
