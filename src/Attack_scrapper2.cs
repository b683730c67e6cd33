/*
 * Fires ten small blaster projectiles at the target, one every 0.05 s from 1.0 to 1.45 s into the
 * attack. Their travel times are chosen so that every shot's base arrival falls on the same
 * moment. StartAttack calls Camera_RemoveStrafe, starts the attack animation and plays the sound,
 * and TriggerElements spawns each shot when the attack clock crosses its time. TargetReached
 * disposes of every arriving projectile, but detonationSpawned lets only the first arrival apply
 * the hit and spawn the detonation.
 */
using UnityEngine;

public class Attack_scrapper2 : Attack_Base
{
    private static float _attackAnimTime = 1.0f;
    private static float _attackAnimTime2 = 1.05f;
    private static float _attackAnimTime3 = 1.1f;
    private static float _attackAnimTime4 = 1.15f;
    private static float _attackAnimTime5 = 1.2f;
    private static float _attackAnimTime6 = 1.25f;
    private static float _attackAnimTime7 = 1.3f;
    private static float _attackAnimTime8 = 1.35f;
    private static float _attackAnimTime9 = 1.4f;
    private static float _attackAnimTime10 = 1.45f;

    /// <summary>
    /// Static initializers run in declaration order, so each of these must stay below the fields it
    /// reads; placed above them, it would read zero. shootDuration is 1.1 - 1.0 = 0.1, which makes
    /// _travelTime 0.6.
    /// </summary>
    private static float shootDuration = _attackAnimTime3 - _attackAnimTime;
    private static float _travelTime = shootDuration + 0.5f;
    /// <summary>
    /// Each later shot travels for less time, shortened by the gap since the previous shot:
    /// _travelTime2 = 0.6 - 0.05 = 0.55, falling to _travelTime10 = 0.15. Fire time plus travel
    /// time is therefore 1.6 for all ten shots, before any random extra.
    /// </summary>
    private static float _travelTime2 = _travelTime - (_attackAnimTime2 - _attackAnimTime);
    private static float _travelTime3 = _travelTime2 - (_attackAnimTime3 - _attackAnimTime2);
    private static float _travelTime4 = _travelTime3 - (_attackAnimTime4 - _attackAnimTime3);
    private static float _travelTime5 = _travelTime4 - (_attackAnimTime5 - _attackAnimTime4);
    private static float _travelTime6 = _travelTime5 - (_attackAnimTime6 - _attackAnimTime5);
    private static float _travelTime7 = _travelTime6 - (_attackAnimTime7 - _attackAnimTime6);
    private static float _travelTime8 = _travelTime7 - (_attackAnimTime8 - _attackAnimTime7);
    private static float _travelTime9 = _travelTime8 - (_attackAnimTime9 - _attackAnimTime8);
    private static float _travelTime10 = _travelTime9 - (_attackAnimTime10 - _attackAnimTime9);

    /// <summary>
    /// Set by the first arriving projectile, so the hit and the detonation happen once per attack
    /// instance.
    /// </summary>
    private bool detonationSpawned;


    private string _attackAnimation = "scrapper_atk_2";
    private string _attackSound = "Audio/BattleSfx/scrapper_atk_2";
    private float _extraAnimationPad = 1.0f;

    protected override float CalculateTotalTime()
    {
        // 1.0 + 0.6 + 1.0 = 2.6 seconds: the first shot's time, its base travel, then the pad.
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
        // Each block fires once, on the call whose interval from lastTime (exclusive) to
        // currentTime (inclusive) crosses its time. A single call that spans several of these
        // times fires all of them.
        if (lastTime < _attackAnimTime && currentTime >= _attackAnimTime)
        {
            // Random.Range adds 0 to 0.4 s, so arrivals spread out instead of landing together.
            SpawnProjectile(_travelTime + Random.Range(0.0f, 0.4f));
        }

        if (lastTime < _attackAnimTime2 && currentTime >= _attackAnimTime2)
        {
            // The second shot keeps its light and gets no random extra. It is the shot the camera
            // follows, so its 0.55 s travel matches the camera move.
            SpawnProjectile(_travelTime2, false);
            Camera_FollowAttack(_travelTime2);
        }

        if (lastTime < _attackAnimTime3 && currentTime >= _attackAnimTime3)
        {
            SpawnProjectile(_travelTime3 + Random.Range(0.0f, 0.4f));
        }

        if (lastTime < _attackAnimTime4 && currentTime >= _attackAnimTime4)
        {
            SpawnProjectile(_travelTime4 + Random.Range(0.0f, 0.4f));
        }

        if (lastTime < _attackAnimTime5 && currentTime >= _attackAnimTime5)
        {
            SpawnProjectile(_travelTime5 + Random.Range(0.0f, 0.4f));
        }

        if (lastTime < _attackAnimTime6 && currentTime >= _attackAnimTime6)
        {
            SpawnProjectile(_travelTime6 + Random.Range(0.0f, 0.4f));
        }

        if (lastTime < _attackAnimTime7 && currentTime >= _attackAnimTime7)
        {
            SpawnProjectile(_travelTime7 + Random.Range(0.0f, 0.4f));
        }

        if (lastTime < _attackAnimTime8 && currentTime >= _attackAnimTime8)
        {
            SpawnProjectile(_travelTime8 + Random.Range(0.0f, 0.4f));
        }

        if (lastTime < _attackAnimTime9 && currentTime >= _attackAnimTime9)
        {
            SpawnProjectile(_travelTime9 + Random.Range(0.0f, 0.4f));
        }

        if (lastTime < _attackAnimTime10 && currentTime >= _attackAnimTime10)
        {
            SpawnProjectile(_travelTime10 + Random.Range(0.0f, 0.4f));
        }
    }

    private void StartPowerUp()
    {
        Camera_RemoveStrafe(0.7f * _totalTime);
    }

    private void StartAttackAnimation()
    {
        _actor.SendMessage("AnimateToAttack", _attackAnimation);
    }

    private void SpawnProjectile(float travelTime, bool disableLight = true)
    {
        ScrapperAttackComponents.SpawnBlasterProjectile_Small(travelTime, _actor, _target, TargetReached, disableLight);
    }

    public void TargetReached(GameObject projectile)
    {
        // Every projectile is disposed of on arrival, including those that come after the first.
        ScrapperAttackComponents.DestroyBlasterPojectile(projectile);

        if (detonationSpawned)
        {
            return;
        }
        detonationSpawned = true;
        SpawnDetonation();
    }

    private void SpawnDetonation()
    {
        HitTarget();
        ScrapperAttackComponents.SpawnBlasterDetonation(_target);
    }
}
