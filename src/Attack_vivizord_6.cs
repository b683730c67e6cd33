/*
 * Runs a four-hit tail attack. The tail tip glows for 2 s while the animation and sound play. A
 * kick projectile leaves the tail tip at 0.65, 1.05, 1.45 and 1.85 s, with flight times worked
 * back from the last shot so all four arrive together. The first arrival hits the target and
 * spawns the detonation, and every arrival destroys its projectile.
 */
using UnityEngine;

public class Attack_vivizord_6 : Attack_Base 
{

	//**
	//** Timings
	//**
	static float _attackAnimTime1 = 0.65f;
	static float _attackAnimTime2 = 1.05f;
	static float _attackAnimTime3 = 1.45f;
	static float _attackAnimTime4 = 1.85f;
	static float _travelTime4 = 0.465f;
	static float _travelTime3 = _travelTime4 + (_attackAnimTime4-_attackAnimTime3);
	static float _travelTime2 = _travelTime3 + (_attackAnimTime3-_attackAnimTime2);
	/// <summary>
	/// Each earlier shot flies 0.4 s longer: 0.465, 0.865, 1.265 and 1.665 s. So 0.65+1.665,
	/// 1.05+1.265, 1.45+0.865 and 1.85+0.465 each come to about 2.315 s.
	/// </summary>
	static float _travelTime1 = _travelTime2 + (_attackAnimTime2-_attackAnimTime1);
	
	//**
	//** Variables
	//**
	bool detonationHit;
	string _attackAnimation = "vivizord_atk_6";
	string _attackSound = "Audio/BattleSfx/vivizord_atk_6";
	float _extraAnimationPad = 1.0f;
	
	protected override float CalculateTotalTime() {
		// Measured from the last launch, whose arrival is shared by all four shots: 1.85 + 0.465 +
		// 1.0 ≈ 3.315 s.
		return _attackAnimTime4 + _travelTime4 + _extraAnimationPad;
	}
	
	protected override void StartAttack() {
		StartPowerUp();
		StartAttackAnimation();
		_actor.GetComponent<BattleCharacter>().PlaySfx(_attackSound);
	}
	
	protected override void TriggerElements(float lastTime, float currentTime) {
		if(lastTime < _attackAnimTime1 && currentTime >= _attackAnimTime1) {
			SpawnProjectile();
		}
		if(lastTime < _attackAnimTime2 && currentTime >= _attackAnimTime2) {
			SpawnProjectile2();
		}
		if(lastTime < _attackAnimTime3 && currentTime >= _attackAnimTime3) {
			SpawnProjectile3();
		}
		if(lastTime < _attackAnimTime4 && currentTime >= _attackAnimTime4) {
			SpawnProjectile4();
		}
	}
	
	//**
	//** Start Attack Helpers
	//**
	
	
	void StartPowerUp() {
		Camera_RemoveStrafe(_totalTime*0.7f);
		// The 2.0 s glow spans all four launches, the last of which is at 1.85 s.
		VivizordAttackComponents.PunchKickPowerUp(_actor, 0, 2.0f, BattleCharacter.boneEnum.bone_vivizordTailTip);
	}
	
	void StartAttackAnimation() {
		_actor.SendMessage("AnimateToAttack", _attackAnimation);
	}
	
	
	//**
	//** Spawn Projectile
	//**
	void SpawnProjectile() {
		// Only the first shot sets the camera follow; its 1.665 s flight covers the whole volley's
		// arrival.
		Camera_FollowAttack(_travelTime1);
		VivizordAttackComponents.SpawnKickProjectile(_travelTime1, _actor, _target, BattleCharacter.boneEnum.bone_vivizordTailTip, TargetReached);
	}
	
	void SpawnProjectile2() {
		VivizordAttackComponents.SpawnKickProjectile(_travelTime2, _actor, _target, BattleCharacter.boneEnum.bone_vivizordTailTip, TargetReached);
	}
	
	void SpawnProjectile3() {
		VivizordAttackComponents.SpawnKickProjectile(_travelTime3, _actor, _target, BattleCharacter.boneEnum.bone_vivizordTailTip, TargetReached);
	}
	
	void SpawnProjectile4() {
		VivizordAttackComponents.SpawnKickProjectile(_travelTime4, _actor, _target, BattleCharacter.boneEnum.bone_vivizordTailTip, TargetReached);
	}
	
	//**
	//** TargetReached
	//**
	public void TargetReached(GameObject projectile) {
		Destroy(projectile);
		SpawnDetonation();
	}
	
	private void SpawnDetonation() {
		if(detonationHit == false) {
			detonationHit = true;
			HitTarget();
			VivizordAttackComponents.SpawnDetonation(_target);
		}
	}
}
