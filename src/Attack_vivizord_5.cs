/*
 * Runs a right-foot attack that launches the punch projectile prefab. The foot power-up, animation
 * and sound start together. At 0.45 s the projectile leaves the right foot with a 1.085 s flight,
 * and its arrival destroys it, hits the target and spawns the detonation.
 */
using UnityEngine;

public class Attack_vivizord_5 : Attack_Base 
{

	//**
	//** Timings
	//**
	float _attackAnimTime = 0.45f;
	float _travelTime = 1.0849999f;
	
	//**
	//** Variables
	//**
	string _attackAnimation = "vivizord_atk_5";
	string _attackSound = "Audio/BattleSfx/vivizord_atk_5";
	float _extraAnimationPad = 1.0f;
	
	protected override float CalculateTotalTime() {
		// Sum of launch time, flight and a 1 s pad: about 2.535 s.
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
		VivizordAttackComponents.PunchKickPowerUp(_actor, 0, 0.7f, BattleCharacter.boneEnum.bone_rightFoot);
	}
	
	void StartAttackAnimation() {
		_actor.SendMessage("AnimateToAttack", _attackAnimation);
	}
	
	
	//**
	//** Spawn Projectile
	//**
	void SpawnProjectile() {
		Camera_FollowAttack(_travelTime);
		VivizordAttackComponents.SpawnPunchProjectile(_travelTime, _actor, _target, BattleCharacter.boneEnum.bone_rightFoot, TargetReached);
	}
	
	//**
	//** TargetReached
	//**
	public void TargetReached(GameObject projectile) {
		Destroy(projectile);
		SpawnDetonation();
	}
	
	private void SpawnDetonation() {
		// This runs once per arrival; only one projectile exists, so the target is hit once.
		HitTarget();
		VivizordAttackComponents.SpawnDetonation(_target);
	}
}
