/*
 * Ranger saber attack with two blades. The first leaves at 0.95 s and is given extra flight time.
 * The second leaves at 1.55 s with the normal 0.6 s. Both nominally arrive at 2.15 s. Only the
 * second arrival hits the target, spawns the detonation and removes the saber. The first arrival
 * only destroys its blade. The camera follows just the second. Total: 1.55 + 0.6 + 1 = 3.15 s.
 */
using UnityEngine;

public class Attack_rangerSaber7 : Attack_Base
{
	private string _attackAnimation = "ranger_atk_saber_7";
	private string _attackSound = "Audio/BattleSfx/ranger_atk_saber_7";
	private float _attackAnimTime1 = .95f;
	private float _attackAnimTime2 = 1.55f;
	private float _travelTime = .6f;
	private float _extraAnimationPad = 1f;

	protected override float CalculateTotalTime()
	{
		// Built from the later threshold, since the last projectile leaves at 1.55 s.
		return _attackAnimTime2 + _travelTime + _extraAnimationPad;
	}

	protected override void StartAttack()
	{
		StartPowerUp();		
		StartAttackAnimation();
        _actor.GetComponent<BattleCharacter>().PlaySfx(_attackSound);
	}

	protected override void TriggerElements(float lastTime, float currentTime)
	{
		// The two checks are independent. If one update spans both 0.95 and 1.55, both blades
		// spawn in that call, first one first.
		if ( lastTime < _attackAnimTime1 && currentTime >= _attackAnimTime1 ) { SpawnProjectile1(); }
		if ( lastTime < _attackAnimTime2 && currentTime >= _attackAnimTime2 ) { SpawnProjectile2(); }
	}

	private void StartPowerUp()
	{
		// If _totalTime is 3.15 s, this is about 2.2 s.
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
		saberTransform.Rotate(new Vector3(0, 10, 0));
	}

	private void RemoveSaber()
	{
		_actor.BroadcastMessage("DisableSaber");
		BattleCharacter character = _actor.GetComponent<BattleCharacter>();
		Transform saberTransform = character.GetBoneGameobject(BattleCharacter.boneEnum.bone_saber).transform;
		saberTransform.Rotate(new Vector3(0, -10, 0));
	}

	private void SpawnProjectile1()
	{
		// 0.6 + (1.55 − 0.95) = 1.2 s, so the blade spawned at 0.95 s lands at 2.15 s together
		// with the second.
		float projectileTime = _travelTime + (_attackAnimTime2 - _attackAnimTime1);
		Quaternion rotation = Quaternion.Euler(new Vector3(-100, 0, 0));
		RangerAttackComponents.SpawnBladeProjectile(projectileTime, _color, _color2, _magnitude, rotation, _actor, _target, TargetReached1);
	}

	private void SpawnProjectile2()
	{
		float travelTime = _travelTime;
		// The camera follows only this blade, which ends the attack.
		Camera_FollowAttack(travelTime);
		Quaternion rotation = Quaternion.Euler(new Vector3(-80, 0, 0));
		RangerAttackComponents.SpawnBladeProjectile(travelTime, _color, _color2, _magnitude, rotation, _actor, _target, TargetReached2);
	}

	public void TargetReached1(GameObject projectile)
	{
		// No damage here, so the target is hit once per attack.
		RangerAttackComponents.DestroySaberPojectile(projectile);
	}

	public void TargetReached2(GameObject projectile)
	{
		RangerAttackComponents.DestroySaberPojectile(projectile);
		SpawnDetonation();
		// The saber's -10° yaw undoes AddSaber's +10° on the same bone.
		RemoveSaber();
	}

	private void SpawnDetonation()
	{
		HitTarget();
		RangerAttackComponents.SpawnSwordDetonation(_color, _color2, _magnitude, _target);
	}

}
