/*
 * Sets the Duplicon's clip and sound names in Start and reshuffles its idle pose every 2 to 3
 * seconds until a KO. Random rolls are mapped to attack components. On death in an arena training
 * or challenge battle with boss enemies, it plays a death sound, fades the shadow, spawns a
 * BossDeathEffect prefab at the shadow or root, and hides every renderer under the object.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class DupliconAnimations : CharacterAnimations
{
    private float _targetPoseSwapTime = 2f;
    private float _maxPoseSwapTime = 3f;
    private float _minPoseSwapTime = 2f;

    // Start is called before the first frame update
    protected override void Start()
    {
        base.Start();

        // Float Random.Range includes both ends, so the first swap comes 2 to 3 s after the last
        // pose change.
        _targetPoseSwapTime = Random.Range(_minPoseSwapTime, _maxPoseSwapTime);
        _koPoseFadeTime = 0.35f;
        _finalWordsAnimation = "duplicon_death_stagger";

        _hitAnimations  = new string[] { "duplicon_hit_1", "duplicon_hit_2", "duplicon_hit_3" };
        _hitSounds      = new string[] { "Audio/BattleSfx/" + "duplicon_hit_1", 
                                         "Audio/BattleSfx/" + "duplicon_hit_2",
                                         "Audio/BattleSfx/" + "duplicon_hit_3"
                                        };

        _koAnimations   = new string[] { "duplicon_ko" };
        _koSounds       = new string[] { "Audio/BattleSfx/" + "duplicon_ko_1" };

        // With one idle clip AnimateToPose cannot avoid repeats, so each swap plays the same idle
        // again.
        _idlePoseAnimations = new string[] { "duplicon_idle" };
    }

    public override void TriggerAttackVOAnimation(int moveType)
    {
        string[] attackTauntList = new string[] { "duplicon_taunt" };
        this.AnimateToPose(attackTauntList, -1, 0.25f, QueueMode.PlayNow);
    }

    protected override void TriggerDeathEffect()
    {
        bool isArena = ArenaManager.Instance.IsArenaTrainingBattle() || ArenaManager.Instance.IsArenaChallengeBattle();
        // The battle counts as a boss fight when the battle scene lists any boss enemies.
        bool isBoss = BattleScene.Instance._bossEnemies.Count > 0;


        if (isArena && isBoss)
        {
            StartCoroutine(DeathEffectCoroutine());
        }
    }

    IEnumerator DeathEffectCoroutine()
    {


        SfxManager.Instance.PlaySound("Audio/BattleSfx/" + "boss_deathEffect", null, 1f);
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

        // GetComponentsInChildren includes this object's own Transform, so its renderer is hidden
        // too; the object itself stays active.
        Transform[] childTransforms = this.gameObject.transform.GetComponentsInChildren<Transform>();
        for (int i = 0; i < childTransforms.Length; i++)
        {
            if (childTransforms[i].gameObject.GetComponent<Renderer>())
            {
                childTransforms[i].gameObject.GetComponent<Renderer>().enabled = false;
            }
        }

        // All the work above runs in the frame the coroutine starts; this single yield just ends
        // it.
        yield return null;
    }

    public override void Update()
    {
        base.Update();

        // The !_triggeredKO check stops idle swaps from overriding the KO clip.
        if (_timeSincePoseChange > _targetPoseSwapTime && !_triggeredKO)
        {
            AnimateToIdlePose();

            //get a random swap time
            _targetPoseSwapTime = Random.Range(_minPoseSwapTime, _maxPoseSwapTime);
        }
    }

    public override Attack_Base GetAttack(GameObject attackController)
    {
        // Rolls 0–4; a roll of 2 has no case and falls to default, so Attack_duplicon1 is chosen
        // for 2 of 5 rolls and Attack_duplicon2, 4 and 5 for 1 each.
        int moveChoice = Random.Range(0, 5); //Exclusive of second arg

        Attack_Base attack;
        switch (moveChoice)
        {
            case 0:
                attack = attackController.AddComponent<Attack_duplicon1>();
                break;

            case 1:
                attack = attackController.AddComponent<Attack_duplicon2>();
                break;

            case 3:
                attack = attackController.AddComponent<Attack_duplicon4>();
                break;

            case 4:
                attack = attackController.AddComponent<Attack_duplicon5>();
                break;

            default:
                attack = attackController.AddComponent<Attack_duplicon1>();
                break;
        }
        return attack;
    }

    public override Attack_Base GetSpecialAttack(GameObject attackController)
    {
        Attack_Base attack;

        // Random.Range(0, 1) always returns 0, so the special is always Attack_duplicon_special.
        int moveChoice = Random.Range(0, 1); //Exclusive of second arg
        switch (moveChoice)
        {

            default:
                attack = attackController.AddComponent<Attack_duplicon_special>();
                break;
        }
        return attack;
    }

}
