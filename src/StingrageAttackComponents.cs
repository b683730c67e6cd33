/*
 * Static helpers that build the visual pieces of Stingrage attacks from named prefabs through
 * st.Utils.Instantiate. Charge effects are parented to a bone on the actor. Projectiles fly from a
 * bone to a point about one unit above the target and report arrival through the given callback.
 * Destroy methods tear down arrived projectiles, and detonations at the target play a sound, fade
 * a light and delete themselves. Charges and detonations carry their own DeletionTimerComponent,
 * while projectiles get one only when a destroy method runs.
 */
using UnityEngine;

public class StingrageAttackComponents : MonoBehaviour
{
	public static void SpawnLightningCharge(GameObject actor, float startDelay, float duration, BattleCharacter.boneEnum bone)
	{
		// The actor must have a BattleCharacter; the bone object both places the charge and,
		// through parenting, carries it with the bone.
		BattleCharacter actorChar = actor.GetComponent<BattleCharacter>();
		GameObject bonePoint = actorChar.GetBoneGameobject(bone);

		GameObject bigGun = st.Utils.Instantiate("newAttacks/stingrageLightningCharge",bonePoint.transform.position,bonePoint.transform.rotation);
		bigGun.transform.parent = bonePoint.transform;
		// The stopper receives duration first, then startDelay.
		psStopComponent stopper = bigGun.AddComponent<psStopComponent>();
		// A delay of 0.2 and a duration of 0.6 schedule deletion at 0.2 + 0.6 + 0.5 = 1.3 s, half
		// a second beyond the two combined.
		stopper.StartCountdown(duration, startDelay);
		DeletionTimerComponent deletion = bigGun.AddComponent<DeletionTimerComponent>();
		deletion.StartCountdown(startDelay + duration + 0.5f);
	}

	public static void DestroyLightningPojectile(GameObject projectile)
	{
		// Only schedules deletion 0.5 s later; unlike the other destroy methods, no ParticleSystem
		// is stopped first.
		DeletionTimerComponent deletion = projectile.AddComponent<DeletionTimerComponent>();
		deletion.StartCountdown(0.5f);
	}

	public static void SpawnLightningProjectile(float travelTime, GameObject actor, GameObject target, BattleCharacter.boneEnum bone, GameobjectMoverComponent.OnMoveComplete targetReached)
	{
		BattleCharacter actorChar = actor.GetComponent<BattleCharacter>();
		GameObject bonePoint = actorChar.GetBoneGameobject(bone);

		Vector3 spawnPoint = bonePoint.transform.position;
		// Aim is one unit above the target's pivot, jittered by up to ±0.2 in y and ±0.1 in z, so
		// repeated bolts land apart.
		Vector3 targetPoint = target.transform.position + Vector3.up + new Vector3(0,Random.Range(-0.2f,0.2f),Random.Range(-0.1f,0.1f));
		GameObject projectile = st.Utils.Instantiate ("newAttacks/stingrageLlightningProjectile", spawnPoint, Quaternion.identity);

		LightningMover mover = projectile.AddComponent<LightningMover>();
		// Integer Random.Range excludes the maximum, so this gives 4 to 9 arcs, or 6 to 11 path
		// points for LightningMover, with offsets up to 0.6.
		int arcs = Random.Range(4, 10);
		mover.Move(targetPoint, travelTime, arcs, 0.6f, targetReached);
	}

	public static void SpawnLightningDetonation(GameObject target)
	{
		target.GetComponent<BattleCharacter>().PlaySpecialSfx("Audio/BattleSfx/stingrage_detonation_lightning");
		Vector3 spawnPoint = target.transform.position + Vector3.up;
		GameObject blast = st.Utils.Instantiate ("newAttacks/stingrageElectricBallDetonation",spawnPoint, Quaternion.identity);
        // Transform.Find returns null when the prefab has no child named Point light, and reading
        // gameObject would then throw, so the prefab must contain that child.
        GameObject pointLight = blast.transform.Find("Point light").gameObject;
        LightFaderComponent fader = pointLight.AddComponent<LightFaderComponent>();
        fader.FadeOut(1);
        // Deletion at 2 s removes the whole blast, including its light.
        DeletionTimerComponent deletion = blast.AddComponent<DeletionTimerComponent>();
		deletion.StartCountdown(2f);
	}
	
	/********************************
	*
	*	Blaster
	*
	*
	********************************/

