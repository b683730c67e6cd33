/*
 * Ranger saber attack variant. The saber bone is yawed 10° while the saber is shown. The
 * projectile is launched at 0.6 s, pitched -50°. The hit lands on arrival. Scheduled time is 0.6 +
 * 0.6 + 1 = 2.2 s: wind-up, flight, then a pad so effects can finish.
 */
using UnityEngine;

public class Attack_rangerSaber2 : Attack_Base
{
	private string _attackAnimation = "ranger_atk_saber_2";
	private string _attackSound = "Audio/BattleSfx/ranger_atk_saber_2";
	private float _attackAnimTime = .6f;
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
        // Plays after the animation request, using the actor's BattleCharacter.
        _actor.GetComponent<BattleCharacter>().PlaySfx(_attackSound);
	}

	protected override void TriggerElements(float lastTime, float currentTime)
	{
		// The half-open test (lastTime, currentTime] makes the spawn happen at most once even if
		// frames overshoot 0.6 s.
		if ( lastTime < _attackAnimTime && currentTime >= _attackAnimTime ) { SpawnProjectile(); }
	}

	private void StartPowerUp()
	{
		// If _totalTime is 2.2 s, the camera stops strafing for about 1.54 s.
		Camera_RemoveStrafe(.7f*_totalTime);
		AddSaber();
	}

	private void StartAttackAnimation()
	{
		_actor.SendMessage("AnimateToAttack", _attackAnimation);
	}

	private void AddSaber()
	{
		_actor.BroadcastMessage("EnableSaber");
		BattleCharacter character = _actor.GetComponent<BattleCharacter>();
		Transform saberTransform = character.GetBoneGameobject(BattleCharacter.boneEnum.bone_saber).transform;
		// A single-axis yaw of 10° that RemoveSaber cancels exactly with -10°.
		saberTransform.Rotate(new Vector3(0, 10, 0));
	}

	private void RemoveSaber()
	{
		_actor.BroadcastMessage("DisableSaber");
		BattleCharacter character = _actor.GetComponent<BattleCharacter>();
		Transform saberTransform = character.GetBoneGameobject(BattleCharacter.boneEnum.bone_saber).transform;
		saberTransform.Rotate(new Vector3(0, -10, 0));
	}

	private void SpawnProjectile()
	{
		Camera_FollowAttack(_travelTime);
		Quaternion rotation = Quaternion.Euler(new Vector3(-50, 0, 0));
		// Flight lasts the same 0.6 s that the camera follows, so the camera tracks the whole
		// flight.
		RangerAttackComponents.SpawnBladeProjectile(_travelTime, _color, _color2, _magnitude, rotation, _actor, _target, TargetReached);
	}

	public void TargetReached(GameObject projectile)
	{
		RangerAttackComponents.DestroySaberPojectile(projectile);
		SpawnDetonation();
		// Disabling after detonation keeps the saber visible through the impact.
		RemoveSaber();
	}

	private void SpawnDetonation()
	{
		HitTarget();
		RangerAttackComponents.SpawnSwordDetonation(_color, _color2, _magnitude, _target);
	}

}
