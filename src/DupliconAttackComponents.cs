/*
 * Provides static spawners for Duplicon attack effects, which the attack classes call in the order
 * charge, projectile, projectile removal, detonation. The kick, punch and poker sets differ only
 * in prefab path and sound. Each spawner loads a prefab through st.Utils.Instantiate and attaches
 * timer components that stop or delete it later. Projectiles get a GameobjectMoverComponent that
 * is handed the caller's arrival callback, so the attack can remove the projectile and apply the
 * hit. Every spawner reads a BattleCharacter from the actor or the target, so those objects must
 * carry one.
 */
using UnityEngine;

public class DupliconAttackComponents : MonoBehaviour
{
	public static void SpawnKickCharge( GameObject actor, float startDelay, float duration, BattleCharacter.boneEnum bone )
	{
		BattleCharacter bc = actor.GetComponent< BattleCharacter >();
		GameObject leftLeg = bc.GetBoneGameobject( bone );
		
		// The charge appears at the chosen bone's world position and rotation.
		GameObject powerUp = st.Utils.Instantiate( "newAttacks/DupliconKickCharge", leftLeg.transform.position, leftLeg.transform.rotation );
		// Parenting keeps the charge on the bone while the attack animation moves it.
		powerUp.transform.parent = leftLeg.transform;
		
		psStopComponent psStop = powerUp.AddComponent< psStopComponent >();
		psStop.StartCountdown( duration, startDelay );
		
		DeletionTimerComponent deletionTimer = powerUp.AddComponent< DeletionTimerComponent >();
		// Deletion comes 0.5 s after startDelay + duration; for the kick charge of
		// Attack_duplicon2 that is 0 + 1.2 + 0.5 = 1.7 s.
		deletionTimer.StartCountdown( startDelay + duration + 0.5f );
	}
	
	public static void SpawnKickProjectile( float travelTime, GameObject actor, GameObject target, BattleCharacter.boneEnum bone, GameobjectMoverComponent.OnMoveComplete targetReached )
	{
		BattleCharacter bc = actor.GetComponent< BattleCharacter >();
		GameObject leftLeg = bc.GetBoneGameobject( bone );
		
		// The start position is taken once, so the projectile leaves from where the bone is at
		// launch and does not follow it afterwards.
		Vector3 startPosition = leftLeg.transform.position;
		// It aims one unit above the target's root position, the same height the detonation uses.
		Vector3 endPosition = target.transform.position + new Vector3( 0, 1, 0);

		GameObject projectile = st.Utils.Instantiate( "newAttacks/DupliconKick", startPosition, Quaternion.identity );
		GameobjectMoverComponent mover = projectile.AddComponent< GameobjectMoverComponent >();
		// The attack's callback is passed to the mover; the attacks' handlers receive the
		// projectile object so they can remove it.
		mover.Move( endPosition, travelTime, targetReached );
	}
	
	public static void DestroyKickPojectile( GameObject projectile )
	{
		// Stopping emission rather than destroying at once lets particles already emitted keep
		// playing during the 0.5 s before deletion. The projectile needs a ParticleSystem on its
		// root, otherwise GetComponent returns null and this call throws.
		projectile.GetComponent< ParticleSystem >().Stop();
		
		DeletionTimerComponent deletionTimer = projectile.AddComponent< DeletionTimerComponent >();
		deletionTimer.StartCountdown( 0.5f );
	}
	
	public static void SpawnKickDetonation( GameObject target )
	{
		// The sound plays through the target's BattleCharacter, not the attacker's.
		target.GetComponent< BattleCharacter >().PlaySfx( "Audio/BattleSfx/duplicon_detonation_kick" );
		
		Vector3 startPosition = target.transform.position + new Vector3( 0, 1, 0 );
		
		GameObject hit = st.Utils.Instantiate( "newAttacks/DupliconKickHit", startPosition, Quaternion.identity );
		
		// The hit prefab must contain a direct child named "Point light"; otherwise Transform.Find
		// returns null and reading gameObject throws.
		GameObject pointLight = hit.transform.Find( "Point light" ).gameObject;
		LightFaderComponent lightFader = pointLight.AddComponent< LightFaderComponent >();
		// The light fades over 1 s while the whole hit object lives for 2 s.
		lightFader.FadeOut( 1 );
		
		DeletionTimerComponent deletionTimer = hit.AddComponent< DeletionTimerComponent >();
		deletionTimer.StartCountdown( 2 );
	}
	
