/*
 * Chooses which attack component to create for a character and starts it, both in the move-testing
 * setup and in battles. The selection methods add a new Attack_* component to this manager's own
 * GameObject and call its PerformAttack with the actor, target, damage and score. Enemy and
 * special attacks instead come from the actor's CharacterAnimations. The test path steps through a
 * fixed list per actor type using the shared attackIndex. The battle path picks a move family from
 * moveChoice and a variant from attackType, or picks at random in megazord battles. Other scripts
 * reach the manager through the lazily found Instance.
 */
using UnityEngine;

//This script manages the attacks fo the characters.
//It is used both in the setup scene and for the battle.

public class AttackManager : MonoBehaviour {
    /// <summary>
    /// Cached scene instance; it stays null until Instance is first read and remains null while the
    /// scene has no AttackManager.
    /// </summary>
    private static AttackManager _instance;
    /// <summary>
    /// Position in the current actor's test attack list, shared by all actor types. It starts at 0,
    /// but IncrementAttackIndexAndPerformTestAttack increments before playing, so the first such
    /// call plays index 1, while a direct PerformTestAttack call plays index 0.
    /// </summary>
    private int attackIndex = 0;
    /// <summary>
    /// Class name of the most recent test attack, e.g. "Attack_rangerKick1", written by
    /// PerformTestAttack; until then it holds this prompt text.
    /// </summary>
    public string lastTestAttack = "Perform attack....";

    /// <summary>
    /// Finds the AttackManager on first use and caches it. When none exists it logs a plain message
    /// and returns null, and every later access searches the scene again, so callers in scenes that
    /// may lack the component need to check the result.
    /// </summary>
    public static AttackManager Instance {
        get {
            if (_instance == null) {
                // FindObjectOfType returns the first active instance it finds, so any second
                // AttackManager in the scene is ignored.
                _instance = FindObjectOfType<AttackManager>();
            }

            if (_instance == null) {
                Debug.Log("No AttackManager Script in scene! tried to get an Instance of it");
            }

            return _instance;
        }
    }

    /// <summary>
    /// Advances the shared attackIndex within this actor's test list and plays that attack.
    /// maxIndex is the length of the actor's list in GetTestAttackType. An actor type with no case
    /// here keeps maxIndex 1, so its index resets to 0 on every call. The float returned by
    /// PerformTestAttack is discarded.
    /// </summary>
    public void IncrementAttackIndexAndPerformTestAttack(MoveTestingSetup.ActorEnum actorType, GameObject actor, GameObject target, float damage, float score) {
        int maxIndex = 1;
        switch (actorType) {
            // Each count below equals the number of numbered cases for the same actor in
            // GetTestAttackType. Adding or removing an attack there needs the matching change
            // here, or the new entry is never reached, or the index runs into that actor's default
            // branch.
            case MoveTestingSetup.ActorEnum.ACTOR_RANGER:
                maxIndex = 21;
                break;

            case MoveTestingSetup.ActorEnum.ACTOR_VIVEX:
                maxIndex = 10;
                break;

            case MoveTestingSetup.ActorEnum.ACTOR_FURY:
                maxIndex = 6;
                break;

            case MoveTestingSetup.ActorEnum.ACTOR_ICEAGE:
                maxIndex = 7;
                break;

            case MoveTestingSetup.ActorEnum.ACTOR_SCRAPPER:
                maxIndex = 5;
                break;

            case MoveTestingSetup.ActorEnum.ACTOR_STINGRAGE:
                maxIndex = 7;
                break;

            case MoveTestingSetup.ActorEnum.ACTOR_DUPLICON:
                maxIndex = 6;
                break;

            case MoveTestingSetup.ActorEnum.ACTOR_SLEDGE:
                maxIndex = 8;
                break;

            // All three megazord variants have 16 test attacks: eight shared kicks and shoulders,
            // then eight moves specific to the variant.
            case MoveTestingSetup.ActorEnum.ACTOR_MEGAZORD_ST:
                maxIndex = 16;
                break;

            case MoveTestingSetup.ActorEnum.ACTOR_MEGAZORD_SR:
                maxIndex = 16;
                break;

            case MoveTestingSetup.ActorEnum.ACTOR_MEGAZORD_PR:
                maxIndex = 16;
                break;

            case MoveTestingSetup.ActorEnum.ACTOR_VIVIZORD:
                maxIndex = 7;
                break;
        }

        // Increment, then wrap. With the Ranger's 21 attacks, index 19 becomes 20 and plays
        // Attack_rangerSaber7. Index 20 becomes 21, which is >= 21, so it resets to 0 and plays
        // Attack_rangerKick1. The >= also catches an index left high by another actor: 15 from a
        // Ranger run becomes 16 for Vivex (max 10) and resets to 0.
        attackIndex++;
        if (attackIndex >= maxIndex) {
            attackIndex = 0;
        }
        // PerformTestAttack reads attackIndex through GetTestAttackType, so the increment and wrap
        // must happen first.
        PerformTestAttack(actorType, actor, target, damage, score);
    }

