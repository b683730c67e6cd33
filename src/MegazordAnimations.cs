/*
 * Drives a megazord character's legacy Animation clips in battle and picks its attacks. Start
 * fills the hit, KO and idle clip tables that the CharacterAnimations base works from, and it
 * rolls a first power-up pose and an idle-swap delay. Update then sends the character back to an
 * idle pose each time the base's _timeSincePoseChange passes that delay, unless a KO has been
 * triggered. The stance methods cross-fade straight into a clip and zero the same counter, which
 * restarts that wait. Death runs one of two coroutines chosen by the object's name. GetAttack adds
 * a randomly chosen attack component to a caller-supplied controller object, with the pool chosen
 * by the exact clone name.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Collections;
using st;

public class MegazordAnimations : CharacterAnimations
{
    /// <summary>
    /// Index into _powerUpPoses of the current power-up pose. AnimateToPowerUp passes it to
    /// AnimateToPose and stores the returned index back here.
    /// </summary>
    private int _currentPowerUpPose = 0;
    private string[] _powerUpPoses = new string[] { "megazord_new_punch_pose_1", "megazord_new_punch_pose_2", "megazord_new_punch_pose_3", "megazord_new_punch_pose_4",
                                                    "megazord_new_punch_pose_5", "megazord_new_punch_pose_6" };

    /// <summary>
    /// Seconds that _timeSincePoseChange must exceed before Update swaps to idle. The 2.0 here is
    /// replaced in Start, and again after each swap, by a value rolled between _minPoseSwapTime and
    /// _maxPoseSwapTime.
    /// </summary>
    private float _targetPoseSwapTime = 2.0f;   //seconds
    /// <summary>
    /// Bounds for that roll. The float overload of Random.Range includes both ends, so the delay
    /// can land anywhere from 10 to 20 seconds.
    /// </summary>
    private float _maxPoseSwapTime = 20.0f;   //seconds
    private float _minPoseSwapTime = 10.0f;   //seconds

    /// <summary>
    /// Cross-fade length that AnimateToPowerUp hands to AnimateToPose. It is shorter than the 0.6
    /// used for the blaster stance.
    /// </summary>
    private float _powerUpPoseFadeTime = 0.2f;

    // Use this for initialization
    protected override void Start()
    {
        // The tables below are assigned after base.Start returns, so anything base.Start reads
        // from these fields still sees their earlier values.
        base.Start();
        _targetPoseSwapTime = UnityEngine.Random.Range(_minPoseSwapTime, _maxPoseSwapTime);

        // Replaces the base's KO fade length for this character.
        _koPoseFadeTime = 0.35f;

        // Each hit clip has a sound path at the same index, three of each, and the KO clips and
        // sounds match the same way with two of each.
        _hitAnimations = new string[] { "megazord_hit_1", "megazord_hit_2", "megazord_hit_3" };
        _hitSounds = new string[] { "Audio/BattleSfx/megazord_hit_1", "Audio/BattleSfx/megazord_hit_2", "Audio/BattleSfx/megazord_hit_3" };
        _koAnimations = new string[] { "megazord_ko_1", "megazord_ko_2" };
        _koSounds = new string[] { "Audio/BattleSfx/megazord_ko_1", "Audio/BattleSfx/megazord_ko_2" };
        _idlePoseAnimations = new string[] { "megazord_idle_fix_1", "megazord_idle_fix_2", "megazord_idle_fix_4" };

        
        _currentPowerUpPose = 0;

        // The guard leaves the index at 0 if the pose list is ever empty. The int overload of
        // Random.Range excludes its upper bound, so with six poses the starting index is 0 to 5.
        if (_powerUpPoses.Length > 0)
        {
            _currentPowerUpPose = UnityEngine.Random.Range(0, _powerUpPoses.Length);
        }


    }

    // Update is called once per frame
    public override void Update()
    {
        base.Update();

        // Once the counter passes the rolled delay, for example more than 13.7 seconds with a
        // target of 13.7, the character returns to an idle pose and a fresh delay in 10 to 20 is
        // rolled. No swap happens once _triggeredKO is set.
        if (_timeSincePoseChange > _targetPoseSwapTime &&
            !_triggeredKO)
        {
            AnimateToIdlePose();
            _targetPoseSwapTime = UnityEngine.Random.Range(_minPoseSwapTime, _maxPoseSwapTime);

        }
    }
        

    public void AnimateToPowerUp()
    {
        // AnimateToPose receives the current index and returns the one to remember, so successive
        // power-ups carry on from the last pose used.
        _currentPowerUpPose = AnimateToPose(_powerUpPoses, _currentPowerUpPose, _powerUpPoseFadeTime);
    }

    public void AnimateToBlasterPowerUp()
    {
        string powerUpAnimation = "megazord_blaster_ready";
		// This is an exact name match. Only an object named megazord_ST gets the drill stance; a
		// clone named clone_megazord_ST does not equal this string and gets the blaster stance.
		if(this.gameObject.name == "megazord_ST")
		{
			powerUpAnimation = "megazord_drill_ready";
		}
        // Without a legacy Animation component no clip plays, but the counter below is still
        // reset.
        if (this.gameObject.GetComponent<Animation>())
        {
            // QueueMode.PlayNow starts the 0.6-second cross-fade at once rather than after the
            // current clip ends.
            this.gameObject.GetComponent<Animation>().CrossFadeQueued(powerUpAnimation, 0.6f, QueueMode.PlayNow);
        }

        // Zeroing the counter restarts the count that Update compares with _targetPoseSwapTime, so
        // the stance is not swapped for idle straight away.
        _timeSincePoseChange = 0.0f;
    }

    public void AnimateToSwordPowerUp()
    {
        if (this.gameObject.GetComponent<Animation>())
        {
            // Same pattern as the blaster stance, but with a fixed clip and a 0.2-second fade.
            this.gameObject.GetComponent<Animation>().CrossFadeQueued("megazord_sword_stance", 0.2f, QueueMode.PlayNow);
        }

        _timeSincePoseChange = 0.0f;
    }

    public void AnimateToClawPowerUp()
    {
        if (this.gameObject.GetComponent<Animation>())
        {
            this.gameObject.GetComponent<Animation>().CrossFadeQueued("megazord_claw_stance", 0.2f, QueueMode.PlayNow);
        }

        _timeSincePoseChange = 0.0f;
    }



    protected override void TriggerDeathEffect()
    {
        // Case-sensitive substring test on the object's name. Any name containing clone gets the
        // dissolve coroutine; every other name gets the particle burst.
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
        // All the work of this coroutine happens in its first frame. The single yield at the end
        // only makes it an iterator that StartCoroutine can run.
        SfxManager.Instance.PlaySound("Audio/BattleSfx/megazord_deathEffect");
        float totalTime = 1.0f;
        // Sends FadeAwayShadow with the same 1.0 duration to every script on this object and its
        // children that defines it.
        this.transform.BroadcastMessage("FadeAwayShadow", totalTime);

        GameObject rangerEffect = Utils.Instantiate("Prefabs/BattlePrefabs/RangerDeathEffect");
        rangerEffect.transform.position = this.transform.position;

        // The particle system's start colour is copied from the character's BattleCharacter
        // colour, so the burst matches the character.
        Color col = this.gameObject.GetComponent<BattleCharacter>().GetColor();
        var main = rangerEffect.GetComponent<ParticleSystem>().main;
        main.startColor = col;

        // The spawned effect gets its own DeletionTimerComponent with a 4.0 countdown, so its
        // lifetime is tied to that component rather than to this character.
        DeletionTimerComponent dt = rangerEffect.AddComponent<DeletionTimerComponent>();
        dt.StartCountdown(4.0f);

        // GetComponentsInChildren includes this object's own Transform and, by default, only
        // active children. Every renderer found is switched off in the same frame, so the
        // character vanishes as the burst appears.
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
        // Dissolves a clone over totalTime seconds by driving the _DissolveT shader float on each
        // renderer from 0 toward 1.
        SfxManager.Instance.PlaySound("Audio/BattleSfx/vivizord_deathEffect");
        Transform[] childTransforms = this.gameObject.transform.GetComponentsInChildren<Transform>();
        float time = 0;
        float totalTime = 1.0f;
        this.transform.BroadcastMessage("FadeAwayShadow", totalTime);
        while (time < totalTime)
        {
            time += Time.deltaTime;
            // Progress fraction of the dissolve, for example 0.5 after half a second of
            // accumulated frame time. The clamp holds it at 1.0 on the frame in which time passes
            // totalTime.
            float disolveT = Mathf.Clamp(time / totalTime, 0.0f, 1.0f);

            for (int t = 0; t < childTransforms.Length; t++)
            {
                if (childTransforms[t].gameObject.GetComponent<Renderer>())
                {
                    // Renderer.material gives each renderer its own material instance, so only
                    // this character's dissolve value changes, not that of others sharing the
                    // material.
                    childTransforms[t].gameObject.GetComponent<Renderer>().material.SetFloat("_DissolveT", disolveT);
                }
            }
            yield return null;

        }

        //final dissolve value
        for (int t = 0; t < childTransforms.Length; t++)
        {
            if (childTransforms[t].gameObject.GetComponent<Renderer>())
            {
                childTransforms[t].gameObject.GetComponent<Renderer>().material.SetFloat("_DissolveT", 1.0f);
            }
        }


    }



    /// <summary>
    /// Each clone variant draws from 16 attacks, each with a 1-in-16 chance. Four kicks and four
    /// shoulder attacks are shared by all variants, plus two variant-only groups of four: drill and
    /// sword for ST, claw and sword for SR, blaster and claw for PR.
    /// </summary>
    public override Attack_Base GetAttack(GameObject attackController)
    {
        Attack_Base attack;

        // Matches the whole object name exactly, so a clone with any other name falls through to
        // the outer default.
        switch (this.gameObject.name)
        {
            case "clone_megazord_ST":

                // The int overload excludes 16, so the value is 0 to 15 and every value has its
                // own case. The inner default would only be reached for a value outside that
                // range.
                switch (UnityEngine.Random.Range(0, 16))
                {
                    case 0:
                        attack = attackController.AddComponent<Attack_megazordKick1>(); ;
                        break;
                    case 1:
                        attack = attackController.AddComponent<Attack_megazordKick2>(); ;
                        break;
                    case 2:
                        attack = attackController.AddComponent<Attack_megazordKick3>(); ;
                        break;
                    case 3:
                        attack = attackController.AddComponent<Attack_megazordKick4>(); ;
                        break;
                    case 4:
                        attack = attackController.AddComponent<Attack_megazordShoulder1>(); ;
                        break;
                    case 5:
                        attack = attackController.AddComponent<Attack_megazordShoulder2>(); ;
                        break;
                    case 6:
                        attack = attackController.AddComponent<Attack_megazordShoulder3>(); ;
                        break;
                    case 7:
                        attack = attackController.AddComponent<Attack_megazordShoulder4>(); ;
                        break;
                    case 8:
                        attack = attackController.AddComponent<Attack_megazordDrill1>(); ;
                        break;
                    case 9:
                        attack = attackController.AddComponent<Attack_megazordDrill2>(); ;
                        break;
                    case 10:
                        attack = attackController.AddComponent<Attack_megazordDrill3>(); ;
                        break;
                    case 11:
                        attack = attackController.AddComponent<Attack_megazordDrill4>(); ;
                        break;
                    case 12:
                        attack = attackController.AddComponent<Attack_megazordSword1>(); ;
                        break;
                    case 13:
                        attack = attackController.AddComponent<Attack_megazordSword2>(); ;
                        break;
                    case 14:
                        attack = attackController.AddComponent<Attack_megazordSword3>(); ;
                        break;
                    case 15:
                        attack = attackController.AddComponent<Attack_megazordSword4>(); ;
                        break;
                    default:
                        attack = attackController.AddComponent<Attack_megazordKick1>(); ;
                        break;
                }
                break;

            case "clone_megazord_SR":

                switch (UnityEngine.Random.Range(0, 16))
                {
                    case 0:
                        attack = attackController.AddComponent<Attack_megazordKick1>(); ;
                        break;
                    case 1:
                        attack = attackController.AddComponent<Attack_megazordKick2>(); ;
                        break;
                    case 2:
                        attack = attackController.AddComponent<Attack_megazordKick3>(); ;
                        break;
                    case 3:
                        attack = attackController.AddComponent<Attack_megazordKick4>(); ;
                        break;
                    case 4:
                        attack = attackController.AddComponent<Attack_megazordShoulder1>(); ;
                        break;
                    case 5:
                        attack = attackController.AddComponent<Attack_megazordShoulder2>(); ;
                        break;
                    case 6:
                        attack = attackController.AddComponent<Attack_megazordShoulder3>(); ;
                        break;
                    case 7:
                        attack = attackController.AddComponent<Attack_megazordShoulder4>(); ;
                        break;
                    case 8:
                        attack = attackController.AddComponent<Attack_megazordClaw1>(); ;
                        break;
                    case 9:
                        attack = attackController.AddComponent<Attack_megazordClaw2>(); ;
                        break;
                    case 10:
                        attack = attackController.AddComponent<Attack_megazordClaw3>(); ;
                        break;
                    case 11:
                        attack = attackController.AddComponent<Attack_megazordClaw4>(); ;
                        break;
                    case 12:
                        attack = attackController.AddComponent<Attack_megazordSword1>(); ;
                        break;
                    case 13:
                        attack = attackController.AddComponent<Attack_megazordSword2>(); ;
                        break;
                    case 14:
                        attack = attackController.AddComponent<Attack_megazordSword3>(); ;
                        break;
                    case 15:
                        attack = attackController.AddComponent<Attack_megazordSword4>(); ;
                        break;
                    default:
                        attack = attackController.AddComponent<Attack_megazordKick1>(); ;
                        break;
                }
                break;

            case "clone_megazord_PR":

                switch (UnityEngine.Random.Range(0, 16))
                {
                    case 0:
                        attack = attackController.AddComponent<Attack_megazordKick1>(); ;
                        break;
                    case 1:
                        attack = attackController.AddComponent<Attack_megazordKick2>(); ;
                        break;
                    case 2:
                        attack = attackController.AddComponent<Attack_megazordKick3>(); ;
                        break;
                    case 3:
                        attack = attackController.AddComponent<Attack_megazordKick4>(); ;
                        break;
                    case 4:
                        attack = attackController.AddComponent<Attack_megazordShoulder1>(); ;
                        break;
                    case 5:
                        attack = attackController.AddComponent<Attack_megazordShoulder2>(); ;
                        break;
                    case 6:
                        attack = attackController.AddComponent<Attack_megazordShoulder3>(); ;
                        break;
                    case 7:
                        attack = attackController.AddComponent<Attack_megazordShoulder4>(); ;
                        break;
                    case 8:
                        attack = attackController.AddComponent<Attack_megazordBlaster1>(); ;
                        break;
                    case 9:
                        attack = attackController.AddComponent<Attack_megazordBlaster2>(); ;
                        break;
                    case 10:
                        attack = attackController.AddComponent<Attack_megazordBlaster3>(); ;
                        break;
                    case 11:
                        attack = attackController.AddComponent<Attack_megazordBlaster4>(); ;
                        break;
                    case 12:
                        attack = attackController.AddComponent<Attack_megazordClaw1>(); ;
                        break;
                    case 13:
                        attack = attackController.AddComponent<Attack_megazordClaw2>(); ;
                        break;
                    case 14:
                        attack = attackController.AddComponent<Attack_megazordClaw3>(); ;
                        break;
                    case 15:
                        attack = attackController.AddComponent<Attack_megazordClaw4>(); ;
                        break;
                    default:
                        attack = attackController.AddComponent<Attack_megazordKick1>(); ;
                        break;
                }
                break;

            default:
                // Any other name, including a megazord without the clone_ prefix, logs an error
                // and still gets a Kick1 attack, so the caller always receives a component.
                UnityEngine.Debug.LogError("Invalid megazord clone name");
                attack = attackController.AddComponent<Attack_megazordKick1>(); ;
                break;
            }

        // The attack is a new component added to attackController, so each call adds another
        // component to that object.
        return attack;

    }
}
