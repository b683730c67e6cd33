/*
 * Third stingrage attack, a single lightning volley released at 1.1 s. Lightning charges build on
 * the left, middle and right staff bones while the animation and sound play. Once the attack clock
 * crosses 1.1 s, the camera follows a burst of eight lightning projectiles from the staff tip
 * toward _target. The first projectile to arrive hits and detonates; later ones are only
 * destroyed.
 */
using UnityEngine;

public class Attack_stingrage3 : Attack_Base 
{
	/// <summary>
	/// Latch that limits HitTarget and the detonation to one per attack; without it each of the
	/// eight projectiles would hit.
	/// </summary>
	private bool detonationSpawned;

	private string _attackAnimation = "stingrage_atk_3";
	private string _attackSound = "Audio/BattleSfx/stingrage_atk_3";
	private float _attackAnimTime = 1.1f;
	/// <summary>
	/// Multiplied in place by 1.55 inside CalculateTotalTime in megazord battles; the projectiles
	/// and the camera follow read the result.
	/// </summary>
	private float _travelTime = .6f;
	private float _extraAnimationPad = 1f;

	protected override float CalculateTotalTime()
	{
		if (BattleScene.Instance && BattleScene.Instance.IsMegazordBattle())
		{
			_travelTime *= 1.55f;	// special case for megazord battles
		}
		// Regular: 1.1 + 0.6 + 1 = 2.7 s. Megazord: 1.1 + 0.93 + 1 = 3.03 s.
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
		// Edge test on the previous and current clock values: only the call that steps from below
		// 1.1 s to 1.1 s or beyond spawns the volley.
		if(lastTime < _attackAnimTime && currentTime >= _attackAnimTime)
			SpawnProjectile();
	}

	private void StartPowerUp()
	{
		// Camera strafe is removed for 70% of _totalTime, for example 0.7 × 2.7 = 1.89 s.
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
