/*
 * Runs a single-blade Fury sword attack. The charge, animation and sound start together. At 1.03 s
 * one blade, angled 20 degrees on X, flies to the target with the camera following. On arrival it
 * is removed while HitTarget and the sword detonation fire.
 */
using UnityEngine;

public class Attack_fury4 : Attack_Base
{
	private string			_attackAnimation	= "fury_atk_4";
	private string			_attackSound		= "Audio/BattleSfx/fury_atk_4";
	private float			_attackAnimTime		= 1.03f;
	private float			_travelTime			= 0.6f;
	private float			_extraAnimationPad	= 1.0f;

	protected override float CalculateTotalTime()
	{
		if( BattleScene.Instance && BattleScene.Instance.IsMegazordBattle() )
		{
			_travelTime *= 1.55f;
		}

		// 1.03 + 0.6 + 1 = 2.63 s, or 2.96 s in a Megazord battle, where the field is scaled to
		// 0.93 for the blade's flight as well.
		return _attackAnimTime + _travelTime + _extraAnimationPad;
	}
	
	protected override void StartAttack()
	{
		StartPowerUp();
		StartAttackAnimation();
		_actor.GetComponent<BattleCharacter>().PlaySfx( _attackSound );
	}
	
	protected override void TriggerElements( float lastTime, float currentTime )
	{
		// The blade is thrown only when the interval from lastTime to currentTime crosses 1.03 s.
		if( lastTime < _attackAnimTime && currentTime >= _attackAnimTime )
		{
			SpawnProjectile();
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
	
	private void SpawnProjectile()
	{
		Camera_FollowAttack( _travelTime );

		Quaternion rot = Quaternion.Euler( new Vector3( 20, 180, 0 ) );
		FuryAttackComponents.SpawnBladeProjectile( _travelTime, rot, _actor, _target, TargetReached );
	}
	
	public void TargetReached( GameObject projectile )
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