	public static void SpawnBlasterCharge_Small(GameObject actor, float startDelay, float duration, BattleCharacter.boneEnum bone)
	{
		// Follows the same pattern as the lightning charge but with the small blaster prefab: it
		// is parented to the bone and deleted at startDelay + duration + 0.5.
		BattleCharacter actorChar = actor.GetComponent<BattleCharacter>();
		GameObject bonePoint = actorChar.GetBoneGameobject(bone);

		GameObject bigGun = st.Utils.Instantiate("newAttacks/stingrageBlasterCharge_SMALL",bonePoint.transform.position,bonePoint.transform.rotation);
		bigGun.transform.parent = bonePoint.transform;
		psStopComponent stopper = bigGun.AddComponent<psStopComponent>();
		stopper.StartCountdown(duration, startDelay);
		DeletionTimerComponent deletion = bigGun.AddComponent<DeletionTimerComponent>();
		deletion.StartCountdown(startDelay + duration + 0.5f);
	}

	public static void SpawnBlasterProjectile_Small(float travelTime, GameObject actor, GameObject target, BattleCharacter.boneEnum bone, GameobjectMoverComponent.OnMoveComplete targetReached)
	{
		BattleCharacter actorChar = actor.GetComponent<BattleCharacter>();
		GameObject bonePoint = actorChar.GetBoneGameobject(bone);

		Vector3 spawnPoint = bonePoint.transform.position;
		Vector3 targetPoint = target.transform.position + Vector3.up;
		GameObject projectile = st.Utils.Instantiate("newAttacks/stingrageBlaster_SMALL", spawnPoint, Quaternion.identity);

		GameobjectMoverComponent mover = projectile.AddComponent<GameobjectMoverComponent>();
		// Unlike the other projectiles, this one uses MoveWithArc with a random value in 0–360 and
		// 0.4.
		mover.MoveWithArc(targetPoint, travelTime, Random.value * 360, 0.4f, targetReached);
	}

	public static void SpawnBlasterProjectile(float travelTime, GameObject actor, GameObject target, BattleCharacter.boneEnum bone, GameobjectMoverComponent.OnMoveComplete targetReached)
	{
		BattleCharacter actorChar = actor.GetComponent<BattleCharacter>();
		GameObject bonePoint = actorChar.GetBoneGameobject(bone);

		Vector3 spawnPoint = bonePoint.transform.position;
		Vector3 targetPoint = target.transform.position + Vector3.up;
		GameObject projectile = st.Utils.Instantiate ("newAttacks/stingrageBlaster", spawnPoint, Quaternion.identity);

		GameobjectMoverComponent mover = projectile.AddComponent<GameobjectMoverComponent>();
		// targetReached is handed to the mover as its completion callback.
		mover.Move(targetPoint, travelTime, targetReached);
	}

	public static void DestroyBlasterPojectile(GameObject projectile)
	{
	    // GetComponent returns null if the root has no ParticleSystem, and Stop would then throw.
	    // Emission is stopped first and the object is removed 0.5 s later.
	    projectile.GetComponent<ParticleSystem>().Stop();

        DeletionTimerComponent deletion = projectile.AddComponent<DeletionTimerComponent>();
		deletion.StartCountdown(0.5f);
	}

	public static void SpawnBlasterDetonation(GameObject target)
	{
		// The blaster detonation uses PlaySfx, whereas the lightning and electric-ball detonations
		// use PlaySpecialSfx.
		target.GetComponent<BattleCharacter>().PlaySfx("Audio/BattleSfx/stingrage_detonation_blaster");
		Vector3 spawnPoint = target.transform.position + Vector3.up;
		GameObject blast = st.Utils.Instantiate ("newAttacks/stingrageBlasterHit",spawnPoint, Quaternion.identity);
        GameObject pointLight = blast.transform.Find("Point light").gameObject;
        LightFaderComponent fader = pointLight.AddComponent<LightFaderComponent>();
        fader.FadeOut(1);
        DeletionTimerComponent deletion = blast.AddComponent<DeletionTimerComponent>();
		deletion.StartCountdown(2f);
	}
	
	/********************************
	*
	*
	*	ELectricBall
	*
	*
	*
	********************************/


