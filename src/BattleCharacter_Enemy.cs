/*
 * Handles an ordinary (fodder) enemy: it registers with BattleScene as fodder at start and, after
 * the base hit, shakes the camera by the same score-scaled formula the boss uses.
 */
using UnityEngine;

public class BattleCharacter_Enemy : BattleCharacter 
{
	protected override void Start()
    {
		base.Start();

        if (BattleScene.Instance)
        {
            BattleScene.Instance.RegisterEnemy_Fodder(gameObject);
        }
	}

    public override void Hit(float damage, bool isSpecialHit = false)
    {
        base.Hit(damage, isSpecialHit);
        float archievedScore = RangerTurn.Instance._achievedScore;

        if (BattleScene.Instance!=null && BattleScene.Instance.IsMegazordBattle())
        {
            float shake = 0.05f + 0.45f * archievedScore;
            CameraController.Instance.Tremor(shake, 1f, 5);
        }
        else
        {


        // With a score of 1 this gives 0.22, or 0.286 when a combo is selected.
        float shake = 0.02f + 0.2f * archievedScore; //0.02f is default shake strength.
        if (BattleScene.Instance.IsComboSelected())
        {
            shake *= 1.3f; //Adjust Robo Shake Here.
        }

        CameraController.Instance.Tremor(shake , 1f , 5);
        }
    }

}
