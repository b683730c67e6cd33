/*
 * Runs one left-foot kick. The power-up, animation and sound start together, and the projectile
 * leaves the left foot when the clock first reaches 0.9. On arrival the projectile is destroyed
 * before the target is hit and the kick detonation appears.
 */
using UnityEngine;

public class Attack_vivexKick2 : Attack_Base 
{		
	private string _attackAnimation = "vivex_atk_kick_2";
	private string _attackSound = "Audio/BattleSfx/vivex_atk_kick_2";
	private float _attackAnimTime = 0.9f;
	private float _travelTime = 0.7f;
	private float _extraAnimationPad = 1f;

	protected override float CalculateTotalTime()
	{		
		// 0.9 + 0.7 + 1 = 2.6 seconds; _attackAnimTime is both the first phase here and the launch
		// moment in TriggerElements.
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
		VivexAttackComponents.PunchKickPowerUp(_actor, 0.45f, 0.6f, BattleCharacter.boneEnum.bone_leftFoot);
	}
	
	private void StartAttackAnimation()
	{
	    _actor.SendMessage("AnimateToAttack", _attackAnimation);
	}
	
	private void SpawnProjectile()
	{
		Camera_FollowAttack(_travelTime);
		VivexAttackComponents.SpawnKickProjectile(_travelTime, _actor, _target, BattleCharacter.boneEnum.bone_leftFoot, TargetReached);
	}
	
	public void TargetReached(GameObject projectile)
	{
		GameObject.Destroy(projectile);
		SpawnDetonation();
	}
	
	private void SpawnDetonation()
	{
		// The hit is applied before the detonation effect is spawned.
		HitTarget();
		VivexAttackComponents.SpawnKickDetonation(_target);
	}
}
