/*
 * Runs one sword attack on a timeline. At start it broadcasts EnableSword to the actor, plays the
 * attack animation and plays the sound. Once elapsed time crosses _attackAnimTime, it launches a
 * rotated blade projectile toward _target. On arrival, TargetReached removes the blade, applies
 * the hit, spawns the detonation and then broadcasts DisableSword, so the sword stays enabled from
 * start until arrival.
 */
using UnityEngine;

public class Attack_megazordSword2 : Attack_Base {

    private string _attackAnimation = "megazord_atk_sword_2";
    private string _attackSound = "Audio/BattleSfx/megazord_atk_sword_2";
    private float _attackAnimTime = 0.75f;
    private float _travelTime = 0.8f;
    private float _extraAnimationPad = 1f;


    //Intialization
    protected override float CalculateTotalTime()
    {
        // Adds the three phases: 0.75 + 0.8 + 1 = 2.55 seconds.
        return _attackAnimTime + _travelTime + _extraAnimationPad;
    }

    //Startings
    protected override void StartAttack()
    {
        StartPowerUp();
        StartAttackAnimation();
        _actor.GetComponent<BattleCharacter>().PlaySfx(_attackSound);
    }

    //Triggers
    protected override void TriggerElements(float lastTime, float currentTime)
    {
        // Fires only on the tick whose interval spans 0.75, so one blade is launched per attack.
        if (lastTime < _attackAnimTime && currentTime >= _attackAnimTime)
        {
            SpawnProjectile();
        }
    }

    //Powerups
    private void StartPowerUp()
    {
        Camera_RemoveStrafe(0.7f * _totalTime);
        AddSaber();
    }

    //Animations
    private void StartAttackAnimation()
    {
        _actor.SendMessage("AnimateToAttack", _attackAnimation);
    }

    //Saber
    private void AddSaber()
    {
        // BroadcastMessage reaches the actor's GameObject and all of its children, so a sword
        // component on a child object also receives the message.
        _actor.BroadcastMessage("EnableSword");
    }

    private void RemoveSaber()
    {
        _actor.BroadcastMessage("DisableSword");
    }

    //Projectiles
    private void SpawnProjectile()
    {
        Camera_FollowAttack(_travelTime);
        // Tilts the blade 80 degrees about the X axis.
        Quaternion rot = Quaternion.Euler(new Vector3(80f, 0, 0));
        MegazordAttackComponents.SpawnBladeProjectile(_travelTime, _magnitude, rot, _actor, _target, TargetReached);
    }
    /// <summary>
    /// This is the only place in the class that sends DisableSword.
    /// </summary>
    public void TargetReached(GameObject projectile)
    {
        MegazordAttackComponents.DestroyBladePojectile(projectile);
        SpawnDetonation();
        RemoveSaber();
    }

    //Detonation
    private void SpawnDetonation()
    {
        HitTarget();
        MegazordAttackComponents.SpawnSwordDetonation(_magnitude, _target.transform.position);
    }
}
