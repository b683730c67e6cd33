/*
 * Builds and times the Megazord attack visuals in three stages. Charge-up effects are attached to
 * a bone of the acting BattleCharacter. Projectiles fly from a bone to a point one unit above the
 * target's origin. Detonations are spawned one unit above a given position with a sound. Each
 * Spawn method instantiates a prefab by resource path, scales particle rates, sizes, light
 * intensity or object scale from magnitude with Mathf.Lerp, and schedules its own removal with a
 * DeletionTimerComponent. Every method is static and the class keeps no fields, so calls share no
 * state and can come in any order.
 */
using st;
using System;
using UnityEngine;

public class MegazordAttackComponents : MonoBehaviour
{
    #region Power Ups

    /// <summary>
    /// Parents the drill charge effect to the bone so it follows the animated pose instead of
    /// staying where it spawned. Mathf.Lerp clamps magnitude to 0..1, so magnitude 0.5 gives an
    /// emission rate of 55 per second and a start size of 1.0.
    /// </summary>
    public static void SpawnPowerUpDrill(GameObject actor, float magnitude, float startDelay, float duration, BattleCharacter.boneEnum bone)
    {
        BattleCharacter battleCharacter = actor.GetComponent<BattleCharacter>();
        GameObject bonePosition = battleCharacter.GetBoneGameobject(bone);

        GameObject drillFire = Utils.Instantiate("newAttacks/MegazordDrillPowerUp", bonePosition.transform.position, bonePosition.transform.rotation);
        drillFire.transform.parent = bonePosition.transform;

        var ps = drillFire.GetComponent<ParticleSystem>();

        // The emission and main modules are struct handles onto the live particle system, so
        // setting their properties writes straight through and nothing has to be assigned back to
        // ps.
        var emission = ps.emission;
        emission.rateOverTime = Mathf.Lerp(10, 100, magnitude);

        var main = ps.main;
        main.startSize = Mathf.Lerp(0.8f, 1.2f, magnitude);

        // The stop component receives duration and startDelay, and the deletion timer runs one
        // second longer than both together. With duration 2 and startDelay 0.5, the object is
        // removed after 3.5 seconds.
        psStopComponent psDrillStop = drillFire.AddComponent<psStopComponent>();
        psDrillStop.StartCountdown(duration, startDelay);

        DeletionTimerComponent deleteDrillStop = drillFire.AddComponent<DeletionTimerComponent>();
        deleteDrillStop.StartCountdown(duration + startDelay + 1);
    }

    /// <summary>
    /// Spawns the shoulder charge effect on the bone and parents it there. It uses the same pair of
    /// timers as the drill charge, ending with deletion at duration + startDelay + 1.
    /// </summary>
    public static void SpawnPowerUpShoulder(GameObject actor, float magnitude, float startDelay, float duration, BattleCharacter.boneEnum bone)
    {
        BattleCharacter battleCharacter = actor.GetComponent<BattleCharacter>();
        GameObject bonePosition = battleCharacter.GetBoneGameobject(bone);

        GameObject shoulder = Utils.Instantiate("newAttacks/MegazordShoulderCharge", bonePosition.transform.position, bonePosition.transform.rotation);
        shoulder.transform.parent = bonePosition.transform;

        psStopComponent psShoulderStop = shoulder.AddComponent<psStopComponent>();
        psShoulderStop.StartCountdown(duration, startDelay);

        DeletionTimerComponent deleteShoulderStop = shoulder.AddComponent<DeletionTimerComponent>();
        deleteShoulderStop.StartCountdown(duration + startDelay + 1);
    }

    /// <summary>
    /// Kick charge counterpart of SpawnPowerUpShoulder, with the same bone parenting and the same
    /// deletion at duration + startDelay + 1.
    /// </summary>
    public static void SpawnPowerUpKick(GameObject actor, float magnitude, float startDelay, float duration, BattleCharacter.boneEnum bone)
    {
        BattleCharacter battleCharacter = actor.GetComponent<BattleCharacter>();
        GameObject bonePosition = battleCharacter.GetBoneGameobject(bone);

        GameObject kick = Utils.Instantiate("newAttacks/MegazordKickCharge", bonePosition.transform.position, bonePosition.transform.rotation);
        kick.transform.parent = bonePosition.transform;

        psStopComponent psKickStop = kick.AddComponent<psStopComponent>();
        psKickStop.StartCountdown(duration, startDelay);

        DeletionTimerComponent deleteKickStop = kick.AddComponent<DeletionTimerComponent>();
        deleteKickStop.StartCountdown(duration + startDelay + 1);
    }

