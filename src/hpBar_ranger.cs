/*
 * Ranger health bar that loads normal, selected and glow textures by the character's name. Each
 * frame during the ranger turn, it shows the selected portrait and glow and returns to its start
 * position when this ranger is chosen. It does the same when this ranger is one of the two combo
 * rangers while a combo is selected. Otherwise it shows the normal sprites one unit further along
 * z.
 */
using st;
using UnityEngine;

public class hpBar_ranger : hpBar
{
    Renderer _portrait          = null;
    Renderer _selectedPortrait  = null;
    Renderer _glow              = null;
    Renderer _selectedGlow      = null;

    Vector3  _selectedPosition;
    Vector3  _unselectedPosition;

    protected override void Start()
    {
        base.Start();

        _selectedPosition = transform.position;
        // The selected position is where the bar starts; unselected moves it one unit along +z.
        _unselectedPosition = _selectedPosition + new Vector3(0.0f, 0.0f, 1.0f);

        _portrait           = transform.Find("portrait").GetComponent<Renderer>();
        _selectedPortrait   = transform.Find("portrait_selected").GetComponent<Renderer>();

        _glow               = transform.Find("glow").GetComponent<Renderer>();
        _selectedGlow       = transform.Find("glow_selected").GetComponent<Renderer>();
    }

	public override void  SetAssociatedCharacter(GameObject character)
    {
        base.SetAssociatedCharacter(character);

        string characterPortraitString = "Textures/BattleTextures/UI/hpBars/ranger_" +  character.name;

        Transform portraitTransform = transform.Find("portrait");
        portraitTransform.gameObject.GetComponent<Renderer>().material.mainTexture = Utils.LoadTexture(characterPortraitString);
        
        Transform selectedPortraitTransform = transform.Find("portrait_selected");
        selectedPortraitTransform.gameObject.GetComponent<Renderer>().material.mainTexture = Utils.LoadTexture(characterPortraitString + "_selected");

        Transform glowTransform = transform.Find("glow");
        glowTransform.gameObject.GetComponent<Renderer>().material.mainTexture = Utils.LoadTexture(characterPortraitString + "_glow");
    }

    protected override void Update()
    {
        base.Update();

        // Until a character is assigned, the prefab's renderer states and position stay untouched.
        if(GetAssociatedCharacter() != null)
        {
            // Outside the ranger turn, every bar shows as unselected, whatever is chosen.
            if(RangerTurn.Instance.IsActive()
            && ( GetAssociatedCharacter() == BattleScene.Instance.GetChosenRanger()
              || (BattleScene.Instance.IsComboSelected() && GetAssociatedCharacter() == BattleScene.Instance.GetComboRanger1())
              || (BattleScene.Instance.IsComboSelected() && GetAssociatedCharacter() == BattleScene.Instance.GetComboRanger2())))
            {
                _portrait.enabled = false;
                _glow.enabled     = false;

                _selectedPortrait.enabled = true;
                _selectedGlow.enabled     = true;

                transform.position = _selectedPosition;
            }
            else
            {
                _portrait.enabled = true;
                _glow.enabled     = true;

                _selectedPortrait.enabled = false;
                _selectedGlow.enabled     = false;

                transform.position = _unselectedPosition;
            }
        }
    }
}