	public static void SpawnPunchCharge( GameObject actor, float startDelay, float duration, BattleCharacter.boneEnum bone )
	{
		BattleCharacter bc = actor.GetComponent< BattleCharacter >();
		GameObject punchBone = bc.GetBoneGameobject( bone );
		
		GameObject powerUp = st.Utils.Instantiate( "newAttacks/DupliconPunchCharge", punchBone.transform.position, punchBone.transform.rotation );
		// As with the kick charge, parenting to the bone keeps the effect on the moving hand.
		powerUp.transform.parent = punchBone.transform;
		
		psStopComponent psStop = powerUp.AddComponent< psStopComponent >();
		psStop.StartCountdown( duration, startDelay );
		
		DeletionTimerComponent deletionTimer = powerUp.AddComponent< DeletionTimerComponent >();
		// With the punch attacks' arguments (no delay, 1 s duration) the charge is deleted at 1.5
		// s.
		deletionTimer.StartCountdown( startDelay + duration + 0.5f );
	}
	
	public static void SpawnPunchProjectile( float travelTime, GameObject actor, GameObject target, BattleCharacter.boneEnum bone, GameobjectMoverComponent.OnMoveComplete targetReached )
	{
		BattleCharacter bc = actor.GetComponent< BattleCharacter >();
		GameObject punchBone = bc.GetBoneGameobject( bone );
		
		Vector3 startPosition = punchBone.transform.position;
		// The target point is one unit above the target's root, matching SpawnPunchDetonation.
		Vector3 endPosition = target.transform.position + new Vector3( 0, 1, 0);

		GameObject projectile = st.Utils.Instantiate( "newAttacks/DupliconPunch", startPosition, Quaternion.identity );
		GameobjectMoverComponent mover = projectile.AddComponent< GameobjectMoverComponent >();
		mover.Move( endPosition, travelTime, targetReached );
	}
	
	public static void DestroyPunchPojectile( GameObject projectile )
	{
		// The same rule as DestroyKickPojectile applies: emission stops now and the object is
		// deleted 0.5 s later.
		projectile.GetComponent< ParticleSystem >().Stop();
		
		DeletionTimerComponent deletionTimer = projectile.AddComponent< DeletionTimerComponent >();
		deletionTimer.StartCountdown( 0.5f );
	}
	
	public static void SpawnPunchDetonation( GameObject target )
	{
		target.GetComponent< BattleCharacter >().PlaySfx( "Audio/BattleSfx/duplicon_detonation_punch" );
		
		Vector3 startPosition = target.transform.position + new Vector3( 0, 1, 0 );
		
		GameObject hit = st.Utils.Instantiate( "newAttacks/DupliconPunchHit", startPosition, Quaternion.identity );

		// This also requires a direct child named "Point light" in the punch hit prefab.
		GameObject pointLight = hit.transform.Find( "Point light" ).gameObject;
		LightFaderComponent lightFader = pointLight.AddComponent< LightFaderComponent >();
		lightFader.FadeOut( 1 );

		DeletionTimerComponent deletionTimer = hit.AddComponent< DeletionTimerComponent >();
		deletionTimer.StartCountdown( 2 );
	}
	
	public static void SpawnPokerCharge( GameObject actor, float startDelay, float duration, BattleCharacter.boneEnum bone )
	{
		BattleCharacter bc = actor.GetComponent< BattleCharacter >();
		GameObject leftHand = bc.GetBoneGameobject( bone );
		
		// The poker charge follows the same pattern: spawned at the bone's pose and parented to
		// it.
		GameObject powerUp = st.Utils.Instantiate( "newAttacks/DupliconPokerCharge", leftHand.transform.position, leftHand.transform.rotation );
		powerUp.transform.parent = leftHand.transform;
		
		psStopComponent psStop = powerUp.AddComponent< psStopComponent >();
		psStop.StartCountdown( duration, startDelay );
		
		DeletionTimerComponent deletionTimer = powerUp.AddComponent< DeletionTimerComponent >();
		// Lifetime is startDelay + duration + 0.5 s, as for the other charges.
		deletionTimer.StartCountdown( startDelay + duration + 0.5f );
	}
	
