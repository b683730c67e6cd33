/*
 * Static helpers that build the visual effects for sledge-style attacks from prefabs loaded by
 * path through st.Utils.Instantiate. Charge and jetpack effects spawn at a character bone, are
 * parented to it, and get a psStopComponent and a DeletionTimerComponent whose countdowns start
 * together. Projectile helpers spawn at a bone, aim one unit above the target and move there over
 * travelTime, handing the caller's callback to the mover. Destroy helpers stop the particle system
 * and start a 0.5 s deletion countdown. Detonation helpers play a sound on the target, spawn a hit
 * prefab with a fading light and give it a 2 s deletion countdown.
 */
using UnityEngine;

public class SledgeAttackComponents : MonoBehaviour 
{
	public static void SpawnJetpackParticles(GameObject actor, BattleCharacter.boneEnum bone, float duration)
	{
		// There is no delay option here: the stop countdown begins at once, and the deletion
		// countdown is duration + 2 s.
		float startDelay = 0f;

		BattleCharacter battleCharacter = actor.GetComponent<BattleCharacter>();
		GameObject bone_staffFoot = battleCharacter.GetBoneGameobject(bone);


		GameObject particle = st.Utils.Instantiate("newAttacks/sledgeJetpack");
		// Position is set before parenting, and assigning transform.parent keeps the world
		// position. The effect therefore sits on the bone but keeps its spawn rotation instead of
		// taking the bone's, unlike the charge helpers, which pass the bone rotation.
		particle.transform.position = bone_staffFoot.transform.position;
		particle.transform.parent = bone_staffFoot.transform;

		psStopComponent psController = particle.AddComponent<psStopComponent>();
		psController.StartCountdown(duration, startDelay);

		DeletionTimerComponent particleDeletion = particle.AddComponent<DeletionTimerComponent>();
		particleDeletion.StartCountdown(startDelay + duration + 2);
	}

	public static void SpawnBlasterCharge(GameObject actor, float startDelay, float duration, BattleCharacter.boneEnum bone)
	{
		BattleCharacter battleCharacter = actor.GetComponent<BattleCharacter>();
		GameObject bone_staffFoot = battleCharacter.GetBoneGameobject(bone);

		GameObject chargeParticles = st.Utils.Instantiate("newAttacks/sledgeBlasterCharge", bone_staffFoot.transform.position, bone_staffFoot.transform.rotation);
		// Parenting makes the charge ride along with the animated bone for its lifetime.
		chargeParticles.transform.parent = bone_staffFoot.transform;

		psStopComponent psController = chargeParticles.AddComponent<psStopComponent>();
		psController.StartCountdown(duration, startDelay);

		DeletionTimerComponent chargeParticlesDeletion = chargeParticles.AddComponent<DeletionTimerComponent>();
		// The deletion countdown runs 0.5 s beyond the stop countdown: startDelay 0 and duration 2
		// give 2 s and 2.5 s.
		chargeParticlesDeletion.StartCountdown(startDelay + duration + .5f);
	}

	public static void SpawnBlasterProjectile_Small(float travelTime, GameObject actor, GameObject target, BattleCharacter.boneEnum bone, GameobjectMoverComponent.OnMoveComplete targetReached)
	{
		BattleCharacter battleCharacter = actor.GetComponent<BattleCharacter>();
		Vector3 projectileStartPosition = battleCharacter.GetBoneGameobject(bone).transform.position;

		// Aim point is one unit above the target's transform position rather than at its pivot.
		Vector3 projectileEndPosition = target.transform.position + Vector3.up;

	    GameObject projectile = (GameObject)st.Utils.Instantiate("newAttacks/sledgeBlaster_SMALL", projectileStartPosition, Quaternion.identity);
	    
		GameobjectMoverComponent mover = projectile.AddComponent<GameobjectMoverComponent>();
		// Random.value lies in 0–1, so each small shot gets a random arc angle of 0–360 before
		// travelling for travelTime. targetReached goes to the mover as its completion callback.
		mover.MoveWithArc(projectileEndPosition, travelTime, Random.value * 360, .4f, targetReached);
	}

	public static void SpawnBlasterProjectile(float travelTime, GameObject actor, GameObject target, BattleCharacter.boneEnum bone, GameobjectMoverComponent.OnMoveComplete targetReached)
	{
		BattleCharacter battleCharacter = actor.GetComponent<BattleCharacter>();
		Vector3 projectileStartPosition = battleCharacter.GetBoneGameobject(bone).transform.position;

		Vector3 projectileEndPosition = target.transform.position + Vector3.up;

	    GameObject projectile = (GameObject)st.Utils.Instantiate("newAttacks/sledgeBlaster", projectileStartPosition, Quaternion.identity);
	    
		GameobjectMoverComponent mover = projectile.AddComponent<GameobjectMoverComponent>();
		// Straight move without an arc, unlike the small blaster.
		mover.Move(projectileEndPosition, travelTime, targetReached);
	}

