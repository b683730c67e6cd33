/*
 * Runs a shorter sword attack. StartAttack charges the weapon for 1.2 s and starts the animation
 * and sound, TriggerElements launches the blade projectile when the 0.63 s animation mark is
 * crossed, and the blade's arrival callback destroys it, applies the hit and spawns the
 * detonation.
 */
using UnityEngine;
using System.Collections;

public class Attack_fury6 : Attack_Base
{
    private string _attackAnimation = "fury_atk_6";

    private string _attackSound = "Audio/BattleSfx/fury_atk_6";

    private float _attackAnimTime = 0.63f;

    private float _travelTime = 0.6f;

    private float _extraAnimationPad = 1.0f;

    protected override float CalculateTotalTime()
    {
        if(BattleScene.Instance && BattleScene.Instance.IsMegazordBattle())
        {
            _travelTime = _travelTime * 1.55f;
        }

        return _attackAnimTime + _travelTime + _extraAnimationPad;
    }

    protected override void StartAttack()
    {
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

    private void StartPowerUp()
    {
        Camera_RemoveStrafe(0.7f * _totalTime);

        FuryAttackComponents.SpawnSwordCharge(_actor, 0.0f, 1.2f);
    }

    private void StartAttackAnimation()
    {
        _actor.SendMessage("AnimateToAttack", _attackAnimation);
    }

    private void SpawnProjectile()
    {
        Camera_FollowAttack(_travelTime);

        // The -50 degree pitch sets the blade's tilt before SpawnBladeProjectile adds its heading
        // correction.
        Quaternion projectileRotation = Quaternion.Euler(new Vector3(-50.0f, 180.0f, 0.0f));
        FuryAttackComponents.SpawnBladeProjectile(_travelTime, projectileRotation, _actor, _target, TargetReached);
    }

    public void TargetReached(GameObject projectile)
    {
        Destroy(projectile);

        SpawnDetonation();
    }

    private void SpawnDetonation()
    {
        HitTarget();

        FuryAttackComponents.SpawnSwordDetonation(_target);
    }

    private IEnumerator AdjustSwordCoroutine()
    {
        float targetTime = 0.0f;
        float time = 0.0f;

        float adjustMentTime = 0.4f;
        float waitTime = 0.5f;
        float adjustBackTime = 0.5f;

        BattleCharacter bc = _actor.GetComponent<BattleCharacter>();
        Transform sword = bc.GetBoneGameobject(BattleCharacter.boneEnum.bone_enemyWeapon).transform;

        Vector3 position = sword.localPosition;
        Quaternion rotation = sword.localRotation;

        // targetTime is cumulative (0.4, 0.9, 1.4) and time is never reset, so a frame that
        // overshoots one phase shortens the next.
        targetTime = targetTime + adjustMentTime;
        while(time < targetTime)
        {
            time += Time.deltaTime;
            sword.Rotate(0.0f,  40.0f * Time.deltaTime * 1.0f/adjustMentTime ,0.0f);
            yield return null;
        }

        targetTime = targetTime + waitTime;
        while(time < targetTime)
        {
            time += Time.deltaTime;
            yield return null;
        }

        targetTime = targetTime + adjustBackTime;
        while(time < targetTime)
        {
            time += Time.deltaTime;
            sword.Rotate(0.0f, -40.0f * Time.deltaTime * 1.0f/adjustBackTime ,0.0f);
            yield return null;
        }

        // Restoring the saved local pose removes the drift left by frame-sized steps, which rarely
        // sum to exactly 40 degrees each way.
        sword.localPosition = position;
        sword.localRotation = rotation;
    }
}