    /// <summary>
    /// The particle system lives on a child named "Particles", so both the emission change and the
    /// stop component go on that child. The deletion timer stays on the root so the whole hierarchy
    /// goes at once. Magnitude 0.5 gives 250 particles per second.
    /// </summary>
    public static void SpawnPowerUpBlaster(GameObject actor, float magnitude, float startDelay, float duration, BattleCharacter.boneEnum bone)
    {
        BattleCharacter battleCharacter = actor.GetComponent<BattleCharacter>();
        GameObject bonePosition = battleCharacter.GetBoneGameobject(bone);

        GameObject drillFire = Utils.Instantiate("newAttacks/MegazordBlasterCharge", bonePosition.transform.position, bonePosition.transform.rotation);
        drillFire.transform.parent = bonePosition.transform;

        var ps = drillFire.transform.Find("Particles").gameObject.GetComponent<ParticleSystem>();

        var emission = ps.emission;
        emission.rateOverTime = Mathf.Lerp(100, 400, magnitude);

        psStopComponent psDrillStop = drillFire.transform.Find("Particles").gameObject.AddComponent<psStopComponent>();
        psDrillStop.StartCountdown(duration, startDelay);

        DeletionTimerComponent deleteDrillStop = drillFire.AddComponent<DeletionTimerComponent>();
        deleteDrillStop.StartCountdown(duration + startDelay + 1);
    }

    /// <summary>
    /// Unlike the other charge effects, this one is placed at and parented to the parent transform
    /// of the requested bone, not the bone itself.
    /// </summary>
    public static void SpawnPowerUpClaw(GameObject actor, float magnitude, float startDelay, float duration, BattleCharacter.boneEnum bone)
    {
        BattleCharacter battleCharacter = actor.GetComponent<BattleCharacter>();
        Transform bonePosition = battleCharacter.GetBoneGameobject(bone).transform.parent; // main claw bone is always the parent of the claw bone

        GameObject claw = Utils.Instantiate("newAttacks/MegazordClawCharge", bonePosition.position, bonePosition.rotation);
        claw.transform.parent = bonePosition.transform;

        psStopComponent psDrillStop = claw.AddComponent<psStopComponent>();
        psDrillStop.StartCountdown(duration, startDelay);


        DeletionTimerComponent deleteClawStop = claw.AddComponent<DeletionTimerComponent>();
        deleteClawStop.StartCountdown(duration + startDelay + 1);
    }

    #endregion
    #region Kick



    /// <summary>
    /// The projectile starts at the bone's world position with identity rotation and is moved to
    /// one unit above the target's origin over travelTime. The caller's targetReached callback is
    /// handed to the mover, and that callback is how the caller learns of arrival.
    /// </summary>
    public static void SpawnKickProjectile(float travelTime, float magnitude, GameObject actor, GameObject target, BattleCharacter.boneEnum bone, GameobjectMoverComponent.OnMoveComplete targetReached)
    {
        BattleCharacter battleCharacter = actor.GetComponent<BattleCharacter>();
        Vector3 sourcePosition = battleCharacter.GetBonePosition(bone);
        Vector3 targetPosition = target.transform.position + Vector3.up;

        GameObject kick = Utils.Instantiate("newAttacks/MegazordKick", sourcePosition, Quaternion.identity);
        var mover = kick.AddComponent<GameobjectMoverComponent>();
        mover.Move(targetPosition, travelTime, targetReached);

        // The prefab must have a child named "Point light". Intensity runs from 0.5 at magnitude 0
        // to 2.5 at magnitude 1, so 0.5 gives 1.5.
        Light light = kick.transform.Find("Point light").gameObject.GetComponent<Light>();
        light.intensity = Mathf.Lerp(0.5f, 2.5f, magnitude);
    }

