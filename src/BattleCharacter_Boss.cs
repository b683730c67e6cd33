/*
 * Gives boss enemies their own voice-line choice, scene registration, death handling and hit
 * feedback on top of BattleCharacter. Start registers the object with BattleScene as a boss.
 * GetAttackVO and GetDeathVO pick an audio resource path from per-boss arrays chosen by the
 * GameObject's name, and an unknown name is logged and falls back to the fury arrays. Attack picks
 * are random but never repeat the previous index, which is kept in _lastAttackVO between calls.
 * Die marks the boss dead and asks for the KO animation by message, while Hit adds a camera tremor
 * scaled by RangerTurn's achieved score.
 */
using UnityEngine;

/// <summary>
/// A special class just to handle boss battle character.
/// Added to handle boss specific apis.
/// </summary>
public class BattleCharacter_Boss : BattleCharacter 
{
    private string[] furyAttackVO = new string[] { "Audio/BattleVO/AttackVO/PR_VO_atk_fury_1", 
        "Audio/BattleVO/AttackVO/PR_VO_atk_fury_2", 
        "Audio/BattleVO/AttackVO/PR_VO_atk_fury_3",
        "Audio/BattleVO/AttackVO/PR_VO_atk_fury_4",
        "Audio/BattleVO/AttackVO/PR_VO_atk_fury_5",
        "Audio/BattleVO/AttackVO/PR_VO_atk_fury_6"    
    };
    private string[] iceageAttackVO = new string[] { "Audio/BattleVO/AttackVO/PR_VO_atk_iceage_3", 
        "Audio/BattleVO/AttackVO/PR_VO_atk_iceage_4", 
        "Audio/BattleVO/AttackVO/PR_VO_atk_iceage_5",
        "Audio/BattleVO/AttackVO/PR_VO_atk_iceage_6",
        "Audio/BattleVO/AttackVO/PR_VO_atk_iceage_7",
        "Audio/BattleVO/AttackVO/PR_VO_atk_iceage_8",
        "Audio/BattleVO/AttackVO/PR_VO_atk_iceage_10"
    };
    private string[] scrapperAttackVO = new string[] { "Audio/BattleVO/AttackVO/PR_VO_atk_scrapper_1", 
        "Audio/BattleVO/AttackVO/PR_VO_atk_scrapper_2", 
        "Audio/BattleVO/AttackVO/PR_VO_atk_scrapper_3",
        "Audio/BattleVO/AttackVO/PR_VO_atk_scrapper_4"     
    };
    private string[] stingrageAttackVO = new string[] { "Audio/BattleVO/AttackVO/PR_VO_atk_stingrage_1", 
        "Audio/BattleVO/AttackVO/PR_VO_atk_stingrage_2", 
        "Audio/BattleVO/AttackVO/PR_VO_atk_stingrage_3",
        "Audio/BattleVO/AttackVO/PR_VO_atk_stingrage_4"    
    };
    private string[] dupliconAttackVO = new string[] { "Audio/BattleVO/AttackVO/PR_VO_atk_duplicon_1", 
        "Audio/BattleVO/AttackVO/PR_VO_atk_duplicon_3"
    };
    private string[] sledgeAttackVO = new string[] { "Audio/BattleVO/AttackVO/PR_VO_atk_sledge_1", 
        "Audio/BattleVO/AttackVO/PR_VO_atk_sledge_2", 
        "Audio/BattleVO/AttackVO/PR_VO_atk_sledge_3",
        "Audio/BattleVO/AttackVO/PR_VO_atk_sledge_4"     
    };
    /// <summary>
    /// Index of the attack line GetAttackVO returned last time; starting at -1 means the first roll
    /// is never rejected.
    /// </summary>
    int _lastAttackVO = -1;

    private string[] furyDeathVO = new string[] { "Audio/BattleVO/DeathVO/PR_VO_death_fury_1",
        "Audio/BattleVO/DeathVO/PR_VO_death_fury_2",
        "Audio/BattleVO/DeathVO/PR_VO_death_fury_3"};

    private string[] iceageDeathVO = new string[] { "Audio/BattleVO/DeathVO/PR_VO_death_iceage_1",
        "Audio/BattleVO/DeathVO/PR_VO_death_iceage_2"};

    private string[] scrapperDeathVO = new string[] { "Audio/BattleVO/DeathVO/PR_VO_death_scrapper_1",
        "Audio/BattleVO/DeathVO/PR_VO_death_scrapper_2"};

    private string[] stingrageDeathVO = new string[] { "Audio/BattleVO/DeathVO/PR_VO_death_stingrage_1",
        "Audio/BattleVO/DeathVO/PR_VO_death_stingrage_2"};

    private string[] dupliconDeathVO = new string[] { "Audio/BattleVO/DeathVO/PR_VO_death_duplicon_1",
        "Audio/BattleVO/DeathVO/PR_VO_death_duplicon_2"};

    private string[] sledgeDeathVO = new string[] { "Audio/BattleVO/DeathVO/PR_VO_death_sledge_1",
        "Audio/BattleVO/DeathVO/PR_VO_death_sledge_2"};

