/*
 * Ranger saber attack that enables the saber, plays its animation and sound, and at 1.03 s fires a
 * blade pitched 20°. The camera follows the 0.6 s flight. Arrival destroys the projectile, hits
 * the target, spawns a detonation and disables the saber. The scheduled length is 1.03 + 0.6 + 1 =
 * 2.63 s.
 */
using UnityEngine;

public class Attack_rangerSaber5 : Attack_Base
{
	private string _attackAnimation = "ranger_atk_saber_5";
	private string _attackSound = "Audio/BattleSfx/ranger_atk_saber_5";
	private float _attackAnimTime = 1.03f;
	private float _travelTime = .6f;
	private float _extraAnimationPad = 1f;

	protected override float CalculateTotalTime()
	{
		return _attackAnimTime + _travelTime + _extraAnimationPad;
	}

	protected override void StartAttack()
	{
		// The camera and saber are set up before the animation starts.
		StartPowerUp();		
		StartAttackAnimation();
        _actor.GetComponent<BattleCharacter>().PlaySfx(_attackSound);
	}

	protected override void TriggerElements(float lastTime, float currentTime)
	{
		// Crossing test, e.g. lastTime 1.0 and currentTime 1.05 spawns; the next call, starting at
		// 1.05, does not.
		if ( lastTime < _attackAnimTime && currentTime >= _attackAnimTime ) { SpawnProjectile(); }
	}

	private void StartPowerUp()
	{
		// About 1.84 s if _totalTime holds 2.63.
		Camera_RemoveStrafe(.7f*_totalTime);
		AddSaber();
	}

	private void StartAttackAnimation()
	{
		_actor.SendMessage("AnimateToAttack", _attackAnimation);
	}

	private void AddSaber()
	{
		// BroadcastMessage reaches the actor and all its children, so a saber receiver anywhere in
		// the hierarchy gets it.
		_actor.BroadcastMessage("EnableSaber");
		BattleCharacter character = _actor.GetComponent<BattleCharacter>();
		Transform saberTransform = character.GetBoneGameobject(BattleCharacter.boneEnum.bone_saber).transform;
		saberTransform.Rotate(new Vector3(0, 0, 0));
	}

	private void RemoveSaber()
	{
		_actor.BroadcastMessage("DisableSaber");
		BattleCharacter character = _actor.GetComponent<BattleCharacter>();
		Transform saberTransform = character.GetBoneGameobject(BattleCharacter.boneEnum.bone_saber).transform;
		saberTransform.Rotate(new Vector3(0, 0, 0));
	}

	private void SpawnProjectile()
	{
		Camera_FollowAttack(_travelTime);
		Quaternion rotation = Quaternion.Euler(new Vector3(20, 0, 0));
		RangerAttackComponents.SpawnBladeProjectile(_travelTime, _color, _color2, _magnitude, rotation, _actor, _target, TargetReached);
	}

	public void TargetReached(GameObject projectile)
	{
		// Arrival callback order: remove the blade, deal the hit with its effect, then hide the
		// saber.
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
