/*
 * Runs one timed tap prompt. A circle shrinks from 3.5 times this object's scale to zero over
 * totalTime, and the score rises as its size nears the inner circle's. A tap, or time running out,
 * fades the prompt over 0.25 s and reports the score to the end delegate, then destroys the object
 * two seconds later. The animation delegate fires once, on the tap or at 65% of totalTime minus
 * 0.2 s. Tutorial mode rejects taps outside the scoring window and shows a hand hint inside it.
 */
using UnityEngine;
using System.Collections;
using st;
using System.Runtime.CompilerServices;
public class qteScript : MonoBehaviour
{
	public delegate void OnQteEndDelegate(float score);
	public  delegate void OnAnimationPlayDelegate();

	private bool _isTutorial;

	protected OnQteEndDelegate _onQteEndDelegate;
	protected OnAnimationPlayDelegate _onAnimationPlayDelegate;
	
	private Transform _tutorialHand;
	private Transform _highlightCircle;
	
	private Transform _innerCircle;
	private Transform _shrinkingCircle;
	private Transform _symbol;
	
	private Transform _particleTransform;
	private ParticleSystem _particleSystem;
	
	private Vector3 _startingScale;
	private float _totalTime;
	private float _scoreT;
	private float _highlightAlpha;

	bool wasHit;

	private bool _punchAnimationPlayed;
	private bool _highlightedTarget;
	private bool _isFadingAway;

	public void Init(float totalTime, Camera associatedCamera, OnQteEndDelegate onQteEndDelegate, OnAnimationPlayDelegate onAnimationPlayDelegate, bool isTutorial)
	{
		_isTutorial = isTutorial;
		_onQteEndDelegate = onQteEndDelegate;
		_onAnimationPlayDelegate = onAnimationPlayDelegate;
		
		_tutorialHand = transform.Find("TutorialHand");
		_tutorialHand.GetComponent<newTutorialHand>().HideTutorial();
		
		
		_highlightCircle = transform.Find("HighlightCircle");
		
		_innerCircle = transform.Find("InnerCircle");
		_innerCircle.gameObject.SendMessage("SetAssociatedCamera", associatedCamera);
		_shrinkingCircle = transform.Find("ShrinkingCircle");
		_shrinkingCircle.gameObject.SendMessage("SetAssociatedCamera", associatedCamera);
		_symbol = transform.Find("Symbol");
		
		// Scale is relative to this object's own scale, so a prompt at scale 1 starts its
		// shrinking circle at 3.5.
		_startingScale = 3.5f * transform.localScale;
		
		_shrinkingCircle.localScale = _startingScale;

		_totalTime = totalTime;
		
		_particleTransform = transform.Find("Particle System");
		_particleSystem = _particleTransform.gameObject.GetComponent<ParticleSystem>();

		// Started by name so TargetTapped can stop it with the string form of StopCoroutine.
		StartCoroutine("ShrinkCircleCoroutine");
		StartCoroutine(PlayPunchAnimationCoroutine());
	}
	
	public void TargetTapped()
	{

		// In the tutorial, a tap outside the window plays an error sound and does not set wasHit,
		// so the player can try again.
		if (_isTutorial && !_highlightedTarget) {
			SfxManager.Instance.PlaySound("Audio/tutorial_incorrect");				
			return;		
		}

		if(wasHit == true) {
			return;
		}

		wasHit = true;



		if(_isTutorial) {
			newTutorialHand hand = transform.Find("TutorialHand").GetComponent<newTutorialHand>();
			hand.HideTutorial();
		}

		PlayPunchAnimation();
		
		_particleTransform.localScale = 0.5f * _shrinkingCircle.localScale;
		Color color = BattleScene.Instance._selectedRanger.GetComponent<BattleCharacter>().GetSecondaryColor();
		color.a = _scoreT;
		
		var main = _particleSystem.main;

		main.startColor = color;

		// Particle count grows with the square of the score: 0.8 emits 320, 0.5 emits 125 and 0.1
		// emits 5.
		_particleSystem.Emit(Mathf.RoundToInt(500 * _scoreT * _scoreT));
		
		// A score of 0.05 or less counts as a miss, which plays the miss sound and gives no touch
		// feedback.
		if(_scoreT > 0.8f) {
			AppController.Instance.TouchFeedback();			
			SfxManager.Instance.PlaySound("Audio/BattleSfx_UI/qte_hit_great");				
		} else if(_scoreT > 0.5f) {
			AppController.Instance.TouchFeedback();			
			SfxManager.Instance.PlaySound("Audio/BattleSfx_UI/qte_hit_good");				
		} else if(_scoreT > 0.05f) {
			AppController.Instance.TouchFeedback();			
			SfxManager.Instance.PlaySound("Audio/BattleSfx_UI/qte_hit_okay");				
		} else {
			SfxManager.Instance.PlaySound("Audio/BattleSfx_UI/qte_miss");				
		}

		// Stopping the shrink freezes _scoreT at its value on the tap frame, which is the value
		// FadeAwayCoroutine later reports.
		StopCoroutine("ShrinkCircleCoroutine");		
		StartCoroutine(FadeAwayCoroutine());
	}
	
