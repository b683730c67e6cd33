/*
 * Sets the Fury's clip and sound names in Start and maps random rolls to attack components. On
 * death in an arena training or challenge battle with boss enemies, it plays a death sound, fades
 * the shadow, spawns a BossDeathEffect prefab at the shadow or root, and hides every renderer
 * under the object. It has no swap timer, so its idle pose changes only when the base class queues
 * one after attacks and hits.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class FuryAnimations : CharacterAnimations
{
    // Start is called before the first frame update
    protected override void Start()
    {
        base.Start();

        _finalWordsAnimation = "fury_death_stagger";
        _koPoseFadeTime = 0.35f;
        _hitAnimations  = new string[] { "fury_hit_1", "fury_hit_2" };
        _hitSounds = new string[] { "Audio/BattleSfx/" + "fury_hit_1",
                                    "Audio/BattleSfx/" + "fury_hit_2" };

        // The KO clip and sound are paired by index; both arrays hold one entry, so every KO uses
        // index 0.
        _koAnimations   = new string[] { "monster_ko_1" };
        _koSounds = new string[] { "Audio/BattleSfx/" + "fury_ko_1" };

        _idlePoseAnimations = new string[] { "fury_idle" };
    }

    public override void TriggerAttackVOAnimation(int moveType)
    {
        string[] attackTauntList = new string[] { "fury_taunt" };
        this.AnimateToPose(attackTauntList, -1, 0.25f, QueueMode.PlayNow);
    }

    protected override void TriggerDeathEffect()
    {
        bool isArena = ArenaManager.Instance.IsArenaTrainingBattle() || ArenaManager.Instance.IsArenaChallengeBattle();
        bool isBoss = BattleScene.Instance._bossEnemies.Count > 0;


        if (isArena && isBoss)
        {
            StartCoroutine(DeathEffectCoroutine());
        }
    }

    IEnumerator DeathEffectCoroutine()
    {


        SfxManager.Instance.PlaySound("Audio/BattleSfx/" + "boss_deathEffect", null, 1f);
        // Sends FadeAwayShadow with a 1-second argument to this object and all its children.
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

        // Disabling renderers hides the body while the object and its components stay active.
        Transform[] childTransforms = this.gameObject.transform.GetComponentsInChildren<Transform>();
        for (int i = 0; i < childTransforms.Length; i++)
        {
            if (childTransforms[i].gameObject.GetComponent<Renderer>())
            {
                childTransforms[i].gameObject.GetComponent<Renderer>().enabled = false;
            }
        }

        yield return null;
    }

    public override void Update()
    {
        // With no idle swap timer, only the base KO handling runs each frame.
        base.Update();
    }
    public override Attack_Base GetAttack(GameObject attackController)
    {
        // Rolls 0–4 each map to one of Attack_fury2 to Attack_fury6, so the default case is never
        // reached.
        int moveChoice = Random.Range(0, 5); //Exclusive of second arg

        Attack_Base attack;
        switch (moveChoice)
        {
            case 0:
                attack = attackController.AddComponent<Attack_fury2>();
                break;

            case 1:
                attack = attackController.AddComponent<Attack_fury3>();
                break;

            case 2:
                attack = attackController.AddComponent<Attack_fury4>();
                break;

            case 3:
                attack = attackController.AddComponent<Attack_fury5>();
                break;

            case 4:
                attack = attackController.AddComponent<Attack_fury6>();
                break;

            default:
                attack = attackController.AddComponent<Attack_fury2>();
                break;
        }
        return attack;
    }

    public override Attack_Base GetSpecialAttack(GameObject attackController)
    {
        Attack_Base attack;

        // Both possible rolls, 0 and 1, land in the default, so the special is always
        // Attack_fury1_Special.
        int moveChoice = Random.Range(0, 2); //Exclusive of second arg
        switch (moveChoice)
        {

            default:
                attack = attackController.AddComponent<Attack_fury1_Special>();
                break;
        }
        return attack;
    }

}
