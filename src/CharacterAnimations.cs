/*
 * Base for per-character animation controllers: subclasses fill in the pose, sound and final-words
 * names in Start and supply attacks, while this class plays clips on the object's legacy Animation
 * component and routes sounds through BattleCharacter. Hits pick a random clip, play the sound
 * with the same index, and queue an idle pose behind it. A boss KO runs a timed chain: hit clip,
 * queued stagger, a BossDeathEffect, the death voice-over after 0.8 s, then the normal KO and the
 * explosion once the voice-over ends. After a KO, once no clip is playing, Update fires the death
 * effect a single time.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

abstract public class CharacterAnimations : MonoBehaviour
{
    public delegate void simpleCallback();

    /// <summary>
    /// These arrays stay null until a subclass Start assigns them; the hit and KO sound arrays are
    /// indexed in parallel with their animation arrays.
    /// </summary>
    protected string[] _hitAnimations;
    protected string[] _koAnimations;
    protected string[] _idlePoseAnimations;
    protected string[] _hitSounds;
    protected string[] _koSounds;
    protected string _finalWordsAnimation;

    protected float _attackPoseFadeTime = 0.3f;
    protected float _idlePoseFadeTime = 0.45f;
    protected float _hitPoseFadeTime = 0.1f;
    protected float _koPoseFadeTime = 0.1f;

    /// <summary>
    /// Reset on every pose change; subclasses compare it against their swap time to decide when to
    /// reshuffle idle poses.
    /// </summary>
    protected float _timeSincePoseChange;
    protected int _currentIdlePose = 0;

    protected bool _triggeredKO;
    private bool _testingKOOverride;
    private int _koOverrideIndex;
    protected bool _deathEffectTriggered;

    abstract public Attack_Base GetAttack(GameObject attackController);


    public int GetNumHitAnimations()
    {
        return _hitAnimations.Length;
    }

    public int GetNumKoAnimations()
    {
        return _koAnimations.Length;
    }



    // Start is called before the first frame update
    protected virtual void Start()
    {
    }

    // Update is called once per frame
    public virtual void Update()
    {
        _timeSincePoseChange += Time.deltaTime;

        // Check if KO is triggered and the animation isn't in progress
        bool animationInProgress = this.gameObject.GetComponent<Animation>().isPlaying;
        if (_triggeredKO && !animationInProgress && !_deathEffectTriggered)
        {
            _deathEffectTriggered = true; // Ensure effect is only triggered once
            // The subclass hook runs first, then the BattleCharacter's own death effect.
            TriggerDeathEffect();
            gameObject.GetComponent<BattleCharacter>().TriggerDeathEffect();
        }
    }

    public virtual void TriggerAttackVOAnimation(int moveType)
    {

    }

    protected virtual void TriggerDeathEffect()
    {
    }

    public void AnimateToAttack(string attackName)
    {
        if (this.gameObject.GetComponent<Animation>())
        {
            this.gameObject.GetComponent<Animation>().CrossFade(attackName, _attackPoseFadeTime);
        }

        _timeSincePoseChange = 0f;
        // CompleteOthers queues the idle pose to start only after the attack clip finishes.
        AnimateToIdlePose(QueueMode.CompleteOthers);
    }

    public virtual void AnimateToIdlePose()
    {
        _currentIdlePose = AnimateToPose(_idlePoseAnimations, _currentIdlePose, _idlePoseFadeTime, QueueMode.PlayNow);
    }

    public virtual void AnimateToIdlePose(QueueMode mode)
    {
        _currentIdlePose = AnimateToPose(_idlePoseAnimations, _currentIdlePose, _idlePoseFadeTime, mode);
    }

    /// <summary>
    /// Test helper: plays the hit clip and sound at a caller-given index with no range check, then
    /// queues idle and returns the clip name.
    /// </summary>
    public string AnimateToSpecificHit_TESTING(int choice)
    {
    
        if (this.gameObject.GetComponent<Animation>())
        {
            this.gameObject.GetComponent<Animation>().CrossFadeQueued(_hitAnimations[choice], _hitPoseFadeTime, QueueMode.PlayNow);
        }
        PlayHitSound(choice);
        AnimateToIdlePose(QueueMode.CompleteOthers);
        return _hitAnimations[choice];
    }

    public void AnimateToHit(bool specialHit = false)
    {
        int animIdx = this.AnimateToPose(this._hitAnimations, -1, _hitPoseFadeTime, QueueMode.PlayNow);
        PlayHitSound(animIdx, specialHit);
        AnimateToIdlePose(QueueMode.CompleteOthers);
    }




    public string AnimateToSpecificKO_TESTING(int choice)
    {
        if (this.gameObject.GetComponent<Animation>())
        {
            this.gameObject.GetComponent<Animation>().CrossFadeQueued(_koAnimations[choice], _hitPoseFadeTime, QueueMode.PlayNow);
        }
        PlayKOSound(choice);
        AnimateToIdlePose(QueueMode.CompleteOthers);
        return _koAnimations[choice];
    }

    public void AnimateToKO(bool specialHit = false)
    {
        int animIdx = this.AnimateToPose(this._koAnimations, -1, _koPoseFadeTime, QueueMode.PlayNow);
        PlayKOSound(animIdx, specialHit);
        // Setting this lets Update fire the death effect once the KO clip stops playing.
        this._triggeredKO = true;
    }

    public void AnimateToSpecificKO_BOSS_TESTING(int choice)
    {
        _testingKOOverride = true;
        _koOverrideIndex = choice;
        AnimateToKOBoss();
    }

    public void AnimateToKOBoss()
    {
        // Boss KO chain: the hit clip plays now and the stagger is queued behind it.
        int animIdx = this.AnimateToPose(this._hitAnimations, -1, _hitPoseFadeTime, QueueMode.PlayNow);
        PlayHitSound(animIdx);

        if (this.gameObject.GetComponent<Animation>())
        {
            this.gameObject.GetComponent<Animation>().CrossFadeQueued(_finalWordsAnimation, _idlePoseFadeTime, QueueMode.CompleteOthers);
        }

        // The value −100 holds off any subclass idle swap that compares this against a swap time
        // of a few seconds, so the stagger is not replaced.
        _timeSincePoseChange = -100f;

        gameObject.AddComponent<BossDeathEffect>();

        // After 0.8 s, PlayFinalWordsVO plays the voice-over. Its returned duration then delays
        // OnFinalWordsFinished, which starts the KO and the explosion.
        StartCoroutine(DelayedCallback(0.8f, this.PlayFinalWordsVO));
    }

    void PlayFinalWordsVO()
    {
        float callbackTime = 0f;
        if (_testingKOOverride)
        {
            callbackTime = gameObject.GetComponent<BattleCharacter>().PlayDeathVO(_koOverrideIndex);
        }
        else
        {
            callbackTime = gameObject.GetComponent<BattleCharacter>().PlayDeathVO(-1);
        }

        StartCoroutine(DelayedCallback(callbackTime, OnFinalWordsFinished));
    }

    void OnFinalWordsFinished()
    {
        AnimateToKO();
        BossDeathEffect deathEffect = this.gameObject.GetComponent<BossDeathEffect>();
        // Relies on the BossDeathEffect added in AnimateToKOBoss still being on the object.
        deathEffect.StopSpawningLightningAndExplode();
    }


    public IEnumerator DelayedCallback(float time, simpleCallback callback)
    {
        Debug.Log("wait for " + time);
        yield return new WaitForSeconds(time);
        callback();
    }

    /// <summary>
    /// Picks a random index into poseList, re-rolling while it equals currentPose so a pose is not
    /// repeated unless the list has a single entry; pass −1 to allow any index. Example: with three
    /// poses and currentPose 1, only 0 or 2 can come back. The list must not be empty.
    /// </summary>
    protected int AnimateToPose(string[] poseList, int currentPose, float fadeTime, QueueMode mode = QueueMode.PlayNow)
    {
        int choice = 0;
        do
        {
            choice = Random.Range(0, poseList.Length); //Exclusive of the second arg
        } while (choice == currentPose && poseList.Length > 1);
        currentPose = choice;

        if (this.gameObject.GetComponent<Animation>())
        {
            this.gameObject.GetComponent<Animation>().CrossFadeQueued(poseList[choice], fadeTime, mode);
        }

        _timeSincePoseChange = 0f;

        return choice;      //Index of chosen pose
    }

    // Sound functions
    private void PlayHitSound(int pose, bool specialHit = false)
    {
        // A negative or out-of-range index, or an empty sound list, logs an error and plays
        // nothing.
        if (_hitSounds.Length > 0 && pose >= 0 && pose < _hitSounds.Length)
        {            
            if (specialHit)
            {
                this.gameObject.GetComponent<BattleCharacter>().PlaySpecialSfx(_hitSounds[pose]);
            }
            else
            {
                this.gameObject.GetComponent<BattleCharacter>().PlaySfx(_hitSounds[pose]);
            }
        }
        else
        {
            Debug.LogError("no matching hit sound for pose no. " + pose);
        }
    }
    private void PlayKOSound(int pose, bool specialHit = false)
    {
        if (_koSounds.Length > 0 && pose >= 0 && pose < _koSounds.Length)
        {            
            if (specialHit)
            {
                this.gameObject.GetComponent<BattleCharacter>().PlaySpecialSfx(_koSounds[pose]);
            }
            else
            {
                this.gameObject.GetComponent<BattleCharacter>().PlaySfx(_koSounds[pose]);
            }
        }
        else
        {
            Debug.LogError("no matching ko sound for pose no. " + pose);
        }
    }

    public virtual Attack_Base GetSpecialAttack(GameObject attackController)
    {
        Debug.LogError("Tried to lanch a special attack from a character that doesnt have one : " + this.gameObject.name);
        return null;
    }

}