    /// <summary>
    /// Maps actorType and the current attackIndex to one attack class and adds a new instance of it
    /// to this manager's GameObject, so every call leaves a fresh component on this object. Actor
    /// types without a case here get null back. PerformTestAttack calls GetType on the result, so
    /// testing is limited to the listed types.
    /// </summary>
    private Attack_Base GetTestAttackType(MoveTestingSetup.ActorEnum actorType) {
        Attack_Base attack = null;
        switch (actorType) {
            // Ranger order: six kicks (0–5), four punches (6–9), four blasters (10–13) and seven
            // sabers (14–20), 21 in all.
            case MoveTestingSetup.ActorEnum.ACTOR_RANGER:
                switch (attackIndex) {
                    case 0:
                        attack = gameObject.AddComponent<Attack_rangerKick1>();
                        break;

                    case 1:
                        attack = gameObject.AddComponent<Attack_rangerKick2>();
                        break;

                    case 2:
                        attack = gameObject.AddComponent<Attack_rangerKick3>();
                        break;

                    case 3:
                        attack = gameObject.AddComponent<Attack_rangerKick4>();
                        break;

                    case 4:
                        attack = gameObject.AddComponent<Attack_rangerKick5>();
                        break;

                    case 5:
                        attack = gameObject.AddComponent<Attack_rangerKick6>();
                        break;

                    case 6:
                        attack = gameObject.AddComponent<Attack_rangerPunch1>();
                        break;

                    case 7:
                        attack = gameObject.AddComponent<Attack_rangerPunch2>();
                        break;

                    case 8:
                        attack = gameObject.AddComponent<Attack_rangerPunch3>();
                        break;

                    case 9:
                        attack = gameObject.AddComponent<Attack_rangerPunch4>();
                        break;

                    case 10:
                        attack = gameObject.AddComponent<Attack_rangerBlaster1>();
                        break;

                    case 11:
                        attack = gameObject.AddComponent<Attack_rangerBlaster2>();
                        break;

                    case 12:
                        attack = gameObject.AddComponent<Attack_rangerBlaster3>();
                        break;

                    case 13:
                        attack = gameObject.AddComponent<Attack_rangerBlaster4>();
                        break;

                    case 14:
                        attack = gameObject.AddComponent<Attack_rangerSaber1>();
                        break;

                    case 15:
                        attack = gameObject.AddComponent<Attack_rangerSaber2>();
                        break;

                    case 16:
                        attack = gameObject.AddComponent<Attack_rangerSaber3>();
                        break;

                    case 17:
                        attack = gameObject.AddComponent<Attack_rangerSaber4>();
                        break;

                    case 18:
                        attack = gameObject.AddComponent<Attack_rangerSaber5>();
                        break;

                    case 19:
                        attack = gameObject.AddComponent<Attack_rangerSaber6>();
                        break;

                    case 20:
                        attack = gameObject.AddComponent<Attack_rangerSaber7>();
                        break;

                    default:
                        attack = gameObject.AddComponent<Attack_rangerKick1>();
                        break;
                }
                break;

            case MoveTestingSetup.ActorEnum.ACTOR_VIVEX:
                // Vivex order: three kicks (0–2), five punches (3–7) and two shots (8–9).
                switch (attackIndex) {
                    case 0:
                        attack = gameObject.AddComponent<Attack_vivexKick1>();
                        break;

                    case 1:
                        attack = gameObject.AddComponent<Attack_vivexKick2>();
                        break;

                    case 2:
                        attack = gameObject.AddComponent<Attack_vivexKick3>();
                        break;

                    case 3:
                        attack = gameObject.AddComponent<Attack_vivexPunch1>();
                        break;

                    case 4:
                        attack = gameObject.AddComponent<Attack_vivexPunch2>();
                        break;

                    case 5:
                        attack = gameObject.AddComponent<Attack_vivexPunch3>();
                        break;

                    case 6:
                        attack = gameObject.AddComponent<Attack_vivexPunch4>();
                        break;

                    case 7:
                        attack = gameObject.AddComponent<Attack_vivexPunch5>();
                        break;

                    case 8:
                        attack = gameObject.AddComponent<Attack_vivexShoot1>();
                        break;

                    case 9:
                        attack = gameObject.AddComponent<Attack_vivexShoot2>();
                        break;

                    // Reached only when PerformTestAttack is called directly while attackIndex
                    // still holds a value from a longer list, such as 15 from a Ranger run; the
                    // increment path wraps the index first.
                    default:
                        attack = gameObject.AddComponent<Attack_vivexKick1>();
                        break;
                }
                break;

            case MoveTestingSetup.ActorEnum.ACTOR_FURY:
                // Fury's list starts at Attack_fury2 and ends with Attack_fury1_Special at index
                // 5.
                switch (attackIndex) {
                    case 0:
                        attack = gameObject.AddComponent<Attack_fury2>();
                        break;

                    case 1:
                        attack = gameObject.AddComponent<Attack_fury3>();
                        break;

                    case 2:
                        attack = gameObject.AddComponent<Attack_fury4>();
                        break;

                    case 3:
                        attack = gameObject.AddComponent<Attack_fury5>();
                        break;

                    case 4:
                        attack = gameObject.AddComponent<Attack_fury6>();
                        break;

                    case 5:
                        attack = gameObject.AddComponent<Attack_fury1_Special>();
                        break;

                    default:
                        attack = gameObject.AddComponent<Attack_fury2>();
                        break;
                }
                break;

            case MoveTestingSetup.ActorEnum.ACTOR_ICEAGE:
                // Iceage: six numbered attacks, then the special at index 6.
                switch (attackIndex) {
                    case 0:
                        attack = gameObject.AddComponent<Attack_iceage1>();
                        break;

                    case 1:
                        attack = gameObject.AddComponent<Attack_iceage2>();
                        break;

                    case 2:
                        attack = gameObject.AddComponent<Attack_iceage3>();
                        break;

                    case 3:
                        attack = gameObject.AddComponent<Attack_iceage4>();
                        break;

                    case 4:
                        attack = gameObject.AddComponent<Attack_iceage5>();
                        break;

                    case 5:
                        attack = gameObject.AddComponent<Attack_iceage6>();
                        break;

                    case 6:
                        attack = gameObject.AddComponent<Attack_iceage_special>();
                        break;

                    default:
                        attack = gameObject.AddComponent<Attack_iceage1>();
                        break;
                }
                break;

            case MoveTestingSetup.ActorEnum.ACTOR_SCRAPPER:
                // Scrapper: four numbered attacks, then the special at index 4.
                switch (attackIndex) {
                    case 0:
                        attack = gameObject.AddComponent<Attack_scrapper1>();
                        break;

                    case 1:
                        attack = gameObject.AddComponent<Attack_scrapper2>();
                        break;

                    case 2:
                        attack = gameObject.AddComponent<Attack_scrapper3>();
                        break;

                    case 3:
                        attack = gameObject.AddComponent<Attack_scrapper4>();
                        break;

                    case 4:
                        attack = gameObject.AddComponent<Attack_scrapper_special>();
                        break;

                    default:
                        attack = gameObject.AddComponent<Attack_scrapper1>();
                        break;
                }
                break;

            case MoveTestingSetup.ActorEnum.ACTOR_STINGRAGE:
                // Stingrage: six numbered attacks, then the special at index 6.
                switch (attackIndex) {
                    case 0:
                        attack = gameObject.AddComponent<Attack_stingrage1>();
                        break;

                    case 1:
                        attack = gameObject.AddComponent<Attack_stingrage2>();
                        break;

                    case 2:
                        attack = gameObject.AddComponent<Attack_stingrage3>();
                        break;

                    case 3:
                        attack = gameObject.AddComponent<Attack_stingrage4>();
                        break;

                    case 4:
                        attack = gameObject.AddComponent<Attack_stingrage5>();
                        break;

                    case 5:
                        attack = gameObject.AddComponent<Attack_stingrage6>();
                        break;

                    case 6:
                        attack = gameObject.AddComponent<Attack_stingrage_special>();
                        break;

                    default:
                        attack = gameObject.AddComponent<Attack_stingrage1>();
                        break;
                }
                break;

            case MoveTestingSetup.ActorEnum.ACTOR_DUPLICON:
                // Duplicon: Attack_duplicon1 to 5, then Attack_duplicon_special at index 5.
                switch (attackIndex) {
                    case 0:
                        attack = gameObject.AddComponent<Attack_duplicon1>();
                        break;

                    case 1:
                        attack = gameObject.AddComponent<Attack_duplicon2>();
                        break;

                    case 2:
                        attack = gameObject.AddComponent<Attack_duplicon3>();
                        break;

                    case 3:
                        attack = gameObject.AddComponent<Attack_duplicon4>();
                        break;

                    case 4:
                        attack = gameObject.AddComponent<Attack_duplicon5>();
                        break;

                    case 5:
                        attack = gameObject.AddComponent<Attack_duplicon_special>();
                        break;

                    default:
                        attack = gameObject.AddComponent<Attack_duplicon1>();
                        break;
                }
                break;

            case MoveTestingSetup.ActorEnum.ACTOR_SLEDGE:
                // Sledge: seven numbered attacks, then the special at index 7.
                switch (attackIndex) {
                    case 0:
                        attack = gameObject.AddComponent<Attack_sledge1>();
                        break;

                    case 1:
                        attack = gameObject.AddComponent<Attack_sledge2>();
                        break;

                    case 2:
                        attack = gameObject.AddComponent<Attack_sledge3>();
                        break;

                    case 3:
                        attack = gameObject.AddComponent<Attack_sledge4>();
                        break;

                    case 4:
                        attack = gameObject.AddComponent<Attack_sledge5>();
                        break;

                    case 5:
                        attack = gameObject.AddComponent<Attack_sledge6>();
                        break;

                    case 6:
                        attack = gameObject.AddComponent<Attack_sledge7>();
                        break;

                    case 7:
                        attack = gameObject.AddComponent<Attack_sledge_special>();
                        break;

                    default:
                        attack = gameObject.AddComponent<Attack_sledge1>();
                        break;
                }
                break;

            case MoveTestingSetup.ActorEnum.ACTOR_MEGAZORD_ST:
                // ST megazord: kicks at 0–3, shoulders at 4–7, drills at 8–11 and swords at 12–15.
                switch (attackIndex) {
                    case 0:
                        attack = gameObject.AddComponent<Attack_megazordKick1>();
                        break;

                    case 1:
                        attack = gameObject.AddComponent<Attack_megazordKick2>();
                        break;

                    case 2:
                        attack = gameObject.AddComponent<Attack_megazordKick3>();
                        break;

                    case 3:
                        attack = gameObject.AddComponent<Attack_megazordKick4>();
                        break;

                    case 4:
                        attack = gameObject.AddComponent<Attack_megazordShoulder1>();
                        break;

                    case 5:
                        attack = gameObject.AddComponent<Attack_megazordShoulder2>();
                        break;

                    case 6:
                        attack = gameObject.AddComponent<Attack_megazordShoulder3>();
                        break;

                    case 7:
                        attack = gameObject.AddComponent<Attack_megazordShoulder4>();
                        break;

                    case 8:
                        attack = gameObject.AddComponent<Attack_megazordDrill1>();
                        break;

                    case 9:
                        attack = gameObject.AddComponent<Attack_megazordDrill2>();
                        break;

                    case 10:
                        attack = gameObject.AddComponent<Attack_megazordDrill3>();
                        break;

                    case 11:
                        attack = gameObject.AddComponent<Attack_megazordDrill4>();
                        break;

                    case 12:
                        attack = gameObject.AddComponent<Attack_megazordSword1>();
                        break;

                    case 13:
                        attack = gameObject.AddComponent<Attack_megazordSword2>();
                        break;

                    case 14:
                        attack = gameObject.AddComponent<Attack_megazordSword3>();
                        break;

                    case 15:
                        attack = gameObject.AddComponent<Attack_megazordSword4>();
                        break;


                    default:
                        attack = gameObject.AddComponent<Attack_megazordKick1>();
                        break;
                }
                break;

            case MoveTestingSetup.ActorEnum.ACTOR_MEGAZORD_SR:
                // SR megazord shares the kicks and shoulders at 0–7 with the other two, then has
                // claws at 8–11 and swords at 12–15.
                switch (attackIndex) {
                    case 0:
                        attack = gameObject.AddComponent<Attack_megazordKick1>();
                        break;

                    case 1:
                        attack = gameObject.AddComponent<Attack_megazordKick2>();
                        break;

                    case 2:
                        attack = gameObject.AddComponent<Attack_megazordKick3>();
                        break;

                    case 3:
                        attack = gameObject.AddComponent<Attack_megazordKick4>();
                        break;

                    case 4:
                        attack = gameObject.AddComponent<Attack_megazordShoulder1>();
                        break;

                    case 5:
                        attack = gameObject.AddComponent<Attack_megazordShoulder2>();
                        break;

                    case 6:
                        attack = gameObject.AddComponent<Attack_megazordShoulder3>();
                        break;

                    case 7:
                        attack = gameObject.AddComponent<Attack_megazordShoulder4>();
                        break;

                    case 8:
                        attack = gameObject.AddComponent<Attack_megazordClaw1>();
                        break;

                    case 9:
                        attack = gameObject.AddComponent<Attack_megazordClaw2>();
                        break;

                    case 10:
                        attack = gameObject.AddComponent<Attack_megazordClaw3>();
                        break;

                    case 11:
                        attack = gameObject.AddComponent<Attack_megazordClaw4>();
                        break;

                    case 12:
                        attack = gameObject.AddComponent<Attack_megazordSword1>();
                        break;

                    case 13:
                        attack = gameObject.AddComponent<Attack_megazordSword2>();
                        break;

                    case 14:
                        attack = gameObject.AddComponent<Attack_megazordSword3>();
                        break;

                    case 15:
                        attack = gameObject.AddComponent<Attack_megazordSword4>();
                        break;

                    default:
                        attack = gameObject.AddComponent<Attack_megazordKick1>();
                        break;
                }
                break;

            case MoveTestingSetup.ActorEnum.ACTOR_MEGAZORD_PR:
                // PR megazord has blasters at 8–11 and claws at 12–15, so its test list has no
                // sword.
                switch (attackIndex) {
                    case 0:
                        attack = gameObject.AddComponent<Attack_megazordKick1>();
                        break;

                    case 1:
                        attack = gameObject.AddComponent<Attack_megazordKick2>();
                        break;

                    case 2:
                        attack = gameObject.AddComponent<Attack_megazordKick3>();
                        break;

                    case 3:
                        attack = gameObject.AddComponent<Attack_megazordKick4>();
                        break;

                    case 4:
                        attack = gameObject.AddComponent<Attack_megazordShoulder1>();
                        break;

                    case 5:
                        attack = gameObject.AddComponent<Attack_megazordShoulder2>();
                        break;

                    case 6:
                        attack = gameObject.AddComponent<Attack_megazordShoulder3>();
                        break;

                    case 7:
                        attack = gameObject.AddComponent<Attack_megazordShoulder4>();
                        break;

                    case 8:
                        attack = gameObject.AddComponent<Attack_megazordBlaster1>();
                        break;

                    case 9:
                        attack = gameObject.AddComponent<Attack_megazordBlaster2>();
                        break;

                    case 10:
                        attack = gameObject.AddComponent<Attack_megazordBlaster3>();
                        break;

                    case 11:
                        attack = gameObject.AddComponent<Attack_megazordBlaster4>();
                        break;

                    case 12:
                        attack = gameObject.AddComponent<Attack_megazordClaw1>();
                        break;

                    case 13:
                        attack = gameObject.AddComponent<Attack_megazordClaw2>();
                        break;

                    case 14:
                        attack = gameObject.AddComponent<Attack_megazordClaw3>();
                        break;

                    case 15:
                        attack = gameObject.AddComponent<Attack_megazordClaw4>();
                        break;

                    default:
                        attack = gameObject.AddComponent<Attack_megazordKick1>();
                        break;
                }
                break;

            case MoveTestingSetup.ActorEnum.ACTOR_VIVIZORD:
                // Vivizord: seven numbered attacks and no special in this list.
                switch (attackIndex) {
                    case 0:
                        attack = gameObject.AddComponent<Attack_vivizord_1>();
                        break;

                    case 1:
                        attack = gameObject.AddComponent<Attack_vivizord_2>();
                        break;

                    case 2:
                        attack = gameObject.AddComponent<Attack_vivizord_3>();
                        break;

                    case 3:
                        attack = gameObject.AddComponent<Attack_vivizord_4>();
                        break;

                    case 4:
                        attack = gameObject.AddComponent<Attack_vivizord_5>();
                        break;

                    case 5:
                        attack = gameObject.AddComponent<Attack_vivizord_6>();
                        break;

                    case 6:
                        attack = gameObject.AddComponent<Attack_vivizord_7>();
                        break;

                    default:
                        attack = gameObject.AddComponent<Attack_vivizord_1>();
                        break;
                }
                break;
        }
        // Null here only for an actor type without a case above.
        return attack;
    }

