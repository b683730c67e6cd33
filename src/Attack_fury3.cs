/*
 * Runs a two-blade Fury sword attack. A sword charge, the animation and the sound start first.
 * Blades are thrown at 0.95 s and 1.55 s, and the first blade's longer flight makes both arrive
 * together. Only the second arrival follows with the camera, calls HitTarget and spawns the sword
 * detonation.
 */
using UnityEngine;

public class Attack_fury3 : Attack_Base
{
	private string			_attackAnimation	= "fury_atk_3";
	private string			_attackSound		= "Audio/BattleSfx/fury_atk_3";
	private float			_attackAnimTime1	= 0.95f;
	private float			_attackAnimTime2	= 1.55f;
	private float			_travelTime			= 0.6f;
	private float			_extraAnimationPad	= 1.0f;

	protected override float CalculateTotalTime()
	{

		if( BattleScene.Instance && BattleScene.Instance.IsMegazordBattle() )
		{
			_travelTime *= 1.55f;
		}

		// The total is 1.55 + 0.6 + 1 = 3.15 s, or 3.48 s in a Megazord battle, where _travelTime
		// is stored as 0.93.
		return _attackAnimTime2 + _travelTime + _extraAnimationPad;
	}
	
	protected override void StartAttack()
	{
		StartPowerUp();
		StartAttackAnimation();
		_actor.GetComponent<BattleCharacter>().PlaySfx( _attackSound );
	}
	
	protected override void TriggerElements( float lastTime, float currentTime )
	{
		if( lastTime < _attackAnimTime1 && currentTime >= _attackAnimTime1 )
		{
			SpawnProjectile1();
		}
		
		if( lastTime < _attackAnimTime2 && currentTime >= _attackAnimTime2 )
		{
			SpawnProjectile2();
		}
	}
	
	private void StartPowerUp()
	{
		Camera_RemoveStrafe( 0.7f * _totalTime );
		FuryAttackComponents.SpawnSwordCharge( _actor, 0, 2 );
	}
	
	private void StartAttackAnimation()
	{
		_actor.SendMessage( "AnimateToAttack", _attackAnimation );
	}
	
	private void SpawnProjectile1()
	{
		// 0.6 + 1.55 - 0.95 = 1.2 s, so this blade lands at 2.15 s together with the one thrown at
		// 1.55 s.
		float travelTime = _travelTime + _attackAnimTime2 - _attackAnimTime1;
		// The two blades are angled -100 and -80 degrees on X.
		Quaternion rot = Quaternion.Euler( new Vector3( -100, 180, 0 ) );
		FuryAttackComponents.SpawnBladeProjectile( travelTime, rot, _actor, _target, TargetReached1 );
	}
	
	private void SpawnProjectile2()
	{
		float travelTime = _travelTime;
		Camera_FollowAttack( travelTime );
		
		Quaternion rot = Quaternion.Euler( new Vector3( -80, 180, 0 ) );
		FuryAttackComponents.SpawnBladeProjectile( travelTime, rot, _actor, _target, TargetReached2 );
	}
	
	/// <summary>
	/// This blade only vanishes; the hit and detonation belong to TargetReached2.
	/// </summary>
	public void TargetReached1( GameObject projectile )
	{
		Destroy( projectile );
	}
	
	public void TargetReached2( GameObject projectile )
	{
		Destroy( projectile );
		SpawnDetonation();
	}
	
	private void SpawnDetonation()
	{
		HitTarget();
		
		FuryAttackComponents.SpawnSwordDetonation( _target );
	}
}