    /// <summary>
    /// Only schedules removal 0.2 seconds later; nothing is hidden or stopped first, so the
    /// projectile stays visible for that time.
    /// </summary>
    public static void DestroyKickPojectile(GameObject projectile)
    {
        DeletionTimerComponent dt = projectile.AddComponent<DeletionTimerComponent>();
        dt.StartCountdown(0.2f);
    }

    #endregion

    #region Drill

    /// <summary>
    /// Same flight and light setup as the kick projectile, plus two tail particle children looked
    /// up by name.
    /// </summary>
    public static void SpawnDrillProjectile(float travelTime, float magnitude, GameObject actor, GameObject target, BattleCharacter.boneEnum bone, GameobjectMoverComponent.OnMoveComplete targetReached)
    {
        BattleCharacter battleCharacter = actor.GetComponent<BattleCharacter>();
        Vector3 sourcePosition = battleCharacter.GetBonePosition(bone);
        Vector3 targetPosition = target.transform.position + Vector3.up;

        GameObject drill = Utils.Instantiate("newAttacks/MegazordDrill", sourcePosition, Quaternion.identity);
        var mover = drill.AddComponent<GameobjectMoverComponent>();
        mover.Move(targetPosition, travelTime, targetReached);

        Light light = drill.transform.Find("Point light").gameObject.GetComponent<Light>();
        light.intensity = Mathf.Lerp(0.5f, 2.5f, magnitude);

        ParticleSystem particleSystem = drill.GetComponent<ParticleSystem>(); // drill particles
        // The ember tail's emission is set from 50 to 150 per second by magnitude and forced on,
        // so it emits whatever the prefab's own emission setting is.
        particleSystem = drill.transform.Find("PComponent Fire Embers Tail").gameObject.GetComponent<ParticleSystem>();

        var emission = particleSystem.emission;
        emission.rateOverTime = Mathf.Lerp(50, 150, magnitude);
        emission.enabled = true;

        // The molten tail is switched on with its rate as authored. Only its lifetime (0.2 to 0.3)
        // and start size (0.5 to 0.8) follow magnitude.
        particleSystem = drill.transform.Find("PComponent Molten Ball Tail").gameObject.GetComponent<ParticleSystem>(); // molten particles
        emission = particleSystem.emission;
        emission.enabled = true;

        var main = particleSystem.main;
        main.startLifetime = Mathf.Lerp(0.2f, 0.3f, magnitude);
        main.startSize = Mathf.Lerp(0.5f, 0.8f, magnitude);
    }

    #endregion

    #region Shoulder

    /// <summary>
    /// Same flight and light setup as the kick projectile; the child named "smoke" is forced to
    /// emit at 20 to 40 particles per second by magnitude.
    /// </summary>
    public static void SpawnShoulderProjectile(float travelTime, float magnitude, GameObject actor, GameObject target, BattleCharacter.boneEnum bone, GameobjectMoverComponent.OnMoveComplete targetReached)
    {
        BattleCharacter battleCharacter = actor.GetComponent<BattleCharacter>();
        Vector3 sourcePosition = battleCharacter.GetBonePosition(bone);
        Vector3 targetPosition = target.transform.position + Vector3.up;

        GameObject drill = Utils.Instantiate("newAttacks/MegazordShoulder", sourcePosition, Quaternion.identity);
        var mover = drill.AddComponent<GameobjectMoverComponent>();
        mover.Move(targetPosition, travelTime, targetReached);

        Light light = drill.transform.Find("Point light").gameObject.GetComponent<Light>();
        light.intensity = Mathf.Lerp(0.5f, 2.5f, magnitude);

        ParticleSystem particleSystem = drill.GetComponent<ParticleSystem>();
        particleSystem = drill.transform.Find("smoke").gameObject.GetComponent<ParticleSystem>();

        var emission = particleSystem.emission;
        emission.rateOverTime = Mathf.Lerp(20, 40, magnitude);
        emission.enabled = true;
    }

    #endregion

    #region Blaster 

