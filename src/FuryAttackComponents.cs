/*
 * Static helpers that build the visual pieces of the fury attacks on demand: a charge effect
 * attached to the weapon bone, projectiles launched from the weapon and moved to the target by a
 * mover component that calls back on arrival, and detonation effects at the target with a fading
 * light. Each helper adds timer or motion components to the object it creates instead of tracking
 * that object afterwards.
 */
using UnityEngine;

public class FuryAttackComponents : MonoBehaviour
{
    public static void SpawnSwordCharge(GameObject actor, float startDelay, float duration)
    {
        BattleCharacter bc = actor.GetComponent<BattleCharacter>();
        GameObject weapon = bc.GetBoneGameobject(BattleCharacter.boneEnum.bone_enemyWeapon);
        GameObject swordCharge = st.Utils.Instantiate("newAttacks/FurySwordCharge", weapon.transform.position, weapon.transform.rotation);
        // Parenting to the weapon bone keeps the charge on the sword as the animation moves it.
        swordCharge.transform.parent = weapon.transform;
        psStopComponent psController = swordCharge.AddComponent<psStopComponent>();
        // The arguments go duration first, then delay.
        psController.StartCountdown(duration, startDelay);

        DeletionTimerComponent deletionTimer = swordCharge.AddComponent<DeletionTimerComponent>();
        // Removal comes half a second after the stop time; for a charge with delay 0 and duration
        // 1.8 that is 2.3 s.
        deletionTimer.StartCountdown(startDelay + duration + 0.5f);
    }

    public static void SpawnElectricBallProjectile(float travelTime, GameObject actor, GameObject target, GameobjectMoverComponent.OnMoveComplete targetReached)
    {
        BattleCharacter bc = actor.GetComponent<BattleCharacter>();
        // Requires a child named Tip under the weapon bone; Transform.Find returns null otherwise,
        // and reading position then throws.
        Vector3 sword_position = bc.GetBoneGameobject(BattleCharacter.boneEnum.bone_enemyWeapon).transform.Find("Tip").position;

        //offset to enemy center
        Vector3 destination = target.transform.position + Vector3.up;

        GameObject electricBall = st.Utils.Instantiate("newAttacks/FuryElectricBall", sword_position, Quaternion.identity);

        //now add a GameobjectMoverComponent so that the electricBall does the move
        GameobjectMoverComponent mover = electricBall.AddComponent<GameobjectMoverComponent>();
        mover.Move(destination, travelTime, targetReached);
    }

    public static void SpawnBladeProjectile(float travelTime, Quaternion rotation, GameObject actor, GameObject target, GameobjectMoverComponent.OnMoveComplete targetReached)
    {
        BattleCharacter bc = actor.GetComponent<BattleCharacter>();
        Vector3 sword_handle = bc.GetBonePosition(BattleCharacter.boneEnum.bone_enemyWeapon);
        Vector3 sword_tip = bc.GetBoneGameobject(BattleCharacter.boneEnum.bone_enemyWeapon).transform.Find("Tip").position;

        // Starts midway between the weapon's handle bone and its Tip child.
        Vector3 spawnPoint = 0.5f * (sword_handle + sword_tip);

        //offset to enemy center
        Vector3 destination = target.transform.position + Vector3.up;
        Vector3 destinationLevelPoint = target.transform.position;
        Vector3 actorLevelPoint = actor.transform.position;

        // Both points are flattened to y = 0 so the heading ignores height differences.
        destinationLevelPoint.y = actorLevelPoint.y = 0.0f;

        Vector3 dirFuture = (destinationLevelPoint - actorLevelPoint);
        dirFuture.Normalize();

        Vector3 dirStart = dirFuture;
        // Dropping z leaves a heading along x only; rotChange is the yaw from that x-only heading
        // to the true one, and it is applied on top of the caller's rotation. With the actor at
        // the origin and the target at (-4, 0, 3), the heading is (-0.8, 0, 0.6) and the start
        // heading is (-0.8, 0, 0), a turn of about 37 degrees. If both points share an x, dirStart
        // is zero and gives no look direction.
        dirStart.z = 0;

        Quaternion rotFuture = Quaternion.LookRotation(dirFuture);
        Quaternion rotStart = Quaternion.LookRotation(dirStart);

        Quaternion rotChange = rotFuture * Quaternion.Inverse(rotStart);

        Quaternion finalRotation = rotChange * rotation;

        GameObject electricBall = st.Utils.Instantiate("newAttacks/FurySwordProjectile", spawnPoint, finalRotation);

        //now add a GameobjectMoverComponent so that the electricBall does the move
        GameobjectMoverComponent mover = electricBall.AddComponent<GameobjectMoverComponent>();
        mover.Move(destination, travelTime, targetReached);

        GameobjectRotaterComponent rotater = electricBall.AddComponent<GameobjectRotaterComponent>();
        // Random.Range with int bounds yields a whole-number spin speed from -100 to 99, so the
        // spin direction and rate vary per blade.
        rotater.RotateInfinite(GameobjectRotaterComponent.Axis.x_axis, Random.Range(-100, 100));

        electricBall.transform.localScale = new Vector3(1.5f, 1.5f, 1.5f);
    }

    public static void SpawnSwordDetonation(GameObject target)
    {
        //play sound for my detonation
        target.GetComponent<BattleCharacter>().PlaySfx("Audio/BattleSfx/fury_detonation_1");

        Vector3 detonationPoint = target.transform.position + Vector3.up;
        GameObject detonation = st.Utils.Instantiate("newAttacks/FurySwordDetonation", detonationPoint, Quaternion.identity);

        // The detonation object must contain a child named Point light.
        GameObject pointLightObj = detonation.transform.Find("Point light").gameObject;
        LightFaderComponent lightEffect = pointLightObj.AddComponent<LightFaderComponent>();
        // The light fades out over 1 s, and the whole effect is removed after 2 s.
        lightEffect.FadeOut(1.0f, null);

        DeletionTimerComponent deletionTimer = detonation.AddComponent<DeletionTimerComponent>();
        deletionTimer.StartCountdown(2.0f);
    }

    /// <summary>
    /// Same effect as SpawnSwordDetonation; only the sound differs, and it plays through
    /// PlaySpecialSfx.
    /// </summary>
    public static void SpawnSpecialDetonation(GameObject target)
    {
        //play sound for my detonation
        target.GetComponent<BattleCharacter>().PlaySpecialSfx("Audio/BattleSfx/fury_detonation_special");

        Vector3 detonationPoint = target.transform.position + Vector3.up;
        GameObject detonation = st.Utils.Instantiate("newAttacks/FurySwordDetonation", detonationPoint, Quaternion.identity);

        GameObject pointLightObj = detonation.transform.Find("Point light").gameObject;
        LightFaderComponent lightEffect = pointLightObj.AddComponent<LightFaderComponent>();
        lightEffect.FadeOut(1.0f, null);

        DeletionTimerComponent deletionTimer = detonation.AddComponent<DeletionTimerComponent>();
        deletionTimer.StartCountdown(2.0f);
    }

}
