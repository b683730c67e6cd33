/*
 * Sets the Iceage's clip and sound names in Start and reshuffles its idle pose every 2 to 3
 * seconds until a KO. Random rolls are mapped to its six attack components. On death in an arena
 * training or challenge battle with boss enemies, it plays a death sound, fades the shadow, spawns
 * a BossDeathEffect prefab at the shadow or root, and hides every renderer under the object.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class IceageAnimations : CharacterAnimations
{
    private float _targetPoseSwapTime = 2f;
    private float _maxPoseSwapTime = 3f;
    private float _minPoseSwapTime = 2f;

    // Start is called before the first frame update
    protected override void Start()
    {
        base.Start();

        // The first swap delay is drawn from 2 to 3 s; Update draws a new one after each swap.
        _targetPoseSwapTime = Random.Range(_minPoseSwapTime, _maxPoseSwapTime);
        _koPoseFadeTime = 0.35f;
        _finalWordsAnimation = "iceage_death_stagger";

        _hitAnimations  = new string[] { "iceage_hit_1", "iceage_hit_2", "iceage_hit_3" };
        _hitSounds = new string[] { "Audio/BattleSfx/" + "iceage_hit_1",
                                    "Audio/BattleSfx/" + "iceage_hit_2",
                                    "Audio/BattleSfx/" + "iceage_hit_3" };

        _koAnimations   = new string[] { "iceage_ko" };
        _koSounds = new string[] { "Audio/BattleSfx/" + "iceage_ko_1" };

        // There is only one idle clip, so each swap plays the same idle again.
        _idlePoseAnimations = new string[] { "iceage_idle" };
    }

    public override void TriggerAttackVOAnimation(int moveType)
    {
        string[] attackTauntList = new string[] { "iceage_taunt"};
        this.AnimateToPose(attackTauntList, -1, 0.25f, QueueMode.PlayNow);
    }

    protected override void TriggerDeathEffect()
    {
        bool isArena = ArenaManager.Instance.IsArenaTrainingBattle() || ArenaManager.Instance.IsArenaChallengeBattle();
        // Any listed boss enemy marks the battle as a boss fight.
        bool isBoss = BattleScene.Instance._bossEnemies.Count > 0;


        if (isArena && isBoss)
        {
            StartCoroutine(DeathEffectCoroutine());
        }
    }

    IEnumerator DeathEffectCoroutine()
    {


        SfxManager.Instance.PlaySound("Audio/BattleSfx/" + "boss_deathEffect", null, 1f);
        // The shadow fade is sent to this object and every child with a 1-second argument.
        this.gameObject.transform.BroadcastMessage("FadeAwayShadow", 1.0f);

        GameObject deathEffect = st.Utils.Instantiate("Prefabs/BattlePrefabs/BossDeathEffect");
        GameObject shadow = this.gameObject.GetComponent<BattleCharacter>().GetShadowInstance();
        if (shadow != null)
        {
            deathEffect.transform.position = shadow.transform.position;
        }
        else
        {
            deathEffect.transform.position = this.transform.position;
        }

        DeletionTimerComponent dt = deathEffect.AddComponent<DeletionTimerComponent>();
        dt.StartCountdown(4f);

        Transform[] childTransforms = this.gameObject.transform.GetComponentsInChildren<Transform>();
        for (int i = 0; i < childTransforms.Length; i++)
        {
            if (childTransforms[i].gameObject.GetComponent<Renderer>())
            {
                // This hides the body without deactivating the object, so this component keeps
                // running.
                childTransforms[i].gameObject.GetComponent<Renderer>().enabled = false;
            }
        }

        // The coroutine does all its work in its first step; the yield only ends it.
        yield return null;
    }

    public override void Update()
    {
        base.Update();

        // Swaps wait until the time since the last pose change passes the drawn target, and stop
        // once a KO has been triggered.
        if (_timeSincePoseChange > _targetPoseSwapTime && !_triggeredKO)
        {
            AnimateToIdlePose();

            //get a random swap time
            _targetPoseSwapTime = Random.Range(_minPoseSwapTime, _maxPoseSwapTime);
        }
    }

    public override Attack_Base GetAttack(GameObject attackController)
    {
        // Rolls 0–6: 0 to 5 map to Attack_iceage1 to Attack_iceage6, and 6 falls to default, so
        // Attack_iceage1 comes up for 2 of 7 rolls and each other attack for 1.
        int moveChoice = Random.Range(0, 7); //Exclusive of second arg

        Attack_Base attack;
        switch (moveChoice)
        {
            case 0:
                attack = attackController.AddComponent<Attack_iceage1>();
                break;

            case 1:
                attack = attackController.AddComponent<Attack_iceage2>();
                break;

            case 2:
                attack = attackController.AddComponent<Attack_iceage3>();
                break;

            case 3:
                attack = attackController.AddComponent<Attack_iceage4>();
                break;

            case 4:
                attack = attackController.AddComponent<Attack_iceage5>();
                break;

            case 5:
                attack = attackController.AddComponent<Attack_iceage6>();
                break;

            default:
                attack = attackController.AddComponent<Attack_iceage1>();
                break;
        }
        return attack;
    }

    public override Attack_Base GetSpecialAttack(GameObject attackController)
    {
        Attack_Base attack;

        // Both possible rolls land in the default, so the special is always Attack_iceage_special.
        int moveChoice = Random.Range(0, 2); //Exclusive of second arg
        switch (moveChoice)
        {

            default:
                attack = attackController.AddComponent<Attack_iceage_special>();
                break;
        }
        return attack;
    }

}
