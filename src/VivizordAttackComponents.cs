/*
 * Provides the static effect spawners the vivizord attacks call. It spawns a bone-parented
 * power-up, punch and kick projectiles moved from a bone to one unit above the target, and one
 * detonation with the vivizord sound. The prefabs load from the newAttacks folder, and each
 * attack's callback decides when a projectile is destroyed.
 */
using UnityEngine;

public class VivizordAttackComponents : MonoBehaviour 
{
	//**
	//** Punch Kick PowerUpParticle
	//**
	public static void PunchKickPowerUp(GameObject actor, float startDelay, float duration, BattleCharacter.boneEnum bone) 
	{
		BattleCharacter actorCharacter = actor.GetComponent<BattleCharacter>();
		GameObject boneGameobject = actorCharacter.GetBoneGameobject(bone);
		GameObject fistPowerUp = st.Utils.Instantiate("newAttacks/VivexPunchKickPowerUp", boneGameobject.transform.position, boneGameobject.transform.rotation);
		fistPowerUp.transform.parent = boneGameobject.transform;
		
		psStopComponent stopComp = fistPowerUp.AddComponent<psStopComponent>();
		stopComp.StartCountdown(duration, startDelay);
	
		DeletionTimerComponent timer = fistPowerUp.AddComponent<DeletionTimerComponent>();
		// For the 0.7 s power-ups the countdown is 1.2 s; for the 2.0 s tail glow it is 2.5 s.
		timer.StartCountdown(startDelay+duration+0.5f);
	}
	
	//**
	//** Punch Kick Projectile
	//**
	public static void SpawnPunchProjectile(float travelTime, GameObject actor, GameObject target, BattleCharacter.boneEnum bone, GameobjectMoverComponent.OnMoveComplete targetReached)
	{
		BattleCharacter actorCharacter = actor.GetComponent<BattleCharacter>();
		Vector3 startPosition = actorCharacter.GetBonePosition(bone);
		Vector3 endPosition = target.transform.position + Vector3.up;
		
		// Spawned with no rotation; only its position comes from the bone.
		GameObject fistProjectile = st.Utils.Instantiate("newAttacks/VivexPunchProjectile", startPosition, Quaternion.identity);
		GameobjectMoverComponent fistMover = fistProjectile.AddComponent<GameobjectMoverComponent>();
		fistMover.Move(endPosition, travelTime, targetReached);
	}
	
	public static void SpawnKickProjectile(float travelTime, GameObject actor, GameObject target, BattleCharacter.boneEnum bone, GameobjectMoverComponent.OnMoveComplete targetReached)
	{
		BattleCharacter actorCharacter = actor.GetComponent<BattleCharacter>();
		Vector3 startPosition = actorCharacter.GetBonePosition(bone);
		// The target point is fixed at spawn, so projectiles launched together in one frame
		// converge on the same spot.
		Vector3 endPosition = target.transform.position + Vector3.up;
		
		GameObject kickProjectile = st.Utils.Instantiate("newAttacks/VivexKickProjectile", startPosition, Quaternion.identity);
		GameobjectMoverComponent kickMover = kickProjectile.AddComponent<GameobjectMoverComponent>();
		kickMover.Move(endPosition, travelTime, targetReached);
	}
	
	//**
	//** Detonation
	//**
	public static void SpawnDetonation(GameObject target) {
		target.GetComponent<BattleCharacter>().PlaySfx("Audio/BattleSfx/vivizord_detonation");
		Vector3 offset = Vector3.up;
		GameObject detonation = st.Utils.Instantiate("newAttacks/VivexPunchKickDetonation", target.transform.position + offset, Quaternion.identity);
		// Throws if the prefab lacks a Point light child, since Find then returns null.
		GameObject detonationLight = detonation.transform.Find("Point light").gameObject;
		LightFaderComponent fader = detonationLight.AddComponent<LightFaderComponent>();
		fader.FadeOut(1.0f);
		
		DeletionTimerComponent timer = detonation.AddComponent<DeletionTimerComponent>();
		// The 2 s countdown outlasts the 1 s light fade.
		timer.StartCountdown(2.0f);
	}
}
