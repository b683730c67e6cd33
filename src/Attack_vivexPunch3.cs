/*
 * Plays a right-hand punch on a timeline. The power-up, animation and sound start in StartAttack,
 * and at 0.95 seconds TriggerElements sends the punch projectile. When it arrives, TargetReached
 * destroys it, calls HitTarget and spawns the punch detonation.
 */
using UnityEngine;

public class Attack_vivexPunch3 : Attack_Base 
{		
	private string _attackAnimation = "vivex_atk_punch_3";
	private string _attackSound = "Audio/BattleSfx/vivex_atk_punch_3";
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
		// A frame from 0.9 to 0.97 launches; a frame from 0.97 to 1.0 does not, so only one
		// projectile leaves.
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
		GameObject.Destroy(projectile);
		SpawnDetonation();
	}
	
	private void SpawnDetonation()
	{
		HitTarget();
		VivexAttackComponents.SpawnPunchDetonation(_target);
	}
}
