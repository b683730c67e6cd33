/*
 * Ranged special attack whose timing depends on the guard difficulty and which, in battle, strikes
 * every live ranger at once. After the animation time it fires projectiles. In the testing
 * environment one projectile goes to _target, and its arrival spawns the detonation. In battle one
 * projectile is fired per live ranger, and separate timers apply the hit to all targets and spawn
 * each detonation after the travel time, independent of when the projectiles arrive.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Attack_duplicon_special : Attack_Base{

    private string _attackAnimation = "duplicon_atk_1"; 
    private string _attackSound = "Audio/BattleSfx/duplicon_atk_special";
    private float _attackAnimTime = 1.0f;
    private float _travelTime = 0.9f;

    protected override float CalculateTotalTime() {

        // Mathf.Lerp clamps its factor to 0–1, so the base time runs from 5 s at difficulty 0 to 3
        // s at 1. At 0.5 it is 4 s, giving travel 3.5 s and total 4.5 s; in megazord battles that
        // becomes base 2.8, travel 2.3, total 3.3. The total is always base + 0.5, and because
        // _travelTime is assigned rather than scaled, repeated calls give the same result.
        float baseTime = Mathf.Lerp(5f,
            3f,
            GameData.Instance.data.difficulty.GetCurrentDifficulty(DifficultySettings.diffGameType.gt_guard));
    

        if ((BattleScene.Instance != null) && BattleScene.Instance.IsMegazordBattle() == true) {
            baseTime *= 0.7f;
        }

        _travelTime = baseTime - 0.5f * _attackAnimTime;

        return (_attackAnimTime + _travelTime);
    }

    protected override void StartAttack() {
        float totalTime = _attackAnimTime + _travelTime;
        Camera_FollowSpecialAttack(totalTime);
        StartPowerUp();
        StartAttackAnimation();

        _actor.GetComponent<BattleCharacter>().PlaySfx(_attackSound);
    }

    protected override void TriggerElements(float lastTime, float currentTime) {
        if (lastTime < _attackAnimTime && currentTime >= _attackAnimTime) {
            SpawnProjectile();
        }
    }

    private void StartPowerUp() {
        Camera_RemoveStrafe(0.7f * _totalTime);
        StartCoroutine(PowerUpCoroutine());
    }

    private IEnumerator PowerUpCoroutine() {
        yield return new WaitForSeconds(0.3f);
        float start = 0.0f;
        float end = 1.0f;

        DupliconAttackComponents.SpawnPokerCharge(_actor, start, end, BattleCharacter.boneEnum.bone_dupliconPokerTip);
    }

    private void StartAttackAnimation() {
        _actor.SendMessage("AnimateToAttack", _attackAnimation);
    }

    private void SpawnProjectile() {
        if (_isTestingEnvironment == true) {
            DupliconAttackComponents.SpawnPokerProjectile_Special(_travelTime,
                _actor,
                _target,
                BattleCharacter.boneEnum.bone_dupliconPokerTip,
                TargetReached);
        } else {
            //set up the detonation and damage for each target
            StartCoroutine(HitAllCoroutine(_travelTime));
            for (int i = 0; i < BattleScene.Instance._rangers_live.Count; i++) {
                StartCoroutine(DetonationCoroutine(BattleScene.Instance._rangers_live[i], _travelTime));

                DupliconAttackComponents.SpawnPokerProjectile_Special(_travelTime,
                _actor,
                BattleScene.Instance._rangers_live[i],
                BattleCharacter.boneEnum.bone_dupliconPokerTip,
                TargetReached);
            }

        }
    }

    /// <summary>
    /// Counts scaled frame time, so the hit lands on the first frame at or after timeTotal;
    /// HitAllTargets runs once for all targets.
    /// </summary>
    private IEnumerator HitAllCoroutine(float timeTotal) {
        float time = 0.0f;
        while (time < timeTotal) {
            time += Time.deltaTime;
            yield return null;
        }

        HitAllTargets();
    }

    private IEnumerator DetonationCoroutine(GameObject target, float timeTotal) {
        float time = 0.0f;
        while (time < timeTotal) {
            time += Time.deltaTime;
            yield return null;
        }
        SpawnDetonation(target);
    }

    public void TargetReached(GameObject projectile) {
        DupliconAttackComponents.DestroyPokerPojectile_Special(projectile);

        // In battle the detonation comes from DetonationCoroutine instead, so arrival only removes
        // the projectile.
        if (_isTestingEnvironment == true) {
            SpawnDetonation(_target);
        }
    }

    private void SpawnDetonation(GameObject target) {
        DupliconAttackComponents.SpawnPokerDetonation_Special(target);
    }
}
