/*
 * Builds the visible pieces of ranger attacks from prefabs loaded through st.Utils.Instantiate.
 * These are charge effects attached to a bone or blaster tip, projectiles moved by a
 * GameobjectMoverComponent to one unit above the target, and Destroy helpers for those
 * projectiles. On arrival the mover invokes the caller's OnMoveComplete delegate. Detonation
 * effects are placed at the target and play its sound. Lifetimes are handed to
 * DeletionTimerComponent rather than destroyed directly. Where used, col tints lights and
 * particles, with Color.black swapped for white on lights, and magnitude picks between fixed pairs
 * through Mathf.Lerp, which clamps it to 0..1.
 */
using UnityEngine;
using System.Collections.Generic;

public class RangerAttackComponents : MonoBehaviour {

	/// <summary>
	/// Parenting the fire charge to the bone keeps it on the moving limb. The particle stop is
	/// scheduled from duration and startDelay, and deletion follows one second later; e.g. duration
	/// 1.5 and delay 0.2 delete the object at 2.7 s.
	/// </summary>
	public static void SpawnPowerUpPunch(GameObject actor, Color col, Color col2, float magnitude, float startDelay, float duration, BattleCharacter.boneEnum bone) {
		BattleCharacter ourChar = actor.GetComponent<BattleCharacter>();
		GameObject attachPoint = ourChar.GetBoneGameobject(bone);

		GameObject FireCharge = st.Utils.Instantiate("newAttacks/RangersFireCharge", attachPoint.transform.position, attachPoint.transform.rotation);
		FireCharge.transform.parent = attachPoint.transform;

		psStopComponent psStop = FireCharge.AddComponent<psStopComponent>();
		psStop.StartCountdown(duration, startDelay);

		DeletionTimerComponent deletionTimer = FireCharge.AddComponent<DeletionTimerComponent>();
		deletionTimer.StartCountdown(duration+startDelay+1f);
	}


	/// <summary>
	/// Same timing as the punch charge, with the ice charge prefab.
	/// </summary>
	public static void SpawnPowerUpKick(GameObject actor, Color col, Color col2, float magnitude, float startDelay, float duration, BattleCharacter.boneEnum bone) {
		BattleCharacter ourChar = actor.GetComponent<BattleCharacter>();
		GameObject attachPoint = ourChar.GetBoneGameobject(bone);

		GameObject IceCharge = st.Utils.Instantiate("newAttacks/RangersIceCharge", attachPoint.transform.position, attachPoint.transform.rotation);
		IceCharge.transform.parent = attachPoint.transform;

		psStopComponent psStop = IceCharge.AddComponent<psStopComponent>();
		psStop.StartCountdown(duration, startDelay);

		DeletionTimerComponent deletionTimer = IceCharge.AddComponent<DeletionTimerComponent>();
		deletionTimer.StartCountdown(duration+startDelay+1f);
	}


	/// <summary>
	/// Flies a fireball in a straight line from the bone to one unit above the target's pivot. The
	/// prefab must have "Point light" and "Color Trail" children, because Transform.Find returns
	/// null otherwise and the following GetComponent call throws.
	/// </summary>
	public static void SpawnPunchProjectile(float travelTime, Color col, Color col2, float magnitude, GameObject actor, GameObject target, BattleCharacter.boneEnum bone, GameobjectMoverComponent.OnMoveComplete targetReached) {
		BattleCharacter BC = actor.GetComponent<BattleCharacter>();
		Vector3 startPos = BC.GetBonePosition(bone);
		Vector3 endPos = target.transform.position + new Vector3(0,1,0);

		GameObject newFireball = st.Utils.Instantiate("newAttacks/RangersFireball", startPos, Quaternion.identity);
		
		GameobjectMoverComponent projMover = newFireball.AddComponent<GameobjectMoverComponent>();
		projMover.Move(endPos, travelTime, targetReached);

		Light fireballLight = newFireball.transform.Find("Point light").gameObject.GetComponent<Light>();
		// Light brightness follows magnitude, e.g. 0.5 gives 1.75.
		fireballLight.intensity = Mathf.Lerp(0.5f, 3f, magnitude);
		fireballLight.color = col;
		if (col == Color.black) fireballLight.color = Color.white;

		ParticleSystem colorTail = newFireball.transform.Find("Color Trail").gameObject.GetComponent<ParticleSystem>();
		
		// MainModule is a struct view, and setting properties through it writes straight to the
		// particle system.
		var main = colorTail.main;

		main.startColor = col;
	}