    /// <summary>
    /// When disableLight is true, the light component is switched off after its intensity is set,
    /// so the projectile flies without it.
    /// </summary>
    public static void SpawnBlasterProjectile(float travelTime, float magnitude, GameObject actor, GameObject target, BattleCharacter.boneEnum bone, GameobjectMoverComponent.OnMoveComplete targetReached, bool disableLight = false)
    {
        BattleCharacter battleCharacter = actor.GetComponent<BattleCharacter>();
        Vector3 sourcePosition = battleCharacter.GetBonePosition(bone);
        Vector3 targetPosition = target.transform.position + Vector3.up;

        GameObject blaster = Utils.Instantiate("newAttacks/MegazordBlaster", sourcePosition, Quaternion.identity);
        var mover = blaster.AddComponent<GameobjectMoverComponent>();
        mover.Move(targetPosition, travelTime, targetReached);

        Light light = blaster.transform.Find("Point light").gameObject.GetComponent<Light>();
        light.intensity = Mathf.Lerp(0.5f, 2.5f, magnitude);

        if (disableLight == true)
        {
            light.enabled = false;
        }
    }

    /// <summary>
    /// Requires a ParticleSystem on the projectile's root. Stop followed by Clear removes the live
    /// particles at once, so the blaster vanishes on impact before the object is deleted.
    /// </summary>
    public static void DestroyBlasterPojectile(GameObject projectile)
    {
        projectile.GetComponent<ParticleSystem>().Stop();
        projectile.GetComponent<ParticleSystem>().Clear();
        DeletionTimerComponent destroyTimer = projectile.AddComponent<DeletionTimerComponent>();
        destroyTimer.StartCountdown(0.3f); // 0.3f is the default lifespan of blaster particles
    }

    #endregion

    #region Claw

    /// <summary>
    /// Always fires from bone_megaClaw rather than a caller-chosen bone. The caller's rotation is
    /// combined with a heading correction derived from where the target stands relative to the
    /// actor.
    /// </summary>
    public static void SpawnClawProjectile(float travelTime, float magnitude, Quaternion rotation, GameObject actor, GameObject target, GameobjectMoverComponent.OnMoveComplete targetReached, bool disableLight = false)
    {
        BattleCharacter battleCharacter = actor.GetComponent<BattleCharacter>();
        Vector3 sourcePosition = battleCharacter.GetBonePosition(BattleCharacter.boneEnum.bone_megaClaw);
        Vector3 targetPosition = target.transform.position + Vector3.up;

        #region Rotation magic

        // Attack projectiles are always fired with the same orientation, so damage rotation accordingly

        Vector3 targetPos = target.transform.position;
        // Both positions are flattened to y = 0 so the heading only turns about the vertical axis.
        Vector3 sourcePos = actor.transform.position;
        targetPos.y = sourcePos.y = 0;

        var targetDirection = targetPos - sourcePos;
        targetDirection.Normalize();

        var targetRotation = Quaternion.LookRotation(targetDirection);

        // The fake direction keeps only the x part, so fakeTargetRotation faces along plus or
        // minus x. newRotation is the yaw from that heading to the real one. For a target at (3,
        // 0, 4) from the origin, the real yaw is about 36.87 degrees and the fake yaw is 90, so
        // newRotation yaws about -53.13 degrees.
        var fakeTargetDirection = targetDirection;
        fakeTargetDirection.z = 0;
        var fakeTargetRotation = Quaternion.LookRotation(fakeTargetDirection);

        var newRotation = targetRotation * Quaternion.Inverse(fakeTargetRotation);


        // is the real target behind the source position? if so, don't create a z movement
        if (actor.transform.position.x > target.transform.position.x) // relative right is actually horizontal movement for the attacks...
        {
            UnityEngine.Debug.Log("reversed");
            newRotation = Quaternion.Euler(0, 180, 0) * newRotation;
        }

        #endregion

        // The product applies the caller's rotation in the projectile's local frame first, then
        // the heading correction on top.
        var magicPunchRotation = newRotation * rotation;

        GameObject attack = Utils.Instantiate("newAttacks/MegazordClaw", sourcePosition, magicPunchRotation);
        var mover = attack.AddComponent<GameobjectMoverComponent>();
        mover.Move(targetPosition, travelTime, targetReached);

        var rotater = attack.AddComponent<GameobjectRotaterComponent>();
        // The integer overload of Random.Range excludes its maximum, so the spin value is a whole
        // number from -50 to 49, drawn anew for each claw.
        rotater.RotateInfinite(GameobjectRotaterComponent.Axis.x_axis, UnityEngine.Random.Range(-50, 50));

        // Uniform scale grows from 0.9 to 1.75 with magnitude; 0.5 gives 1.325.
        float scale = Mathf.Lerp(0.9f, 1.75f, magnitude);
        attack.transform.localScale = new Vector3(scale, scale, scale);

        Light light = attack.transform.Find("Point light").gameObject.GetComponent<Light>();
        light.intensity = Mathf.Lerp(0.5f, 3, magnitude); ;

        if (disableLight == true)
        {
            light.enabled = false;
        }
    }

