/*
 * Runs a Fury special attack whose length follows the guard difficulty. CalculateTotalTime sets
 * _travelTime. StartAttack starts the special camera, the sword charge, the animation, the sound
 * and a coroutine that tilts the sword and then restores it. At 1.85 s, SpawnProjectile sends a
 * single electric ball to _target in the testing environment. Otherwise it sends one ball to each
 * live ranger, and frame timers, not the balls, trigger each ranger's detonation and a single
 * HitAllTargets after the travel time.
 */
using UnityEngine;
using System.Collections;

public class Attack_fury1_Special : Attack_Base
{
	private string			_attackAnimation	= "fury_atk_1";
	private string			_attackSound		= "Audio/BattleSfx/fury_atk_1";
	private float			_attackAnimTime		= 1.85f;
	private float			_travelTime			= 0.6f;
	
	protected override float CalculateTotalTime()
	{
		float minTotalTime = 3;
		
		float maxTotalTime = 5;
		
		float difficulty = GameData.Instance.data.difficulty.GetCurrentDifficulty( DifficultySettings.diffGameType.gt_guard );
		
		// Mathf.Lerp clamps difficulty to 0..1. A difficulty of 0 gives 5 s, 0.5 gives 4 s, and 1
		// gives 3 s.
		float requestedTime = Mathf.Lerp( maxTotalTime, minTotalTime, difficulty ); 
		
		if( BattleScene.Instance != null )
		{
			if( BattleScene.Instance.IsMegazordBattle() )
			{
				requestedTime *= 0.7f;
			}
		}

		// For example, difficulty 0.5 outside a Megazord battle gives 4 - 0.925 = 3.075 s of
		// travel and a 4.925 s total. Difficulty 1 in a Megazord battle gives 2.1 - 0.925 = 1.175
		// s of travel and a 3.025 s total.
		_travelTime = requestedTime - _attackAnimTime * 0.5f;
		
		return _attackAnimTime + _travelTime;
	}
	
	protected override void StartAttack()
	{
		// This reads the _travelTime that CalculateTotalTime wrote; before that call it still
		// holds 0.6.
		float totalTime = _attackAnimTime + _travelTime ;
		Camera_FollowSpecialAttack( totalTime );

		StartPowerUp();
		StartAttackAnimation();
		_actor.GetComponent<BattleCharacter>().PlaySfx( _attackSound );
		StartCoroutine( AdjustSwordCoroutine() );
	}

	protected override void TriggerElements( float lastTime, float currentTime )
	{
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
		if (_isTestingEnvironment)
		{
			FuryAttackComponents.SpawnElectricBallProjectile( _travelTime, _actor, _target, TargetReached );
		}
		else
		{
			// If no rangers are live, only the HitAllTargets timer starts and no ball or
			// detonation appears.
			StartCoroutine( HitAllCoroutine( _travelTime ) );
			for (int i = 0; i < BattleScene.Instance._rangers_live.Count; ++i)
			{
				StartCoroutine( DetonationCoroutine( BattleScene.Instance._rangers_live[ i ], _travelTime ) );
				FuryAttackComponents.SpawnElectricBallProjectile(
					_travelTime, 
					_actor, 
					BattleScene.Instance._rangers_live[ i ], 
					TargetReached 
					);
			}
		}
	}

	private IEnumerator HitAllCoroutine( float timeTotal )
	{
		float time = 0;
		// Frame times accumulate until timeTotal is reached, so the hit lands on the first frame
		// at or past it.
		while( time < timeTotal )
		{
			time += Time.deltaTime;
			yield return null;
		}
		
		HitAllTargets();
	}
	
	private IEnumerator DetonationCoroutine( GameObject target, float timeTotal )
	{
		float time = 0;
		while( time < timeTotal )
		{
			time += Time.deltaTime;
			yield return null;
		}
		
		SpawnDetonation(target );
	}

	public void TargetReached( GameObject projectile )
	{
		Destroy( projectile );

		// Outside testing, the detonations come from DetonationCoroutine, so here the ball is only
		// removed.
		if (_isTestingEnvironment)
		{
			SpawnDetonation( _target );
		}
	}
	
	private void SpawnDetonation(GameObject target)
	{
		FuryAttackComponents.SpawnSpecialDetonation(target);
	}

	private IEnumerator AdjustSwordCoroutine()
	{
		float targetTime = 0;
		float time = 0;

		float adjustMentTime = 0.8f;
		float waitTime	= 1.5f;
		float adjustBackTime = 0.8f;

		BattleCharacter bc = _actor.GetComponent< BattleCharacter >();
		Transform sword = bc.GetBoneGameobject( BattleCharacter.boneEnum.bone_enemyWeapon ).transform;
		Vector3 position = sword.localPosition;
		Quaternion rotation = sword.localRotation;
		
		// time carries across the three phases, so one frame's overshoot shortens the next phase.
		targetTime += adjustMentTime;
		while( time < targetTime )
		{
			time += Time.deltaTime;

			// Over the 0.8 s phase this tilts the sword about 35 degrees on its X axis and moves
			// it about 0.04 units along its local Z.
			sword.Rotate( 35 * Time.deltaTime / adjustMentTime, 0, 0 );
			sword.Translate( 0, 0, 0.05f * Time.deltaTime );
			yield return null;
		}

		targetTime += waitTime;
		while( time < targetTime )
		{
			time += Time.deltaTime;
			yield return null;
		}

		targetTime += adjustBackTime;
		while( time < targetTime )
		{
			time += Time.deltaTime;

			sword.Rotate( -35 * Time.deltaTime / adjustBackTime, 0, 0 );
			sword.Translate( 0, 0, -0.05f * Time.deltaTime );
			yield return null;
		}
		
		// Restoring the saved local pose removes the small error left by frame-sized steps in the
		// two moving phases.
		sword.localPosition = position;
		sword.localRotation = rotation;
	}
}