	public static void DestroyPunchPojectile(GameObject projectile) {
		// Leaves the projectile in the scene for 0.2 s before the deletion timer removes it.
		DeletionTimerComponent deletionTimer = projectile.AddComponent<DeletionTimerComponent>();
		deletionTimer.StartCountdown(0.2f);
	}


	public static void SpawnKickProjectile(float travelTime, Color col, Color col2, float magnitude, GameObject actor, GameObject target, BattleCharacter.boneEnum bone, GameobjectMoverComponent.OnMoveComplete targetReached) {
		BattleCharacter BC = actor.GetComponent<BattleCharacter>();
		Vector3 startPos = BC.GetBonePosition(bone);
		Vector3 endPos = target.transform.position + new Vector3(0,1,0);

		GameObject newIceball = st.Utils.Instantiate("newAttacks/RangersIceball", startPos, Quaternion.identity);
		
		GameobjectMoverComponent projMover = newIceball.AddComponent<GameobjectMoverComponent>();
		projMover.Move(endPos, travelTime, targetReached);

		Light iceballLight = newIceball.transform.Find("Point light").gameObject.GetComponent<Light>();
		// The ice light tops out at 2.5 instead of the fireball's 3.
		iceballLight.intensity = Mathf.Lerp(0.5f, 2.5f, magnitude);
		iceballLight.color = col;
		if (col == Color.black) iceballLight.color = Color.white;

		ParticleSystem colorTail = newIceball.transform.Find("Color Ice Embers Tail").gameObject.GetComponent<ParticleSystem>();
		
		var main = colorTail.main;
		var emission = colorTail.emission;
		
		main.startColor = col;
		// Ember rate scales from 0 to 25 per second, so a magnitude of 0 leaves emission enabled
		// but empty.
		emission.rateOverTime = Mathf.Lerp(0f,25f,magnitude);
		emission.enabled = true;
	}

	public static void DestroyKickPojectile(GameObject projectile) {
		DeletionTimerComponent deletionTimer = projectile.AddComponent<DeletionTimerComponent>();
		deletionTimer.StartCountdown(0.2f);
	}

	static public void SpawnPowerUpBlaster(GameObject actor, Color col, Color col2, float magnitude, GameObject tip) {
		// The charge is parented to the tip so it follows the gun. It is always deleted after 2 s,
		// whatever the magnitude.
		GameObject particles = st.Utils.Instantiate("newAttacks/RangersBlasterCharge", tip.transform.position, tip.transform.rotation);
		particles.transform.parent = tip.transform;


		ParticleSystem PS = particles.GetComponent<ParticleSystem>();

		var main = PS.main;
		var emission = PS.emission;

		main.startColor = col;
		// Particle density follows magnitude, e.g. 0.5 gives 125 per second.
		emission.rateOverTime = Mathf.Lerp(50f, 200f, magnitude);
		
		DeletionTimerComponent deletionTimer = particles.AddComponent<DeletionTimerComponent>();
		deletionTimer.StartCountdown(2.0f);
	}

