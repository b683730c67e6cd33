/*
 * Shows the combo charge on a touch button. Each frame, Update reads the combo fraction from
 * BattleScene and fills the "charged" sprite through its cutout value. Once the fraction reaches
 * 1, it reports the combo as available and pulses the "glow" sprite. A touch toggles the combo
 * state only when the button is fully charged.
 */
using System;
using System.Linq;
using System.Xml.Serialization;
using UnityEngine;
using st;

public class ComboButton : TouchBasic
{
    /// <summary>
    /// Fraction from the previous frame; comparing against it finds the frame the charge first
    /// reaches 1 and any drop.
    /// </summary>
    private float	_comboT = 0;
    private Renderer _chargedRenderer = null;
    private Renderer _glowRenderer = null;

    private GameObject _chargedGO;
    private GameObject _glowGO;

    private float _glowT = 0;
    private float _glowAlpha = 0;

    private const float _unchargedAlpha = 0.55f;

    protected override void Start()
	{
        _activeForComboTutorial = true;
        base.Start();

        _chargedGO = transform.Find("charged").gameObject;
        _chargedGO.SetAlpha(_unchargedAlpha);
        _chargedRenderer = transform.Find("charged").GetComponent<Renderer>();

        _glowGO = transform.Find("glow").gameObject;
        _glowRenderer = transform.Find("glow").GetComponent<Renderer>();
        _glowRenderer.enabled = false;
        _glowT = 0;
        _glowAlpha = 0.0f;
    }

	protected virtual void Update()
	{
        if (BattleScene.Instance == null)
        {
            return;
        }

        float t = BattleScene.Instance._progress.GetComboT();
        // With one ranger or none alive, the charge counts as empty, which also resets the visuals
        // through the drop branch below.
        if (BattleScene.Instance._rangers_live.Count <= 1)
        {
            t = 0;
        }

        // Runs only on the rising frame, so a charge that stays full does not repeat this.
        if(t >= 1 && t > _comboT)
        {
            _chargedGO.SetAlpha(1);
            _glowRenderer.enabled = true;
        }

        if(t < _comboT)
        {
            _chargedGO.SetAlpha(_unchargedAlpha);
            _glowRenderer.enabled = false;
        }

        _comboT = t;

        // The cutout is scaled by 0.8 while charging (t = 0.5 gives 0.4) and jumps to 1.0 at full
        // charge.
        if(_comboT < 1.0f)
        {
            _chargedRenderer.material.SetFloat("_CutoutAlpha", _comboT * 0.8f);
        }
        else
        {
            _chargedRenderer.material.SetFloat("_CutoutAlpha", 1.0f);
        }

        if(_comboT >= 1)
        {
            BattleScene.Instance.SetComboAvailable(true);
            _glowT += Time.deltaTime;

            // While the combo is selected, the glow envelope fades out at 2 per second; otherwise
            // it fades in. The clamp keeps it in 0..1.
            if(BattleScene.Instance.IsComboSelected())
            {
                _glowAlpha -= 2.0f * Time.deltaTime;
            }
            else
            {
                _glowAlpha += 2.0f * Time.deltaTime;
            }
            _glowAlpha = Mathf.Clamp(_glowAlpha, 0, 1);

            // The sine gives a 2-second pulse between 0 and 1, scaled by the envelope.
            float glowAlpha = (0.5f + 0.5f * Mathf.Sin(_glowT * Mathf.PI)) * _glowAlpha;
            _glowGO.SetAlpha(glowAlpha);
        }
    }

    protected override void OnTouchBegan_Owned(TouchData data)
    {
        if(_comboT < 1)
        {
            return;
        }

        if(BattleScene.Instance == null)
        {
            return;
        }

        BattleScene.Instance.SwitchComboState();
    }

}
