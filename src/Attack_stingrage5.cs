/*
 * Kick attack: a charge effect builds on the right foot with a 1.8 s duration. At 1.1 s a kick
 * projectile launches from that foot and travels to _target, where the first arrival calls
 * HitTarget and spawns a kick detonation.
 */
using UnityEngine;

public class Attack_stingrage5 : Attack_Base 
{
	private bool detonationSpawned;

	private string _attackAnimation = "stingrage_atk_5";
	private string _attackSound = "Audio/BattleSfx/stingrage_atk_5";
	private float _attackAnimTime = 1.1f;
	private float _travelTime = .6f;
	private float _extraAnimationPad = 1f;

	protected override float CalculateTotalTime()
	{
		if (BattleScene.Instance && BattleScene.Instance.IsMegazordBattle())
		{
			_travelTime *= 1.55f;	// special case for megazord battles
		}
		// 1.1 + 0.6 + 1 = 2.7 s normally, or 3.03 s in a megazord battle, where travel grows to
		// 0.93 s.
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
			SpawnProjectile();
	}

	private void StartPowerUp()
	{
		Camera_RemoveStrafe(.7f * _totalTime);
		StingrageAttackComponents.SpawnKickCharge(_actor, 0, 1.8f, BattleCharacter.boneEnum.bone_rightFoot);
	}

	private void StartAttackAnimation()
	{
		_actor.SendMessage("AnimateToAttack", _attackAnimation);
	}

	private void SpawnProjectile()
	{
		Camera_FollowAttack(_travelTime);
		// Launches from the right foot bone, the same bone the charge was attached to.
		StingrageAttackComponents.SpawnKickProjectile(_travelTime, _actor, _target, BattleCharacter.boneEnum.bone_rightFoot, TargetReached);
	}

	public void TargetReached(GameObject projectile)
	{
		StingrageAttackComponents.DestroyKickPojectile(projectile);

		if(detonationSpawned)
			return;

		detonationSpawned = true;
		
		SpawnDetonation();
	}

	private void SpawnDetonation()
	{
		HitTarget();
		StingrageAttackComponents.SpawnKickDetonation(_target);
	}
}