	public static void SpawnBlasterProjectile_SMALL(float travelTime, Color col, Color col2, float magnitude, GameObject actor, GameObject target, GameObject tip, GameobjectMoverComponent.OnMoveComplete targetReached) {
		// get Actor's gun
		Vector3 startPos = tip.transform.position;
		Vector3 endPos = target.transform.position + new Vector3(0,1,0);



		GameObject newBullet1 = st.Utils.Instantiate("newAttacks/RangersBlasterShot", startPos, Quaternion.identity);

		GameobjectMoverComponent projMover1 = newBullet1.AddComponent<GameobjectMoverComponent>();
		// Unlike SpawnBlasterProjectile, this moves along an arc, using a random value from 0 to
		// 360 and a fixed 0.4 as arc arguments.
		projMover1.MoveWithArc(endPos, travelTime, Random.value*360f, 0.4f, targetReached);
		Transform corkscrewParent = newBullet1.transform.Find("Corkscrew Tails");

		string trailAssetName = "newAttacks/RangerTrails/RedTrail";
		// Only the exact lowercase names match. Any other name logs an error and keeps the red
		// trail.
		switch (actor.name) {
			case "red":
				trailAssetName = "newAttacks/RangerTrails/RedTrail";
				break;
			case "blue":
				trailAssetName = "newAttacks/RangerTrails/BlueTrail";
				break;
			case "green":
				trailAssetName = "newAttacks/RangerTrails/GreenTrail";
				break;
			case "black":
				trailAssetName = "newAttacks/RangerTrails/BlackTrail";
				break;
			case "pink":
				trailAssetName = "newAttacks/RangerTrails/PinkTrail";
				break;
			default:
				Debug.LogError("Invalid actor name passed to RangerComponent:SpawnBlasterProjectile() - " + actor.name);
				break;
		}

		int numTrails = 3;
		// Spreads the trails evenly around the X axis at 0.15 units from the start point; with
		// three trails the offsets sit at 0, 120 and 240 degrees. Parenting them under "Corkscrew
		// Tails" makes them travel with the bullet.
		for (int q=0; q<numTrails; q++) {
			Vector3 rotatedVector = (Quaternion.Euler(360f/numTrails * q, 0, 0) * new Vector3(0,0.15f,0));

			GameObject newTrail = st.Utils.Instantiate(trailAssetName, startPos + rotatedVector, Quaternion.identity);
			newTrail.transform.parent = corkscrewParent;

			TrailRenderer trailer = newTrail.GetComponent<TrailRenderer>();
			// Trail length and width grow with magnitude, e.g. 0.5 gives time 0.3, start width 0.4
			// and end width 0.15.
			trailer.time = Mathf.Lerp(0.1f, 0.5f, magnitude);
			trailer.startWidth = Mathf.Lerp(0.3f, 0.5f, magnitude);
			trailer.endWidth = Mathf.Lerp(0.1f, 0.2f, magnitude);
		}



		Light bulletLight = newBullet1.transform.Find("Point light").gameObject.GetComponent<Light>();
		bulletLight.intensity = Mathf.Lerp(1f, 2.5f, magnitude);
		bulletLight.color = col;
		if (col == Color.black) bulletLight.color = Color.white;
	}