    /// <summary>
    /// Hides the sphere and trail renderers of the Claw, ClawTop and ClawBottom children so the
    /// projectile disappears on impact while the object itself lives 0.3 seconds longer. Each Find
    /// chain must match the prefab hierarchy, or the next GetComponent call throws a
    /// NullReferenceException.
    /// </summary>
    public static void DestroyClawPojectile(GameObject projectile)
    {
        projectile.transform.Find("Claw").Find("Sphere").GetComponent<Renderer>().enabled = false;
        projectile.transform.Find("Claw").Find("Trail").Find("Main").GetComponent<Renderer>().enabled = false;

        projectile.transform.Find("ClawTop").Find("Sphere").GetComponent<Renderer>().enabled = false;
        projectile.transform.Find("ClawTop").Find("Trail").Find("Main").GetComponent<Renderer>().enabled = false;

        projectile.transform.Find("ClawBottom").Find("Sphere").GetComponent<Renderer>().enabled = false;
        projectile.transform.Find("ClawBottom").Find("Trail").Find("Main").GetComponent<Renderer>().enabled = false;

        DeletionTimerComponent destroyTimer = projectile.AddComponent<DeletionTimerComponent>();
        destroyTimer.StartCountdown(0.3f);
    }

    #endregion

    #region Blade

    /// <summary>
    /// Spawns the saber halfway along the sword and gives it the same heading correction as the
    /// claw projectile.
    /// </summary>
    public static void SpawnBladeProjectile(float travelTime, float magnitude, Quaternion rotation, GameObject actor, GameObject target, GameobjectMoverComponent.OnMoveComplete targetReached)
    {
        BattleCharacter battleCharacter = actor.GetComponent<BattleCharacter>();

        Vector3 sourcePosition = battleCharacter.GetBonePosition(BattleCharacter.boneEnum.bone_megaSword);

        var tip = battleCharacter.GetBoneGameobject(BattleCharacter.boneEnum.bone_megaSword).transform.Find("Tip");
        var tipPos = tip.position;

        // The midpoint between the sword bone and its "Tip" child. A bone at (0, 2, 0) and a tip
        // at (0, 4, 0) give a spawn point of (0, 3, 0).
        var midPos = 0.5f * (sourcePosition + tipPos);

        Vector3 targetPosition = target.transform.position + Vector3.up;

        #region Rotation magic

        // Attack projectiles are always fired with the same orientation, so damage rotation accordingly

        Vector3 targetPos = target.transform.position;
        Vector3 sourcePos = actor.transform.position;
        targetPos.y = sourcePos.y = 0;

        var targetDirection = targetPos - sourcePos;
        targetDirection.Normalize();

        var targetRotation = Quaternion.LookRotation(targetDirection);

        var fakeTargetDirection = targetDirection;
        fakeTargetDirection.z = 0;
        var fakeTargetRotation = Quaternion.LookRotation(fakeTargetDirection);

        var newRotation = targetRotation * Quaternion.Inverse(fakeTargetRotation);


        // is the real target behind the source position? if so, don't create a z movement
        if (actor.transform.position.x > target.transform.position.x) // relative right is actually horizontal movement for the attacks...
        {
            UnityEngine.Debug.Log("reversed");
            newRotation = Quaternion.Euler(0, 180, 0) * newRotation;
        }

        #endregion

        var magicPunchRotation = newRotation * rotation;

        GameObject attack = Utils.Instantiate("newAttacks/MegazordSaber", midPos, magicPunchRotation);
        var mover = attack.AddComponent<GameobjectMoverComponent>();
        mover.Move(targetPosition, travelTime, targetReached);

        var rotater = attack.AddComponent<GameobjectRotaterComponent>();
        // Whole-number spin from -100 to 99, a wider range than the claw's.
        rotater.RotateInfinite(GameobjectRotaterComponent.Axis.x_axis, UnityEngine.Random.Range(-100, 100));

        // Scale runs from 0.9 to 2.3; magnitude 0.5 gives 1.6.
        float scale = Mathf.Lerp(0.9f, 2.3f, magnitude);
        attack.transform.localScale = new Vector3(scale, scale, scale);

        Light light = attack.transform.Find("Point light").gameObject.GetComponent<Light>();
        light.intensity = Mathf.Lerp(0.5f, 3, magnitude); ;
    }

