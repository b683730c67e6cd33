/*
 * Provides static spawners for attack effects. Power-up particles are parented to a bone.
 * Projectiles are carried by a GameobjectMoverComponent from a bone or the blaster tip to one unit
 * above the target. Detonations at the target play a sound and fade a light. An attack passes its
 * own TargetReached callback to a projectile spawner, and that callback then calls
 * DestroyBlasterPojectile and a detonation spawner. Power-ups and detonations get a
 * DeletionTimerComponent countdown here; projectiles do not.
 */
using UnityEngine;

public class VivexAttackComponents : MonoBehaviour 
{
	//**
	//** Punch Kick PowerUpParticle
	//**
	public static void PunchKickPowerUp(GameObject actor, float startDelay, float duration, BattleCharacter.boneEnum bone) 
	{
		BattleCharacter actorCharacter = actor.GetComponent<BattleCharacter>();
		GameObject boneGameobject = actorCharacter.GetBoneGameobject(bone);
		GameObject fistPowerUp = st.Utils.Instantiate("newAttacks/VivexPunchKickPowerUp", boneGameobject.transform.position, boneGameobject.transform.rotation);
		// Parenting to the bone makes the effect follow the hand or foot as the animation moves
		// it.
		fistPowerUp.transform.parent = boneGameobject.transform;
		
		psStopComponent stopComp = fistPowerUp.AddComponent<psStopComponent>();
		stopComp.StartCountdown(duration, startDelay);
	
		DeletionTimerComponent timer = fistPowerUp.AddComponent<DeletionTimerComponent>();
		// The countdown runs 0.5 s past delay plus duration; with startDelay 0 and duration 0.7 it
		// is 1.2 s.
		timer.StartCountdown(startDelay+duration+0.5f);
	}
	
	//**
	//** Punch Kick Projectile
	//**
	public static void SpawnPunchProjectile(float travelTime, GameObject actor, GameObject target, BattleCharacter.boneEnum bone, GameobjectMoverComponent.OnMoveComplete targetReached)
	{
		BattleCharacter actorCharacter = actor.GetComponent<BattleCharacter>();
		Vector3 startPosition = actorCharacter.GetBonePosition(bone);
		// The end point is copied at spawn, one unit above the target's origin, and only this
		// Vector3 goes to the mover, not the target.
		Vector3 endPosition = target.transform.position + Vector3.up;
		
		GameObject fistProjectile = st.Utils.Instantiate("newAttacks/VivexPunchProjectile", startPosition, Quaternion.identity);
		GameobjectMoverComponent fistMover = fistProjectile.AddComponent<GameobjectMoverComponent>();
		// The mover invokes targetReached when the travelTime flight ends; nothing here removes
		// the projectile.
		fistMover.Move(endPosition, travelTime, targetReached);
	}
	
	public static void SpawnKickProjectile(float travelTime, GameObject actor, GameObject target, BattleCharacter.boneEnum bone, GameobjectMoverComponent.OnMoveComplete targetReached)
	{
		BattleCharacter actorCharacter = actor.GetComponent<BattleCharacter>();
		Vector3 startPosition = actorCharacter.GetBonePosition(bone);
		Vector3 endPosition = target.transform.position + Vector3.up;
		
		GameObject kickProjectile = st.Utils.Instantiate("newAttacks/VivexKickProjectile", startPosition, Quaternion.identity);
		GameobjectMoverComponent kickMover = kickProjectile.AddComponent<GameobjectMoverComponent>();
		kickMover.Move(endPosition, travelTime, targetReached);
	}
	
