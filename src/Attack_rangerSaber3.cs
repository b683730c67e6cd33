/*
 * Ranger saber attack with no bone tilt. The saber is only enabled at the start and disabled on
 * impact. A -50° pitched blade flies for 0.6 s from 0.78 s, and arrival triggers the hit and
 * detonation. Total time is 0.78 + 0.6 + 1 = 2.38 s.
 */
using UnityEngine;

public class Attack_rangerSaber3 : Attack_Base
{
	private string _attackAnimation = "ranger_atk_saber_3";
	private string _attackSound = "Audio/BattleSfx/ranger_atk_saber_3";
	private float _attackAnimTime = .78f;
	private float _travelTime = .6f;
	private float _extraAnimationPad = 1f;

	protected override float CalculateTotalTime()
	{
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
		// Spawns once when the interval crosses 0.78 s.
		if ( lastTime < _attackAnimTime && currentTime >= _attackAnimTime ) { SpawnProjectile(); }
	}

	private void StartPowerUp()
	{
		// At a 2.38 s total this is about 1.67 s.
		Camera_RemoveStrafe(.7f*_totalTime);
		AddSaber();
	}

	private void StartAttackAnimation()
	{
		// SendMessage reaches components on the actor itself only, unlike the BroadcastMessage
		// calls that also reach children.
		_actor.SendMessage("AnimateToAttack", _attackAnimation);
	}

	private void AddSaber()
	{
		_actor.BroadcastMessage("EnableSaber");
	}

	private void RemoveSaber()
	{
		_actor.BroadcastMessage("DisableSaber");
	}

	private void SpawnProjectile()
	{
		Camera_FollowAttack(_travelTime);
		Quaternion rotation = Quaternion.Euler(new Vector3(-50, 0, 0));
		RangerAttackComponents.SpawnBladeProjectile(_travelTime, _color, _color2, _magnitude, rotation, _actor, _target, TargetReached);
	}

	public void TargetReached(GameObject projectile)
	{
		RangerAttackComponents.DestroySaberPojectile(projectile);
		// HitTarget runs inside SpawnDetonation, before the saber disappears.
		SpawnDetonation();
		RemoveSaber();
	}

	private void SpawnDetonation()
	{
		HitTarget();
		RangerAttackComponents.SpawnSwordDetonation(_color, _color2, _magnitude, _target);
	}

}