	private IEnumerator PlayPunchAnimationCoroutine()
	{
		float time = 0.0f;
		// For a totalTime of 2 this is 1.1 s. At about 0.31 s or less it is not positive, so the
		// animation fires inside Init.
		float animTime = 0.65f * _totalTime - 0.2f; 
		
		while(time < animTime) {
			time += Time.deltaTime;
			yield return null;
		}
		
		PlayPunchAnimation();
	}

	private void PlayPunchAnimation()
	{
		if(_punchAnimationPlayed)
			return;

		_punchAnimationPlayed = true;
		if(_onAnimationPlayDelegate != null)
		{
			_onAnimationPlayDelegate();
		}
	}
	
	
	private void SetAlpha(float alpha)
	{
		// The highlight keeps its last strength as a factor, so it fades in proportion with the
		// rest.
		Utils.SetAlpha(_highlightCircle.gameObject, alpha * _highlightAlpha, false);
		Utils.SetAlpha(_innerCircle.gameObject, alpha, false);
		Utils.SetAlpha(_shrinkingCircle.gameObject, alpha, false);
		Utils.SetAlpha(_symbol.gameObject, alpha, false);
	}
	
	IEnumerator ShrinkCircleCoroutine()
	{
		_scoreT = 0.0f;
		float time = 0.0f;
		while(time < _totalTime)
		{
			time += Time.deltaTime;
			
			float t = Mathf.Clamp(time / _totalTime, 0.0f, 1.0f);
			Vector3 newScale = Vector3.Lerp(_startingScale, Vector3.zero, t);
			_shrinkingCircle.localScale = newScale;

			float target = _innerCircle.localScale.x;
			float current = newScale.x;
			// The window is ±70% of the inner circle's x scale. With an inner scale of 1, sizes
			// from 0.3 to 1.7 score; 1.0 scores 1 and 1.35 scores 0.5.
			float threshold = target * 0.7f;

			if(Mathf.Abs(current - target) < threshold) {
				// Edge-triggered, so the tutorial hand starts or hides only on entering or leaving
				// the window, not every frame.
				if (!_highlightedTarget) {
					_highlightedTarget = true;			
					if (_isTutorial) {
						newTutorialHand hand = transform.Find("TutorialHand").GetComponent<newTutorialHand>();
						hand.StartPressAnimation(0.3f, 0.5f);
					}
				}
				
				_scoreT = (threshold - Mathf.Abs(current - target)) / threshold;	
			} else {
				if (_highlightedTarget) {
					_highlightedTarget = false;								
					if (_isTutorial) {
						newTutorialHand hand = transform.Find("TutorialHand").GetComponent<newTutorialHand>();
						hand.HideTutorial();
					}
				}
				
				_scoreT = 0.0f;
			}

			// The highlight reaches full strength once the score is 0.625 or more.
			_highlightAlpha = Mathf.Clamp(_scoreT * 1.6f, 0.0f, 1.0f); 

			Utils.SetAlpha(_highlightCircle.gameObject, _highlightAlpha, false);			
			yield return null;
		}

		// Reached only when no counted tap came. The last frame has scale 0, which lies outside
		// the window, so the reported score is 0.
		if(_isTutorial) {
			newTutorialHand hand = transform.Find("TutorialHand").GetComponent<newTutorialHand>();
			hand.HideTutorial();
		}

		SfxManager.Instance.PlaySound("Audio/BattleSfx_UI/qte_miss");				
		StartCoroutine(FadeAwayCoroutine());
	}
	
	IEnumerator FadeAwayCoroutine()
	{
		// Both the tap and the timeout start this, and the flag keeps the fade and the end
		// callback to a single run.
		if(_isFadingAway)
			yield break;

		_isFadingAway = true;
		float time = 0.0f;
		float fadeTime = 0.25f;
		while(time < fadeTime)
		{
			time += Time.deltaTime;
			
			float t = Mathf.Clamp(time / fadeTime, 0.0f, 1.0f);
			t = 1.0f - t;
			
			SetAlpha(t);
			
			yield return null;
		}

		if(_onQteEndDelegate != null)
		{
			_onQteEndDelegate(_scoreT);
		}

		yield return new WaitForSeconds(2.0f);
		
		Destroy(gameObject);
	}
}