	//**
	//** Blaster Projectile
	//**
	public static void SpawnBlasterProjectile_Small(float travelTime, GameObject actor, GameObject target, GameobjectMoverComponent.OnMoveComplete targetReached)
	{
		BattleCharacter actorCharacter = actor.GetComponent<BattleCharacter>();
		// The blaster bone needs a child named Tip; otherwise Find returns null and reading
		// gameObject throws.
		GameObject tip = actorCharacter.GetBoneGameobject(BattleCharacter.boneEnum.bone_blaster).transform.Find("Tip").gameObject;
		Vector3 startPosition = tip.transform.position;
		Vector3 endPosition = target.transform.position + Vector3.up;
		
		GameObject blasterProjectile = st.Utils.Instantiate("newAttacks/VivexBlaster_SMALL", startPosition, Quaternion.identity);
		GameobjectMoverComponent blasterMover = blasterProjectile.AddComponent<GameobjectMoverComponent>();
		// Random.value*360 gives each shot a fresh number from 0 to 360 as the third argument; 0.4
		// is passed unchanged.
		blasterMover.MoveWithArc(endPosition, travelTime, Random.value*360.0f,0.4f,targetReached);
	}
	public static void SpawnBlasterProjectile(float travelTime, GameObject actor, GameObject target, GameobjectMoverComponent.OnMoveComplete targetReached)
	{
		BattleCharacter actorCharacter = actor.GetComponent<BattleCharacter>();
		GameObject tip = actorCharacter.GetBoneGameobject(BattleCharacter.boneEnum.bone_blaster).transform.Find("Tip").gameObject;
		Vector3 startPosition = tip.transform.position;
		Vector3 endPosition = target.transform.position + Vector3.up;
		
		GameObject blasterProjectile = st.Utils.Instantiate("newAttacks/VivexBlaster", startPosition, Quaternion.identity);
		GameobjectMoverComponent blasterMover = blasterProjectile.AddComponent<GameobjectMoverComponent>();
		// Unlike the small variant, this one moves with Move and passes no arc values.
		blasterMover.Move(endPosition, travelTime, targetReached);
	}
	public static void DestroyBlasterPojectile(GameObject projectile) 
	{
		// Stop halts emission while live particles finish; the 0.3 s countdown is used instead of
		// an immediate Destroy. The projectile must carry a ParticleSystem on its root.
		projectile.GetComponent<ParticleSystem>().Stop();
		DeletionTimerComponent timer = projectile.AddComponent<DeletionTimerComponent>();
		timer.StartCountdown(0.3f);
	}
	
	//**
	//** Punch Detonation
	//**
	public static void SpawnPunchDetonation(GameObject target) {
		target.GetComponent<BattleCharacter>().PlaySfx("Audio/BattleSfx/vivex_detonation_punch");
		Vector3 offset = Vector3.up;
		GameObject detonation = st.Utils.Instantiate("newAttacks/VivexPunchKickDetonation", target.transform.position + offset, Quaternion.identity);
		// The prefab must hold a child named Point light; the light fades over 1 s while the whole
		// effect gets a 2 s countdown.
		GameObject detonationLight = detonation.transform.Find("Point light").gameObject;
		LightFaderComponent fader = detonationLight.AddComponent<LightFaderComponent>();
		fader.FadeOut(1.0f);
		
		DeletionTimerComponent timer = detonation.AddComponent<DeletionTimerComponent>();
		timer.StartCountdown(2.0f);
	}

	//**
	//** Kick Detonation
	//**
	public static void SpawnKickDetonation(GameObject target) {
		// Same prefab, light fade and countdown as the punch detonation; only the sound differs.
		target.GetComponent<BattleCharacter>().PlaySfx("Audio/BattleSfx/vivex_detonation_kick");
		Vector3 offset = Vector3.up;
		GameObject detonation = st.Utils.Instantiate("newAttacks/VivexPunchKickDetonation", target.transform.position + offset, Quaternion.identity);
		GameObject detonationLight = detonation.transform.Find("Point light").gameObject;
		LightFaderComponent fader = detonationLight.AddComponent<LightFaderComponent>();
		fader.FadeOut(1.0f);
		
		DeletionTimerComponent timer = detonation.AddComponent<DeletionTimerComponent>();
		timer.StartCountdown(2.0f);
	}
	
	//**
	//** Blaster Detonation
	//**
	public static void SpawnBlasterDetonation(GameObject target) {
		target.GetComponent<BattleCharacter>().PlaySfx("Audio/BattleSfx/vivex_detonation_blaster");
		Vector3 offset = Vector3.up;
		// Uses the VivexBlasterHit prefab, which also needs a Point light child.
		GameObject detonation = st.Utils.Instantiate("newAttacks/VivexBlasterHit", target.transform.position + offset, Quaternion.identity);
		GameObject detonationLight = detonation.transform.Find("Point light").gameObject;
		LightFaderComponent fader = detonationLight.AddComponent<LightFaderComponent>();
		fader.FadeOut(1.0f);
		
		DeletionTimerComponent timer = detonation.AddComponent<DeletionTimerComponent>();
		timer.StartCountdown(2.0f);
	}
}
