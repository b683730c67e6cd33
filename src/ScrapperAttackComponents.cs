/*
 * Static helpers the scrapper attacks call to spawn and dispose of effects: bone-parented charges,
 * projectiles sent to a point one unit above the target, the giant hand, and hit effects with a
 * fading light. Charges and hits schedule their own removal with DeletionTimerComponent.
 * Projectiles get a removal timer only when passed to a Destroy helper, and the hand removes
 * itself. Arrival is reported through the OnMoveComplete delegate the caller passes in, which the
 * attacks use to call the matching Destroy and detonation helpers.
 */
using UnityEngine;

public class ScrapperAttackComponents : MonoBehaviour
{
	public static void SpawnKickCharge(GameObject actor, float startDelay, float duration, BattleCharacter.boneEnum bone) {
		BattleCharacter bc = actor.GetComponent<BattleCharacter>();
		GameObject handObject = bc.GetBoneGameobject(bone);
		GameObject chargeObject = st.Utils.Instantiate("newAttacks/scrapperKickCharge", handObject.transform.position, handObject.transform.rotation);
		// Parenting to the bone keeps the charge on the foot or hand as the animation moves it.
		chargeObject.transform.parent = handObject.transform;
		psStopComponent stopCompon = chargeObject.AddComponent<psStopComponent>();
		stopCompon.StartCountdown(duration, startDelay);
		DeletionTimerComponent delteCompon = chargeObject.AddComponent<DeletionTimerComponent>();
		// The object outlives its stop time by 0.5 s; with the kick's 0.4 s delay and 0.5 s
		// duration, it is deleted after 1.4 s.
		float lifeTime = startDelay + duration + 0.5f;
		delteCompon.StartCountdown(lifeTime);
	}

	public static void SpawnKickProjectile(float travelTime, GameObject actor, GameObject target, 
											BattleCharacter.boneEnum bone, GameobjectMoverComponent.OnMoveComplete targetReached)
	{
		BattleCharacter bc = actor.GetComponent<BattleCharacter>();
		Vector3 start = bc.GetBoneGameobject(bone).transform.position;
		// Aims one unit above the target's position. The projectile moves in a straight line and
		// reports arrival through targetReached.
		Vector3 end = target.transform.position + Vector3.up;
		GameObject blasterProjectile = st.Utils.Instantiate("newAttacks/scrapperKick", start, Quaternion.identity);
		
		GameobjectMoverComponent moverCompon = blasterProjectile.AddComponent<GameobjectMoverComponent>();
		moverCompon.Move(end, travelTime, targetReached);
	}

	public static void DestroyKickPojectile(GameObject projectile)
	{
		// Stop halts emission while existing particles keep playing until the object is deleted
		// 0.5 s later.
		projectile.GetComponent<ParticleSystem>().Stop();
		DeletionTimerComponent compon = projectile.AddComponent<DeletionTimerComponent>();
		float lifeTime = 0.5f;
		compon.StartCountdown(lifeTime);
	}

	public static void SpawnKickDetonation(GameObject target) {
		target.GetComponent<BattleCharacter>().PlaySfx("Audio/BattleSfx/scrapper_detonation_kick");
		// Hit effects are placed one unit above the target, the same point the projectiles are
		// sent to.
		Vector3 pos = target.transform.position + Vector3.up;
		GameObject detonation = st.Utils.Instantiate("newAttacks/scrapperKickHit", pos, Quaternion.identity);
		// The hit prefab must have a child named "Point light"; otherwise Find returns null and
		// the next line throws.
		Transform lightTransform = detonation.transform.Find("Point light");
		GameObject hitLight = lightTransform.gameObject;
		LightFaderComponent fader = hitLight.AddComponent<LightFaderComponent>();
		// The light fades over 1 s, inside the hit object's 2 s lifetime.
		fader.FadeOut(1.0f, null);
		DeletionTimerComponent compon = detonation.AddComponent<DeletionTimerComponent>();
		compon.StartCountdown(2f);
	}

