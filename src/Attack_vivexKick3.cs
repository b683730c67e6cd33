/*
 * Runs the third right-foot kick, which has the slowest windup of the kicks. StartAttack starts
 * the power-up, animation and sound at once. TriggerElements launches the kick projectile when the
 * clock crosses 1.3, and the projectile's arrival callback clears it and applies the hit.
 */
using UnityEngine;

public class Attack_vivexKick3 : Attack_Base 
{		
	private string _attackAnimation = "vivex_atk_kick_3";
	private string _attackSound = "Audio/BattleSfx/vivex_atk_kick_3";
	private float _attackAnimTime = 1.3f;
	private float _travelTime = 0.7f;
	private float _extraAnimationPad = 1f;
	
	protected override float CalculateTotalTime()
	{		
		// 1.3 + 0.7 + 1 = 3.0 seconds in all.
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
		// True on one frame only, the first whose currentTime reaches 1.3, even if a long frame
		// skips well past it.
		if (lastTime < _attackAnimTime && currentTime >= _attackAnimTime)
		{
			SpawnProjectile();
		}
	}
	
	private void StartPowerUp()
	{
		Camera_RemoveStrafe(0.7f * _totalTime);
		VivexAttackComponents.PunchKickPowerUp(_actor, 0.6f, 0.6f, BattleCharacter.boneEnum.bone_rightFoot);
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
		GameObject.Destroy(projectile);
		SpawnDetonation();
	}
	
	private void SpawnDetonation()
	{
		HitTarget();
		VivexAttackComponents.SpawnKickDetonation(_target);
	}
}
