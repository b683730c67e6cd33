/*
 * Plays a ranger saber attack. It enables the saber, tilts its bone, starts the attack animation
 * and sound, and launches one blade projectile once the timeline passes 0.65 s. When the
 * projectile reports arrival, the target is hit, a detonation spawns, and the saber is disabled
 * and turned back. The timeline length is 0.65 + 0.6 + 1 = 2.25 s.
 */
using UnityEngine;

public class Attack_rangerSaber1 : Attack_Base
{
	private string _attackAnimation = "ranger_atk_saber_1";
	private string _attackSound = "Audio/BattleSfx/ranger_atk_saber_1";
	private float _attackAnimTime = .65f;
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
        // GetComponent gives null if the actor has no BattleCharacter, so the sound call needs
        // that component on the actor.
        _actor.GetComponent<BattleCharacter>().PlaySfx(_attackSound);
	}

	protected override void TriggerElements(float lastTime, float currentTime)
	{
		// Fires only on the update whose interval crosses 0.65 s, for example lastTime 0.6 and
		// currentTime 0.67. A call whose lastTime is already 0.65 does not fire.
		if ( lastTime < _attackAnimTime && currentTime >= _attackAnimTime ) { SpawnProjectile(); }
	}

	private void StartPowerUp()
	{
		// With _totalTime at 2.25 s, this lasts 0.7 × 2.25 ≈ 1.58 s.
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
		saberTransform.Rotate(new Vector3(-3, 0, 35));
	}

	private void RemoveSaber()
	{
		_actor.BroadcastMessage("DisableSaber");
		BattleCharacter character = _actor.GetComponent<BattleCharacter>();
		Transform saberTransform = character.GetBoneGameobject(BattleCharacter.boneEnum.bone_saber).transform;
		// Applies the negated angles of AddSaber's tilt to the same bone.
		saberTransform.Rotate(new Vector3(3, 0, -35));
	}

	private void SpawnProjectile()
	{
		Camera_FollowAttack(_travelTime);
		Quaternion rotation = Quaternion.Euler(new Vector3(-30, 0, 0));
		RangerAttackComponents.SpawnBladeProjectile(_travelTime, _color, _color2, _magnitude, rotation, _actor, _target, TargetReached);
	}

	public void TargetReached(GameObject projectile)
	{
		// Used as the projectile's arrival callback. The projectile goes first, then damage and
		// detonation, and the saber is removed last.
		RangerAttackComponents.DestroySaberPojectile(projectile);
		SpawnDetonation();
		RemoveSaber();
	}

	private void SpawnDetonation()
	{
		HitTarget();
		RangerAttackComponents.SpawnSwordDetonation(_color, _color2, _magnitude, _target);
	}

}