	public static void SpawnGiantHand(GameObject actor, GameObject target, GameobjectMoverComponent.OnMoveComplete targetReached)
	{
		// The hand appears 1 unit to the side of and 3 units above the target, and its swat then
		// brings it down.
		Vector3 end = target.transform.position + new Vector3(1f, 3f, 0f);
		GameObject blasterProjectile = st.Utils.Instantiate("newAttacks/scrapperHand", end, Quaternion.identity);
		// The prefab must carry a GiantHandSwatter. Init with a 1.5 s hover and a 0.5 s swat
		// starts its animation, and the hand destroys itself afterwards.
		GiantHandSwatter swatter = blasterProjectile.GetComponent<GiantHandSwatter>();
		swatter.Init(1.5f, 0.5f, targetReached);
	}

	public static void SpawnHandDetonation(GameObject target) {
		target.GetComponent<BattleCharacter>().PlaySfx("Audio/BattleSfx/scrapper_detonation_hand");
		Vector3 pos = target.transform.position + Vector3.up;
		GameObject detonation = st.Utils.Instantiate("newAttacks/scrapperHandHit", pos, Quaternion.identity);
		Transform lightTransform = detonation.transform.Find("Point light");
		GameObject hitLight = lightTransform.gameObject;
		LightFaderComponent fader = hitLight.AddComponent<LightFaderComponent>();
		fader.FadeOut(1.0f, null);
		DeletionTimerComponent compon = detonation.AddComponent<DeletionTimerComponent>();
		compon.StartCountdown(2f);
	}

	public static void SpawnBlasterCharge(GameObject actor, float startDelay, float duration, BattleCharacter.boneEnum bone) {
		BattleCharacter bc = actor.GetComponent<BattleCharacter>();
		GameObject handObject = bc.GetBoneGameobject(bone);
		// Same as SpawnKickCharge except for the prefab: parented to the bone, stopped after the
		// delay and duration, and deleted 0.5 s later.
		GameObject chargeObject = st.Utils.Instantiate("newAttacks/scrapperBlasterCharge", handObject.transform.position, handObject.transform.rotation);
		chargeObject.transform.parent = handObject.transform;
		psStopComponent stopCompon = chargeObject.AddComponent<psStopComponent>();
		stopCompon.StartCountdown(duration, startDelay);
		DeletionTimerComponent delteCompon = chargeObject.AddComponent<DeletionTimerComponent>();
		float lifeTime = startDelay + duration + 0.5f;
		delteCompon.StartCountdown(lifeTime);
	}

	public static void SpawnBlasterProjectile_Small(float travelTime, GameObject actor, GameObject target, GameobjectMoverComponent.OnMoveComplete targetReached, bool disableLight)
	{
		BattleCharacter bc = actor.GetComponent<BattleCharacter>();
		// Small blaster shots always start from the blaster face bone, not from a bone chosen by
		// the caller.
		GameObject face = bc.GetBoneGameobject(BattleCharacter.boneEnum.bone_scrapperBlasterFace).gameObject;
		Vector3 start = face.transform.position;
		Vector3 end = target.transform.position + Vector3.up;
		GameObject blasterProjectile = st.Utils.Instantiate("newAttacks/scrapperBlaster_SMALL", start, Quaternion.identity);

		GameobjectMoverComponent moverCompon = blasterProjectile.AddComponent<GameobjectMoverComponent>();
		// Each shot passes MoveWithArc a random angle from 0 to 360 and a random value from 0.3 to
		// 0.85, so shots fired together do not share the same arguments.
		moverCompon.MoveWithArc(end, travelTime, Random.value * 360f, Random.Range(0.3f, 0.85f), targetReached);
		// Attack_scrapper2 passes false only for its second shot, so that shot alone keeps its
		// point light.
		if(disableLight) {
			Transform lightTransform = blasterProjectile.transform.Find("Point light");
			GameObject light = lightTransform.gameObject;
			light.SetActive(false);
		}
	}

