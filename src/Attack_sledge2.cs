/*
 * Fires three small blaster shots at 1.0, 1.2 and 1.6 s into the attack. Each shot gets a flight
 * time chosen so that all three land together, and the target is hit once, when the first arrival
 * is reported. Start-up charges the blaster and plays the animation and sound, and the camera
 * follows the middle shot.
 */
using UnityEngine;

/// <summary>
/// Attack 2
/// </summary>
public class Attack_sledge2 : Attack_Base
{
	string _attackAnimation = "sledge_atk_2";
	string _attackSound = "Audio/BattleSfx/sledge_atk_2";
    private static float _attackAnimTime = 1.0f; //first projectile
    private static float _attackAnimTime2 = 1.2f; //second projectile
    private static float _attackAnimTime3 = 1.6f; //third projectile
    /// <summary>
    /// Static initializers run in declaration order, so each derived value depends on the ones
    /// above it. The shoot window is 0.6 s and the flight times are 1.1, 0.9 and 0.5 s, so every
    /// shot lands at 2.1 s.
    /// </summary>
    private static float shootDuration = (_attackAnimTime3 - _attackAnimTime);
    private static float _travelTime = shootDuration + 0.5f;
    private static float _travelTime2 = _travelTime - (_attackAnimTime2 - _attackAnimTime);
    private static float _travelTime3 = _travelTime2 - (_attackAnimTime3 - _attackAnimTime2);
    private float _extraAnimationPad = 1f;
    bool detonationSpawned = false;

    protected override float CalculateTotalTime()
    {
        // There is no Megazord scaling here, so the total is fixed at 1.0 + 1.1 + 1.0 = 3.1 s.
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
		if( lastTime < _attackAnimTime && currentTime >= _attackAnimTime )
			SpawnProjectile(_travelTime);
		if( lastTime < _attackAnimTime2 && currentTime >= _attackAnimTime2 )
        {
            SpawnProjectile(_travelTime2);
            Camera_FollowAttack(_travelTime2);
        }
		if( lastTime < _attackAnimTime3 && currentTime >= _attackAnimTime3 )
			SpawnProjectile(_travelTime3);
	}

    void StartPowerUp()
	{
        Camera_RemoveStrafe(0.7f * _totalTime); // No strafe, but if we start one, remove it at strafe ratio

        SledgeAttackComponents.SpawnBlasterCharge(_actor, 0f, 2.2f,
            BattleCharacter.boneEnum.bone_sledgeBlasterTip);
    }

    void StartAttackAnimation()
	{
		_actor.SendMessage("AnimateToAttack", _attackAnimation);
	}

	void SpawnProjectile(float travelTime)
	{
        SledgeAttackComponents.SpawnBlasterProjectile_Small(travelTime, _actor, _target,
            BattleCharacter.boneEnum.bone_sledgeBlasterTip, TargetReached);
	}

	public void TargetReached(GameObject projectile)
	{
        SledgeAttackComponents.DestroyBlasterPojectile(projectile);

        // All three projectiles report here and each one is destroyed, but the flag lets only the
        // first trigger HitTarget and the detonation.
        if (detonationSpawned)
        {
            return;
        }

        detonationSpawned = true;
        SpawnDetonation();
    }

	void SpawnDetonation()
	{
        HitTarget();
        SledgeAttackComponents.SpawnBlasterDetonation(_target);
    }
}