    /// <summary>
    /// Plays the attack chosen by the current attackIndex without changing the index, so repeated
    /// direct calls replay the same attack, each adding another component. Returns the value of the
    /// attack's PerformAttack.
    /// </summary>
    public float PerformTestAttack(MoveTestingSetup.ActorEnum actorType, GameObject actor, GameObject target, float damage, float score) {
        Attack_Base attack = GetTestAttackType(actorType);

        // Records the concrete class name, such as "Attack_sledge_special", in lastTestAttack.
        lastTestAttack = attack.GetType().Name;

        return attack.PerformAttack(actor, target, damage, score);
    }

    /// <summary>
    /// Battle attack for megazord fights. moveChoice picks the family and a random draw picks the
    /// variant, so the same move can play differently each time. The actor's GameObject name
    /// decides the third and fourth families: "megazord_PR" gets blasters for 2 and claws for 3,
    /// "megazord_ST" gets swords for 2 and drills for 3, and any other name gets swords and claws.
    /// </summary>
    public float PerformMegazordAttack(int moveChoice, GameObject actor, GameObject target, float damage, float score) {
        Attack_Base attack = null;

        switch (moveChoice) {
            case 0:
                // Random.Range with int arguments excludes the upper bound, so this draws 0 to 3
                // and the default branch is not taken.
                switch (Random.Range(0, 4)) {
                    case 0:
                        attack = gameObject.AddComponent<Attack_megazordKick1>();
                        break;

                    case 1:
                        attack = gameObject.AddComponent<Attack_megazordKick2>();
                        break;

                    case 2:
                        attack = gameObject.AddComponent<Attack_megazordKick3>();
                        break;

                    case 3:
                        attack = gameObject.AddComponent<Attack_megazordKick4>();
                        break;

                    default:
                        attack = gameObject.AddComponent<Attack_megazordKick1>();
                        break;
                }
                break;

            case 1:
                // Draws 0 to 2, so only Shoulder1 to Shoulder3 are picked here;
                // Attack_megazordShoulder4 is reachable only through the test list.
                switch (Random.Range(0, 3)) {
                    case 0:
                        attack = gameObject.AddComponent<Attack_megazordShoulder1>();
                        break;

                    case 1:
                        attack = gameObject.AddComponent<Attack_megazordShoulder2>();
                        break;

                    case 2:
                        attack = gameObject.AddComponent<Attack_megazordShoulder3>();
                        break;

                    default:
                        attack = gameObject.AddComponent<Attack_megazordShoulder1>();
                        break;
                }
                break;

            case 2:
                // Exact, case-sensitive comparison with the GameObject's name.
                if (actor.name == "megazord_PR") {
                    switch (Random.Range(0, 4)) {
                        case 0:
                            attack = gameObject.AddComponent<Attack_megazordBlaster1>();
                            break;

                        case 1:
                            attack = gameObject.AddComponent<Attack_megazordBlaster2>();
                            break;

                        case 2:
                            attack = gameObject.AddComponent<Attack_megazordBlaster3>();
                            break;

                        case 3:
                            attack = gameObject.AddComponent<Attack_megazordBlaster4>();
                            break;

                        default:
                            attack = gameObject.AddComponent<Attack_megazordBlaster1>();
                            break;
                    }

                } else {
                    // Any actor name other than "megazord_PR" gets swords for this move.
                    switch (Random.Range(0, 4)) {
                        case 0:
                            attack = gameObject.AddComponent<Attack_megazordSword1>();
                            break;

                        case 1:
                            attack = gameObject.AddComponent<Attack_megazordSword2>();
                            break;

                        case 2:
                            attack = gameObject.AddComponent<Attack_megazordSword3>();
                            break;

                        case 3:
                            attack = gameObject.AddComponent<Attack_megazordSword4>();
                            break;

                        default:
                            attack = gameObject.AddComponent<Attack_megazordSword2>();
                            break;
                    }
                }
                break;

            case 3:
                // Only this exact name gets drills; every other name, including "megazord_PR",
                // falls through to claws.
                if (actor.name == "megazord_ST") {
                    switch (Random.Range(0, 4)) {
                        case 0:
                            attack = gameObject.AddComponent<Attack_megazordDrill1>();
                            break;

                        case 1:
                            attack = gameObject.AddComponent<Attack_megazordDrill2>();
                            break;

                        case 2:
                            attack = gameObject.AddComponent<Attack_megazordDrill3>();
                            break;

                        case 3:
                            attack = gameObject.AddComponent<Attack_megazordDrill4>();
                            break;

                        default:
                            attack = gameObject.AddComponent<Attack_megazordDrill1>();
                            break;
                    }
                }
                else {
                    switch (Random.Range(0, 4)) {
                        case 0:
                            attack = gameObject.AddComponent<Attack_megazordClaw1>();
                            break;

                        case 1:
                            attack = gameObject.AddComponent<Attack_megazordClaw2>();
                            break;

                        case 2:
                            attack = gameObject.AddComponent<Attack_megazordClaw3>();
                            break;

                        case 3:
                            attack = gameObject.AddComponent<Attack_megazordClaw4>();
                            break;

                        default:
                            attack = gameObject.AddComponent<Attack_megazordClaw1>();
                            break;
                    }
                }
                break;


            // An unknown moveChoice logs an error and still plays Attack_megazordKick1, so attack
            // is never null at the final call.
            default:
                attack = gameObject.AddComponent<Attack_megazordKick1>();
                Debug.LogError("invalid moved entered to perform attack : " + moveChoice);
                break;
        }

        return attack.PerformAttack(actor, target, damage, score);
    }

