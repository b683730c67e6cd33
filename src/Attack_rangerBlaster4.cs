/*
 * Runs a three-shot ranger blaster burst from the extended blaster tip. The shots fire at 1.25,
 * 1.5 and 1.75 seconds. Each later shot gets a shorter flight time, so all three reach the target
 * at the same moment. Every projectile calls back into TargetReached. A flag lets only the first
 * arrival apply the hit, spawn the detonation and hide the blaster; the other shots are only
 * removed.
 */
using UnityEngine;

public class Attack_rangerBlaster4 : Attack_Base
{
    // specific attack info
    private string _attackAnimation = "ranger_atk_blaster_4";
    private string _attackSound = "Audio/BattleSfx/ranger_atk_blaster_4";
    /// <summary>
    /// These timings are static and initialized in textual order, so the derived values below must
    /// stay after the values they read, or they would use zero.
    /// </summary>
    private static float _attackAnimTime = 1.25f;
    private static float _attackAnimTime2 = 1.5f;
    private static float _attackAnimTime3 = 1.75f;
    /// <summary>
    /// 1.75 - 1.25 = 0.5 seconds between the first and last shot.
    /// </summary>
    private static float shootDuration = _attackAnimTime3 - _attackAnimTime;
    private float _extraAnimationPad = 1f;
    /// <summary>
    /// 0.5 + 0.7 = 1.2, so the last shot still gets a 0.7 flight and every shot lands at about 1.25
    /// + 1.2 = 2.45 seconds.
    /// </summary>
    private static float _travelTime = shootDuration + 0.7f;
    /// <summary>
    /// 1.2 - 0.25 = 0.95; second shot lands at 1.5 + 0.95 = 2.45.
    /// </summary>
    private static float _travelTime2 = _travelTime - (_attackAnimTime2 - _attackAnimTime);
    /// <summary>
    /// 0.95 - 0.25 = 0.7; third shot lands at 1.75 + 0.7 = 2.45.
    /// </summary>
    private static float _travelTime3 = _travelTime2 - (_attackAnimTime3 - _attackAnimTime2);
    /// <summary>
    /// Per-instance guard set by the first projectile to arrive.
    /// </summary>
    private bool detonationSpawned = false;

    protected override float CalculateTotalTime()
    {
        // 1.25 + 1.2 + 1 = 3.45 seconds: first shot time, its flight, then a pad.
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
        if (lastTime < _attackAnimTime && currentTime >= _attackAnimTime)
        {
            SpawnProjectile(_travelTime);
        }
        if (lastTime < _attackAnimTime2 && currentTime >= _attackAnimTime2)
        {
            // Only the middle shot moves the camera, following it for its 0.95 flight.
            SpawnProjectileWithCam(_travelTime2);
        }
        if (lastTime < _attackAnimTime3 && currentTime >= _attackAnimTime3)
        {
            SpawnProjectile(_travelTime3);
        }
    }
    private void StartPowerUp()
    {
        Camera_RemoveStrafe( 0.7f * _totalTime );
        AddSaber();
        BattleCharacter character = _actor.GetComponent<BattleCharacter>();
        GameObject tip = character.GetBoneGameobject(BattleCharacter.boneEnum.bone_blasterExtended).transform.Find("Tip").gameObject;
        RangerAttackComponents.SpawnPowerUpBlaster(_actor, _color, _color2, _magnitude, tip);
    }
    private void StartAttackAnimation()
    {
        _actor.SendMessage("AnimateToAttack",_attackAnimation);
    }
    private void AddSaber()
    {
        _actor.BroadcastMessage("EnableBlasterExtended");
    }
    private void RemoveSaber()
    {
        _actor.BroadcastMessage("DisableBlasterExtended");
    }
    private void SpawnProjectileWithCam(float travelTime)
    {
        Camera_FollowAttack(travelTime);
        BattleCharacter character = _actor.GetComponent<BattleCharacter>();
        GameObject tip = character.GetBoneGameobject(BattleCharacter.boneEnum.bone_blasterExtended).transform.Find("Tip").gameObject;
        RangerAttackComponents.SpawnBlasterProjectile(travelTime, _color, _color2, _magnitude,_actor, _target, tip, this.TargetReached );
    }
    private void SpawnProjectile(float travelTime)
    {
        BattleCharacter character = _actor.GetComponent<BattleCharacter>();
        GameObject tip = character.GetBoneGameobject(BattleCharacter.boneEnum.bone_blasterExtended).transform.Find("Tip").gameObject;
        RangerAttackComponents.SpawnBlasterProjectile(travelTime, _color, _color2, _magnitude,_actor, _target, tip, this.TargetReached );
    }
    public void TargetReached(GameObject projectile)
    {
        RangerAttackComponents.DestroyBlasterPojectile(projectile);
        // Later arrivals only remove their projectile, so the hit and detonation happen once per
        // attack.
        if(detonationSpawned == true)
            return;
        detonationSpawned = true;
        SpawnDetonation();
        RemoveSaber();
    }
    /// <summary>
    /// Runs once, from the first arrival only.
    /// </summary>
    private void SpawnDetonation()
    {
        HitTarget();
        RangerAttackComponents.SpawnBlasterDetonation(_color, _color2, _magnitude, _target);
    }
}
