/*
 * Drives one Duplicon kick attack. StartAttack starts a right-foot charge effect, the attack
 * animation and the attack sound. TriggerElements launches the kick projectile once the attack
 * time passes _attackAnimTime. The projectile's arrival callback removes it, applies the hit and
 * spawns the detonation effect, all through DupliconAttackComponents.
 */
using UnityEngine;

public class Attack_duplicon2 : Attack_Base
{
	private string			_attackAnimation	= "duplicon_atk_2";
	private string			_attackSound		= "Audio/BattleSfx/duplicon_atk_2";
	private float			_attackAnimTime		= 0.8f;
	private float			_travelTime			= 0.6f;
	private float			_extraAnimationPad	= 1.0f;

	/// <summary>
	/// The total is 0.8 + 0.6 + 1.0 = 2.4 s. In a Megazord battle the field _travelTime itself
	/// becomes 0.93, giving 2.73 s, and SpawnProjectile later flies the kick for that scaled time.
	/// </summary>
	protected override float CalculateTotalTime()
	{

		if( BattleScene.Instance && BattleScene.Instance.IsMegazordBattle() )
		{
			_travelTime *= 1.55f;
		}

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
		// This acts only when lastTime is before 0.8 s and currentTime has reached it, so one
		// launch happens as the time crosses that point.
		if( !(lastTime < _attackAnimTime && currentTime >= _attackAnimTime) ) return;
		SpawnProjectile();
	}
	
	private void StartPowerUp()
	{
		Camera_RemoveStrafe( 0.7f * _totalTime );
		DupliconAttackComponents.SpawnKickCharge( _actor, 0, 1.2f, BattleCharacter.boneEnum.bone_rightFoot );
	}
	
	private void StartAttackAnimation()
	{
		_actor.SendMessage( "AnimateToAttack", _attackAnimation );
	}
	
	private void SpawnProjectile()
	{
		Camera_FollowAttack( _travelTime );
		DupliconAttackComponents.SpawnKickProjectile( _travelTime, _actor, _target, BattleCharacter.boneEnum.bone_rightFoot, TargetReached );
	}

	/// <summary>
	/// Keeps HitTarget and the detonation to a single run even if TargetReached is called again;
	/// every arriving projectile is still faded out.
	/// </summary>
	private bool detonationSpawned = false;
	public void TargetReached( GameObject projectile )
	{
		DupliconAttackComponents.DestroyKickPojectile( projectile );

		if( detonationSpawned == false )
		{
			detonationSpawned = true;
			SpawnDetonation();
		}
	}
	
	private void SpawnDetonation()
	{
		HitTarget();

		DupliconAttackComponents.SpawnKickDetonation( _target );
	}
}