	public static void SpawnBlasterProjectile(float travelTime, Color col, Color col2, float magnitude, GameObject actor, GameObject target, GameObject tip, GameobjectMoverComponent.OnMoveComplete targetReached) {
		// get Actor's gun
		Vector3 startPos = tip.transform.position;
		Vector3 endPos = target.transform.position + new Vector3(0,1,0);



		GameObject newBullet1 = st.Utils.Instantiate("newAttacks/RangersBlasterShot_SMALL", startPos, Quaternion.identity);

		GameobjectMoverComponent projMover1 = newBullet1.AddComponent<GameobjectMoverComponent>();
		// Moves in a straight line, with no arc.
		projMover1.Move(endPos, travelTime, targetReached);
		Transform corkscrewParent = newBullet1.transform.Find("Corkscrew Tails");

		string trailAssetName = "newAttacks/RangerTrails/RedTrail";

		string actorName = actor.name;
		// The match is case-sensitive. When "clone" appears anywhere in the name, the first six
		// characters are dropped, so "clone_blue" becomes "blue". The error below still prints the
		// unstripped name.
		if(actor.name.Contains("clone")){
			actorName = actor.name.Remove(0,6);
		}

		switch (actorName) {
			case "red":
				trailAssetName = "newAttacks/RangerTrails/RedTrail";
				break;
			case "blue":
				trailAssetName = "newAttacks/RangerTrails/BlueTrail";
				break;
			case "green":
				trailAssetName = "newAttacks/RangerTrails/GreenTrail";
				break;
			case "black":
				trailAssetName = "newAttacks/RangerTrails/BlackTrail";
				break;
			case "pink":
				trailAssetName = "newAttacks/RangerTrails/PinkTrail";
				break;
			default:
				Debug.LogError("Invalid actor name passed to RangerComponent:SpawnBlasterProjectile() - " + actor.name);
				break;
		}

		// Two trails sit on opposite sides, at 0 and 180 degrees.
		int numTrails = 2;
		for (int q=0; q<numTrails; q++) {
			Vector3 rotatedVector = (Quaternion.Euler(360f/numTrails * q, 0, 0) * new Vector3(0,0.15f,0));

			GameObject newTrail = st.Utils.Instantiate(trailAssetName, startPos + rotatedVector, Quaternion.identity);
			newTrail.transform.parent = corkscrewParent;

			TrailRenderer trailer = newTrail.GetComponent<TrailRenderer>();
			trailer.time = Mathf.Lerp(0.1f, 0.5f, magnitude);
			trailer.startWidth = Mathf.Lerp(0.3f, 0.5f, magnitude);
			trailer.endWidth = Mathf.Lerp(0.1f, 0.2f, magnitude);
		}



		Light bulletLight = newBullet1.transform.Find("Point light").gameObject.GetComponent<Light>();
		bulletLight.intensity = Mathf.Lerp(1f, 2.5f, magnitude);
		bulletLight.color = col;
		if (col == Color.black) bulletLight.color = Color.white;
	}

	/// <summary>
	/// The projectile root must carry a ParticleSystem. Stop followed by Clear removes live
	/// particles at once, and the object itself is deleted 0.3 s later.
	/// </summary>
	public static void DestroyBlasterPojectile(GameObject projectile) {

		// Remove all particle effects immediately
		projectile.GetComponent<ParticleSystem>().Stop();
		projectile.GetComponent<ParticleSystem>().Clear();

		DeletionTimerComponent deletionTimer = projectile.AddComponent<DeletionTimerComponent>();
		deletionTimer.StartCountdown(0.3f);
	}


	public static void SpawnBladeProjectile(float travelTime, Color col, Color col2, float magnitude, Quaternion rotation, GameObject actor, GameObject target, GameobjectMoverComponent.OnMoveComplete targetReached) {
		BattleCharacter BC = actor.GetComponent<BattleCharacter>();

		Vector3 bladeHandle = BC.GetBonePosition(BattleCharacter.boneEnum.bone_saber);
		Vector3 bladeTip = BC.GetBoneGameobject(BattleCharacter.boneEnum.bone_saber).transform.Find("Tip").position;
		
		// The blade starts at the midpoint between the saber bone and its "Tip" child.
		Vector3 startPos = 0.5f*(bladeHandle + bladeTip);
		Vector3 endPos = target.transform.position + new Vector3(0,1,0);

		// To implement traversal rotations, we will search the rotation between the two points and compare
		// its horizontal orientation to facing the target. So, we need to project the two points onto
		// a flat ground to calculate the horizontal component.

		Vector3 targetFlat = target.transform.position;
		Vector3 actorFlat = actor.transform.position;
		// Zeroing y compares the two positions on the ground plane only.
		targetFlat.y = actorFlat.y = 0;

		Vector3 ajustmentDir = targetFlat - actorFlat;
		ajustmentDir.Normalize();
		Vector3 ajustmentDirFlat = ajustmentDir;
		ajustmentDirFlat.z = 0;

		// Rotates the x-only direction onto the real ground direction. For a target straight along
		// +x the two directions match and the result is identity. For a ground direction of
		// (0.707, 0, 0.707) the flat direction is (0.707, 0, 0), and the result is a yaw of -45
		// degrees. When actor and target share x, ajustmentDirFlat is zero.
		Quaternion ajustment = Quaternion.LookRotation(ajustmentDir) * Quaternion.Inverse(Quaternion.LookRotation(ajustmentDirFlat));

		// A target on the actor's lower-x side adds a half turn about Y, so the blade faces back
		// toward it.
		if (actor.transform.position.x > target.transform.position.x) {
			Debug.Log("reversed");
			ajustment = Quaternion.Euler(0, 180, 0) * ajustment;
		}

		// The caller's rotation is applied first, then the adjustment.
		Quaternion newRotation = ajustment * rotation;

		GameObject newSaber = st.Utils.Instantiate("newAttacks/RangersFlashSaber", startPos, newRotation);

		GameobjectMoverComponent projMover = newSaber.AddComponent<GameobjectMoverComponent>();
		projMover.Move(endPos, travelTime, targetReached);

		// Blade scale grows with magnitude, e.g. 0.5 gives 1.35 on every axis.
		float scaleSize = Mathf.Lerp(0.7f, 2f, magnitude);
		newSaber.transform.localScale = new Vector3(scaleSize, scaleSize, scaleSize);

		ParticleSystem colorTrail = newSaber.transform.Find("Color Trail").gameObject.GetComponent<ParticleSystem>();
		
		var main = colorTrail.main;
		main.startColor = col;

		Light saberLight = newSaber.transform.Find("Point light").gameObject.GetComponent<Light>();
		saberLight.intensity = Mathf.Lerp(0.5f, 3f, magnitude);
		saberLight.color = col;
		if (col == Color.black) saberLight.color = Color.white;
	}

