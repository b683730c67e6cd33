/*
 * Runs a three-shot blaster attack on the timeline the base class steps through TriggerElements.
 * The attack starts by broadcasting EnableBlaster, playing the animation and playing the sound.
 * One small projectile is spawned at 1.3, 1.6 and 1.9 s, each with a shorter flight. The first
 * arrival hits the target, spawns the detonation and broadcasts DisableBlaster.
 */
using UnityEngine;

public class Attack_vivexShoot2 : Attack_Base 
{

	//**
	//** Timings
	//**
	static float _attackAnimTime = 1.3f;
	static float _attackAnimTime2 = 1.6f;
	static float _attackAnimTime3 = 1.9f;
	static float shootDuration = _attackAnimTime3-_attackAnimTime;
	static float _travelTime = shootDuration + 0.5f;
	static float _travelTime2 = _travelTime - (_attackAnimTime2-_attackAnimTime);
	/// <summary>
	/// Each flight is shorter by the 0.3 s gap between shots: 1.1, 0.8 and 0.5 s, so shots fired at
	/// 1.3, 1.6 and 1.9 s all land near 2.4 s.
	/// </summary>
	static float _travelTime3 = _travelTime2 - (_attackAnimTime3-_attackAnimTime2);
	
	//**
	//** Variables
	//**
	bool detonationSpawned;
	string _attackAnimation = "vivex_atk_shoot_2";
	string _attackSound = "Audio/BattleSfx/vivex_atk_shoot_2";
	float _extraAnimationPad = 1.0f;
	
	protected override float CalculateTotalTime() {
		return _attackAnimTime + _travelTime + _extraAnimationPad;
	}
	
	protected override void StartAttack() {
		StartPowerUp();
		StartAttackAnimation();
		_actor.GetComponent<BattleCharacter>().PlaySfx(_attackSound);
	}
	
	protected override void TriggerElements(float lastTime, float currentTime) {
		// A check fires only when its time lies between the previous and current time, so it fires
		// once even if one step passes several thresholds.
		if(lastTime < _attackAnimTime && currentTime >= _attackAnimTime) {
			SpawnProjectile(_travelTime);
		}
		if(lastTime < _attackAnimTime2 && currentTime >= _attackAnimTime2) {
			SpawnProjectile(_travelTime2);
			Camera_FollowAttack(_travelTime2);
		}
		if(lastTime < _attackAnimTime3 && currentTime >= _attackAnimTime3) {
			SpawnProjectile(_travelTime3);
		}
	}
	
	//**
	//** Start Attack Helpers
	//**
	
	
	void StartPowerUp() {
		Camera_RemoveStrafe(_totalTime*0.7f);
		AddSaber();
	}
	
	void StartAttackAnimation() {
		_actor.SendMessage("AnimateToAttack", _attackAnimation);
	}
	
	void AddSaber() {
		_actor.BroadcastMessage("EnableBlaster");
	}
	
	void RemoveSaber() {
		_actor.BroadcastMessage("DisableBlaster");
	}
	
	//**
	//** Spawn Projectile
	//**
	void SpawnProjectile(float travelTime) {
		VivexAttackComponents.SpawnBlasterProjectile_Small(travelTime, _actor, _target, TargetReached);
	}
	
	//**
	//** TargetReached
	//**
	public void TargetReached(GameObject projectile) {
		VivexAttackComponents.DestroyBlasterPojectile(projectile);
		// Every arrival fades its own projectile, but only the first one hits and detonates.
		if(!detonationSpawned) {
			detonationSpawned = true;
			SpawnDetonation();
			RemoveSaber();			
		}
	}
	
	private void SpawnDetonation() {
		HitTarget();
		VivexAttackComponents.SpawnBlasterDetonation(_target);
	}
}