	public static void SpawnPokerProjectile( float travelTime, GameObject actor, GameObject target, BattleCharacter.boneEnum bone, GameobjectMoverComponent.OnMoveComplete targetReached )
	{
		BattleCharacter bc = actor.GetComponent< BattleCharacter >();
		GameObject leftHand = bc.GetBoneGameobject( bone );
		
		Vector3 startPosition = leftHand.transform.position;
		Vector3 endPosition = target.transform.position + new Vector3( 0, 1, 0);

		// The poker projectile is launched with no rotation and flies to one unit above the
		// target.
		GameObject projectile = st.Utils.Instantiate( "newAttacks/DupliconPokerProjectile", startPosition, Quaternion.identity );
		GameobjectMoverComponent mover = projectile.AddComponent< GameobjectMoverComponent >();
		mover.Move( endPosition, travelTime, targetReached );
	}
	
	public static void DestroyPokerPojectile( GameObject projectile )
	{
		projectile.GetComponent< ParticleSystem >().Stop();
		
		DeletionTimerComponent deletionTimer = projectile.AddComponent< DeletionTimerComponent >();
		deletionTimer.StartCountdown( 0.5f );
	}
	
	public static void SpawnPokerDetonation( GameObject target )
	{
		// The poker detonation uses its own sound and hit prefab, but the same 1 s light fade and
		// 2 s lifetime.
		target.GetComponent< BattleCharacter >().PlaySfx( "Audio/BattleSfx/duplicon_detonation_poker" );
		
		Vector3 startPosition = target.transform.position + new Vector3( 0, 1, 0 );
		
		GameObject hit = st.Utils.Instantiate( "newAttacks/DupliconPokerHit", startPosition, Quaternion.identity );
		
		GameObject pointLight = hit.transform.Find( "Point light" ).gameObject;
		LightFaderComponent lightFader = pointLight.AddComponent< LightFaderComponent >();
		lightFader.FadeOut( 1 );
		
		DeletionTimerComponent deletionTimer = hit.AddComponent< DeletionTimerComponent >();
		deletionTimer.StartCountdown( 2 );
	}
		
	/// <summary>
	/// This builds the same projectile from the same prefab and target point as
	/// SpawnPokerProjectile.
	/// </summary>
	public static void SpawnPokerProjectile_Special( float travelTime, GameObject actor, GameObject target, BattleCharacter.boneEnum bone, GameobjectMoverComponent.OnMoveComplete targetReached )
	{
		BattleCharacter bc = actor.GetComponent< BattleCharacter >();
		
		GameObject leftHand = bc.GetBoneGameobject( bone );
		Vector3 startPosition = leftHand.transform.position;
		Vector3 endPosition = target.transform.position + new Vector3( 0, 1, 0);

		GameObject projectile = st.Utils.Instantiate( "newAttacks/DupliconPokerProjectile", startPosition, Quaternion.identity );
		GameobjectMoverComponent mover = projectile.AddComponent< GameobjectMoverComponent >();
		mover.Move( endPosition, travelTime, targetReached );
	}
	
	public static void DestroyPokerPojectile_Special( GameObject projectile )
	{
		// Like the other removal helpers, it stops the particle system and deletes the object
		// after 0.5 s.
		projectile.GetComponent< ParticleSystem >().Stop();
		
		DeletionTimerComponent deletionTimer = projectile.AddComponent< DeletionTimerComponent >();
		deletionTimer.StartCountdown( 0.5f );
	}
	
	public static void SpawnPokerDetonation_Special( GameObject target )
	{
		// Unlike the other detonations, this one uses PlaySpecialSfx and reuses the poker hit
		// prefab.
		target.GetComponent< BattleCharacter >().PlaySpecialSfx( "Audio/BattleSfx/duplicon_detonation_special" );
		
		Vector3 startPosition = target.transform.position + new Vector3( 0, 1, 0 );
		
		GameObject hit = st.Utils.Instantiate( "newAttacks/DupliconPokerHit", startPosition, Quaternion.identity );
		
		GameObject pointLight = hit.transform.Find( "Point light" ).gameObject;
		LightFaderComponent lightFader = pointLight.AddComponent< LightFaderComponent >();
		lightFader.FadeOut( 1 );
		
		DeletionTimerComponent deletionTimer = hit.AddComponent< DeletionTimerComponent >();
		deletionTimer.StartCountdown( 2 );
	}
}
