/*
 * Single-target ranged attack. It starts a charge effect, the attack animation and its sound, then
 * fires one projectile once elapsed time crosses the animation time. On arrival it destroys the
 * projectile, applies the hit and spawns one detonation. Total time is 1.3 + 0.6 + 1.0 = 2.9 s, or
 * 3.23 s in megazord battles.
 */
using UnityEngine;

public class Attack_duplicon1 : Attack_Base{

    private bool detonationSpawned = false;

    private string _attackAnimation = "duplicon_atk_1"; 
    private string _attackSound = "Audio/BattleSfx/duplicon_atk_1";
    private float _attackAnimTime = 1.3f;
    private float _travelTime = 0.6f;
    //extra animation to not cut off the detonation effect
    private float _extraAnimationPad = 1.0f;

    /// <summary>
    /// Multiplies the _travelTime field itself, so in megazord battles the projectile also flies
    /// 0.93 s instead of 0.6 s; each call scales it again.
    /// </summary>
    protected override float CalculateTotalTime() {
        if ((bool)BattleScene.Instance && BattleScene.Instance.IsMegazordBattle()) {
            _travelTime *= 1.55f;
        }
        return (_attackAnimTime + _travelTime + _extraAnimationPad);
    }

    protected override void StartAttack() {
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
        DupliconAttackComponents.SpawnPokerCharge(_actor, 0.0f, 2.0f, BattleCharacter.boneEnum.bone_dupliconPokerTip);
    }

    private void StartAttackAnimation() {
        _actor.SendMessage("AnimateToAttack", _attackAnimation);
    }
    
    private void SpawnProjectile() {
        Camera_FollowAttack(_travelTime);
        DupliconAttackComponents.SpawnPokerProjectile(_travelTime,
            _actor,
            _target,
            BattleCharacter.boneEnum.bone_dupliconPokerTip,
            TargetReached);
    }

    public void TargetReached(GameObject projectile) {
        DupliconAttackComponents.DestroyPokerPojectile(projectile);

        // Only the first arrival hits and detonates; later calls just destroy their projectile.
        if (detonationSpawned) {
            return;
        }
        detonationSpawned = true;
        SpawnDetonation();
    }

    private void SpawnDetonation() {
        HitTarget();
        DupliconAttackComponents.SpawnPokerDetonation(_target);
    }
}