    /// <summary>
    /// Hides the saber's sphere and trail renderers, then deletes the object 0.3 seconds later, the
    /// same pattern as the claw.
    /// </summary>
    public static void DestroyBladePojectile(GameObject projectile)
    {
        projectile.transform.Find("Sphere").GetComponent<Renderer>().enabled = false;
        projectile.transform.Find("Trail").Find("Main").GetComponent<Renderer>().enabled = false;

        DeletionTimerComponent destroyTimer = projectile.AddComponent<DeletionTimerComponent>();
        destroyTimer.StartCountdown(0.3f);
    }
    #endregion

    #region Detonation

    /// <summary>
    /// Plays the shoulder detonation sound and spawns the effect one unit above the hit position,
    /// rotated by Euler(90, 180, 0) unlike the other detonations.
    /// </summary>
    public static void SpawnShoulderDetonation(float magnitude, Vector3 position)
    {
        SfxManager.Instance.PlaySound("Audio/BattleSfx/megazord_detonation_shoulderBall");
        Vector3 positionUp = position + Vector3.up;

        GameObject shoulderhit = Utils.Instantiate("newAttacks/MegazordShoulderDetonation", positionUp, Quaternion.Euler(90,180,0));

        var pc = shoulderhit.GetComponent<ParticleSystem>(); // shockwave
        var psMain = pc.main;
        // Lifetime and size are set before Emit so the burst uses them. Magnitude 0.2 gives a
        // lifetime of 0.99, a size of 0.96 and 46 shockwave particles.
        psMain.startLifetime = Mathf.Lerp(0.9f, 1.35f, magnitude);
        psMain.startSize = Mathf.Lerp(0.9f, 1.2f, magnitude);
        pc.Emit(Mathf.RoundToInt(Mathf.Lerp(35, 90, magnitude)));

        pc = shoulderhit.transform.Find("KYdust").GetComponent<ParticleSystem>(); // dust
        // The cast truncates, so magnitude 0 emits no dust and 0.5 emits 100 particles.
        pc.Emit((int)Mathf.Lerp(0, 200, magnitude));
        psMain = pc.main;
        psMain.startLifetime = Mathf.Lerp(1, 2, magnitude);

        GameObject light = shoulderhit.transform.Find("Point light").gameObject; // fade out the light
        light.GetComponent<Light>().intensity = Mathf.Lerp(1f, 2.5f, magnitude);
        // The fade takes one second and passes a null completion callback.
        var lightFader = light.AddComponent<LightFaderComponent>();
        lightFader.FadeOut(1f, null);


        // The four second lifetime outlasts the one second light fade.
        DeletionTimerComponent destroyTimer = shoulderhit.AddComponent<DeletionTimerComponent>(); // remove after 4 seconds
        destroyTimer.StartCountdown(4);
    }
    /// <summary>
    /// Kick detonation: sound, effect one unit above the hit position, light from 1 to 2.5 faded
    /// over a second, removal after four seconds.
    /// </summary>
    public static void SpawnKickDetonation(float magnitude, Vector3 position)
    {
        Vector3 positionUp = position + Vector3.up;
        SfxManager.Instance.PlaySound("Audio/BattleSfx/megazord_detonation_kick");

        GameObject kickHit = Utils.Instantiate("newAttacks/MegazordKickDetonation", positionUp, Quaternion.identity);

        GameObject light = kickHit.transform.Find("Point light").gameObject; // fade out the light
        light.GetComponent<Light>().intensity = Mathf.Lerp(1f, 2.5f, magnitude);
        var lightFader = light.AddComponent<LightFaderComponent>();
        lightFader.FadeOut(1f, null);

        DeletionTimerComponent destroyTimer = kickHit.AddComponent<DeletionTimerComponent>(); // remove after 4 seconds
        destroyTimer.StartCountdown(4);
    }
    /// <summary>
    /// Same pattern as the kick detonation, with a brighter light range of 2 to 3.
    /// </summary>
    public static void SpawnDrillDetonation(float magnitude, Vector3 position)
    {
        Vector3 positionUp = position + Vector3.up;
        SfxManager.Instance.PlaySound("Audio/BattleSfx/megazord_detonation_drill");

        GameObject drillHit = Utils.Instantiate("newAttacks/MegazordDrillHit", positionUp, Quaternion.identity);

        GameObject light = drillHit.transform.Find("Point light").gameObject; // fade out the light
        light.GetComponent<Light>().intensity = Mathf.Lerp(2f, 3f, magnitude);
        var lightFader = light.AddComponent<LightFaderComponent>();
        lightFader.FadeOut(1.0f, null); // on complete

        DeletionTimerComponent destroyTimer = drillHit.AddComponent<DeletionTimerComponent>(); // remove after 4 seconds
        destroyTimer.StartCountdown(4);
    }
    /// <summary>
    /// Sword detonation with the same 2 to 3 light range, one second fade and four second lifetime.
    /// </summary>
    public static void SpawnSwordDetonation(float magnitude, Vector3 position)
    {
        Vector3 positionUp = position + Vector3.up;
        SfxManager.Instance.PlaySound("Audio/BattleSfx/megazord_detonation_sword");

        GameObject swordHit = Utils.Instantiate("newAttacks/MegazordSaberHit", positionUp, Quaternion.identity);

        GameObject light = swordHit.transform.Find("Point light").gameObject; // fade out the light
        light.GetComponent<Light>().intensity = Mathf.Lerp(2f, 3f, magnitude);
        var lightFader = light.AddComponent<LightFaderComponent>();
        lightFader.FadeOut(1f, null); // on complete

        DeletionTimerComponent destroyTimer = swordHit.AddComponent<DeletionTimerComponent>(); // remove after 4 seconds
        destroyTimer.StartCountdown(4);
    }