	public static void SpawnElectricBallProjectile(float travelTime, GameObject actor, GameObject target, BattleCharacter.boneEnum bone, GameobjectMoverComponent.OnMoveComplete targetReached)
	{
		// The electric ball flies straight from the bone to one unit above the target over
		// travelTime.
		BattleCharacter actorChar = actor.GetComponent<BattleCharacter>();
		GameObject bonePoint = actorChar.GetBoneGameobject(bone);

		Vector3 spawnPoint = bonePoint.transform.position;
		Vector3 targetPoint = target.transform.position + Vector3.up;
		GameObject projectile = st.Utils.Instantiate ("newAttacks/stingrageElectricBall",spawnPoint, Quaternion.identity);

		GameobjectMoverComponent mover = projectile.AddComponent<GameobjectMoverComponent>();
		mover.Move(targetPoint, travelTime, targetReached);
	}
	public static void DestroyElectricBallPojectile(GameObject projectile)
	{
		// Uses the same teardown as the blaster: stop the particles, then delete after 0.5 s.
		projectile.GetComponent<ParticleSystem>().Stop();
		DeletionTimerComponent deletion = projectile.AddComponent<DeletionTimerComponent>();
		deletion.StartCountdown(0.5f);
	}
	public static void SpawnElectricBallDetonation_Ball(GameObject target)
	{
		target.GetComponent<BattleCharacter>().PlaySpecialSfx("Audio/BattleSfx/stingrage_detonation_special");
	    Vector3 spawnPoint = target.transform.position + Vector3.up;
	    // Shares its prefab with SpawnLightningDetonation; only the sound differs.
	    GameObject blast = st.Utils.Instantiate ("newAttacks/stingrageElectricBallDetonation", spawnPoint, Quaternion.identity);
	    GameObject pointLight = blast.transform.Find("Point light").gameObject;
	    LightFaderComponent fader = pointLight.AddComponent<LightFaderComponent>();
	    fader.FadeOut(1);
	    DeletionTimerComponent deletion = blast.AddComponent<DeletionTimerComponent>();
	    deletion.StartCountdown(2f);
	}

	public static void SpawnKickCharge(GameObject actor, float startDelay, float duration, BattleCharacter.boneEnum bone)
	{
		BattleCharacter actorChar = actor.GetComponent<BattleCharacter>();
		GameObject bonePoint = actorChar.GetBoneGameobject(bone);

		// The kick charge follows the same charge pattern with its own prefab.
		GameObject bigGun = st.Utils.Instantiate("newAttacks/stingrageKickCharge",bonePoint.transform.position,bonePoint.transform.rotation);
		bigGun.transform.parent = bonePoint.transform;
		psStopComponent stopper = bigGun.AddComponent<psStopComponent>();
		stopper.StartCountdown(duration, startDelay);
		DeletionTimerComponent deletion = bigGun.AddComponent<DeletionTimerComponent>();
		deletion.StartCountdown(startDelay + duration + 0.5f);
	}
	
	public static void SpawnKickProjectile(float travelTime, GameObject actor, GameObject target, BattleCharacter.boneEnum bone, GameobjectMoverComponent.OnMoveComplete targetReached)
	{
		BattleCharacter actorChar = actor.GetComponent<BattleCharacter>();
		GameObject bonePoint = actorChar.GetBoneGameobject(bone);

		Vector3 spawnPoint = bonePoint.transform.position;
		// Unlike the lightning bolt, the kick aims exactly one unit above the target with no
		// jitter.
		Vector3 targetPoint = target.transform.position + Vector3.up;
		GameObject projectile = st.Utils.Instantiate ("newAttacks/stingrageKick",spawnPoint, Quaternion.identity);

		GameobjectMoverComponent mover = projectile.AddComponent<GameobjectMoverComponent>();
		mover.Move(targetPoint, travelTime, targetReached);
	}
	
	public static void DestroyKickPojectile(GameObject projectile)
	{
		// Matches the blaster and electric-ball teardown: stop emission, then delete after half a
		// second.
		projectile.GetComponent<ParticleSystem>().Stop();
		DeletionTimerComponent deletion = projectile.AddComponent<DeletionTimerComponent>();
		deletion.StartCountdown(0.5f);
	}
	
	public static void SpawnKickDetonation(GameObject target)
	{
		target.GetComponent<BattleCharacter>().PlaySfx("Audio/BattleSfx/stingrage_detonation_kick");
		Vector3 spawnPoint = target.transform.position + Vector3.up;
		// The kick hit effect is lit and timed like the other detonations, with a fade of 1 and
		// deletion after 2 s.
		GameObject blast = st.Utils.Instantiate ("newAttacks/stingrageKickHit",spawnPoint, Quaternion.identity);
		GameObject pointLight = blast.transform.Find("Point light").gameObject;
		LightFaderComponent fader = pointLight.AddComponent<LightFaderComponent>();
		fader.FadeOut(1);
		DeletionTimerComponent deletion = blast.AddComponent<DeletionTimerComponent>();
		deletion.StartCountdown(2f);
	}


}