    /// <summary>
    /// Test helper that plays one hit-reaction animation on the actor and returns a text label. It
    /// cycles through the actor's hit animations, then its KO animations, then two boss KO calls.
    /// With 3 hit and 2 KO animations the cycle is 7 long: hitIndex 0–2 plays hits 0–2, 3–4 plays
    /// KOs 0–1, 5 plays the boss KO with 0, 6 plays it with 1, and 7 starts over at hit 0.
    /// </summary>
    public string performHit_TESTING(GameObject actor, int hitIndex) {
        CharacterAnimations ca = actor.GetComponent<CharacterAnimations>();
        int numHit = ca.GetNumHitAnimations();
        int numKo = ca.GetNumKoAnimations();
        int total = numHit + numKo;

        //sanity check
        if (total <= 0) {
            // With no hit or KO animations the modulus would be 2 and every index would go
            // straight to the boss calls. This early return prevents that and leaves the actor
            // unanimated.
            return "No hit or KO animations available";
        }

        // The two extra slots after the KO range are the boss animations. hitIndex is expected to
        // be non-negative: C#'s % keeps the dividend's sign, and a negative result would fall into
        // the hit branch.
        int testIndex = hitIndex % (total + 2); // 2 is added to test hit/ko boss

        if (testIndex < numHit) {
            return ca.AnimateToSpecificHit_TESTING(testIndex);

        } else if (testIndex < total) {
            // Subtracting numHit turns the combined index into a KO index starting at 0.
            return ca.AnimateToSpecificKO_TESTING(testIndex - numHit);

        }
        //boss animations
        int staggerExample = 1;
            
        // The first boss slot (testIndex == total) passes 0 and the second (total + 1) passes 1.
        if (testIndex == total) {
            staggerExample = 0;
        }

        ca.AnimateToSpecificKO_BOSS_TESTING(staggerExample);
        // Unlike the hit and KO branches, this label is built here rather than taken from
        // CharacterAnimations.
        return "staggerExample " + staggerExample;
    }

