/*
 * A megazord character registers with BattleScene as the ranger and sets the scene's
 * megazord-battle flag on start. It keeps three colours that SetMegazordColors fills and
 * ColorShield cycles through for each new shield, and its hits shake the camera at fixed
 * strengths.
 */
using UnityEngine;

public class BattleCharacter_Megazord : BattleCharacter 
{
    /// <summary>
    /// Holds exactly three entries, each the default Color until SetMegazordColors is called.
    /// </summary>
    protected Color[] _megaColor = new Color[3];

    protected override void Start()
    {
        base.Start();

        if (BattleScene.Instance)
        {
            BattleScene.Instance.RegisterRanger(gameObject);
            BattleScene.Instance.SetMegazordBattle(true);
        }
    }

    public void SetMegazordColors(Color col1, Color col2, Color col3)
    {
        _megaColor[0] = col1;
        _megaColor[1] = col2;
        _megaColor[2] = col3;
    }

    public Color GetMegazordColor(int colIndex)
    {
        // A bad index is logged and answered with the first colour instead of throwing.
        if (colIndex < 0 || colIndex >= _megaColor.Length)
        {
            Debug.LogError("Invalid color index used in GetMegazordColor : " + colIndex);
            return _megaColor[0];
        }

        return _megaColor[colIndex];
    }

    /// <summary>
    /// Next colour index for ColorShield, kept between calls.
    /// </summary>
    int lastShieldColor = 0;

    /// <summary>
    /// Successive shields get colours 0, 1, 2, 0 and so on, because the index wraps after reaching
    /// the array length.
    /// </summary>
    public override void ColorShield(GameObject newShield)
    {
        newShield.GetComponent<Renderer>().material.color = GetMegazordColor(lastShieldColor);
        lastShieldColor++;

        if (lastShieldColor >= _megaColor.Length)
        {
            lastShieldColor = 0;
        }
    }

    public override void Hit(float damage, bool isSpecialHit = false)
    {
        base.Hit(damage, isSpecialHit);
        
        // Special hits shake at 0.5 against 0.3 for normal ones.
        if (isSpecialHit)
        {
            CameraController.Instance.Tremor(0.5f, 1f, 5);
        }
        else
        {
            CameraController.Instance.Tremor(0.3f, 1f, 5);
        }
    }
}
