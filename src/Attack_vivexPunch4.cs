/*
 * Runs the quick left-hand punch. StartAttack starts the power-up, animation and sound, and
 * TriggerElements launches the punch projectile after only 0.45 seconds. The projectile's arrival
 * destroys it, applies the hit and spawns the punch detonation.
 */
using UnityEngine;

public class Attack_vivexPunch4 : Attack_Base 
{		
	private string _attackAnimation = "vivex_atk_punch_4";
	private string _attackSound = "Audio/BattleSfx/vivex_atk_punch_4";
	private float _attackAnimTime = 0.45f;
	private float _travelTime = 0.7f;
	private float _extraAnimationPad = 1f;
	
	protected override float CalculateTotalTime()
	{		
		// 0.45 + 0.7 + 1 = 2.15 seconds, the shortest of the five punches.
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
		// Fires once, on the frame that first reaches 0.45.
		if (lastTime < _attackAnimTime && currentTime >= _attackAnimTime)
		{
			SpawnProjectile();
		}
	}
	
	private void StartPowerUp()
	{
		Camera_RemoveStrafe(0.7f * _totalTime);
		VivexAttackComponents.PunchKickPowerUp(_actor, 0.2f, 0.7f, BattleCharacter.boneEnum.bone_leftHand);
	}
	
	private void StartAttackAnimation()
	{
		_actor.SendMessage("AnimateToAttack", _attackAnimation);
	}
	
	private void SpawnProjectile()
	{
		Camera_FollowAttack(_travelTime);
		VivexAttackComponents.SpawnPunchProjectile(_travelTime, _actor, _target, BattleCharacter.boneEnum.bone_leftHand, TargetReached);
	}
	
	/// <summary>
	/// TargetReached is public and is handed to the spawner as the arrival callback.
	/// </summary>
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