    protected override void Start()
    {
        base.Start();

        // Registration is skipped when no BattleScene instance is present; base.Start has already
        // run either way.
        if (BattleScene.Instance)
        {
            BattleScene.Instance.RegisterEnemy_Boss(gameObject);
        }
    }

    /// <summary>
    /// moveType is not used; the array depends only on the GameObject's name.
    /// </summary>
    protected override string GetAttackVO(int moveType)
    {
        string aName = this.gameObject.name;
        string[] voArray;
        // The name has to match one of these strings exactly; any other name, such as one with
        // "(Clone)" appended by Instantiate, falls to the default branch.
        switch (aName)
        {
            case "fury":
                voArray = furyAttackVO;
                break;
            case "iceage":
                voArray = iceageAttackVO;
                break;
            case "scrapper":
                voArray = scrapperAttackVO;
                break;
            case "stingrage":
                voArray = stingrageAttackVO;
                break;
            case "duplicon":
                voArray = dupliconAttackVO;
                break;
            case "sledge":
                voArray = sledgeAttackVO;
                break;
            default:
                Debug.LogError("Invalid name in ranger:GetAttackVO() : " + aName );
                voArray = furyAttackVO;
                break;
        }

        int index = 0;
        // Random.Range with ints excludes the upper bound, so this yields 0 to Length-1 and
        // rerolls while it equals the last pick; for example, with the four scrapper lines and a
        // last index of 2, a roll of 2 is drawn again and only 0, 1 or 3 is returned.
        do
        {
            index = UnityEngine.Random.Range(0, voArray.Length);
        }
        while (index == _lastAttackVO);

        _lastAttackVO = index;
        return voArray[index];
    }

    /// <summary>
    /// The index comes from a chain of rules where later ones override earlier ones: megazord
    /// battle, then chapter 1, then arena challenge, then a positive overrideIndex.
    /// </summary>
    protected override string GetDeathVO(int overrideIndex)
    {
        string aName = this.gameObject.name;
        string[] voArray;
        switch (aName)
        {
            case "fury":
                voArray = furyDeathVO;
                break;
            case "iceage":
                voArray = iceageDeathVO;
                break;
            case "scrapper":
                voArray = scrapperDeathVO;
                break;
            case "stingrage":
                voArray = stingrageDeathVO;
                break;
            case "duplicon":
                voArray = dupliconDeathVO;
                break;
            case "sledge":
                voArray = sledgeDeathVO;
                break;
            default:
                Debug.LogError("Invalid name in bossCharacter:GetDeahtVO() : " + aName);
                voArray = furyDeathVO;
                break;
        }

        int index = 0;
        // A megazord battle uses the second line; otherwise chapter 1 uses the third line, but
        // only for arrays of at least three, which among these is only fury's.
        if (BattleScene.Instance != null && BattleScene.Instance.IsMegazordBattle())
        {
            index = 1;
        }
        else if (GameData.Instance._currentChapter == 1 && voArray.Length >= 3)
        {
            index = 2;
        }
        // An arena challenge battle replaces either earlier choice with a random index, with no
        // repeat check.
        if (ArenaManager.Instance.IsArenaChallengeBattle())
        {
            index = UnityEngine.Random.Range(0, voArray.Length);
        }
        // Only a positive index inside the array wins, so 0 or an out-of-range value keeps the
        // earlier choice; for example, overrideIndex 2 on the two iceage lines is ignored.
        if (overrideIndex > 0 && overrideIndex < voArray.Length)
        {
            index = overrideIndex;
        }

        return voArray[index];
    }

    /// <summary>
    /// Returning early when already dead keeps the KO animation from being triggered twice.
    /// </summary>
    public override void Die(bool isSpecialHit = false)
    {
        if (IsDead())
        {
            return;
        }

         // The flag is set here directly, without calling base.Die.
         _isAlive = false;
        // SendMessage calls AnimateToKOBoss on each MonoBehaviour on this GameObject, and by
        // default Unity logs an error if none has it.
        SendMessage("AnimateToKOBoss");

    }
     
    public override void Hit(float damage, bool isSpecialHit = false)
    {
        // The base hit runs first, then the shake strength is worked out from the score of the
        // current ranger turn.
        base.Hit(damage, isSpecialHit);
        float archievedScore = RangerTurn.Instance._achievedScore;

        if (BattleScene.Instance != null && BattleScene.Instance.IsMegazordBattle())
        {
            // In a megazord battle a score of 0.5 gives 0.05 + 0.225 = 0.275.
            float shake = 0.05f + 0.45f * archievedScore;
            CameraController.Instance.Tremor(shake, 1f, 5);
        }
        else
        {


        // A score of 0.5 gives 0.02 + 0.1 = 0.12, raised to 0.156 when a combo is selected.
        float shake = 0.02f + 0.2f * archievedScore; //0.02f is default shake strength.
        if (BattleScene.Instance.IsComboSelected())
        {
            shake *= 1.3f; //Adjust BossHit Shake Here.
        }

            CameraController.Instance.Tremor(shake, 1f, 5);

        }
    }

}
