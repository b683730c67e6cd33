/*
 * Handles a player ranger: on start it registers with BattleScene as the ranger and clears the
 * megazord-battle flag. GetAttackVO picks a voice-line path from a per-colour array chosen by the
 * GameObject's name, falling back to red with a logged error, and rerolls so the same index never
 * comes twice in a row. Hit shakes the camera at fixed strengths.
 */
using UnityEngine;

public class BattleCharacter_Ranger : BattleCharacter 
{
    private string[] redAttackVO = new string[] { "Audio/BattleVO/AttackVO/PR_VO_atk_red_1", 
        "Audio/BattleVO/AttackVO/PR_VO_atk_red_2", 
        "Audio/BattleVO/AttackVO/PR_VO_atk_red_3",
        "Audio/BattleVO/AttackVO/PR_VO_atk_red_4",
        "Audio/BattleVO/AttackVO/PR_VO_atk_red_6",
        "Audio/BattleVO/AttackVO/PR_VO_atk_red_7",
        "Audio/BattleVO/AttackVO/PR_VO_atk_red_8"         
    };
    private string[] blackAttackVO = new string[] { "Audio/BattleVO/AttackVO/PR_VO_atk_black_1", 
        "Audio/BattleVO/AttackVO/PR_VO_atk_black_2", 
        "Audio/BattleVO/AttackVO/PR_VO_atk_black_3",
        "Audio/BattleVO/AttackVO/PR_VO_atk_black_5"            
    };
    private string[] blueAttackVO = new string[] { "Audio/BattleVO/AttackVO/PR_VO_atk_blue_2", 
        "Audio/BattleVO/AttackVO/PR_VO_atk_blue_3", 
        "Audio/BattleVO/AttackVO/PR_VO_atk_blue_4",
        "Audio/BattleVO/AttackVO/PR_VO_atk_blue_5"        
    };
    private string[] greenAttackVO = new string[] { "Audio/BattleVO/AttackVO/PR_VO_atk_green_2", 
        "Audio/BattleVO/AttackVO/PR_VO_atk_green_3"         
    };
    private string[] pinkAttackVO = new string[] { "Audio/BattleVO/AttackVO/PR_VO_atk_pink_1", 
        "Audio/BattleVO/AttackVO/PR_VO_atk_pink_2", 
        "Audio/BattleVO/AttackVO/PR_VO_atk_pink_3",
        "Audio/BattleVO/AttackVO/PR_VO_atk_pink_4"            
    };
    /// <summary>
    /// Index of the previous attack line; -1 lets the first roll stand.
    /// </summary>
    int _lastAttackVO = -1;

	protected override void Start()
    {
		base.Start();

        if (BattleScene.Instance)
        {
            BattleScene.Instance.RegisterRanger(gameObject);
            // This clears the same flag that the megazord character sets on start.
            BattleScene.Instance.SetMegazordBattle(false);
        }
	}

    /// <summary>
    /// moveType is not used; only the GameObject's name ("red", "blue", "green", "black" or "pink")
    /// selects the array.
    /// </summary>
    protected override string GetAttackVO(int moveType)
    {
        string aName = this.gameObject.name;
        string[] voArray;
        switch(aName)
        {
            case "red":
                voArray = redAttackVO;
                break;
            case "blue":
                voArray = blueAttackVO;
                break;
            case "green":
                voArray = greenAttackVO;
                break;
            case "black":
                voArray = blackAttackVO;
                break;
            case "pink":
                voArray = pinkAttackVO;
                break;
            default:
                Debug.LogError("Invalid name in ranger:GetAttackVO() : " + aName );
                voArray = redAttackVO;
                break;
        }

        int index = 0;
        // Rerolls until the index differs from the last one; with the two green lines this makes
        // the picks strictly alternate, for example 0, 1, 0, 1.
        do
        {
            index = UnityEngine.Random.Range(0, voArray.Length);
        }
        while (index == _lastAttackVO);

        _lastAttackVO = index;
        return voArray[index];
    }

    public override void Hit(float damage,bool isSpecialHit = false)
    {
        base.Hit(damage, isSpecialHit);
        

        // A special hit shakes at 0.2, twice the 0.1 of a normal hit, and neither depends on the
        // achieved score.
        if (isSpecialHit)
        {
            CameraController.Instance.Tremor(0.2f ,1f , 5 );
        }
        else
        {
            CameraController.Instance.Tremor(0.1f , 1f , 5 );
        }
    }
}
