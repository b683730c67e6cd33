/*
 * Runs one guard target: a pulsing symbol ringed by up to eight spokes that the player taps to
 * build a ranger's shield. Init takes the segment count and the ranger's colours, sets up the
 * spokes, and starts pulse and rotation coroutines. Each tap through TargetHit raises the shield
 * fraction, spins the ring faster, recolours the filled spokes and plays a pitched sound. On the
 * last segment it shows the symbol, stops the pulse and runs ScaleDownCoroutine, which marks the
 * target complete and reports to the delegate before shrinking it.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class NewGuardTarget : TouchBasic {

    public Vector3 _maxScale = Vector3.one;

    public delegate void OnCompleteDelegate(GameObject target);
    private OnCompleteDelegate _targetCompleted;

    private Transform _spokeContainerTransform;
    private Transform[] _spokesTransform;
    private Transform _symbolTransform;

    private Color _col1;
    private Color _col2;

    /// <summary>
    /// Three colours used only in Megazord battles, cycled across the filled spokes.
    /// </summary>
    private Color _megaCol1;
    private Color _megaCol2;
    private Color _megaCol3;

    private float _scaleT;
    private Vector3 _startingScale;
    private Vector3 _maxScalePulseOffset;

    private int _numHits;
    private int _targetNumHits = 4;
    private float _rotationSpeed;
    private BattleCharacter _associatedRanger;
    private bool _isCompleted;

    public void Init(GameObject ranger, Camera camera, int numSegments, Material symbolMat, OnCompleteDelegate targetComplete)
    {
        _targetCompleted = targetComplete;
        _associatedRanger = ranger.GetComponent<BattleCharacter>();
        SetAssociatedCamera(camera);


        _symbolTransform = transform.Find("Symbol");
        _symbolTransform.GetComponent<Renderer>().material = symbolMat;
        // The symbol stays hidden until every segment has been hit.
        _symbolTransform.GetComponent<Renderer>().enabled = false;

        _col1 = _associatedRanger.GetColor();
        _col2 = _associatedRanger.GetSecondaryColor();

        if (BattleScene.Instance.IsMegazordBattle())
        {
            BattleCharacter_Megazord character = ranger.GetComponent<BattleCharacter_Megazord>();
            _megaCol1 = character.GetMegazordColor(0);
            _megaCol2 = character.GetMegazordColor(1);
            _megaCol3 = character.GetMegazordColor(2);
        }

        _spokeContainerTransform = transform.Find("SpokeContainer");
        _startingScale = transform.localScale;
        _maxScalePulseOffset = 0.05f * _startingScale;

        int numRangers = BattleScene.Instance._rangers_live.Count;
        _targetNumHits = numSegments;

        // The spoke material is chosen by segment count, so one asset exists per supported count.
        string spritePath = "Materials/NewUI/GuardGame/guard_" + _targetNumHits;

        // Holds up to eight spokes; numSegments above eight would index past the array.
        _spokesTransform = new Transform[8];
        Material mat = st.Utils.LoadMaterial(spritePath);
        for (int i = 0; i < _targetNumHits; i++)
        {
            _spokesTransform[i] = _spokeContainerTransform.Find("Spoke" + (i + 1));
            _spokesTransform[i].GetComponent<Renderer>().material = mat;
            // Integer division sets the spacing, e.g. 120° for three segments and 72° for five.
            _spokesTransform[i].localRotation = Quaternion.Euler(0, 0, (i * (360 / _targetNumHits)));
        }

        // Spokes beyond the segment count are hidden so the prefab can serve any count up to
        // eight.
        for (int i = _targetNumHits; i < 8; i++)
        {
            _spokeContainerTransform.Find("Spoke" + (i + 1)).GetComponent<Renderer>().enabled = false;
        }

        // Started by name so TargetHit can stop the pulse by name later; Unity stops a coroutine
        // by string only when it was started by string.
        StartCoroutine("PulseCoroutine");
        StartCoroutine("RotateCoroutine");
    }

    public void SetAlpha(float alpha)
    {
        st.Utils.SetAlpha(_symbolTransform.gameObject, alpha);

        for (int i = 0; i < _targetNumHits; i++)
        {
            st.Utils.SetAlpha(_spokesTransform[i].gameObject, alpha);
        }
    }

    IEnumerator RotateCoroutine()
    {
        while (true)
        {
            _spokeContainerTransform.Rotate(Vector3.back, _rotationSpeed * Time.deltaTime);
            yield return null;
        }
    }

    IEnumerator PulseCoroutine()
    {
        while (true)
        {
            _scaleT += Time.deltaTime * 6;
            transform.localScale = _startingScale + Mathf.Sin(_scaleT) * _maxScalePulseOffset;
            yield return null;
        }
    }

    public bool IsTargetCompleted()
    {
        return _isCompleted;
    }

    private IEnumerator ScaleDownCoroutine()
    {
        // Marked complete and reported before the shrink animation, so IsTargetCompleted is true
        // from the first frame.
        _isCompleted = true;
        if (_targetCompleted != null)
        {
            _targetCompleted(gameObject);
        }

        float time = 0;
        float totalTime = 0.25f;

        Vector3 start = transform.localScale;
        // Eases from the current, possibly mid-pulse, scale down to 65% of the starting scale over
        // 0.25 s with SmoothStep.
        Vector3 target = _startingScale * 0.65f;
        while (time <= totalTime)
        {
            time += Time.deltaTime;
            float t = Mathf.Clamp(time / totalTime, 0, 1);
            t = Mathf.SmoothStep(0.0f, 1.0f, t);
            transform.localScale = Vector3.Lerp(start, target, t);

            yield return null;
        }
    }

    public float GetShieldT()
    {
        // Shield fraction from 0 to 1, e.g. 3 of 4 hits gives 0.75.
        return (float)_numHits / (float)_targetNumHits;
    }

    private void TargetHit()
    {
        // Taps after completion are ignored, so the hit count never exceeds the segment count.
        if (_numHits >= _targetNumHits)
        {
            return;
        }

        AppController.Instance.TouchFeedback();
        _numHits++;

        float shieldT = GetShieldT();

        // Ring spin grows with the shield, up to 200 degrees per second at full.
        _rotationSpeed = 200 * shieldT;

        _associatedRanger.SetShield(shieldT);
        // Rounds to the hit count, so one more spoke is filled on each tap.
        int numTransparentSpokes = Mathf.RoundToInt(shieldT * ((float)_targetNumHits));

        // Filled spokes blend from the ranger's secondary colour to the primary as the shield
        // fills.
        Color col = Color.Lerp(_col2, _col1, shieldT);
        for (int i = 0; i < numTransparentSpokes; i++)
        {
            Color rendererCol = _spokesTransform[i].GetComponent<Renderer>().material.color;
            float alpha = rendererCol.a;

            if (BattleScene.Instance.IsMegazordBattle())
            {
                // Spokes 0 to 7 get colours 1, 2, 3, 1, 3, 2, 1, 2 in order. The check on
                // multiples of 3 comes before the odd check, so spoke 3 takes colour 1.
                if (i % 3 == 0)
                {
                    rendererCol = _megaCol1;
                }
                else if (i % 2 == 1)
                {
                    rendererCol = _megaCol2;
                }
                else
                {
                    rendererCol = _megaCol3;
                }
            }
            else
            {
                rendererCol = col;
            }
            // Keeps each spoke's own alpha so recolouring doesn't undo fading done through
            // SetAlpha.
            rendererCol.a = alpha;
            _spokesTransform[i].GetComponent<Renderer>().material.color = rendererCol;
        }

        int numRangers = BattleScene.Instance._rangers_live.Count;
        float pitch = 1;
        // Pitch drops as more rangers are alive: 0.89 for three, 0.79 for four and 0.7 for five;
        // any other count keeps 1.
        switch (numRangers)
        {
            case 0: pitch = 1; break;
            case 1: pitch = 1f; break;
            case 2: pitch = 1f; break;
            case 3: pitch = 0.89f; break;
            case 4: pitch = 0.79f; break;
            case 5: pitch = 0.7f; break;
        }

        if (_numHits >= _targetNumHits)
        {
            _symbolTransform.GetComponent<Renderer>().enabled = true;
            StopCoroutine("PulseCoroutine");
            // Started by name, unlike a direct call, so the shrink runs over the following frames.
            StartCoroutine("ScaleDownCoroutine");
            SfxManager.Instance.PlaySound("Audio/BattleSfx_UI/guard_complete", null, pitch);
        }
        else
        {
            SfxManager.Instance.PlaySound("Audio/BattleSfx_UI/guard_tap", null, pitch);
            // Spreads taps over eight clips; for four segments max is 2, so hits one to three play
            // clips 2, 4 and 6.
            int max = Mathf.Clamp(8 / _targetNumHits, 1, 4);
            int hits = max * _numHits;
            hits = Mathf.Clamp(hits, 1, 8);

            string soundName = "Audio/BattleSfx_UI/guard_tap_" + hits;
            SfxManager.Instance.PlaySound(soundName);
        }
    }
    protected override void OnTouchBegan_Owned(TouchData data)
    {
        TargetHit();
    }
}