    /// <summary>
    /// Claw detonation following the same sound, light fade and four second removal pattern.
    /// </summary>
    public static void SpawnClawDetonation(float magnitude, Vector3 position)
    {
        Vector3 positionUp = position + Vector3.up;
        SfxManager.Instance.PlaySound("Audio/BattleSfx/megazord_detonation_claw");

        GameObject clawHit = Utils.Instantiate("newAttacks/MegazordClawHit", positionUp, Quaternion.identity);

        GameObject light = clawHit.transform.Find("Point light").gameObject; // fade out the light
        light.GetComponent<Light>().intensity = Mathf.Lerp(2f, 3f, magnitude);
        var lightFader = light.AddComponent<LightFaderComponent>();
        lightFader.FadeOut(1.0f, null); // on complete

        DeletionTimerComponent destroyTimer = clawHit.AddComponent<DeletionTimerComponent>(); // remove after 4 seconds
        destroyTimer.StartCountdown(4);
    }
    /// <summary>
    /// Blaster detonation following the same pattern as the other detonations.
    /// </summary>
    public static void SpawnBlasterDetonation(float magnitude, Vector3 position)
    {
        Vector3 positionUp = position + Vector3.up;
        SfxManager.Instance.PlaySound("Audio/BattleSfx/megazord_detonation_blaster");

        GameObject blasterHit = Utils.Instantiate("newAttacks/MegazordBlasterHit", positionUp, Quaternion.identity);

        GameObject light = blasterHit.transform.Find("Point light").gameObject; // fade out the light
        light.GetComponent<Light>().intensity = Mathf.Lerp(2f, 3f, magnitude);
        var lightFader = light.AddComponent<LightFaderComponent>();
        lightFader.FadeOut(1.0f, null); // on complete

        DeletionTimerComponent destroyTimer = blasterHit.AddComponent<DeletionTimerComponent>(); // remove after 4 seconds
        destroyTimer.StartCountdown(4);
    }

    #endregion
}
