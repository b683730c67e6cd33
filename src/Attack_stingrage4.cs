/*
 * Blaster attack with a single projectile. Small blaster charges appear on three staff bones as
 * the animation and sound start. At 0.75 s one full-size blaster shot leaves the staff tip, and
 * the camera follows it to _target, where it hits and detonates.
 */
using UnityEngine;

public class Attack_stingrage4 : Attack_Base 
{
	private bool detonationSpawned;

	private string _attackAnimation = "stingrage_atk_4";
	private string _attackSound = "Audio/BattleSfx/stingrage_atk_4";
	private float _attackAnimTime = .75f;
	private float _travelTime = .6f;
	private float _extraAnimationPad = 1f;

	protected override float CalculateTotalTime()
	{
		if (BattleScene.Instance && BattleScene.Instance.IsMegazordBattle())
		{
			_travelTime *= 1.55f;	// special case for megazord battles
		}
		// 0.75 + 0.6 + 1 = 2.35 s, or 0.75 + 0.93 + 1 = 2.68 s in a megazord battle.
		return (_attackAnimTime + _travelTime + _extraAnimationPad);
	}

	protected override void StartAttack()
	{
		StartPowerUp();
		StartAttackAnimation();

		_actor.GetComponent<BattleCharacter>().PlaySfx(_attackSound);
	}

	protected override void TriggerElements(float lastTime, float currentTime)
	{
		// Spawns the shot once, on the call whose time step crosses 0.75 s.
		if(lastTime < _attackAnimTime && currentTime >= _attackAnimTime)
			SpawnProjectile();
	}

	private void StartPowerUp()
	{
		Camera_RemoveStrafe(.7f * _totalTime);
		StingrageAttackComponents.SpawnBlasterCharge_Small(_actor, 0, 2, BattleCharacter.boneEnum.bone_stingrageStaffLeft);
		StingrageAttackComponents.SpawnBlasterCharge_Small(_actor, 0, 2, BattleCharacter.boneEnum.bone_stingrageStaffMiddle);
		StingrageAttackComponents.SpawnBlasterCharge_Small(_actor, 0, 2, BattleCharacter.boneEnum.bone_stingrageStaffRight);
	}

	private void StartAttackAnimation()
	{
		_actor.SendMessage("AnimateToAttack", _attackAnimation);
	}

	private void SpawnProjectile()
	{
		Camera_FollowAttack(_travelTime);
		StingrageAttackComponents.SpawnBlasterProjectile(_travelTime, _actor, _target, BattleCharacter.boneEnum.bone_stingrageStaffTip, TargetReached);
	}

	public void TargetReached(GameObject projectile)
	{
		StingrageAttackComponents.DestroyBlasterPojectile(projectile);

		// With one projectile, this guard only matters if the callback arrives more than once for
		// this attack.
		if(detonationSpawned)
			return;

		detonationSpawned = true;
		
		SpawnDetonation();
	}

	private void SpawnDetonation()
	{
		HitTarget();
		StingrageAttackComponents.SpawnBlasterDetonation(_target);
	}
}