	public static void DestroyBlasterPojectile(GameObject projectile)
	{
		// ParticleSystem.Stop halts emission while live particles play out, which gives them 0.5 s
		// before the deletion countdown ends. The projectile must carry a ParticleSystem, or
		// GetComponent returns null and Stop throws.
		projectile.GetComponent<ParticleSystem>().Stop();

		DeletionTimerComponent projectileDeletionTimer = projectile.AddComponent<DeletionTimerComponent>();
		projectileDeletionTimer.StartCountdown(.5f);
	}

	public static void SpawnBlasterDetonation(GameObject target)
	{
		target.GetComponent<BattleCharacter>().PlaySfx("Audio/BattleSfx/sledge_detonation_blaster");

		Vector3 targetPosition = target.transform.position + Vector3.up;

		GameObject detonation = (GameObject)st.Utils.Instantiate("newAttacks/sledgeBlasterHit", targetPosition, Quaternion.identity);
		// Transform.Find with a plain name searches direct children only. The hit prefab needs a
		// child named "Point light"; otherwise Find returns null and .gameObject throws.
		GameObject light = detonation.transform.Find("Point light").gameObject;

		LightFaderComponent lightFader = light.AddComponent<LightFaderComponent>();
		// The light fades over 1 s, well inside the 2 s deletion countdown below.
		lightFader.FadeOut(1f);

		DeletionTimerComponent detonationDeletionTimer = detonation.AddComponent<DeletionTimerComponent>();
		detonationDeletionTimer.StartCountdown(2f);
	}

	public static void SpawnBlasterDetonation_Special(GameObject target)
	{
		// Same effect as SpawnBlasterDetonation, but played through PlaySpecialSfx with its own
		// sound path.
		target.GetComponent<BattleCharacter>().PlaySpecialSfx("Audio/BattleSfx/sledge_detonation_special");

		Vector3 targetPosition = target.transform.position + Vector3.up;

		GameObject detonation = (GameObject)st.Utils.Instantiate("newAttacks/sledgeBlasterHit", targetPosition, Quaternion.identity);
		GameObject light = detonation.transform.Find("Point light").gameObject;

		LightFaderComponent lightFader = light.AddComponent<LightFaderComponent>();
		lightFader.FadeOut(1f);

		DeletionTimerComponent detonationDeletionTimer = detonation.AddComponent<DeletionTimerComponent>();
		detonationDeletionTimer.StartCountdown(2f);
	}

	public static void SpawnKickCharge(GameObject actor, float startDelay, float duration, BattleCharacter.boneEnum bone)
	{
		BattleCharacter battleCharacter = actor.GetComponent<BattleCharacter>();
		GameObject bone_staffFoot = battleCharacter.GetBoneGameobject(bone);

		GameObject chargeParticles = st.Utils.Instantiate("newAttacks/sledgeKickCharge", bone_staffFoot.transform.position, bone_staffFoot.transform.rotation);
		chargeParticles.transform.parent = bone_staffFoot.transform;

		psStopComponent psController = chargeParticles.AddComponent<psStopComponent>();
		psController.StartCountdown(duration, startDelay);

		DeletionTimerComponent chargeParticlesDeletion = chargeParticles.AddComponent<DeletionTimerComponent>();
		chargeParticlesDeletion.StartCountdown(startDelay + duration + .5f);
	}

	public static void SpawnKickProjectile(float travelTime, GameObject actor, GameObject target, BattleCharacter.boneEnum bone, GameobjectMoverComponent.OnMoveComplete targetReached)
	{
		BattleCharacter battleCharacter = actor.GetComponent<BattleCharacter>();
		Vector3 projectileStartPosition = battleCharacter.GetBoneGameobject(bone).transform.position;

		Vector3 projectileEndPosition = target.transform.position + Vector3.up;

	    GameObject projectile = (GameObject)st.Utils.Instantiate("newAttacks/sledgeKick", projectileStartPosition, Quaternion.identity);
	    
		GameobjectMoverComponent mover = projectile.AddComponent<GameobjectMoverComponent>();
		// Kick projectiles fly straight, like the full-size blaster, and hand targetReached to the
		// mover.
		mover.Move(projectileEndPosition, travelTime, targetReached);
	}

	public static void DestroyKickPojectile(GameObject projectile)
	{
		projectile.GetComponent<ParticleSystem>().Stop();

		DeletionTimerComponent projectileDeletionTimer = projectile.AddComponent<DeletionTimerComponent>();
		projectileDeletionTimer.StartCountdown(.5f);
	}

	public static void SpawnKickDetonation(GameObject target)
	{
		target.GetComponent<BattleCharacter>().PlaySfx("Audio/BattleSfx/sledge_detonation_kick");

		Vector3 targetPosition = target.transform.position + Vector3.up;

		// The kick hit prefab carries the same "Point light" child requirement as the blaster hit.
		GameObject detonation = (GameObject)st.Utils.Instantiate("newAttacks/sledgeKickHit", targetPosition, Quaternion.identity);
		GameObject light = detonation.transform.Find("Point light").gameObject;

		LightFaderComponent lightFader = light.AddComponent<LightFaderComponent>();
		lightFader.FadeOut(1f);

		DeletionTimerComponent detonationDeletionTimer = detonation.AddComponent<DeletionTimerComponent>();
		detonationDeletionTimer.StartCountdown(2f);
	}
}
