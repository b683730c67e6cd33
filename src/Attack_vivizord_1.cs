/*
 * Runs a single-volley attack. StartAttack lights 0.7 s power-up effects on both hands and the
 * head, then starts the animation and sound. When the timeline crosses 0.45 s, three punch
 * projectiles leave those bones with equal 1.085 s flights. Each arriving projectile is destroyed,
 * but only the first hits the target and spawns the detonation.
 */
using UnityEngine;

public class Attack_vivizord_1 : Attack_Base 
{

	//**
	//** Timings
	//**
	float _attackAnimTime = 0.45f;
	float _travelTime = 1.0849999f;
	
	//**
	//** Variables
	//**
	bool detonationHit;
	string _attackAnimation = "vivizord_atk_1";
	string _attackSound = "Audio/BattleSfx/vivizord_atk_1";
	float _extraAnimationPad = 1.0f;
	
	protected override float CalculateTotalTime() {
		// Launch time, flight and a 1 s pad: 0.45 + 1.085 + 1.0 ≈ 2.535 s.
		return _attackAnimTime + _travelTime + _extraAnimationPad;
	}
	
	protected override void StartAttack() {
		StartPowerUp();
		StartAttackAnimation();
		_actor.GetComponent<BattleCharacter>().PlaySfx(_attackSound);
	}
	
	protected override void TriggerElements(float lastTime, float currentTime) {
		if(lastTime < _attackAnimTime && currentTime >= _attackAnimTime) {
			SpawnProjectile();
		}
	}
	
	//**
	//** Start Attack Helpers
	//**
	
	
	void StartPowerUp() {
		Camera_RemoveStrafe(_totalTime*0.7f);
		VivizordAttackComponents.PunchKickPowerUp(_actor, 0, 0.7f, BattleCharacter.boneEnum.bone_rightHand);
		VivizordAttackComponents.PunchKickPowerUp(_actor, 0, 0.7f, BattleCharacter.boneEnum.bone_leftHand);
		VivizordAttackComponents.PunchKickPowerUp(_actor, 0, 0.7f, BattleCharacter.boneEnum.bone_vivizordHead);
	}
	
	void StartAttackAnimation() {
		_actor.SendMessage("AnimateToAttack", _attackAnimation);
	}
	
	
	//**
	//** Spawn Projectile
	//**
	void SpawnProjectile() {
		// All three projectiles share one flight time, so one camera follow covers the volley.
		Camera_FollowAttack(_travelTime);
		VivizordAttackComponents.SpawnPunchProjectile(_travelTime, _actor, _target, BattleCharacter.boneEnum.bone_rightHand, TargetReached);
		VivizordAttackComponents.SpawnPunchProjectile(_travelTime, _actor, _target, BattleCharacter.boneEnum.bone_leftHand, TargetReached);
		VivizordAttackComponents.SpawnPunchProjectile(_travelTime, _actor, _target, BattleCharacter.boneEnum.bone_vivizordHead, TargetReached);
	}
	
	//**
	//** TargetReached
	//**
	public void TargetReached(GameObject projectile) {
		Destroy(projectile);
		SpawnDetonation();
	}
	
	private void SpawnDetonation() {
		// The flag turns three near-simultaneous arrivals into a single hit and detonation.
		if(detonationHit == false) {
			detonationHit = true;
			HitTarget();
			VivizordAttackComponents.SpawnDetonation(_target);
		}
	}
}
