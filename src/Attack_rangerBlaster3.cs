/*
 * Runs one ranger blaster attack as a timed sequence. StartAttack shows the regular blaster,
 * spawns a power-up effect at its tip, starts the animation and plays the sound. TriggerElements
 * fires one projectile from that tip once the animation time is crossed, and passes TargetReached
 * along as the arrival callback. On arrival, the callback removes the projectile, applies the hit,
 * spawns the detonation and hides the blaster.
 */
using UnityEngine;

public class Attack_rangerBlaster3 : Attack_Base
{
    // specific attack info
    private string _attackAnimation = "ranger_atk_blaster_3";
    private string _attackSound = "Audio/BattleSfx/ranger_atk_blaster_3";
    /// <summary>
    /// The projectile leaves early here, at 0.65 seconds, and its flight is longer, at 1.2 seconds.
    /// </summary>
    private float _attackAnimTime = 0.65f;
    private float _travelTime = 1.2f;
    private float _extraAnimationPad = 1f;

    /// <summary>
    /// 0.65 + 1.2 + 1 = 2.85 seconds: wind-up, flight, then a pad after impact.
    /// </summary>
    protected override float CalculateTotalTime()
    {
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
        // True only on the tick whose interval crosses the threshold, e.g. lastTime 0.6 and
        // currentTime 0.7, so the shot spawns once even when frames skip past 0.65.
        if (lastTime < _attackAnimTime && currentTime >= _attackAnimTime)
        {
            SpawnProjectile();
        }
    }
    private void StartPowerUp()
    {
        Camera_RemoveStrafe( 0.7f * _totalTime );
        // The blaster is enabled here, before its Tip child is looked up below.
        AddSaber();
        BattleCharacter character = _actor.GetComponent<BattleCharacter>();
        // The bone must have a child named Tip, or the lookup yields nothing to use.
        GameObject tip = character.GetBoneGameobject(BattleCharacter.boneEnum.bone_blaster).transform.Find("Tip").gameObject;
        RangerAttackComponents.SpawnPowerUpBlaster(_actor, _color, _color2, _magnitude, tip);
    }
    private void StartAttackAnimation()
    {
        _actor.SendMessage("AnimateToAttack",_attackAnimation);
    }
    private void AddSaber()
    {
        _actor.BroadcastMessage("EnableBlaster");
    }
    private void RemoveSaber()
    {
        _actor.BroadcastMessage("DisableBlaster");
    }
    
    private void SpawnProjectile()
    {
        Camera_FollowAttack(_travelTime);
        BattleCharacter character = _actor.GetComponent<BattleCharacter>();
        GameObject tip = character.GetBoneGameobject(BattleCharacter.boneEnum.bone_blaster).transform.Find("Tip").gameObject;
        RangerAttackComponents.SpawnBlasterProjectile(_travelTime, _color, _color2, _magnitude,_actor, _target, tip, this.TargetReached );
    }
    /// <summary>
    /// HitTarget runs before the detonation effect, and the blaster is hidden last, after the
    /// projectile is gone.
    /// </summary>
    public void TargetReached(GameObject projectile)
    {
        RangerAttackComponents.DestroyBlasterPojectile(projectile);
        SpawnDetonation();
        RemoveSaber();
    }
    private void SpawnDetonation()
    {
        HitTarget();
        RangerAttackComponents.SpawnBlasterDetonation(_color, _color2, _magnitude, _target);
    }
}
