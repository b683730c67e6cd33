/*
 * Fires five small blaster shots from the staff tip at 0.7, 0.9, 1.1, 1.3 and 1.5 s into the
 * attack, with travel times chosen so that all of them land close to the same moment. Small
 * blaster charges glow on three staff bones during the wind-up. The first shot to reach _target
 * triggers the single HitTarget and detonation.
 */
using UnityEngine;

public class Attack_stingrage2 : Attack_Base 
{
	private static float _attackAnimTime = .7f;
	private static float _attackAnimTime2 = .9f;
	private static float _attackAnimTime3 = 1.1f;
	private static float _attackAnimTime4 = 1.3f;
	private static float _attackAnimTime5 = 1.5f;

	/// <summary>
	/// Static initializers run in declaration order, so each travel time must come after the values
	/// it reads. shootDuration = 1.1 − 0.7 = 0.4 and _travelTime = 1.05, so shot one lands at 0.7 +
	/// 1.05 = 1.75 s.
	/// </summary>
	private static float shootDuration = _attackAnimTime3 - _attackAnimTime;
	private static float _travelTime = shootDuration + .65f;
	/// <summary>
	/// Shot two loses the full gap to its later launch: 1.05 − 0.2 = 0.85, so it also lands at 1.75
	/// s. Later shots subtract only 90% of the gap, giving 0.67, 0.49 and 0.31, which land at 1.77,
	/// 1.79 and 1.81 s.
	/// </summary>
	private static float _travelTime2 = _travelTime - (_attackAnimTime2 - _attackAnimTime);
	private static float _travelTime3 = _travelTime2 - .9f * (_attackAnimTime3 - _attackAnimTime2);
	private static float _travelTime4 = _travelTime3 - .9f * (_attackAnimTime4 - _attackAnimTime3);
	private static float _travelTime5 = _travelTime4 - .9f * (_attackAnimTime5 - _attackAnimTime4);

	private string _attackAnimation = "stingrage_atk_2";
	private string _attackSound = "Audio/BattleSfx/stingrage_atk_2";
	private bool detonationSpawned;

	private float _extraAnimationPad = 1f;

	protected override float CalculateTotalTime()
	{
		// 0.7 + 1.05 + 1 = 2.75 s. Megazord battles get no scaling here, since the travel times
		// are static.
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
		if(lastTime < _attackAnimTime && currentTime >= _attackAnimTime)
			SpawnProjectile(_travelTime);
		if(lastTime < _attackAnimTime2 && currentTime >= _attackAnimTime2)
		{
			SpawnProjectile(_travelTime2);
			Camera_FollowAttack(_travelTime2);
		}
		if(lastTime < _attackAnimTime3 && currentTime >= _attackAnimTime3)
			SpawnProjectile(_travelTime3);
		if(lastTime < _attackAnimTime4 && currentTime >= _attackAnimTime4)
			SpawnProjectile(_travelTime4);
		if(lastTime < _attackAnimTime5 && currentTime >= _attackAnimTime5)
			SpawnProjectile(_travelTime5);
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

	private void SpawnProjectile(float travelTime)
	{
		StingrageAttackComponents.SpawnBlasterProjectile_Small(travelTime, _actor, _target, BattleCharacter.boneEnum.bone_stingrageStaffTip, TargetReached);
	}

	public void TargetReached(GameObject projectile)
	{
		StingrageAttackComponents.DestroyBlasterPojectile(projectile);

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
