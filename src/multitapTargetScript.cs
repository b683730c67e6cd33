/*
 * Drives one "tap as fast as you can" target for a ranger attack. Init finds the child parts,
 * applies the ranger's symbol and colours, and starts TappingCoroutine. While it runs, each tap
 * raises a 0–1 score that grows the progress ring, the particle rate and the pulse speed, and can
 * trigger the ranger's power-up animation. When time is up, FadeAwayCoroutine fades the target,
 * reports the score through the delegate given to Init, and destroys the object. In the tutorial,
 * a second coroutine keeps the hand prompt turned away from the camera, and tapping continues past
 * the time limit until the score reaches 0.95.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Random = UnityEngine.Random;

public class multitapTargetScript : TouchBasic {
    public delegate void OnMultitapEndDelegate(float score);

    private bool _isTutorial;

    /// <summary>
    /// Invoked exactly once at the end of the fade, with no null check, so Init must supply it.
    /// </summary>
    protected OnMultitapEndDelegate _onMultitapEnd = null;
    private Transform _particleTransform;
    private ParticleSystem _particleSystem;
    private Transform _progressTransform;
    private Transform _symbolTransform;
    private float _totalTime;
    private float _totalFadeTime;
    private float _scoreT;
    private int _numTaps;

    private int _targetNumTaps = 5;

    private Vector3 _startingScale;
    private Vector3 _maxScalePulseOffset;
    private float _scaleT;

    private Color _col1 = Color.white;
    private Color _col2 = Color.white;

    public void Init(OnMultitapEndDelegate endGameDelegate, float totalTime, int targetNumHits, Camera associatedCamera, bool isTutorial) {
        _isTutorial = isTutorial;
        _onMultitapEnd = endGameDelegate;

        SetAssociatedCamera(associatedCamera);

        _particleTransform = transform.Find("Particle System");
        _particleSystem = _particleTransform.gameObject.GetComponent<ParticleSystem>();
        ParticleSystem.EmissionModule emission = _particleSystem.emission;
        // Particles start off; TargetTapped raises the rate as the score grows.
        emission.rateOverTime = new ParticleSystem.MinMaxCurve(0);
        _progressTransform = transform.Find("Progress");
        _progressTransform.localScale = Vector3.zero;
        _symbolTransform = transform.Find("Symbol");
        _symbolTransform.GetComponent<Renderer>().material = GetSymbolMaterial();

        // Staggers render queues so the base draws first, then the symbol, progress ring and
        // particles on top of one another.
        transform.GetComponent<Renderer>().sharedMaterial.renderQueue -= 1;
        _symbolTransform.GetComponent<Renderer>().material.renderQueue += 1;
        _progressTransform.GetComponent<Renderer>().material.renderQueue += 2;
        _particleSystem.GetComponent<Renderer>().material.renderQueue += 3;

        _totalTime = totalTime;
        _totalFadeTime = 0.25f;

        _targetNumTaps = targetNumHits;

        BattleCharacter rangerBattleCharacter = BattleScene.Instance._selectedRanger.GetComponent<BattleCharacter>();
        _col1 = rangerBattleCharacter.GetColor();
        _col2 = rangerBattleCharacter.GetSecondaryColor();

        _startingScale = transform.localScale;
        // Pulse swings the scale 5% either side of the starting scale.
        _maxScalePulseOffset = _startingScale * 0.05f;

        StartCoroutine(TappingCoroutine());

        var tutorialHand = transform.parent.Find("TutorialHand").GetComponent<newTutorialHand>();

        if(_isTutorial){
          tutorialHand.StartPressAnimation( 0.15f, 0.15f);
          StartCoroutine(TutorialCoroutine());
        }else
        {
          tutorialHand.HideTutorial();
        }

    }

    private Material GetSymbolMaterial()
    {
        string matName = "Materials/NewUI/Symbols/" + BattleScene.Instance.GetChosenRangerName() + "_attack_symbol";

        return st.Utils.LoadMaterial(matName);
    }

    protected override void OnTouchBegan_Hit(TouchData data)
    {
        TargetTapped();
    }

    public void TargetTapped()
    {
        float oldScoreT = _scoreT;

        // Setting the phase to π/2 puts the sine at its peak, so every tap snaps the target to its
        // largest pulse size.
        _scaleT = Mathf.PI * 0.5f;
        _numTaps++;
        _scoreT = Mathf.Clamp((float)_numTaps / (float)_targetNumTaps, 0, 1);

        ParticleSystem.EmissionModule emission = _particleSystem.emission;
        // Emission reaches 128 particles per second at a full score.
        emission.rateOverTime = new ParticleSystem.MinMaxCurve(_scoreT * 128);

        // Extra taps past the target still count, but the score stays clamped at 1 and give no
        // feedback or sound.
        if (_numTaps > _targetNumTaps)
        {
            return;
        }
        AppController.Instance.TouchFeedback();
        // Fires the power-up animation each time the score crosses 0.2, 0.4, 0.6, 0.8 or 0.95.
        // With five target taps, every tap crosses exactly one of them.
        if ((oldScoreT < 0.2f && _scoreT >= 0.2f) || (oldScoreT < 0.4f && _scoreT >= 0.4f) || (oldScoreT < 0.6f && _scoreT >= 0.6f) ||
            (oldScoreT < 0.8f && _scoreT >= 0.8f) || (oldScoreT < 0.95f && _scoreT >= 0.95f))
        {
            BattleScene.Instance._selectedRanger.SendMessage("AnimateToPowerUp");
        }

        if (_numTaps == _targetNumTaps)
        {
            SfxManager.Instance.PlaySound("Audio/BattleSfx_UI/multitap_tap_max");
        }
        else
        {
            // Spreads the taps over 36 clips; for five target taps max is 7, so taps one to four
            // play clips 7, 14, 21 and 28 and the fifth plays the max clip.
            int max = Mathf.Clamp(36 / _targetNumTaps, 1, 15);
            int hits = max * _numTaps;
            hits = Mathf.Clamp(hits, 1, 36);
            

            string soundName = "Audio/BattleSfx_UI/multitap_tap_" + hits;
            SfxManager.Instance.PlaySound(soundName);
        }
    }

    private void SetAlpha(float alpha)
    {
        st.Utils.SetAlpha(gameObject, alpha);
        st.Utils.SetAlpha(_progressTransform.gameObject, alpha);
        st.Utils.SetAlpha(_symbolTransform.gameObject, alpha);
        st.Utils.SetAlpha(transform.parent.Find("TutorialHand").gameObject, alpha, true);
    }

    /// <summary>
    /// Runs every frame until the object is destroyed, aiming the hand horizontally away from the
    /// camera and combining that with this target's own rotation.
    /// </summary>
    IEnumerator TutorialCoroutine () {
          while (true)
          {
              var camPosition = CameraController.Instance.GetCurrentPosition();
              var dir = this.transform.position - camPosition;

               dir.y = 0;
               dir = dir.normalized;
               var rot = Quaternion.LookRotation(dir) * this.transform.rotation;

               this.transform.parent.Find("TutorialHand").transform.rotation = rot;
               yield return null;
           }
    }

    IEnumerator TappingCoroutine()
    {
        float time = 0;
        // Tapping stops 0.25 s before the total time so the fade fits inside it; a tutorial keeps
        // going until the score reaches 0.95.
        while (time < _totalTime - _totalFadeTime || ( _isTutorial && _scoreT < 0.95f ))
        {
            // Pulse speed climbs from 6 to 8 radians per second as the score fills.
            _scaleT += Time.deltaTime * (6 + 2 * _scoreT);
            transform.localScale = _startingScale + Mathf.Sin(_scaleT) * _maxScalePulseOffset;

            _progressTransform.localScale = Vector3.one * _scoreT;

            time += Time.deltaTime;

            ParticleSystem.MainModule main = _particleSystem.main;
            main.startColor = Color.Lerp(_col1, _col2, Random.value);
            // Particles get a random colour between the ranger's two colours and up to 0.25 units
            // of random height each frame.
            _particleTransform.position = transform.position + new Vector3(0, 0.25f * Random.value, 0 );
            yield return null;
        }

        StartCoroutine(FadeAwayCoroutine());
    }

    private IEnumerator FadeAwayCoroutine()
    {
        // Stop ends emission; particles already alive play out while the target fades.
        _particleSystem.Stop();

        float time = 0;
        while (time < _totalFadeTime)
        {
            _progressTransform.localScale = Vector3.one * _scoreT;

            time += Time.deltaTime;
            float t = Mathf.Clamp(time / _totalFadeTime, 0, 1);

            // Alpha runs from 1 down to 0 over the fade.
            t = 1 - t;
            SetAlpha(t);
            Color col = Color.Lerp(_col1, _col2, Random.value);
            col.a = t;
            ParticleSystem.MainModule main = _particleSystem.main;
            main.startColor = col;
            yield return null;
        }

        // The score is reported, touch is disabled, and the object lingers 2 s, presumably so
        // trailing particles can finish, before it is destroyed.
        _onMultitapEnd(_scoreT);
        DisableTouch();
        yield return new WaitForSeconds(2f);
        Destroy(gameObject);
    }
}
