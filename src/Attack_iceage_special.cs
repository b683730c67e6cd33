/*
 * Runs a special ice attack aimed at every live ranger at once. CalculateTotalTime sets the flight
 * time from the guard difficulty, and StartAttack begins a camera move spanning the whole attack
 * plus a delayed finger charge. TriggerElements launches arced balls once the 1 s animation mark
 * is crossed. In battle, one coroutine per ranger spawns that ranger's detonation and another
 * calls HitAllTargets when the flight time ends; in the testing environment a single ball goes to
 * _target and its arrival spawns the detonation.
 */
using UnityEngine;
using System.Collections;

public class Attack_iceage_special : Attack_Base
{
    /// <summary>
    /// Holds the camera duration for the megazord coroutine, which takes no parameters.
    /// </summary>
    private float _cameraTransitionTime = 0.0f;

    private string _attackAnimation = "iceage_atk_5";

    private string _attackSound = "Audio/BattleSfx/iceage_atk_special";

    private float _attackAnimTime = 1.0f;

    private float _travelTime = 0.9f;

    protected override float CalculateTotalTime()
    {
        // Lerp clamps the difficulty to the range 0 to 1, so 0 gives 5 s, 1 gives 3 s and 0.5
        // gives 4 s.
        float totalTime = Mathf.Lerp(5.0f, 3.0f, GameData.Instance.data.difficulty.GetCurrentDifficulty(DifficultySettings.diffGameType.gt_guard));

        if(BattleScene.Instance != null)
        {
            if(BattleScene.Instance.IsMegazordBattle())
            {
                totalTime = totalTime * 0.7f;
            }
        }

        // Half the animation overlaps the flight. Difficulty 0.5 in a megazord battle gives 4 *
        // 0.7 = 2.8, a travel time of 2.3 and a returned total of 3.3 s; outside a megazord battle
        // the travel time is 3.5 and the total is 4.5 s.
        _travelTime = totalTime - 0.5f * _attackAnimTime;

        return _attackAnimTime + _travelTime;
    }

    protected override void StartAttack()
    {
        float totalTravelTime = _attackAnimTime + _travelTime;

        Camera_FollowSpecialAttack(totalTravelTime);

        StartPowerUp();
        StartAttackAnimation();

        _actor.GetComponent<BattleCharacter>().PlaySfx(_attackSound);
    }

    protected override void TriggerElements(float lastTime, float currentTime)
    {
        if(lastTime < _attackAnimTime && currentTime >= _attackAnimTime)
        {
            SpawnProjectile();
        }
    }

    protected override void Camera_FollowSpecialAttack(float time)
    {
        if(_isTestingEnvironment)
        {
            return;
        }

        // Outside the testing environment this reads BattleScene.Instance without a null check, so
        // a battle scene must exist.
        if(BattleScene.Instance.IsMegazordBattle() == false)
        {
            base.Camera_FollowSpecialAttack(time);
        }
        else
        {
            _cameraTransitionTime = time;
            StartCoroutine(Camera_FollowSpecialAttack_Coroutine());
        }
    }

    private IEnumerator Camera_FollowSpecialAttack_Coroutine()
    {
        Vector3 interimLookAt = new Vector3(0.0f, 3.0f, 0.0f);

        Vector3 finalLookAt = new Vector3(-1.3f, 1f, 0.0f);
        Vector3 finalCameraPosition = new Vector3(-1.3f, 1f, -5f);

        // The camera position moves over the whole time, while the look-at point passes through an
        // interim point above the origin in two steps.
        CameraController.Instance.TransitionPosition(finalCameraPosition, _cameraTransitionTime);

        float extraTimeForFirstTransition = 0.2f;
        // The first step gets 0.2 s more than half: a 3.3 s transition splits into 1.85 s and 1.45
        // s, and the second step stays positive only while the time exceeds 0.4 s.
        float firstTransitionTime = (_cameraTransitionTime / 2.0f) + extraTimeForFirstTransition;
        float secondTranstionTime = (_cameraTransitionTime / 2.0f) - extraTimeForFirstTransition;
        CameraController.Instance.TransitionLookAt(interimLookAt, firstTransitionTime);
        yield return new WaitForSeconds(firstTransitionTime);
        CameraController.Instance.TransitionLookAt(finalLookAt, secondTranstionTime);
    }

    private void StartPowerUp()
    {
        Camera_RemoveStrafe(0.7f * _totalTime);

        StartCoroutine(PowerUpCoroutine());
    }

    private IEnumerator PowerUpCoroutine()
    {
        // Finger charges start 0.3 s into the attack.
        yield return new WaitForSeconds(0.3f);

        float start = 0.0f;
        float end = 1.0f;

        //right hand
        IceageAttackComponents.SpawnIceballChargeFinger(_actor, start, end, BattleCharacter.boneEnum.bone_fingerRight_1);
        IceageAttackComponents.SpawnIceballChargeFinger(_actor, start, end, BattleCharacter.boneEnum.bone_fingerRight_2);
        IceageAttackComponents.SpawnIceballChargeFinger(_actor, start, end, BattleCharacter.boneEnum.bone_fingerRight_3);
        IceageAttackComponents.SpawnIceballChargeFinger(_actor, start, end, BattleCharacter.boneEnum.bone_fingerRight_4);
        IceageAttackComponents.SpawnIceballChargeFinger(_actor, start, end, BattleCharacter.boneEnum.bone_fingerRight_5);
    }

    private void StartAttackAnimation()
    {
        _actor.SendMessage("AnimateToAttack", _attackAnimation);
    }

    private void SpawnProjectile()
    {
        if(_isTestingEnvironment)
        {
            IceageAttackComponents.SpawnArcedIceBallProjectile(_travelTime, _actor, _target, BattleCharacter.boneEnum.bone_rightHand, TargetReached, true);
        }
        else
        {
            // Damage and detonations are timed by coroutines using the same travel time, not by
            // projectile arrival.
            StartCoroutine(HitAllCoroutine(_travelTime));

            for(int i = 0; i < BattleScene.Instance._rangers_live.Count; ++i)
            {
                StartCoroutine(DetonationCoroutine(BattleScene.Instance._rangers_live[i], _travelTime));

                IceageAttackComponents.SpawnArcedIceBallProjectile(_travelTime, _actor, BattleScene.Instance._rangers_live[i], BattleCharacter.boneEnum.bone_rightHand, TargetReached, true);
            }
        }
    }

    private IEnumerator HitAllCoroutine(float timeTotal)
    {
        float time = 0.0f;

        // Counts frame time, so it fires on the first frame at or past timeTotal; with zero it
        // fires at once, inside StartCoroutine.
        while(time < timeTotal)
        {
            time += Time.deltaTime;

            yield return null;
        }

        HitAllTargets();
    }

    private IEnumerator DetonationCoroutine(GameObject target, float timeTotal)
    {
        float time = 0.0f;

        while(time < timeTotal)
        {
            time += Time.deltaTime;

            yield return null;
        }

        SpawnDetonation(target);
    }

    public void TargetReached(GameObject projectile)
    {
        IceageAttackComponents.DestroyIceBallPojectile(projectile);

        // In battle the projectile is only removed here, because DetonationCoroutine already
        // spawns the effect.
        if(_isTestingEnvironment)
        {
            SpawnDetonation(_target);
        }
    }

    private void SpawnDetonation(GameObject target)
    {
        IceageAttackComponents.SpawnIceballDetonation_Special(target);
    }
}