	public static void DestroySaberPojectile(GameObject projectile) {
		// Hides the blade's "Sphere" and "Trail/Main" renderers right away. The rest of the object
		// stays for the 0.3 s before deletion.
		projectile.transform.Find("Sphere").GetComponent<Renderer>().enabled = false;
		projectile.transform.Find("Trail").Find("Main").GetComponent<Renderer>().enabled = false;

		DeletionTimerComponent deletionTimer = projectile.AddComponent<DeletionTimerComponent>();
		deletionTimer.StartCountdown(0.3f);
	}

	public static void SpawnPunchDetonation(Color col, Color col2, float magnitude, GameObject target) {
		// The target must have a BattleCharacter to play the sound.
		target.GetComponent<BattleCharacter>().PlaySfx("Audio/BattleSfx/ranger_detonation_punch");

		Vector3 startPos = target.transform.position + new Vector3(0,1,0);
		GameObject newFirework = st.Utils.Instantiate("newAttacks/RangersFireHit", startPos, Quaternion.identity);

		// Add a subtle gleam to the detonation
		ParticleSystem PS = newFirework.transform.Find("ColorFirework").GetComponent<ParticleSystem>();

		var main = PS.main;
		main.startColor = col;

		var emission = PS.emission;

		// Emits an extra burst whose count is truncated to an int, e.g. magnitude 0.33 gives 66.5,
		// which becomes 66.
		PS.Emit((int)Mathf.Lerp(50f, 100f, magnitude));

		GameObject deathLht = newFirework.transform.Find("Point light").gameObject;
		deathLht.GetComponent<Light>().color = col;
		if (col == Color.black) deathLht.GetComponent<Light>().color = Color.white;
		deathLht.GetComponent<Light>().intensity = Mathf.Lerp(1f,2.5f,magnitude);

		LightFaderComponent fader = deathLht.AddComponent<LightFaderComponent>();
		// The light fades over 1 s, while the whole effect is deleted at 4 s.
		fader.FadeOut(1f, null);

		DeletionTimerComponent deletionTimer = newFirework.AddComponent<DeletionTimerComponent>();
		deletionTimer.StartCountdown(4f);
	}


