/*
 * Drives a ranger character's legacy Animation clips in battle: idle, taunt and minigame power-up
 * stances, a death effect, and random attack selection. Start fills the clip tables used by the
 * CharacterAnimations base. Update sends the ranger back to idle whenever the base's
 * _timeSincePoseChange passes a rolled delay, unless a KO has been triggered. The idle pose index
 * lives in a static field, so all rangers share and advance one index. The blaster power-up
 * methods record a flag that IsNextBlasterAttackTwoHanded reports later, and the punch and swipe
 * power-ups map a minigame pose value to a clip name.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Collections;
using st;

public class RangerAnimations : CharacterAnimations
{
    private int _currentPowerUpPose = 0;
    /// <summary>
    /// Static, so it is shared by every RangerAnimations instance. The value -1 is passed as the
    /// current index on the first idle call; after that it holds whatever AnimateToPose last
    /// returned, for any ranger.
    /// </summary>
    private static int staticAnimPose = -1;

    /// <summary>
    /// Set by the blaster power-up methods and read by IsNextBlasterAttackTwoHanded. It is false
    /// until one of those methods runs.
    /// </summary>
    private bool _isTwoHandedBlaster;
    private string[] _powerUpPoses = new string[] { "ranger_kick_pose_1", "ranger_kick_pose_2", "ranger_kick_pose_3", "ranger_kick_pose_4"};

    private float _targetPoseSwapTime = 2.0f;   //seconds
    /// <summary>
    /// The rolled delay lies between 5 and 15 seconds, and both ends are possible with the float
    /// Random.Range.
    /// </summary>
    private float _maxPoseSwapTime = 15.0f;   //seconds
    private float _minPoseSwapTime = 5.0f;   //seconds

    private float _powerUpPoseFadeTime = 0.2f;

    // Use this for initialization
    protected override void Start()
    {
        base.Start();
        _targetPoseSwapTime = UnityEngine.Random.Range(_minPoseSwapTime, _maxPoseSwapTime);

        _hitAnimations = new string[] { "ranger_hit_1", "ranger_hit_2", "ranger_hit_3" };
        _hitSounds = new string[] { "Audio/BattleSfx/ranger_hit_1", "Audio/BattleSfx/ranger_hit_2", "Audio/BattleSfx/ranger_hit_3" };
        _koAnimations = new string[] { "ranger_ko_1", "ranger_ko_2", "ranger_ko_3" };
        _koSounds = new string[] { "Audio/BattleSfx/ranger_ko_1", "Audio/BattleSfx/ranger_ko_2", "Audio/BattleSfx/ranger_ko_3" };
        _idlePoseAnimations = new string[] { "ranger_idle_1", "ranger_idle_2", "ranger_idle_3", "ranger_idle_5"};

        _currentPowerUpPose = 0;

        if (_powerUpPoses.Length > 0)
        {
            _currentPowerUpPose = UnityEngine.Random.Range(0, _powerUpPoses.Length);
        }


    }

    /// <summary>
    /// For moveType 3 the three-clip taunt list is replaced by a single sabre taunt. The value -1
    /// is passed as the current index and the returned index is dropped, so no taunt choice is
    /// remembered.
    /// </summary>
    public override void TriggerAttackVOAnimation(int moveType)
    {
        string[] attackVOAnimations = new string[] {"ranger_taunt_5", "ranger_taunt_8", "ranger_taunt_9" };
        if(moveType == 3)
        {
            attackVOAnimations = new string[] { "ranger_taunt_9_sabre" };
        }
        AnimateToPose(attackVOAnimations, -1, 0.25f);
    }


    public override void AnimateToIdlePose()
    {
        // Reads and writes the static index, so the next idle call on any ranger continues from
        // this one. The index is then copied into the base's _currentIdlePose.
        staticAnimPose = AnimateToPose(_idlePoseAnimations, staticAnimPose, _idlePoseFadeTime);
        _currentIdlePose = staticAnimPose;
    }

    public override void AnimateToIdlePose(QueueMode mode)
    {
        // Same as the overload above, with the queue mode passed through to AnimateToPose.
        staticAnimPose = AnimateToPose(_idlePoseAnimations, staticAnimPose, _idlePoseFadeTime, mode);
        _currentIdlePose = staticAnimPose;
    }

    // Update is called once per frame
    public override void Update()
    {
        base.Update();

        // Same idle swap as the megazord, with a 5 to 15 second delay. No swap happens once
        // _triggeredKO is set.
        if (_timeSincePoseChange > _targetPoseSwapTime &&
            !_triggeredKO)
        {
            AnimateToIdlePose();
            _targetPoseSwapTime = UnityEngine.Random.Range(_minPoseSwapTime, _maxPoseSwapTime);

        }
    }


    public void AnimateToPowerUp()
    {
        _currentPowerUpPose = AnimateToPose(_powerUpPoses, _currentPowerUpPose, _powerUpPoseFadeTime);
    }

    public bool IsNextBlasterAttackTwoHanded()
    {
        return _isTwoHandedBlaster;
    }

    public void AnimateToBlasterPowerUp()
    {
        //do we want the ranger to have a 1 handed or 2 handed stance

        _isTwoHandedBlaster = (UnityEngine.Random.value > 0.5f);
        // Random.value lies in 0 to 1 inclusive, so the flag is true only for values above 0.5,
        // about half the time.
        AnimateToBlasterPowerUp_AndSetTwoHanded(_isTwoHandedBlaster);
        
    }
    
    public void AnimateToBlasterPowerUp_AndSetTwoHanded(bool isTwoHanded)
    {
        _isTwoHandedBlaster = isTwoHanded;

        // The flag chooses between the two gun stance clips. The value passed in stays in
        // _isTwoHandedBlaster for IsNextBlasterAttackTwoHanded to report.
        string powerUpAnimation = "ranger_pose_gun_2h";
        if (_isTwoHandedBlaster)
        {
            powerUpAnimation = "ranger_pose_gun_1h";

        }
        if (this.gameObject.GetComponent<Animation>())
        {
            this.gameObject.GetComponent<Animation>().CrossFadeQueued(powerUpAnimation, 0.6f, QueueMode.PlayNow);
        }

        _timeSincePoseChange = 0.0f;
    }

    public void AnimateToPunchPowerUp(qteGame.qtePoses pose)
    {
        // Each qte pose plays the clip for the opposite left or right side on the same row; for
        // example, BL plays ranger_punch_pose_BR and TR plays ranger_punch_pose_TL.
        string powerUpAnimation = "TODO";
        switch(pose)
        {
            case qteGame.qtePoses.BL:
                powerUpAnimation = "ranger_punch_pose_BR";
                break;
            case qteGame.qtePoses.BR:
                powerUpAnimation = "ranger_punch_pose_BL";
                break;
            case qteGame.qtePoses.TL:
                powerUpAnimation = "ranger_punch_pose_TR";
                break;
            case qteGame.qtePoses.TR:
                powerUpAnimation = "ranger_punch_pose_TL";
                break;

        }
        if (this.gameObject.GetComponent<Animation>())
        {
            this.gameObject.GetComponent<Animation>().CrossFadeQueued(powerUpAnimation, 0.2f, QueueMode.PlayNow);
        }

        // Zeroing the counter restarts the wait before Update can return the ranger to idle.
        _timeSincePoseChange = 0.0f;
    }

    public void AnimateToSwipePowerUp(swipeGame.swipePoses pose)
    {
        string powerUpAnimation = "TODO";
        switch (pose)
        {

            case swipeGame.swipePoses.START_POSE:
                powerUpAnimation = "ranger_saber_anim_start_pose";
                break;
            case swipeGame.swipePoses.L_R:
                powerUpAnimation = "ranger_saber_anim_L_R";
                break;
            case swipeGame.swipePoses.R_L:
                powerUpAnimation = "ranger_saber_anim_R_L";
                break;
            case swipeGame.swipePoses.TL_BR:
                powerUpAnimation = "ranger_saber_anim_TL_BR_1";
                break;
            case swipeGame.swipePoses.TR_BL:
                powerUpAnimation = "ranger_saber_anim_TR_BL_1";
                break;
            case swipeGame.swipePoses.T_B:
                powerUpAnimation = "ranger_saber_anim_T_B";
                break;
            // Any pose not listed logs an error and falls back to the TL_BR clip, so a stance
            // still plays.
            default:
                powerUpAnimation = "ranger_saber_anim_TL_BR_1";
                Debug.LogError("invalid swipe pose:" + pose.ToString());
                break;
        }
        // After the cross-fade the counter is set to -10 rather than 0, which leaves 10 more units
        // before Update's greater-than test against _targetPoseSwapTime can pass.
        if (this.gameObject.GetComponent<Animation>())
        {
            this.gameObject.GetComponent<Animation>().CrossFadeQueued(powerUpAnimation, 0.2f, QueueMode.PlayNow);
        }
        //force the attack to play to completion
        _timeSincePoseChange = -10.0f;
    }
    protected override void TriggerDeathEffect()
    {
        // Same name test as the megazord: a name containing clone gets the dissolve, any other
        // name gets the particle burst.
        if (this.gameObject.name.Contains("clone"))
        {
            StartCoroutine(CloneDeathEffectCoroutine());
        }
        else
        {
            StartCoroutine(DeathEffectCoroutine());
        }
    }

    IEnumerator DeathEffectCoroutine()
    {
        SfxManager.Instance.PlaySound("Audio/BattleSfx/ranger_deathEffect");
        float totalTime = 1.0f;

        this.transform.BroadcastMessage("FadeAwayShadow", totalTime);
        
         GameObject rangerEffect = Utils.Instantiate("Prefabs/BattlePrefabs/RangerDeathEffect");
         // The burst is placed 0.7 units along negative x from the ranger's position.
         rangerEffect.transform.position = this.transform.position + new Vector3(-0.7f, 0, 0);

        Color col = this.gameObject.GetComponent<BattleCharacter>().GetColor();
        
        // The particle start colour comes from the ranger's BattleCharacter colour.
        var main = rangerEffect.GetComponent < ParticleSystem>().main;
        main.startColor = col;

        DeletionTimerComponent dt = rangerEffect.AddComponent<DeletionTimerComponent>();
        dt.StartCountdown(4.0f);

        // Includes this object's own Transform. Renderers are hidden in the first frame, and the
        // coroutine then ends after one yield.
        Transform[] childTransforms = this.gameObject.transform.GetComponentsInChildren<Transform>();

        for (int t = 0; t < childTransforms.Length; t++)
        {
            if (childTransforms[t].gameObject.GetComponent<Renderer>())
            {
                childTransforms[t].gameObject.GetComponent<Renderer>().enabled = false;
            }
        }
        yield return null;
    }


    IEnumerator CloneDeathEffectCoroutine()
    {
        // Same dissolve as the megazord clone, with its own sound, over 1.0 second of accumulated
        // frame time.
        SfxManager.Instance.PlaySound("Audio/BattleSfx/vivex_deathEffect");
        Transform[] childTransforms = this.gameObject.transform.GetComponentsInChildren<Transform>();
        float time = 0;
        float totalTime = 1.0f;
        this.transform.BroadcastMessage("FadeAwayShadow", totalTime);
        while (time < totalTime)
        {
            time += Time.deltaTime;
            float disolveT = Mathf.Clamp(time / totalTime, 0.0f, 1.0f);

            for (int t = 0; t < childTransforms.Length; t++)
            {
                if (childTransforms[t].gameObject.GetComponent<Renderer>())
                {
                    childTransforms[t].gameObject.GetComponent<Renderer>().material.SetFloat("_DissolveT", disolveT);
                }
            }
            yield return null;

        }

        for (int t = 0; t < childTransforms.Length; t++)
        {
            if (childTransforms[t].gameObject.GetComponent<Renderer>())
            {
                childTransforms[t].gameObject.GetComponent<Renderer>().material.SetFloat("_DissolveT", 1.0f);
            }
        }


    }




    /// <summary>
    /// Picks one of 21 attacks, each with a 1-in-21 chance. Values 0–5 are kicks, 6–9 punches,
    /// 10–13 blasters and 14–20 sabers, so a saber comes up 7 times in 21. The int Random.Range
    /// excludes 21, so the default case is never drawn.
    /// </summary>
    public override Attack_Base GetAttack(GameObject attackController)
    {
        Attack_Base attack;

        switch (UnityEngine.Random.Range(0, 21))
        {

            

            case 0:
                attack = attackController.AddComponent<Attack_rangerKick1>(); ;
                break;
            case 1:
                attack = attackController.AddComponent<Attack_rangerKick2>(); ;
                break;
            case 2:
                attack = attackController.AddComponent<Attack_rangerKick3>(); ;
                break;
            case 3:
                attack = attackController.AddComponent<Attack_rangerKick4>(); ;
                break;
            case 4:
                attack = attackController.AddComponent<Attack_rangerKick5>(); ;
                break;
            case 5:
                attack = attackController.AddComponent<Attack_rangerKick6>(); ;
                break;
            case 6:
                attack = attackController.AddComponent<Attack_rangerPunch1>(); ;
                break;
            case 7:
                attack = attackController.AddComponent<Attack_rangerPunch2>(); ;
                break;
            case 8:
                attack = attackController.AddComponent<Attack_rangerPunch3>(); ;
                break;
            case 9:
                attack = attackController.AddComponent<Attack_rangerPunch4>(); ;
                break;
            case 10:
                attack = attackController.AddComponent<Attack_rangerBlaster1>(); ;
                break;
            case 11:
                attack = attackController.AddComponent<Attack_rangerBlaster2>(); ;
                break;
            case 12:
                attack = attackController.AddComponent<Attack_rangerBlaster3>(); ;
                break;
            case 13:
                attack = attackController.AddComponent<Attack_rangerBlaster4>(); ;
                break;
            case 14:
                attack = attackController.AddComponent<Attack_rangerSaber1>(); ;
                break;
            case 15:
                attack = attackController.AddComponent<Attack_rangerSaber2>(); ;
                break;
            case 16:
                attack = attackController.AddComponent<Attack_rangerSaber3>(); ;
                break;
            case 17:
                attack = attackController.AddComponent<Attack_rangerSaber4>(); ;
                break;
            case 18:
                attack = attackController.AddComponent<Attack_rangerSaber5>(); ;
                break;
            case 19:
                attack = attackController.AddComponent<Attack_rangerSaber6>(); ;
                break;
            case 20:
                attack = attackController.AddComponent<Attack_rangerSaber7>(); ;
                break;
            default:
                attack = attackController.AddComponent<Attack_rangerKick1>(); ;
                break;
        }

        return attack;

    }
}
