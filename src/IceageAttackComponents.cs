/*
 * Static helpers that build the ice attack effects from prefabs. They create charge effects
 * parented to a character bone, straight or arced ice-ball projectiles driven by
 * GameobjectMoverComponent, the projectile cleanup, and a detonation with a fading light. Each
 * spawned object gets timer components so it stops and removes itself, and callers keep no
 * references. Attack classes call the charge helpers at start and the projectile helpers at
 * launch. DestroyIceBallPojectile and a detonation helper are called from the mover's arrival
 * callback.
 */
using UnityEngine;

public class IceageAttackComponents : MonoBehaviour
{
    /// <summary>
    /// bone_hand_left holds whichever bone is passed, not only the left hand. The deletion
    /// countdown is startDelay + duration + 0.5, e.g. 0 + 1.2 + 0.5 = 1.7 s.
    /// </summary>
    public static void SpawnIceballChargeFinger(GameObject actor, float startDelay, float duration, BattleCharacter.boneEnum bone)
    {
        BattleCharacter bChar = actor.GetComponent<BattleCharacter>();
        GameObject bone_hand_left = bChar.GetBoneGameobject(bone);


        GameObject iceball = st.Utils.Instantiate("newAttacks/IceageIceballChargeFinger", bone_hand_left.transform.position, bone_hand_left.transform.rotation);
        iceball.transform.parent = bone_hand_left.transform;//for this we parent

        psStopComponent stopper = iceball.AddComponent<psStopComponent>();
        stopper.StartCountdown(duration, startDelay);

        DeletionTimerComponent deletionTimer = iceball.AddComponent<DeletionTimerComponent>();
        deletionTimer.StartCountdown(startDelay + duration + 0.5f);
    }
    /// <summary>
    /// Takes the same steps as SpawnIceballChargeFinger but uses a different prefab; Attack_iceage6
    /// uses it on the right foot.
    /// </summary>
    public static void SpawnIceballCharge(GameObject actor, float startDelay, float duration, BattleCharacter.boneEnum bone)
    {
        BattleCharacter bChar = actor.GetComponent<BattleCharacter>();
        GameObject bone_hand_left = bChar.GetBoneGameobject(bone);


        GameObject iceball = st.Utils.Instantiate("newAttacks/IceageIceballCharge", bone_hand_left.transform.position, bone_hand_left.transform.rotation);
        iceball.transform.parent = bone_hand_left.transform;//for this we parent

        psStopComponent stopper = iceball.AddComponent<psStopComponent>();
        stopper.StartCountdown(duration, startDelay);

        DeletionTimerComponent deletionTimer = iceball.AddComponent<DeletionTimerComponent>();
        deletionTimer.StartCountdown(startDelay + duration + 0.5f);
    }

    /// <summary>
    /// The bone position is read once, so the ball starts where the bone is at launch and does not
    /// follow it. It aims one unit above the target's root, and targetReached is handed to the
    /// mover for the arrival.
    /// </summary>
    public static void SpawnIceBallProjectile(float travelTime, GameObject actor, GameObject target, BattleCharacter.boneEnum bone, GameobjectMoverComponent.OnMoveComplete targetReached)
    {
        BattleCharacter bChar = actor.GetComponent<BattleCharacter>();
        Vector3 bone_hand_left = bChar.GetBoneGameobject(bone).transform.position;

        Vector3 targetSpot = target.transform.position + Vector3.up;

        GameObject iceball = st.Utils.Instantiate("newAttacks/IceageIceball", bone_hand_left, Quaternion.identity);

        GameobjectMoverComponent mover = iceball.AddComponent<GameobjectMoverComponent>();
        mover.Move(targetSpot, travelTime, targetReached);
    }






    public static void SpawnArcedIceBallProjectile(float travelTime, GameObject actor, GameObject target, BattleCharacter.boneEnum bone, GameobjectMoverComponent.OnMoveComplete targetReached, bool isSpecial = false)
    {
        BattleCharacter bChar = actor.GetComponent<BattleCharacter>();
        Vector3 bone_hand_left = bChar.GetBoneGameobject(bone).transform.position;

        Vector3 targetSpot = target.transform.position + Vector3.up;

        GameObject iceball = st.Utils.Instantiate("newAttacks/IceageIceball", bone_hand_left, Quaternion.identity);

        GameobjectMoverComponent mover = iceball.AddComponent<GameobjectMoverComponent>();


        // arcHeight is always 90. arcY is 2.0 unless isSpecial picks a random value between 2.5
        // and 4.0, so special throws vary per call.
        float arcHeight = 90.0f;
        float arcY = 2.0f;

        if (isSpecial)
        {
            arcY = UnityEngine.Random.Range(2.5f, 4.0f);
        }


        mover.MoveWithArc(targetSpot, travelTime, arcHeight, arcY, targetReached);
    }

    public static void DestroyIceBallPojectile(GameObject projectile)
    {
        // Stopping the particle system halts new emission while live particles play out, and the
        // object is removed 0.5 s later. A ParticleSystem is required on the projectile's root;
        // otherwise GetComponent returns null and Stop throws.
        projectile.GetComponent<ParticleSystem>().Stop();

        DeletionTimerComponent deletionTimer = projectile.AddComponent<DeletionTimerComponent>();
        deletionTimer.StartCountdown(0.5f);
    }

    public static void SpawnIceballDetonation(GameObject target)
    {
        target.GetComponent<BattleCharacter>().PlaySfx("Audio/BattleSfx/iceage_detonation");
        Vector3 hit_point = target.transform.position + Vector3.up;

        GameObject detonation = st.Utils.Instantiate("newAttacks/IceageIceballHit", hit_point, Quaternion.identity);


        // Transform.Find returns null when the prefab has no direct child named "Point light", and
        // reading .gameObject would then throw.
        GameObject detoLight = detonation.transform.Find("Point light").gameObject;

        LightFaderComponent lFader = detoLight.AddComponent<LightFaderComponent>();
        // The light fades over 1.0 s with no callback, well inside the 2.0 s lifetime of the
        // detonation.
        lFader.FadeOut(1.0f, null);

        DeletionTimerComponent deletionTimer = detonation.AddComponent<DeletionTimerComponent>();
        deletionTimer.StartCountdown(2.0f);
    }

    public static void SpawnIceballDetonation_Special(GameObject target)
    {
        // Differs from SpawnIceballDetonation only in the sound, using PlaySpecialSfx with the
        // special clip; the prefab, light fade and 2.0 s lifetime are the same.
        target.GetComponent<BattleCharacter>().PlaySpecialSfx("Audio/BattleSfx/iceage_detonation_special");
        Vector3 hit_point = target.transform.position + Vector3.up;

        GameObject detonation = st.Utils.Instantiate("newAttacks/IceageIceballHit", hit_point, Quaternion.identity);


        GameObject detoLight = detonation.transform.Find("Point light").gameObject;

        LightFaderComponent lFader = detoLight.AddComponent<LightFaderComponent>();
        lFader.FadeOut(1.0f, null);

        DeletionTimerComponent deletionTimer = detonation.AddComponent<DeletionTimerComponent>();
        deletionTimer.StartCountdown(2.0f);
    }
}
