/*
 * Runs one swipe prompt: a rotated guide bar with four looping arrows, optionally demonstrated by
 * a tutorial hand, that follows a single finger and scores its swipe from 0 to 1. Init starts the
 * fade-in, which hands over to the arrow loop. The prompt ends when a released swipe scores above
 * 0.1 or, outside tutorial mode, when the arrow loop times out. Ending reports the score, plays a
 * sound and particles, fades out, destroys the object and calls the end delegate.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class swipeGuide : TouchBasic
{
	public delegate void SwipeEndDelegate();

	private bool _isTutorial = false;

	private Transform _tutorialHand = null;

	private Transform _guide = null;
	private Transform _startPoint = null;
	private Transform _endPoint = null;

	private Transform[] _arrowsTransform = null;

	private const int numArrows = 4;

	private Vector3 _maxArrowScale = Vector3.one;

	private float _arrowPositionT = 0;

	private float _totalTime = 0;

	private float _totalFadeTime = 0.25f;

	/// <summary>
	/// -1 means no finger is tracked; only the first finger down is followed until the touch is
	/// reset.
	/// </summary>
	private int fingerID = -1;

	private float _targetRotation = 0;

	/// <summary>
	/// _touchPoints also holds the first touch, while _deltaMovement holds only move deltas, so it
	/// has one entry fewer.
	/// </summary>
	private List<Vector2> _touchPoints = new List<Vector2>();
	private List<Vector2> _deltaMovement = new List<Vector2>();

	private Color _color = Color.white;
	private Color _color2 = Color.white;

	private float overallAlpha = 0;

	protected SwipeEndDelegate _onSwipeEndDelegate = null;

	protected override void OnTouchBegan_Any(TouchData data)
	{
		//Only track one finger at a time
		if(fingerID != -1){
			return;
		}

		fingerID = data.fingerId;
		_touchPoints.Add(data.position);
	}

	protected override void OnTouchMoved_Any(TouchData data)
	{
		if(fingerID != data.fingerId){
			return;
		}

		// Moves shorter than about 0.32 are dropped so near-zero vectors don't skew the angle
		// averages.
		if(Vector2.SqrMagnitude(data.deltaPosition) < 0.1f)
		{
			return;
		}

		_touchPoints.Add(data.position);
		_deltaMovement.Add(data.deltaPosition);
	}

	protected override void OnTouchEnded_Any(TouchData data)
	{
		if(fingerID != data.fingerId){
			return;
		}

		_touchPoints.Add(data.position);
		_deltaMovement.Add(data.deltaPosition);

		// Fewer than two points give no direction, so tracking is cleared without scoring.
		if(_touchPoints.Count < 2)
		{
			fingerID = -1;
			_touchPoints.Clear();
			_deltaMovement.Clear();
			return;
		}

		float finalScore = CalculateScore();

		// A weak swipe is discarded and the player can try again while the arrows keep running.
		if(finalScore <= 0.1f){
			ResetTouch();
			return;
		}

		//End swipe coroutine and destroy arrow objects
		EndSwipe();
	}

	private void ResetTouch()
	{
		ForceEndTouch();
		fingerID = -1;
		_touchPoints.Clear();
		_deltaMovement.Clear();
	}

	public void Init(float width, float rotation, float totalTime, Camera touchCamera, Color color, Color color2, string rangerName, string rangerName2, SwipeEndDelegate onSwipeEnd, bool isTutorial)
	{
		_isTutorial = isTutorial;
		_onSwipeEndDelegate = onSwipeEnd;

		ResetTouch();

		_targetRotation = rotation;
		// Kept in 0 to 360 to match the angles CalculateScore measures: -90 becomes 270.
		if(_targetRotation < 0){
			_targetRotation += 360;
		}

		SetAssociatedCamera(touchCamera);

		_color = color;
		_color2 = color2;

		//Setting up rotation and such
		_guide = transform.Find("Guide");
		_tutorialHand = transform.Find("TutorialHand");

		_totalTime = totalTime;

		//Scalin guide
		float baseScale = width / 10;
		float arrowBaseScale = 0.1f;

		_guide.localScale = new Vector3(width, baseScale, 1);
		_guide.rotation = Quaternion.Euler(new Vector3(0, 0, rotation));

		_maxArrowScale = new Vector3(arrowBaseScale, 1, 1);
		// Full arrow scale is (0.12, 1.2, 1.2); the arrow update multiplies it by a factor of at
		// most about 0.81.
		_maxArrowScale *= 1.2f; //multiplier to make it go off screen, since I want to fill/stretch the guide bar

		//Getting start and end marker objects
		_startPoint = _guide.Find("start");
		_endPoint = _guide.Find("end");

		//Setting up arrow materials and such
		_arrowsTransform = new Transform[numArrows];
		for(int i = 0; i < numArrows; i++)
		{
			_arrowsTransform[i] = _guide.Find("arrow" + (i+1));
			_arrowsTransform[i].localScale = _maxArrowScale;

			string actualRangerName = rangerName;
			// Even indices (arrow1, arrow3) use rangerName2 and odd ones use rangerName, so the
			// two rangers' materials alternate along the bar.
			if(i % 2 == 0){
				actualRangerName = rangerName2;
			}

			string frontMatPath = "Materials/NewUI/SwipeGame/swipeArrowFront_" + actualRangerName;
			string backMatPath = "Materials/NewUI/SwipeGame/swipeArrowBack_" + actualRangerName;

			_arrowsTransform[i].Find("front").GetComponent<Renderer>().material = st.Utils.LoadMaterial(frontMatPath);
			_arrowsTransform[i].Find("back").GetComponent<Renderer>().material = st.Utils.LoadMaterial(backMatPath);
		}

		//Start some coroutines
		StartCoroutine("FadeUpCoroutine");

		//Last piece of setup is to deal with the tutorial hand object
		if(isTutorial){
			_tutorialHand.position = _startPoint.position;
			_tutorialHand.localRotation = Quaternion.identity;
			float handBaseScale = 2.5f * baseScale;
			_tutorialHand.localScale = new Vector3(handBaseScale, handBaseScale, handBaseScale);

			StartCoroutine(TutorialCoroutine());
		}else{
			newTutorialHand hand = _tutorialHand.GetComponent<newTutorialHand>();
			hand.HideTutorial();
		}
	}

	IEnumerator TutorialCoroutine()
	{
		float time = 0;
		float fadeTime = 0.3f;
		float swipeTime = 2f;
				
		//fade in
		time = 0;
		while(time < fadeTime)
		{
			time += Time.deltaTime;
			float percent = (float)time/(float)fadeTime;
					
			_tutorialAlpha = Mathf.Clamp(percent, 0, 1);
			st.Utils.SetAlpha(_tutorialHand.gameObject, _tutorialAlpha * overallAlpha, true);
					
			yield return null;
		}
		
		_tutorialHand.gameObject.SendMessage("Press");

		//swipe
		time = 0;
		while(time < swipeTime)
		{
			time += Time.deltaTime;
			float percent = (float)time/(float)swipeTime;
			percent = Mathf.Clamp(percent, 0, 1);

			percent = Mathf.SmoothStep(0,1,percent);

			_tutorialHand.position = Vector3.Lerp(_startPoint.position, _endPoint.position, percent);
			yield return null;
		}

		_tutorialHand.gameObject.SendMessage("Unpress");
				
		//fade out
		time = 0;
		while(time < fadeTime)
		{
			time += Time.deltaTime;
			float percent = (float)time/(float)fadeTime;
					
			_tutorialAlpha = 1 - Mathf.Clamp(percent, 0, 1);
			st.Utils.SetAlpha(_tutorialHand.gameObject, _tutorialAlpha * overallAlpha, true);
					
			yield return null;
		}

		_tutorialHand.position = _startPoint.position;
		yield return new WaitForSeconds(0.2f);

		// Each cycle is a 0.3 s fade in, a 2 s swipe, a 0.3 s fade out and a 0.2 s pause, then a
		// fresh copy of the coroutine repeats it.
		StartCoroutine(TutorialCoroutine());
	}

	IEnumerator MovingArrowCoroutine()
	{
		float time = 0;
		// Leaves room for the 0.25 s fade-out so the prompt closes at totalTime: a totalTime of 3
		// runs the arrows for 2.75 s.
		float timeTotal = _totalTime - _totalFadeTime;

		// In tutorial mode this never times out, so only a swipe scoring above 0.1 ends it.
		while(time <= timeTotal || _isTutorial)
		{
			time += Time.deltaTime;

			UpdateArrowScaleAndPosition();

			yield return null;
		}

		EndSwipe();
	}

	void EndSwipe()
	{
		// Both a scored release and the timeout call this, so the flag keeps the score from being
		// added twice.
		if(_hasEnded){
			return;
		}
		_hasEnded = true;

		// On timeout this scores whatever touch is in progress, or returns 0 if there is none,
		// which plays the miss sound.
		float finalScore = CalculateScore();

		// Sound tiers: above 0.8 great, above 0.5 good, above 0.05 okay, otherwise miss, and only
		// a miss skips the touch feedback.
		swipeGame.Instance.IncrementScore(finalScore);

		//Play sfx for end swipe
		if(finalScore > 0.8f)
		{
			AppController.Instance.TouchFeedback(false);
			SfxManager.Instance.PlaySound("Audio/BattleSfx_UI/swipe_complete_great", null, 1f);
		}else if(finalScore > 0.5f)
		{
			AppController.Instance.TouchFeedback(false);
			SfxManager.Instance.PlaySound("Audio/BattleSfx_UI/swipe_complete_good", null, 1f);
		}else if(finalScore > 0.05f)
		{
			AppController.Instance.TouchFeedback(false);
			SfxManager.Instance.PlaySound("Audio/BattleSfx_UI/swipe_complete_okay", null, 1f);
		}else{
			SfxManager.Instance.PlaySound("Audio/BattleSfx_UI/swipe_complete_miss", null, 1f);
		}

		//Spawn particles for end swipe
		SpawnSwipeEndParticles(finalScore);

		StopCoroutine("FadeUpCoroutine");
		StopCoroutine("MovingArrowCoroutine");

		StartCoroutine(FadeAwayCoroutine());
	}

	IEnumerator FadeUpCoroutine()
	{
		float time = 0;
		float fadeUpTime = 0.1f;

		while(time <= fadeUpTime)
		{
			time += Time.deltaTime;
			float percent = Mathf.Clamp((float)time/(float)fadeUpTime, 0, 1);

			overallAlpha = Mathf.Clamp(percent, 0, 1);
			st.Utils.SetAlpha(_guide.gameObject, overallAlpha, true);

			UpdateArrowScaleAndPosition();

			yield return null;
		}

		StartCoroutine("MovingArrowCoroutine");
	}

	private bool _hasEnded = false; //to make sure I don't end a swipe multiple times, even though I'm coroutining too much 

	private float _tutorialAlpha = 0;
	IEnumerator FadeAwayCoroutine()
	{
		StopCoroutine("TutorialCoroutine");
		StopCoroutine("FadeUpCoroutine");

		// The hand fades from wherever the tutorial cycle left it, so a hand partway through its
		// fade-in doesn't jump to full opacity.
		float startingTutorialAlpha = _tutorialAlpha;

		float time = 0;
		while(time <= _totalFadeTime)
		{
			time += Time.deltaTime;
			float percent = time/_totalFadeTime;

			percent = Mathf.Clamp(percent, 0, 1f);

			_tutorialAlpha = Mathf.Lerp(startingTutorialAlpha, 0, percent);
			st.Utils.SetAlpha(_tutorialHand.gameObject, _tutorialAlpha, true);

			overallAlpha = Mathf.Clamp(1 - percent, 0, 1);
			st.Utils.SetAlpha(_guide.gameObject, overallAlpha, true);

			UpdateArrowScaleAndPosition();

			yield return null;
		}

		// Destroy takes effect after this frame, so the delegate below still runs; it is called
		// without a null check, so Init needs a non-null one.
		GameObject.Destroy(gameObject);
		_onSwipeEndDelegate();
	}

	private const float _arrowPositionSpeed = 0.6f;

	void UpdateArrowScaleAndPosition()
	{
		// At 0.6 per second one arrow crosses the bar in about 1.67 s, and the modulo wraps it
		// back to the start.
		_arrowPositionT += Time.deltaTime * _arrowPositionSpeed;

		if(_arrowPositionT > 1){
			_arrowPositionT %= 1;
		}

		for(int i = 0; i < numArrows; i++)
		{
			// Arrows sit a quarter apart: with _arrowPositionT at 0.3 they are at 0.3, 0.55, 0.8
			// and 0.05.
			float t = _arrowPositionT + (float)i / numArrows;
			t %= 1;

			//scale is just based off t, but we make a cut off where it flips to max size for a bit
			float scale = t;
			float scaleCutOffThreashold = 0.8f;
			if(scale < scaleCutOffThreashold){
				// Example: t 0.4 gives percent 0.5 and scale 0.66, and at 0.8 the boost reaches
				// zero, so the curve joins scale = t there.
				float percent = (scaleCutOffThreashold - scale) / scaleCutOffThreashold;
				scale += (percent * scale * 1.3f); //done with just trial and error. this makes the cut off look just right
			}

			//pos
			Vector3 pos = Vector3.Lerp(_startPoint.position, _endPoint.position, t);
			_arrowsTransform[i].position = pos + new Vector3(0,0,-0.1f);
			_arrowsTransform[i].localScale = scale * _maxArrowScale;

			float alpha = 1;
			if(t > 0.9f){
				alpha = Mathf.Clamp((1-t) * 10, 0, 1);
			}
			st.Utils.SetAlpha(_arrowsTransform[i].gameObject, alpha * overallAlpha, true);
		}
	}

	//Calculate a score within 0 to 1 to see how close the swipe was to the guide bar, both in rotation and in positioning
	float CalculateScore()
	{
		if(fingerID == -1 || _touchPoints.Count < 2){
			return 0;
		}

		// Bar ends go to screen space to compare with the touch positions; converting them to
		// Vector2 later drops depth.
		Vector3 startPoint = _associatedCamera.WorldToScreenPoint(_startPoint.position);
		Vector3 endPoint = _associatedCamera.WorldToScreenPoint(_endPoint.position);

		//First look at average delta movement to see how close it was to the rotation
		Vector2 deltas = new Vector2();
		for(int i = 0; i < _deltaMovement.Count; i++){
			deltas += _deltaMovement[i];
		}
		deltas /= _deltaMovement.Count;
		deltas.Normalize();

		// Acos gives 0 to 180 degrees, and a negative y mirrors it, so a delta of (0, -1) becomes
		// 270.
		float rotation = Mathf.Acos(deltas.x) * Mathf.Rad2Deg;
		if(deltas.y < 0) rotation *= -1;
		if(rotation < 0) rotation += 360;

		float rotationDeltaSum = 0;
		for(int i = 0; i < _deltaMovement.Count; i++){
			float thisRotation = Mathf.Acos(_deltaMovement[i].normalized.x) * Mathf.Rad2Deg;
			if(_deltaMovement[i].y < 0) thisRotation *= -1;
			if(thisRotation < 0) thisRotation += 360;

			// Takes the smaller angle between the directions: 350 and 10 differ by 340, which
			// wraps to 20.
			float min = Mathf.Abs(rotation - thisRotation);
			if(min > 180){
				min = 360 - min;
			}

			rotationDeltaSum += min;
		}
		if(_deltaMovement.Count > 0){
			rotationDeltaSum /= _deltaMovement.Count;
		}

		//Then by distance from the line
		float firstToEnd = Vector2.Distance(_touchPoints[0], _touchPoints[_touchPoints.Count-1]);
		float distance = Vector2.Distance(startPoint, endPoint);

		Vector2 centerPoint = new Vector2();
		for(int i = 0; i < _touchPoints.Count; i++){
			centerPoint += _touchPoints[i];
		}
		if(_touchPoints.Count > 0){
			centerPoint /= _touchPoints.Count;
		}

		// Placement is judged from the centroid of all touch points, measured against the bar
		// segment.
		float pointLineDist = PointToLineSegmentDist(startPoint, endPoint, centerPoint);

		float rotationDiff = Mathf.Abs(rotation - _targetRotation);
		if(rotationDiff > 180){
			rotationDiff = 360 - rotationDiff;
		}

		float rotationCutOff = 5;
		float rotationMax = 55;
		// Full marks within 5 degrees, falling linearly to 0 at 60: a 32.5-degree miss scores 0.5.
		float rotationScore = Mathf.Clamp(rotationMax - (rotationDiff - rotationCutOff), 0, rotationMax) / rotationMax;

		float rotationAccuracyCutOff = 20;
		float rotationAccuracyMax = 120;
		// Mean spread of move directions around their average: 20 degrees or less scores 1, 80
		// scores 0.5, and 140 or more scores 0.
		float rotationAccuracyScore = Mathf.Clamp(rotationAccuracyMax - (rotationDeltaSum - rotationAccuracyCutOff), 0, rotationAccuracyMax) / rotationAccuracyMax;

		float distFromLineMax = distance * 0.7f; //uses the length of the guide bar
		// A first-to-last distance of 70% of the bar or more scores 1: a bar of 200 with a swipe
		// of 70 gives 0.5.
		float distFromLineScore = Mathf.Clamp(firstToEnd, 0, distFromLineMax) / distFromLineMax;

		float distFromLineAccuracyCutOff = distance * 0.2f;
		float distFromLineAccuracyMax = distance;
		// A centroid within 20% of the bar length scores 1, falling to 0 at 1.2 lengths: a bar of
		// 200 with a distance of 140 gives 0.5.
		float distFromLineAccuracyScore = Mathf.Clamp(distFromLineAccuracyMax - (pointLineDist - distFromLineAccuracyCutOff), 0, distFromLineAccuracyMax) / distFromLineAccuracyMax;

		return rotationScore * rotationAccuracyScore * distFromLineScore * distFromLineAccuracyScore;
	}

	float PointToLineSegmentDist(Vector2 line1, Vector2 line2, Vector2 point)
	{
		var dx = line2.x - line1.x;
		var dy = line2.y - line1.y;

		if ((dx == 0) && (dy == 0))
		{
			// It's a point not a line segment.
			return Vector2.Distance(point, line1);
		}


		// Projects the point onto the line as a fraction of the segment, and values outside 0 to 1
		// fall back to the nearer endpoint.
		var t = ((point.x - line1.x) * dx + (point.y - line1.y) * dy) / (dx * dx + dy * dy);

		if (t < 0)
		{
			return Vector2.Distance(point, line1);
		}

		if (t > 1)
		{
			return Vector2.Distance(point, line2);
		}

		var newPoint = new Vector2(line1.x + t * dx, line1.y + t * dy);
		return Vector2.Distance(point, newPoint);
	}

	void SpawnSwipeEndParticles(float score)
	{
		//Spawn a gameobject with a particle emitter on it
		var obj = st.Utils.Instantiate("Prefabs/BattlePrefabs/MiniGames/SwipeGuideEndParticles");
		obj.transform.position = _guide.position;
		obj.transform.rotation = _guide.rotation;
		obj.transform.localScale = _guide.localScale;

		var part = obj.GetComponent<ParticleSystem>();
		var main = part.main;
		main.startColor = _color;
		// A perfect swipe gives speed 0.3 and lifetime 0.7, and a zero score gives speed 0 and
		// lifetime 1.
		main.startSpeed = score * 0.3f;
		main.startLifetime = 1 - score * 0.3f;

		float particleAngle = -135 - _targetRotation;
		main.startRotation = Mathf.Deg2Rad * particleAngle;

		part.Play();

		// The count grows with the square of the score and is split between the two colours: 0.5
		// gives 64, or 32 each, while 0.9 gives 207, and integer halving emits 206.
		int numParticles = Mathf.RoundToInt(Mathf.Clamp(score * score * 256, 0, 256));
		part.Emit(numParticles/2);

		main.startColor = _color2;
		part.Emit(numParticles/2);

		var killTimer = obj.AddComponent<DeletionTimerComponent>();
		killTimer.StartCountdown(3f);
	}
}
