/*
 * Enemy health bar that loads portrait and glow textures named after the character's GameObject.
 * It shows the target marker only while this enemy is BattleScene's chosen enemy and target
 * display is on.
 */
using UnityEngine;
using st;

public class hpBar_enemy : hpBar
{
    Renderer _targetRenderer = null;

    protected override void Start()
    {
        base.Start();

        // The marker stays hidden until Update decides each frame.
        _targetRenderer = transform.Find("target").GetComponent<Renderer>();
        _targetRenderer.enabled = false;
    }

	public override void  SetAssociatedCharacter(GameObject character)
    {
        base.SetAssociatedCharacter(character);

        string characterPortraitString = "Textures/BattleTextures/UI/hpBars/enemy_" +  character.name;

        Transform portraitTransform = transform.Find("portrait");
        portraitTransform.gameObject.GetComponent<Renderer>().material.mainTexture = Utils.LoadTexture(characterPortraitString);

        Transform glowTransform = transform.Find("glow");
        glowTransform.gameObject.GetComponent<Renderer>().material.mainTexture = Utils.LoadTexture(characterPortraitString + "_glow");
    }

    protected override void Update()
    {
        base.Update();

        if(_targetRenderer != null)
        {
            // Compares GameObject references, so the marker follows whichever object BattleScene
            // currently returns as the chosen enemy.
            if(GetAssociatedCharacter() == BattleScene.Instance.GetChosenEnemy() && BattleScene.Instance._displayTargetEnemy)
            {
                _targetRenderer.enabled = true;
            }
            else
            {
                _targetRenderer.enabled = false;
            }
        }
    }
}
