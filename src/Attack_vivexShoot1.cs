/*
 * Fires a blaster shot. StartAttack enables the blaster on the actor and starts the animation and
 * sound, and TriggerElements launches the blaster projectile once the clock passes 1.15. On
 * arrival the projectile goes to DestroyBlasterPojectile, the hit and detonation follow, and the
 * blaster is disabled again.
 */
using UnityEngine;

public class Attack_vivexShoot1 : Attack_Base 
{
	string _attackAnimation = "vivex_atk_shoot_1";
	private string _attackSound = "Audio/BattleSfx/vivex_atk_shoot_1";
	private float _attackAnimTime = 1.15f;
	private float _travelTime = 0.7f;
	private float _extraAnimationPad = 1f;
	
	protected override float CalculateTotalTime()
	{		
		// 1.15 + 0.7 + 1 = 2.85 seconds.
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
		AddSaber();
	}
	
	private void StartAttackAnimation()
	{
		_actor.SendMessage("AnimateToAttack", _attackAnimation);
	}
	
		private void AddSaber()
	{
		// BroadcastMessage reaches the actor and all its children, so whichever of them handles
		// EnableBlaster responds.
		_actor.BroadcastMessage("EnableBlaster");
	}
	
	private void RemoveSaber()
	{
		_actor.BroadcastMessage("DisableBlaster");
	}
	
	private void SpawnProjectile()
	{
		Camera_FollowAttack(_travelTime);
		VivexAttackComponents.SpawnBlasterProjectile(_travelTime, _actor, _target, TargetReached);
	}
	
	public void TargetReached(GameObject projectile)
	{		
		VivexAttackComponents.DestroyBlasterPojectile(projectile);
		SpawnDetonation();
		// Runs last, keeping the blaster enabled until after the hit.
		RemoveSaber();
	}
	
	private void SpawnDetonation()
	{
		HitTarget();
		VivexAttackComponents.SpawnBlasterDetonation(_target);
	}
}
