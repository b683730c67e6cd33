/*
 * Runs a right-hand punch. StartAttack starts the power-up with 0.2 and 1, the animation and the
 * sound at once. TriggerElements launches a punch projectile from the right hand when the clock
 * passes 0.95, and the arrival callback removes it and lands the hit.
 */
using UnityEngine;

public class Attack_vivexPunch2 : Attack_Base 
{		
	private string _attackAnimation = "vivex_atk_punch_2";
	private string _attackSound = "Audio/BattleSfx/vivex_atk_punch_2";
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
		VivexAttackComponents.PunchKickPowerUp(_actor, 0.2f, 1f, BattleCharacter.boneEnum.bone_rightHand);
	}
	
	private void StartAttackAnimation()
	{
		_actor.SendMessage("AnimateToAttack", _attackAnimation);
	}
	
	private void SpawnProjectile()
	{
		Camera_FollowAttack(_travelTime);
		VivexAttackComponents.SpawnPunchProjectile(_travelTime, _actor, _target, BattleCharacter.boneEnum.bone_rightHand, TargetReached);
	}
	
	public void TargetReached(GameObject projectile)
	{
		// Destroy is called on the object passed back by the arrival callback, and then the hit
		// and detonation follow.
		GameObject.Destroy(projectile);
		SpawnDetonation();
	}
	
	private void SpawnDetonation()
	{
		HitTarget();
		VivexAttackComponents.SpawnPunchDetonation(_target);
	}
}
