/*
 * Drives the scrapper enemy's animations. Start fills the base's clip tables, and Update returns
 * the scrapper to its single idle clip after a short random delay. GetAttack and GetSpecialAttack
 * add an attack component to the caller's controller object. Its death effect runs only in arena
 * battles that have bosses; otherwise TriggerDeathEffect starts nothing.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Collections;
using st;

public class ScrapperAnimations : CharacterAnimations
{
    private float _targetPoseSwapTime = 2.0f;   //seconds
    /// <summary>
    /// The idle swap delay is rolled between 2 and 3 seconds, much shorter than the ranger's 5 to
    /// 15 or the megazord's 10 to 20.
    /// </summary>
    private float _maxPoseSwapTime = 3.0f;   //seconds
    private float _minPoseSwapTime = 2.0f;   //seconds

    // Use this for initialization
    protected override void Start()
    {
        base.Start();
        _targetPoseSwapTime = UnityEngine.Random.Range(_minPoseSwapTime, _maxPoseSwapTime);

        _koPoseFadeTime = 0.35f;
        // Sets the base's final-words clip to the death stagger for this enemy.
        _finalWordsAnimation = "scrapper_death_stagger";
        _hitAnimations = new string[] { "scrapper_hit_1", "scrapper_hit_2", "scrapper_hit_3" };
        _hitSounds = new string[] { "Audio/BattleSfx/scrapper_hit_1", "Audio/BattleSfx/scrapper_hit_2", "Audio/BattleSfx/scrapper_hit_3" };
        _koAnimations = new string[] { "scrapper_ko_1", "scrapper_ko_2"};
        _koSounds = new string[] { "Audio/BattleSfx/scrapper_ko_1", "Audio/BattleSfx/scrapper_ko_2" };
        // Only one idle clip is listed, so each idle swap has just this clip to choose from.
        _idlePoseAnimations = new string[] { "scrapper_idle" };

    }

    public override void TriggerAttackVOAnimation(int moveType)
    {
        string[] attackVOAnimations = new string[] { "scrapper_taunt" };
        // The value -1 is passed as the current index and the result is dropped, as with the
        // ranger taunt; moveType is not used.
        AnimateToPose(attackVOAnimations, -1, 0.25f);
    }


    protected override void TriggerDeathEffect()
    {
        // Both conditions are required: an arena training or challenge battle, and a non-empty
        // boss list. In any other battle this method starts no effect.
        bool arenaOn = ArenaManager.Instance.IsArenaTrainingBattle() || ArenaManager.Instance.IsArenaChallengeBattle();
        bool hasBoss = BattleScene.Instance._bossEnemies.Count > 0;

        if (arenaOn && hasBoss)
        {
            StartCoroutine(DeathEffectCoroutine());
        }
    }

    IEnumerator DeathEffectCoroutine()
    {

        SfxManager.Instance.PlaySound("Audio/BattleSfx/boss_deathEffect");

        this.transform.BroadcastMessage("FadeAwayShadow", 1.0f);

        GameObject deathEffect = Utils.Instantiate("Prefabs/BattlePrefabs/BossDeathEffect");
        
        // The burst goes to the shadow instance's position when there is one, and to the
        // scrapper's own position otherwise.
        GameObject shadow = this.gameObject.GetComponent<BattleCharacter>().GetShadowInstance();
        if(shadow != null)
        {
            deathEffect.transform.position = shadow.transform.position;
            
        }
        else
        {
            deathEffect.transform.position = this.transform.position;
        }


        // Same 4.0 DeletionTimerComponent countdown as the ranger and megazord bursts.
        DeletionTimerComponent dt = deathEffect.AddComponent<DeletionTimerComponent>();
        dt.StartCountdown(4.0f);

        // Every renderer on this object and its active children is hidden in the first frame, then
        // the coroutine ends after one yield.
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

    // Update is called once per frame
    public override void Update()
    {
        base.Update();

        if (_timeSincePoseChange > _targetPoseSwapTime &&
            !_triggeredKO)
        {
            // No idle swap happens once _triggeredKO is set; a new 2 to 3 second delay is rolled
            // after each swap.
            AnimateToIdlePose();
            _targetPoseSwapTime = UnityEngine.Random.Range(_minPoseSwapTime, _maxPoseSwapTime);

        }
    }


    public override Attack_Base GetAttack(GameObject attackController)
    {
        Attack_Base attack;

        // Four attacks, each with a 1-in-4 chance; Range(0, 4) with int bounds yields 0 to 3.
        switch (UnityEngine.Random.Range(0, 4))
        {
            case 0:
                attack = attackController.AddComponent<Attack_scrapper1>(); ;
                break;
            case 1:
                attack = attackController.AddComponent<Attack_scrapper2>(); ;
                break;
            case 2:
                attack = attackController.AddComponent<Attack_scrapper3>(); ;
                break;
            case 3:
                attack = attackController.AddComponent<Attack_scrapper4>(); ;
                break;
            default:
                attack = attackController.AddComponent<Attack_scrapper1>(); ;
                break;
        }

        return attack;

    }
    public override Attack_Base GetSpecialAttack(UnityEngine.GameObject attackController)
    {
        Attack_Base attack;
        int start = 0;
        int end = 1;
        // With int bounds 0 and 1, Random.Range returns 0. Both branches add
        // Attack_scrapper_special anyway, so every call adds that component.
        if (UnityEngine.Random.Range(start, end) == 0)
        {
            attack = attackController.AddComponent<Attack_scrapper_special>();
            
        }
        else
        {
            attack = attackController.AddComponent<Attack_scrapper_special>();

        }
        return attack;
    }
}