	public static void SpawnBlasterProjectile_Special(float travelTime, GameObject actor, GameObject target, GameobjectMoverComponent.OnMoveComplete targetReached)
	{
		BattleCharacter bc = actor.GetComponent<BattleCharacter>();
		GameObject face = bc.GetBoneGameobject(BattleCharacter.boneEnum.bone_scrapperBlasterFace).gameObject;
		Vector3 start = face.transform.position;
		Vector3 end = target.transform.position + Vector3.up;
		// Uses the larger blaster prefab and leaves its light on, with the same random arc
		// arguments as the small shot.
		GameObject blasterProjectile = st.Utils.Instantiate("newAttacks/scrapperBlaster", start, Quaternion.identity);
		
		GameobjectMoverComponent moverCompon = blasterProjectile.AddComponent<GameobjectMoverComponent>();
		moverCompon.MoveWithArc(end, travelTime, Random.value * 360f, Random.Range(0.3f, 0.85f), targetReached);
	}

	public static void SpawnBlasterProjectile(float travelTime, GameObject actor, GameObject target, 
											BattleCharacter.boneEnum bone, GameobjectMoverComponent.OnMoveComplete targetReached)
	{
		BattleCharacter bc = actor.GetComponent<BattleCharacter>();
		GameObject hand = bc.GetBoneGameobject(bone).gameObject;
		Vector3 start = hand.transform.position;
		Vector3 end = target.transform.position + Vector3.up;
		GameObject blasterProjectile = st.Utils.Instantiate("newAttacks/scrapperBlaster", start, Quaternion.identity);
		
		GameobjectMoverComponent moverCompon = blasterProjectile.AddComponent<GameobjectMoverComponent>();
		// Unlike the face-bone variants, this moves the shot in a straight line from the caller's
		// bone.
		moverCompon.Move(end, travelTime, targetReached);
	}

	public static void DestroyBlasterPojectile(GameObject projectile)
	{
		projectile.GetComponent<ParticleSystem>().Stop();
		DeletionTimerComponent compon = projectile.AddComponent<DeletionTimerComponent>();
		float lifeTime = 0.5f;
		compon.StartCountdown(lifeTime);
	}

	public static void SpawnBlasterDetonation(GameObject target) {
		target.GetComponent<BattleCharacter>().PlaySfx("Audio/BattleSfx/scrapper_detonation_blaster");
		Vector3 pos = target.transform.position + Vector3.up;
		GameObject detonation = st.Utils.Instantiate("newAttacks/scrapperBlasterHit", pos, Quaternion.identity);
		Transform lightTransform = detonation.transform.Find("Point light");
		GameObject hitLight = lightTransform.gameObject;
		LightFaderComponent fader = hitLight.AddComponent<LightFaderComponent>();
		fader.FadeOut(1.0f, null);
		DeletionTimerComponent compon = detonation.AddComponent<DeletionTimerComponent>();
		compon.StartCountdown(2f);
	}

	public static void SpawnBlasterDetonation_Special(GameObject target) {
		// Same as SpawnBlasterDetonation except that the sound goes through PlaySpecialSfx with
		// its own clip; the hit prefab is shared.
		target.GetComponent<BattleCharacter>().PlaySpecialSfx("Audio/BattleSfx/scrapper_detonation_special");
		Vector3 pos = target.transform.position + Vector3.up;
		GameObject detonation = st.Utils.Instantiate("newAttacks/scrapperBlasterHit", pos, Quaternion.identity);
		Transform lightTransform = detonation.transform.Find("Point light");
		GameObject hitLight = lightTransform.gameObject;
		LightFaderComponent fader = hitLight.AddComponent<LightFaderComponent>();
		fader.FadeOut(1.0f, null);
		DeletionTimerComponent compon = detonation.AddComponent<DeletionTimerComponent>();
		compon.StartCountdown(2f);
	}
}
