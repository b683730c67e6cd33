/*
 * Runs a left-hand punch. The power-up, animation and sound begin together, and TriggerElements
 * sends a punch projectile from the left hand once the clock crosses 0.95. TargetReached then
 * destroys it, hits the target and spawns the punch detonation.
 */
using UnityEngine;

public class Attack_vivexPunch1 : Attack_Base 
{		
	private string _attackAnimation = "vivex_atk_punch_1";
	private string _attackSound = "Audio/BattleSfx/vivex_atk_punch_1";
	private float _attackAnimTime = 0.95f;
	private float _travelTime = 0.7f;
	private float _extraAnimationPad = 1f;
	
	protected override float CalculateTotalTime()
	{		
		// 0.95 + 0.7 + 1 = 2.65 seconds.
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
		VivexAttackComponents.PunchKickPowerUp(_actor, 0.6f, 0.6f, BattleCharacter.boneEnum.bone_leftHand);
	}
	
	private void StartAttackAnimation()
	{
		_actor.SendMessage("AnimateToAttack", _attackAnimation);
	}
	
	private void SpawnProjectile()
	{
		// The camera follow and the projectile both get the same 0.7 s travel time.
		Camera_FollowAttack(_travelTime);
		// TargetReached is the arrival callback, so the hit waits for the projectile rather than
		// for the clock.
		VivexAttackComponents.SpawnPunchProjectile(_travelTime, _actor, _target, BattleCharacter.boneEnum.bone_leftHand, TargetReached);
	}
	
	public void TargetReached(GameObject projectile)
	{
		GameObject.Destroy(projectile);
		SpawnDetonation();
	}
	
	private void SpawnDetonation()
	{
		HitTarget();
		VivexAttackComponents.SpawnPunchDetonation(_target);
	}
}