	/// <summary>
	/// Matches the punch detonation with the ice hit prefab and kick sound.
	/// </summary>
	public static void SpawnKickDetonation(Color col, Color col2, float magnitude, GameObject target) {
		target.GetComponent<BattleCharacter>().PlaySfx("Audio/BattleSfx/ranger_detonation_kick");

		Vector3 startPos = target.transform.position + new Vector3(0,1,0);
		GameObject newFirework = st.Utils.Instantiate("newAttacks/RangersIceHit", startPos, Quaternion.identity);

		// Add a subtle gleam to the detonation
		ParticleSystem PS = newFirework.transform.Find("ColorFirework").GetComponent<ParticleSystem>();

		var main = PS.main;
		main.startColor = col;

		var emission = PS.emission;

		PS.Emit((int)Mathf.Lerp(50f, 100f, magnitude));

		GameObject deathLht = newFirework.transform.Find("Point light").gameObject;
		deathLht.GetComponent<Light>().color = col;
		if (col == Color.black) deathLht.GetComponent<Light>().color = Color.white;
		deathLht.GetComponent<Light>().intensity = Mathf.Lerp(1f,2.5f,magnitude);

		LightFaderComponent fader = deathLht.AddComponent<LightFaderComponent>();
		fader.FadeOut(1f, null);

		DeletionTimerComponent deletionTimer = newFirework.AddComponent<DeletionTimerComponent>();
		deletionTimer.StartCountdown(4f);
	}


	/// <summary>
	/// Sword hits emit no extra burst, and their light ranges higher, from 2 to 3.
	/// </summary>
	public static void SpawnSwordDetonation(Color col, Color col2, float magnitude, GameObject target) {
		target.GetComponent<BattleCharacter>().PlaySfx("Audio/BattleSfx/ranger_detonation_sword");
		
		Vector3 startPos = target.transform.position;
		startPos += new Vector3(0, 1, 0);
		GameObject newFirework = st.Utils.Instantiate("newAttacks/RangersFlashHit", startPos, Quaternion.identity);

		ParticleSystem colorExplosion = newFirework.transform.Find("Color Line Explosion").GetComponent<ParticleSystem>();
		
		var main = colorExplosion.main;
		main.startColor = col;

		GameObject deathLht = newFirework.transform.Find("Point light").gameObject;
		deathLht.GetComponent<Light>().color = col;
		if (col == Color.black) deathLht.GetComponent<Light>().color = Color.white;
		deathLht.GetComponent<Light>().intensity = Mathf.Lerp(2f,3f,magnitude);

		LightFaderComponent fader = deathLht.AddComponent<LightFaderComponent>();
		fader.FadeOut(1f, null);

		DeletionTimerComponent deletionTimer = newFirework.AddComponent<DeletionTimerComponent>();
		deletionTimer.StartCountdown(4f);
	}

	/// <summary>
	/// Blaster hits tint the line explosion and light, with light from 1 to 2.5, and are deleted
	/// after 4 s.
	/// </summary>
	public static void SpawnBlasterDetonation(Color col, Color col2, float magnitude, GameObject target) {
		target.GetComponent<BattleCharacter>().PlaySfx("Audio/BattleSfx/ranger_detonation_blaster");

		Vector3 startPos = target.transform.position;
		startPos += new Vector3(0,1,0);
		GameObject newFirework = st.Utils.Instantiate("newAttacks/RangersBlasterHit", startPos, Quaternion.identity);

		ParticleSystem colorExplosion = newFirework.transform.Find("Color Line Explosion").GetComponent<ParticleSystem>();
		
		var main = colorExplosion.main;
		main.startColor = col;
		
		GameObject deathLht = newFirework.transform.Find("Point light").gameObject;
		deathLht.GetComponent<Light>().color = col;
		if (col == Color.black) deathLht.GetComponent<Light>().color = Color.white;
		deathLht.GetComponent<Light>().intensity = Mathf.Lerp(1f,2.5f,magnitude);
		
		LightFaderComponent fader = deathLht.AddComponent<LightFaderComponent>();
		fader.FadeOut(1f, null);
		
		DeletionTimerComponent deletionTimer = newFirework.AddComponent<DeletionTimerComponent>();
		deletionTimer.StartCountdown(4f);
	}
}
