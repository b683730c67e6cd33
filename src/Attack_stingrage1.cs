/*
 * Runs one stingrage attack: three lightning charges glow on the staff while the attack animation
 * and sound start. When the attack clock first passes _attackAnimTime, eight lightning projectiles
 * fly from the staff tip to _target. Each projectile calls TargetReached on arrival, but only the
 * first arrival applies HitTarget and the detonation, guarded by detonationSpawned; the rest are
 * only cleared away. CalculateTotalTime sets the attack length and stretches travel in megazord
 * battles.
 */
using UnityEngine;

public class Attack_stingrage1 : Attack_Base 
{
	/// <summary>
	/// Set by the first TargetReached call so that eight arriving projectiles produce a single
	/// HitTarget and detonation.
	/// </summary>
	private bool detonationSpawned;

	private string _attackAnimation = "stingrage_atk_1";
	private string _attackSound = "Audio/BattleSfx/stingrage_atk_1";
	private float _attackAnimTime = .9f;
	/// <summary>
	/// Scaled in place by CalculateTotalTime in megazord battles, so SpawnProjectile and
	/// Camera_FollowAttack later use the scaled value.
	/// </summary>
	private float _travelTime = .6f;
	private float _extraAnimationPad = 1f;

	protected override float CalculateTotalTime()
	{
		if (BattleScene.Instance && BattleScene.Instance.IsMegazordBattle())
		{
			_travelTime *= 1.55f;	// special case for megazord battles
		}
		// Normal battle: 0.9 + 0.6 + 1 = 2.5 s; megazord battle: travel becomes 0.6 × 1.55 = 0.93,
		// giving 2.83 s.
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
		// True only for the call whose step crosses 0.9 s, for example lastTime 0.88 and
		// currentTime 0.91, so the volley spawns once even when a frame skips past the mark.
		if(lastTime < _attackAnimTime && currentTime >= _attackAnimTime)
			SpawnProjectile();
	}

	private void StartPowerUp()
	{
		Camera_RemoveStrafe(.7f * _totalTime);
		StingrageAttackComponents.SpawnLightningCharge(_actor, 0, 2, BattleCharacter.boneEnum.bone_stingrageStaffLeft);
		StingrageAttackComponents.SpawnLightningCharge(_actor, 0, 2, BattleCharacter.boneEnum.bone_stingrageStaffMiddle);
		StingrageAttackComponents.SpawnLightningCharge(_actor, 0, 2, BattleCharacter.boneEnum.bone_stingrageStaffRight);
	}

	private void StartAttackAnimation()
	{
		_actor.SendMessage("AnimateToAttack", _attackAnimation);
	}

	private void SpawnProjectile()
	{
		Camera_FollowAttack(_travelTime);
		StingrageAttackComponents.SpawnLightningProjectile(_travelTime, _actor, _target, BattleCharacter.boneEnum.bone_stingrageStaffTip, TargetReached);
		// Each of the remaining seven adds a random 0–0.15 s to its travel, so their arrivals
		// trail the first projectile, which lands at exactly _travelTime.
		StingrageAttackComponents.SpawnLightningProjectile(_travelTime + UnityEngine.Random.Range(0f, .15f), _actor, _target, BattleCharacter.boneEnum.bone_stingrageStaffTip, TargetReached);
		StingrageAttackComponents.SpawnLightningProjectile(_travelTime + UnityEngine.Random.Range(0f, .15f), _actor, _target, BattleCharacter.boneEnum.bone_stingrageStaffTip, TargetReached);
		StingrageAttackComponents.SpawnLightningProjectile(_travelTime + UnityEngine.Random.Range(0f, .15f), _actor, _target, BattleCharacter.boneEnum.bone_stingrageStaffTip, TargetReached);
		StingrageAttackComponents.SpawnLightningProjectile(_travelTime + UnityEngine.Random.Range(0f, .15f), _actor, _target, BattleCharacter.boneEnum.bone_stingrageStaffTip, TargetReached);
		StingrageAttackComponents.SpawnLightningProjectile(_travelTime + UnityEngine.Random.Range(0f, .15f), _actor, _target, BattleCharacter.boneEnum.bone_stingrageStaffTip, TargetReached);
		StingrageAttackComponents.SpawnLightningProjectile(_travelTime + UnityEngine.Random.Range(0f, .15f), _actor, _target, BattleCharacter.boneEnum.bone_stingrageStaffTip, TargetReached);
		StingrageAttackComponents.SpawnLightningProjectile(_travelTime + UnityEngine.Random.Range(0f, .15f), _actor, _target, BattleCharacter.boneEnum.bone_stingrageStaffTip, TargetReached);
	}

	public void TargetReached(GameObject projectile)
	{
		StingrageAttackComponents.DestroyLightningPojectile(projectile);

		if(detonationSpawned)
			return;

		detonationSpawned = true;
		
		SpawnDetonation();
	}

	private void SpawnDetonation()
	{
		HitTarget();
		StingrageAttackComponents.SpawnLightningDetonation(_target);
	}
}