    /// <summary>
    /// Battle attack for non-megazord fights. moveChoice selects punch (0), kick (1), blaster (2)
    /// or saber (3), and attackType modulo the family size selects the variant. For attackType 9
    /// that gives Punch2 (9 % 4 = 1), Kick4 (9 % 6 = 3), Blaster4 or Blaster3 (9 % 2 = 1) and
    /// Saber3 (9 % 7 = 2). Outside megazord battles only ranger attack classes are built, whatever
    /// actor is passed.
    /// </summary>
    public float PerformAttack(int moveChoice, GameObject actor, GameObject target, float damage, float score, int attackType) {
        // In megazord battles attackType is ignored and PerformMegazordAttack draws the variant at
        // random.
        if (BattleScene.Instance.IsMegazordBattle()) {
            return PerformMegazordAttack(moveChoice, actor, target, damage, score);
        }

        Attack_Base attack = null;

        switch (moveChoice) {
            case 0:
                // The default branches in this switch and the ones below are taken only for a
                // negative attackType, because % then gives a negative remainder. Each falls back
                // to the first variant of its family.
                switch (attackType%4) {
                    case 0:
                        attack = gameObject.AddComponent<Attack_rangerPunch1>();
                        break;

                    case 1:
                        attack = gameObject.AddComponent<Attack_rangerPunch2>();
                        break;

                    case 2:
                        attack = gameObject.AddComponent<Attack_rangerPunch3>();
                        break;

                    case 3:
                        attack = gameObject.AddComponent<Attack_rangerPunch4>();
                        break;

                    default:
                        attack = gameObject.AddComponent<Attack_rangerPunch1>();
                        break;
                }
                break;

            case 1:
                // Six kicks, so attackType 6 wraps back to Kick1 and 11 gives Kick6.
                switch (attackType % 6) {
                    case 0:
                        attack = gameObject.AddComponent<Attack_rangerKick1>();
                        break;

                    case 1:
                        attack = gameObject.AddComponent<Attack_rangerKick2>();
                        break;

                    case 2:
                        attack = gameObject.AddComponent<Attack_rangerKick3>();
                        break;

                    case 3:
                        attack = gameObject.AddComponent<Attack_rangerKick4>();
                        break;

                    case 4:
                        attack = gameObject.AddComponent<Attack_rangerKick5>();
                        break;

                    case 5:
                        attack = gameObject.AddComponent<Attack_rangerKick6>();
                        break;

                    default:
                        attack = gameObject.AddComponent<Attack_rangerKick1>();
                        break;
                }
                break;

            case 2:
                // The two-handed check needs a RangerAnimations on the actor; without one, the
                // Blaster2/Blaster3 pair is used. When the check passes, attackType parity picks
                // Blaster1 or Blaster4; otherwise it picks Blaster2 or Blaster3.
                if (actor.GetComponent<RangerAnimations>() != null && actor.GetComponent<RangerAnimations>().IsNextBlasterAttackTwoHanded()) {
                    switch (attackType%2) {
                        case 0:
                            attack = gameObject.AddComponent<Attack_rangerBlaster1>();
                            break;

                        case 1:
                            attack = gameObject.AddComponent<Attack_rangerBlaster4>();
                            break;

                        default:
                            attack = gameObject.AddComponent<Attack_rangerBlaster1>();
                            break;
                    } //switch
                } else {
                    switch (attackType%2) {
                        case 0:
                            attack = gameObject.AddComponent<Attack_rangerBlaster2>();
                            break;

                        case 1:
                            attack = gameObject.AddComponent<Attack_rangerBlaster3>();
                            break;

                        default:
                            attack = gameObject.AddComponent<Attack_rangerBlaster2>();
                            break;
                    }
                }
                break; //2


            case 3:
                // Seven sabers: attackType 7 gives Saber1 again and 13 gives Saber7.
                switch (attackType%7) {
                    case 0:
                        attack = gameObject.AddComponent<Attack_rangerSaber1>();
                        break;

                    case 1:
                        attack = gameObject.AddComponent<Attack_rangerSaber2>();
                        break;

                    case 2:
                        attack = gameObject.AddComponent<Attack_rangerSaber3>();
                        break;

                    case 3:
                        attack = gameObject.AddComponent<Attack_rangerSaber4>();
                        break;

                    case 4:
                        attack = gameObject.AddComponent<Attack_rangerSaber5>();
                        break;

                    case 5:
                        attack = gameObject.AddComponent<Attack_rangerSaber6>();
                        break;

                    case 6:
                        attack = gameObject.AddComponent<Attack_rangerSaber7>();
                        break;

                    default:
                        attack = gameObject.AddComponent<Attack_rangerSaber1>();
                        break;
                }
                break;

            // An unknown moveChoice logs an error and still plays Attack_rangerPunch1, so attack
            // is never null below.
            default:
                attack = gameObject.AddComponent<Attack_rangerPunch1>();
                Debug.LogError("invalid moved entered to perform attack : " + moveChoice);
                break;
        }        

        // Returns whatever the chosen attack's PerformAttack returns.
        return attack.PerformAttack(actor, target, damage, score);
    }

    /// <summary>
    /// Lets the actor's CharacterAnimations choose the attack. It passes this manager's GameObject,
    /// the same object the other paths add attack components to. The actor must carry a
    /// CharacterAnimations component.
    /// </summary>
    public float PerformEnemyAttack(GameObject actor, GameObject target, float damage, float score) {
        CharacterAnimations ca = actor.GetComponent<CharacterAnimations>();
        Attack_Base attack = ca.GetAttack(gameObject);

        return attack.PerformAttack(actor, target, damage, score);
    }

    /// <summary>
    /// Special attacks get a null target and zero damage and score. They pick their own targets, as
    /// Attack_duplicon_special does in battle by reading the live rangers from BattleScene.
    /// </summary>
    public float PerformSpecialAttack(GameObject actor) {
        CharacterAnimations ca = actor.GetComponent<CharacterAnimations>();
        Attack_Base attack = ca.GetSpecialAttack(gameObject);

        return attack.PerformAttack(actor, null, 0, 0);
    }
}
