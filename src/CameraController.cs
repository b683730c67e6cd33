/*
 * Drives the main camera every frame. It starts from a base position and a look-at point, then
 * adds accelerometer tilt, a slow sine wobble, an optional viewport strafe and decaying tremors
 * before it writes the transform. The base values come from one of two sources. The first is an
 * idle drift that sways the position and glides the look point between rangers and enemies taken
 * from BattleScene. The second is a set of coroutines started by name, by the public transition,
 * follow and orbit methods, so that they can also be stopped by name. Starting any look-at,
 * position, follow or orbit move ends the idle drift, and TransitionToDefaultView resumes it half
 * a second after its move finishes.
 */
using UnityEngine;
using System.Collections;

public class CameraController : MonoBehaviour
{
	private static CameraController _instance;
	
	/// <summary>
	/// Rate of the accelerometer low-pass filter in Update: with 10 at 60 frames per second, each
	/// frame moves myAccel about a sixth of the way toward the new reading.
	/// </summary>
	public float smoothSpeed = 10f;

	private Vector3 myAccel = new Vector3();

	/// <summary>
	/// State of the idle sway. positionT only advances while the default view is active, so the
	/// sway picks up where it stopped.
	/// </summary>
	class DefaultPosition
	{
		public Vector3 positionCurrent;
		/// <summary>
		/// Peak sway on each axis: x swings both ways by up to 4, while y and z only rise, by up to
		/// 0.75 and 1.5.
		/// </summary>
		public Vector3 positionOffset = new Vector3(4f, 0.75f, 1.5f);
		public float positionT;
		/// <summary>
		/// Cap for the ramped speed. At 0.05 per second, positionT needs 20 seconds per half sine,
		/// so a full left-to-right sway takes about 40 seconds.
		/// </summary>
		public float maxPositionSpeed = 0.05f;
		public float currentPositionSpeed;
	};

	/// <summary>
	/// lastLookAT makes the idle look point alternate between rangers and enemies.
	/// lookAtTargetCurrent is the single point that every look path writes and that Update reads.
	/// </summary>
	class DefaultLookAt
	{
		public enum LookAtType{
			LOOK_AT_RANGER,
			LOOK_AT_BOSS,
			LOOK_AT_FODDER,
			LOOK_AT_INVALID
		}
		/// <summary>
		/// A point ahead of the start-up camera, which TransitionToDefaultView turns back to.
		/// </summary>
		public Vector3 lookAtTargetOriginal;

		public Vector3 lookAtTargetStart;
		public Vector3 lookAtTargetCurrent;
		public Vector3 lookAtTargetEnd;
		public float lookAtT;

		public bool hasLookAtTarget;
		/// <summary>
		/// At 0.125 per second, each idle glide between two targets lasts 8 seconds.
		/// </summary>
		public float currentLookAtSpeed = 0.125f;
		public LookAtType lastLookAT = LookAtType.LOOK_AT_INVALID;
	};

	private DefaultPosition _defaultPosition = new DefaultPosition();
	private DefaultLookAt _defaultLookAt = new DefaultLookAt();

	/// <summary>
	/// Every running tremor coroutine adds to this during a frame, and it is cleared after the next
	/// Update applies it, so overlapping tremors add up.
	/// </summary>
	private Vector3 _combinedTremorOffset = Vector3.zero;

	/// <summary>
	/// Offsets for the end views: the camera offset from the boss position, and a lift above the
	/// current look point.
	/// </summary>
	private Vector3 _deadBossViewOffset = new Vector3(-4f, 0.75f, -1f);
	private Vector3 _deadBossViewLookAt = new Vector3(0f, 0.6f, 0f);

	private Vector3 _endViewOffset = new Vector3(0f, 1f, 0);

	private Camera _camera;
	private Vector3 _position;

	private Vector3 _accelOffset;
	private Vector3 _dynamicPositionOffset;
	/// <summary>
	/// True while the idle drift owns _position and the look point; either stop helper clears it.
	/// </summary>
	private bool _isInDefaultPosition;
	/// <summary>
	/// Centre of the idle sway: the camera position captured in Init.
	/// </summary>
	private Vector3 _originalDefaultPosition;

	private Vector3 _viewportStrafeOffset;

	/// <summary>
	/// Random start phases set in Init keep the sine waves of the axes out of step. The speeds are
	/// in radians per second.
	/// </summary>
	private Vector3 _wobble_positionPhase;
	private Vector3 _wobble_positionSpeed;
	private Vector2 _wobble_lookAtPhase;
	private Vector2 _wobble_lookAtSpeed;

	/// <summary>
	/// Current wobble strength, eased in Update toward the matching target field that
	/// SetWobbleTarget or the settings calls set.
	/// </summary>
	private float _wobble_positionMagnitude;
	private float _wobble_lookAtMagnitude;

	private float _wobble_positionTarget;
	private float _wobble_lookAtTarget;

	private bool _isBattle;
	private bool _isInited;

    /// <summary>
    /// Every transition restores this field of view, except the ranger select view, which overrides
    /// it straight afterward.
    /// </summary>
    private float _defaultFOV = 63;

    private float _startingFOV = 63;
    private float _targetFOV = 63;
    private float _fovTransitionTime = 1f;
    
	/// <summary>
	/// Finds the component on first use and caches it. With none in the scene it logs and returns
	/// null, and it searches again on every later call.
	/// </summary>
	public static CameraController Instance {
		get {
			if (_instance == null) {
				_instance = FindObjectOfType<CameraController> ();
			}
			
			if (_instance == null) {
				Debug.Log ("No CameraController Script in scene! tried to get an Instance of it");
			}
			
			return _instance;
		}
	}


	/// <summary>
	/// Both settings calls fade the wobble out. They differ only in _isBattle, which flips the
	/// vertical tilt, scales the tilt with distance, drops the tilt on the look point and keeps the
	/// camera at a y of 0.2 or above.
	/// </summary>
	public void SetComicSettings() {
		Init ();

		_wobble_positionTarget = 0f;
		_wobble_lookAtTarget = 0f;

		_isBattle = false;
    }

	public void SetBattleSettings() {
		Init ();
		_wobble_positionTarget = 0f;
		_wobble_lookAtTarget = 0f;
		_isBattle = true;
	}

	void Awake()
	{
		Init ();
	}

	/// <summary>
	/// Guarded so that Awake and both settings calls can each invoke it. It needs
	/// CameraInstance_Main in the scene and takes the Camera from that object.
	/// </summary>
	void Init () {
		if (_isInited) {
			return;
		}
		_isInited = true;
		_camera = CameraInstance_Main.Instance.GetCamera ();
		

		_accelOffset.Set (0, 0, 0);
		_dynamicPositionOffset.Set (0, 0, 0);
		_viewportStrafeOffset = Vector3.zero;

		_position = _camera.transform.position;

		// The original look point lies along the camera's forward direction, at the camera's
		// distance from the world origin: a camera at (0,3,-4) looks at a point 5 units ahead.
		float d = _position.magnitude;

		_defaultLookAt.lookAtTargetOriginal = _camera.transform.position + d * _camera.transform.forward;

		_originalDefaultPosition = _position;

		_defaultPosition.positionCurrent = _position;

		// lookAtTargetCurrent is still zero here, so the first idle glide starts from the world
		// origin.
		StartDefaultView ();

		_wobble_positionPhase = new Vector3(Random.value, Random.value, Random.value);
		_wobble_positionSpeed = new Vector3(0.35f, 0.25f, 0.15f);

		_wobble_lookAtPhase = new Vector2(Random.value, Random.value);
		_wobble_lookAtSpeed = new Vector2 (0.25f, 0.20f);
	}

	/// <summary>
	/// Frames the live rangers by their average position and their spread in z. With no rangers,
	/// the average stays zero and the seeds of -1000 and +1000 make the depth 2000.
	/// </summary>
	public void TransitionToRangerSelectView(float time) {
		float mid_min = 2.5f;

		Vector3 rangerPos = Vector3.zero;
		float maxZ = -1000f;
		float minZ = +1000f;
		for (int i = 0; i < BattleScene.Instance._rangers_live.Count; i++) {
			Vector3 p = BattleScene.Instance._rangers_live[i].transform.position;
			rangerPos += p;
			if (p.z > maxZ) {
				maxZ = p.z;
			}
			if (p.z < minZ) {
				minZ = p.z;
			}
		}

		if (BattleScene.Instance._rangers_live.Count > 0) {
			rangerPos /= BattleScene.Instance._rangers_live.Count;	
		}
		float essential_depth = Mathf.Max(mid_min, Mathf.Abs(maxZ-minZ));

		// After the overrides, only the centroid's z survives in _l, which becomes (0.5, 0.75,
		// centroid z) and is passed as the new position. _p, one unit above the centroid, is
		// passed as the look point.
		Vector3 _c = rangerPos;
		
		Vector3 _p = _c + Vector3.up;
		Vector3 _l = _c + new Vector3(essential_depth,0.5f*essential_depth);
		_l.x = 0.5f;

		_l.y = 0.75f;

		// TransitionView restores the default field of view. The TransitionFOV call below replaces
		// that coroutine, so this order has to stay.
		TransitionView(_p, _l, time, 0f);

		float essential_min = mid_min;
		float essential_max = 7f;

		// A depth of 2.5 or less gives a field of view of 52, and 7 or more gives 100. A depth of
		// 4.75 gives a lerpT of 0.5 and a field of view of 76.
		float lerpT = Mathf.Clamp((essential_depth-essential_min)/(essential_max-essential_min),0f,1f);
		float target_fov = Mathf.Lerp (52f, 100f, lerpT);
		TransitionFOV (target_fov, time);
	}

	/// <summary>
	/// Strafe and tremor offsets are added to both the camera and the look point, so they move the
	/// view sideways without turning it.
	/// </summary>
	void Update()
	{

		if (_isInDefaultPosition) {
			UpdateDefaultPosition ();
			UpdateDefaultLookAt ();
		} else {
			// Resetting the speed makes the sway restart from rest and ramp up again once the
			// default view resumes.
			_defaultPosition.currentPositionSpeed = 0;
		}


		// Closes about deltaTime of the remaining gap each frame, so the wobble fades in or out
		// over a few seconds.
		_wobble_positionMagnitude = Mathf.Lerp (_wobble_positionMagnitude, _wobble_positionTarget, Time.deltaTime);
		_wobble_lookAtMagnitude = Mathf.Lerp (_wobble_lookAtMagnitude, _wobble_lookAtTarget, Time.deltaTime);

		
		myAccel = Vector3.Lerp(myAccel, Input.acceleration, smoothSpeed * Time.deltaTime);
		
		// The distance to the look point scales the wobble, and in battle the tilt, so a camera
		// that is farther away moves more.
		float magnitude = (_position - _defaultLookAt.lookAtTargetCurrent).magnitude;

		Vector3 cameraPositionFinal = _position + GetStrafeOffset () + GetShakyPositionOffset(magnitude) + GetAccelPositionOffset(magnitude) + _combinedTremorOffset;
		if (_isBattle) {
			cameraPositionFinal.y = Mathf.Max (0.2f, cameraPositionFinal.y);
		}
    	_camera.transform.position = cameraPositionFinal;
		_camera.transform.LookAt (_defaultLookAt.lookAtTargetCurrent + GetStrafeOffset () + GetShakyLookAtOffset (magnitude)  + GetAccelLookatOffset (magnitude) + _combinedTremorOffset);
		
		// Tremor coroutines resume after Update and refill the sum for the next frame.
		_combinedTremorOffset = Vector3.zero;
	}

	/// <summary>
	/// Restarts the idle glide from the current look point, so resuming does not jump.
	/// </summary>
	void StartDefaultView () {
		_defaultLookAt.lookAtTargetStart = _defaultLookAt.lookAtTargetCurrent;
		_defaultLookAt.lookAtT = 0;

		_isInDefaultPosition = true;
	}

	void EndDefaultView ()
	{
		_isInDefaultPosition = false;
	}

	void UpdateDefaultPosition ()
	{
		// The speed ramps from zero up to the cap over one second, then stays there.
		_defaultPosition.currentPositionSpeed += Time.deltaTime * _defaultPosition.maxPositionSpeed;
		_defaultPosition.currentPositionSpeed = Mathf.Clamp (_defaultPosition.currentPositionSpeed, 0, _defaultPosition.maxPositionSpeed);
		_defaultPosition.positionT += _defaultPosition.currentPositionSpeed * Time.deltaTime;
		float t = Mathf.Sin (_defaultPosition.positionT * Mathf.PI);

		float x = _defaultPosition.positionOffset.x * t;
		// Using |t| keeps the height and depth offsets non-negative, so the camera rises and moves
		// in z on both sides of the sway.
		float y = _defaultPosition.positionOffset.y * Mathf.Abs (t);
		float z = _defaultPosition.positionOffset.z * Mathf.Abs (t);

		_defaultPosition.positionCurrent = _originalDefaultPosition + new Vector3(x,y,z);
		_position = _defaultPosition.positionCurrent;
	}

	private void UpdateDefaultLookAt()
	{
		if (!_defaultLookAt.hasLookAtTarget) {
			PickLookAtTarget ();
		}

		// The += inside Min advances and clamps in a single step.
		_defaultLookAt.lookAtT = Mathf.Min (1, _defaultLookAt.lookAtT += _defaultLookAt.currentLookAtSpeed * Time.deltaTime);
		float t = Mathf.SmoothStep (0, 1, _defaultLookAt.lookAtT);
		_defaultLookAt.lookAtTargetCurrent = Vector3.Lerp (_defaultLookAt.lookAtTargetStart, _defaultLookAt.lookAtTargetEnd, t);


		// Clearing the flag makes the next frame pick a new target, starting from where this glide
		// ended.
		if (_defaultLookAt.lookAtT >= 1) {
			_defaultLookAt.hasLookAtTarget = false;
			_defaultLookAt.lookAtT = 0;
		}
	}

	/// <summary>
	/// After a ranger, or when no ranger is live, this tries bosses (one or more), then fodder
	/// (more than one), and otherwise falls back to rangers. Both enemy branches record
	/// LOOK_AT_BOSS, so the next pick goes back to rangers.
	/// </summary>
	void PickLookAtTarget()
	{
		if (BattleScene.Instance == null) {
			return;
		}

        System.Collections.Generic.List<GameObject> enemyArray;

		if (_defaultLookAt.lastLookAT == DefaultLookAt.LookAtType.LOOK_AT_RANGER || BattleScene.Instance._rangers_live.Count == 0) {
            if (BattleScene.Instance._bossEnemies.Count >= 1) {
                enemyArray = BattleScene.Instance._bossEnemies;
                _defaultLookAt.lastLookAT = DefaultLookAt.LookAtType.LOOK_AT_BOSS;
            } else if (BattleScene.Instance._foderEnemies.Count > 1){
                enemyArray = BattleScene.Instance._foderEnemies;
                _defaultLookAt.lastLookAT = DefaultLookAt.LookAtType.LOOK_AT_BOSS;
            } else {
                enemyArray = BattleScene.Instance._rangers_live;
                _defaultLookAt.lastLookAT = DefaultLookAt.LookAtType.LOOK_AT_RANGER;
            }
		} else {
			enemyArray = BattleScene.Instance._rangers_live;
			_defaultLookAt.lastLookAT = DefaultLookAt.LookAtType.LOOK_AT_RANGER;
		}

		// With nothing to look at, the flag stays false and the glide replays its old endpoints
		// until targets appear.
		if (enemyArray.Count == 0) {
			return;
		}

		// Random.Range with int bounds leaves out the upper bound.
		int i = Random.Range (0, enemyArray.Count);

		_defaultLookAt.lookAtTargetStart = _defaultLookAt.lookAtTargetCurrent;
		_defaultLookAt.lookAtTargetEnd = enemyArray [i].transform.position;
		// The end point is half of the target's position, which pulls the look point toward the
		// world origin: an enemy at (6,0,10) gives (3,0,5).
		_defaultLookAt.lookAtTargetEnd *= 0.5f;
		_defaultLookAt.hasLookAtTarget = true;
	}

	/// <summary>
	/// Reads the tilt with a bias of 0.3 on y, clamps each axis to ±0.6 and applies it along the
	/// camera's up and right; outside battle the y direction is reversed. In battle, the distance,
	/// clamped to 3..12, maps linearly onto a scale of 0.4..2.0: a distance of 7.5 gives a scale of
	/// 1.2.
	/// </summary>
	Vector3 GetAccelPositionOffset(float magnitude) {
		float start_direction = -1f;
		
		if (_isBattle) {
			start_direction = 1f;
		}
		
		float testY = start_direction * Mathf.Clamp(myAccel.y+0.3f,-0.6f,0.6f);
		float testX = Mathf.Clamp(myAccel.x,-0.6f,0.6f);
		
		Vector3 zVector = _camera.transform.up * testY;
		Vector3 xVector = _camera.transform.right * testX;
		
		Vector3 testVector = xVector + zVector;
		
		float z_magnitude = 1f;
		if (_isBattle) {
			z_magnitude = Mathf.Clamp(magnitude,3f,12f);
			z_magnitude -= 3f;
			z_magnitude /= 9f;
			z_magnitude = 0.4f + 1.6f * z_magnitude;
		}
		
		return z_magnitude * testVector;
	}
	
	/// <summary>
	/// Uses the same tilt vector as the position offset, scaled by 0.6 outside battle and by zero
	/// in battle, so in battle the tilt only moves the camera.
	/// </summary>
	Vector3 GetAccelLookatOffset(float magnitude) {
		float start_direction = -1f;
		
		if (_isBattle) {
			start_direction = 1f;
		}
		
		float testY = start_direction * Mathf.Clamp(myAccel.y+0.3f,-0.6f,0.6f);
		float testX = Mathf.Clamp(myAccel.x,-0.6f,0.6f);
		
		Vector3 zVector = _camera.transform.up * testY;
		Vector3 xVector = _camera.transform.right * testX;
		
		Vector3 testVector = xVector + zVector;
		
		float l_magnitude = 0.6f;
		if (_isBattle) {
			l_magnitude = 0f;
		}
		
		return l_magnitude * testVector;

	}

	/// <summary>
	/// Needs a Camera on this same GameObject. Projects the look point into viewport coordinates,
	/// shifts it and projects it back. The viewport z is the depth, so a strafe with zero z moves
	/// the point sideways or vertically at the same distance.
	/// </summary>
	private Vector3 GetStrafeOffset()
	{
		if (!gameObject.GetComponent<Camera>()) {
			Debug.LogError ("Can't apply LookAtOffset to camera controller because its not attached to a camera...");
			return Vector3.zero;
		}

		// Skips both projections when no strafe is set.
		if (_viewportStrafeOffset == Vector3.zero) {
			return Vector3.zero;
		}

		//Get The Locked On Enemy's position in the viewport
		Vector3 enemyLocation = gameObject.GetComponent<Camera> ().WorldToViewportPoint (_defaultLookAt.lookAtTargetCurrent);

		//add the offset strafe in viewport coord
		Vector3 offsetLocation = enemyLocation + _viewportStrafeOffset;

		//convert the viewport coords back to world
		Vector3 viewportLookAtPoint = gameObject.GetComponent<Camera> ().ViewportToWorldPoint (offsetLocation);

		Vector3 finalOffset = viewportLookAtPoint - _defaultLookAt.lookAtTargetCurrent;
		
		return finalOffset;
	}

	/// <summary>
	/// The phases grow without bound, and the sines keep the output periodic. The amplitudes on
	/// this object's local axes are 1, 0.3 and 0.2 before scaling by the wobble strength and the
	/// distance.
	/// </summary>
	private Vector3 GetShakyPositionOffset(float magnitude)
	{
		_wobble_positionPhase.x += Time.deltaTime * _wobble_positionSpeed.x;
		_wobble_positionPhase.y += Time.deltaTime * _wobble_positionSpeed.y;
		_wobble_positionPhase.z += Time.deltaTime * _wobble_positionSpeed.z;

		float x = Mathf.Sin(_wobble_positionPhase.x) * 1;
		float y = Mathf.Sin(_wobble_positionPhase.y) * 0.3f;
		float z = Mathf.Sin(_wobble_positionPhase.z) * 0.2f;

		Vector3 offset = _wobble_positionMagnitude * magnitude * new Vector3 (x, y, z);

		return gameObject.transform.rotation * offset;
	}

	/// <summary>
	/// The look wobble moves only across the view, with an amplitude of 0.5 on local x and y.
	/// </summary>
	private Vector3 GetShakyLookAtOffset(float magnitude)
	{
		_wobble_lookAtPhase.x += Time.deltaTime * _wobble_lookAtSpeed.x;
		_wobble_lookAtPhase.y += Time.deltaTime * _wobble_lookAtSpeed.y;

		float x = Mathf.Sin (_wobble_lookAtPhase.x) * 0.5f;
		float y = Mathf.Sin (_wobble_lookAtPhase.y) * 0.5f;

		Vector3 offset = _wobble_lookAtMagnitude * magnitude * new Vector3 (x, y, 0);

		return gameObject.transform.rotation * offset;
	}

	/// <summary>
	/// Each call starts an independent coroutine, so tremors overlap and add up. StopAllCoroutines
	/// in the end views cancels them.
	/// </summary>
	public void Tremor(float magnitude = 1f, float duration = 1f, int numTremors = 5) {
		AppController.Instance.TouchFeedback(false);

		StartCoroutine (TremorCoroutine (magnitude, duration, numTremors));
	}

	IEnumerator TremorCoroutine(float magnitude, float duration, int numTremors) 
	{		
		Vector3 direction = GenerateTremorDirection ();

			
		float time = 0;
		while (time < duration) {
			time += Time.deltaTime;
						
			float t = Mathf.Clamp (time / duration, 0f, 1f);
			
			// Runs numTremors full sine cycles over the duration, for example 5 cycles in 1
			// second, while the linear damping fades the amplitude to zero at the end.
			float offsetT = Mathf.Sin (t * numTremors * 2 * Mathf.PI);
				
			float dampening = 1 - t;

			_combinedTremorOffset += direction * magnitude * offsetT * dampening;

			yield return null;
		}
	}

	/// <summary>
	/// Picks a random direction in the local x-y plane, normalizes it to unit length and rotates it
	/// into world space.
	/// </summary>
	Vector3 GenerateTremorDirection() {
		float x = Random.Range (-1f, 1f);
		float y = Random.Range (-1f, 1f);
		Vector3 randomOffset = new Vector3 (x, y, 0);
		randomOffset.Normalize ();

		return gameObject.transform.rotation * randomOffset;
	} 

	public Vector3 GetCurrentPosition() {
		return _camera.transform.position;
	}

	public Vector3 GetCurrentLookAtTarget() {
		return _defaultLookAt.lookAtTargetCurrent;
	}
	
	

	/// <summary>
	/// Returns to the saved start-up look point and the last idle sway position. isDefault resumes
	/// the idle drift after the move.
	/// </summary>
	public void TransitionToDefaultView(float time)
	{
		TransitionView (_defaultLookAt.lookAtTargetOriginal, _defaultPosition.positionCurrent, time, 0, true);
	}

	/// <summary>
	/// The camera goes to the boss position plus a fixed offset and looks slightly above the
	/// current look point.
	/// </summary>
	public void TransitionToDeadBossView(float time, Vector3 bossPosition) {
		TransitionToEndView (time, bossPosition+_deadBossViewOffset, GetCurrentLookAtTarget()+_deadBossViewLookAt);
	}

	public void TransitionToEndView(float time)
	{
		TransitionToEndView (time, GetCurrentPosition()+_endViewOffset, GetCurrentLookAtTarget());
	}

	/// <summary>
	/// StopAllCoroutines also ends tremors, follows, orbits and any pending change of field of view
	/// before the two new transitions start. The wobble then fades up to its end-view strength.
	/// </summary>
	void TransitionToEndView(float time, Vector3 finalPosition, Vector3 _deadBossViewLookAt) {
		StopAllCoroutines ();
		
		TransitionPosition (finalPosition, time);
		TransitionLookAt (_deadBossViewLookAt, time);
		
		SetWobbleTarget (0.1f, 0.2f);
	}

	public void SetWobbleTarget(float lookAtWobble, float positionWobble)
	{
		_wobble_lookAtTarget = lookAtWobble;
		_wobble_positionTarget = positionWobble;
	}

	/// <summary>
	/// These fields carry the arguments to the strafe coroutine, which takes none because it is
	/// started by name.
	/// </summary>
	private Vector3 _s_targetOffset;
	private float _s_transitionTimeTotal;
	
	public void TransitionStrafeOffset(Vector3 viewportStrafe, float time)
	{
		_s_targetOffset = viewportStrafe;
		_s_transitionTimeTotal = time;

		// Coroutines started by name can only be stopped by name, so each transition restarts its
		// coroutine this way, which drops any run in progress.
		StopCoroutine("TransitionStrafeOffsetCameraCoroutine");
		StartCoroutine("TransitionStrafeOffsetCameraCoroutine");

        TransitionFOV(_defaultFOV, time);
    }

	/// <summary>
	/// Shared inputs for the look-at, position and return-to-default coroutines, which read them
	/// every frame.
	/// </summary>
	private Vector3 _t_lookAtTarget;
	private Vector3 _t_positionTarget;
	private float _t_positionTimeTotal;
	private float _t_lookAtTimeTotal;
	/// <summary>
	/// Bows the path in z: with a value of 1, the midpoint of the move sits one unit off the
	/// straight line.
	/// </summary>
	private float _t_zOffset;

	public void TransitionLookAt(Vector3 newLookAt, float time)
	{
		_t_lookAtTarget = newLookAt;
		_t_lookAtTimeTotal = time;

		//setup the transition to lookat
		StopLookAtCoroutines ();
		StartCoroutine ("TransitionLookatCameraCoroutine");

        TransitionFOV(_defaultFOV, time);
    }

	public void TransitionPosition(Vector3 newPosition, float time)
	{
		_t_positionTarget = newPosition;
		_t_positionTimeTotal = time;
		_t_zOffset = 0;

		// Stopping the position coroutines also ends the idle drift and cancels a pending return
		// to it.
		StopPositionCoroutines ();
		StartCoroutine ("TransitionPositionCameraCoroutine");

        TransitionFOV(_defaultFOV, time);
    }

    public void TransitionFOV(float targetFOV, float time)
    {
        // Starting from the current field of view lets a new transition take over midway without a
        // jump. A time of zero or less skips the loop and snaps to the target.
        _startingFOV = _camera.fieldOfView;
        _targetFOV = targetFOV;
        _fovTransitionTime = time;

        StopCoroutine("TransitionFOVCoroutine");
        StartCoroutine("TransitionFOVCoroutine");
    }

    IEnumerator TransitionFOVCoroutine()
    {
        float time = 0;
        while (time < _fovTransitionTime)
        {
            time += Time.deltaTime;
            float t = Mathf.Clamp(time / _fovTransitionTime, 0, 1);
            t = Mathf.SmoothStep(0, 1, t);

            _camera.fieldOfView = Mathf.Lerp(_startingFOV, _targetFOV, t);

            yield return null;
        }
        _camera.fieldOfView = _targetFOV;
    }

    public void TransitionView(Vector3 newLookAt, Vector3 newPosition, float time, float zOffset = 0f, bool isDefault = false)
	{
		_t_lookAtTarget = newLookAt;
		_t_positionTarget = newPosition;
		_t_positionTimeTotal = time;
		_t_lookAtTimeTotal = time;
		_t_zOffset = zOffset;
		

		//setup the transition to lookat
		StopLookAtCoroutines ();
		StartCoroutine ("TransitionLookatCameraCoroutine");
		
		StopPositionCoroutines ();
		StartCoroutine ("TransitionPositionCameraCoroutine");
		
		// Started after StopPositionCoroutines, so it is not cancelled at once. It waits for the
		// move time plus 0.5 seconds, then resumes the idle drift.
		if (isDefault) {
			StartCoroutine ("TransitioningToDefaultView");
		}

        TransitionFOV(_defaultFOV, time);
    }

	private GameObject _f_followTarget;
	private Vector3 _f_targetOffset;
	private float _f_lockOnTime;
	private float _f_followDuration;

	/// <summary>
	/// Keeps the look point on the target plus the offset for followDuration seconds, or until
	/// stopped if followDuration is negative. Over lockOnTime, a shrinking offset eases the view
	/// from where it was onto the target.
	/// </summary>
	public void followTarget(GameObject target, Vector3 offset, float lockOnTime, float followDuration)
	{
		_f_followTarget = target;
		_f_targetOffset = offset;
		_f_lockOnTime = lockOnTime;
		_f_followDuration = followDuration;

		StopLookAtCoroutines ();
		StartCoroutine ("FollowTargetCameraCoroutine");
	}

	private float _o_orbitTime;
	private Vector3 _o_orbitPoint;
	private Vector3 _o_startPosition;
	private Vector3 _o_targetPosition;

	/// <summary>
	/// Moves the camera from its current base position to targetPosition around orbitPoint, turning
	/// the direction by slerp while the radius changes linearly.
	/// </summary>
	public void orbit(Vector3 orbitPoint, Vector3 targetPosition, float orbitTime) {
		_o_orbitTime = orbitTime;
		_o_orbitPoint = orbitPoint;
		_o_startPosition = _position;
		_o_targetPosition = targetPosition;

		StopPositionCoroutines ();
		StartCoroutine ("OrbitCameraCoroutine");

        TransitionFOV(_defaultFOV, orbitTime);
    }

	/// <summary>
	/// Both stop helpers also end the idle drift, so the drift does not overwrite values that
	/// another move is now controlling.
	/// </summary>
	public void StopLookAtCoroutines()
	{
		StopCoroutine ("TransitionLookatCameraCoroutine");
		StopCoroutine ("FollowTargetCameraCoroutine");

		EndDefaultView ();
	}

	public void StopPositionCoroutines()
	{
		StopCoroutine ("TransitioningToDefaultView");
		StopCoroutine ("TransitionPositionCameraCoroutine");
		StopCoroutine ("OrbitCameraCoroutine");

		EndDefaultView ();
	}

	IEnumerator TransitioningToDefaultView () {
		float time = 0;
		while (time < _t_positionTimeTotal+0.5f) {
			time += Time.deltaTime;
			
			yield return null;
		}

		StartDefaultView ();
	}
	
	IEnumerator TransitionStrafeOffsetCameraCoroutine()
	{
		float time = 0;
		Vector3 startingStrafeOffset = _viewportStrafeOffset;
		while (time < _s_transitionTimeTotal) {
			time += Time.deltaTime;
			
			float t = time / _s_transitionTimeTotal;
			t = Mathf.Clamp (t, 0, 1);
			
			//also clamp parametric value with smoothstep
			t = Mathf.SmoothStep (0, 1, t);

			_viewportStrafeOffset = Vector3.Lerp (startingStrafeOffset, _s_targetOffset, t);
			
			yield return null;
		}
		// Needed when the time is zero or less and the loop never runs.
		_viewportStrafeOffset = _s_targetOffset;
	}

	IEnumerator TransitionLookatCameraCoroutine()
	{
		float time = 0;
		// Starts from the current look point, whichever path last wrote it.
		Vector3 startLookat = _defaultLookAt.lookAtTargetCurrent;
		while (time < _t_lookAtTimeTotal) {
			time += Time.deltaTime;
			
			float t = time / _t_lookAtTimeTotal;
			t = Mathf.Clamp (t, 0, 1);
			
			//also clamp parametric value with smoothstep
			t = Mathf.SmoothStep (0, 1, t);
			
			_defaultLookAt.lookAtTargetCurrent = Vector3.Lerp (startLookat, _t_lookAtTarget, t);
			
			yield return null;
		}
		_defaultLookAt.lookAtTargetCurrent = _t_lookAtTarget;
	}

	IEnumerator TransitionPositionCameraCoroutine () {
		
		float time = 0;
		
		Vector3 startPosition = _position;
		while (time < _t_positionTimeTotal) {
			time += Time.deltaTime;

			float t = time / _t_positionTimeTotal;
			t = Mathf.Clamp (t, 0, 1);
			float smoothT = Mathf.SmoothStep (0, 1, t);
			_position = Vector3.Lerp (startPosition, _t_positionTarget, smoothT);
			
			if (_t_zOffset != 0f) {
				// Uses the raw t rather than the smoothed one, so the bow peaks at half the time.
				float zCurve = _t_zOffset * Mathf.Sin (t * Mathf.PI);
				_position.z += zCurve;
			}
			yield return null;
		}
		_position = _t_positionTarget;
	}

	IEnumerator FollowTargetCameraCoroutine () {
		if (!_f_followTarget) {
			yield break;
		}

		// The gap between the target and the current look point. It is added back and shrunk to
		// zero, so the lock-on eases in.
		Vector3 startingLookatOffset = _f_followTarget.transform.position + _f_targetOffset - _defaultLookAt.lookAtTargetCurrent;
		
		float time = 0;
		while ((_f_followTarget && time < _f_followDuration) || _f_followDuration < 0 ) {
			
			_defaultLookAt.lookAtTargetCurrent = _f_followTarget.transform.position + _f_targetOffset;
			
			time += Time.deltaTime;
			// A lockOnTime of zero makes t infinite, which clamps to 1, so the view snaps at once.
			float t = time / _f_lockOnTime;
			t = Mathf.Clamp (t, 0, 1);
			
			//also clamp parametric value with smoothstep
			if (t < 1) {
				t = Mathf.SmoothStep (0, 1, t);
				
				Vector3 offset = Vector3.Lerp (startingLookatOffset, Vector3.zero, t);
				
				
				_defaultLookAt.lookAtTargetCurrent += offset;
				
			}
			yield return null;
		}
	}

	IEnumerator OrbitCameraCoroutine () {

		Vector3 startingVector = _o_startPosition - _o_orbitPoint;
		Vector3 endingVector = _o_targetPosition - _o_orbitPoint;

		Vector3 normStartingVec = startingVector.normalized;
		Vector3 normEndingVec = endingVector.normalized;

		float startingDist = startingVector.magnitude;
		float endingDist = endingVector.magnitude;

		Quaternion startRotation = Quaternion.LookRotation (normStartingVec);
		Quaternion targetRotation = Quaternion.LookRotation (normEndingVec);

		// The rotation that carries the start direction onto the end direction. Slerping from
		// identity turns the offset by the matching fraction each frame.
		Quaternion totalChangeInRotation = targetRotation * Quaternion.Inverse (startRotation);

		float time = 0;
		while (time < _o_orbitTime) {
			time += Time.deltaTime;
			
			float t = time / _o_orbitTime;
			t = Mathf.Clamp (t, 0, 1);
			
			Quaternion angleSoFar = Quaternion.Slerp (Quaternion.identity, totalChangeInRotation, t);

			// A radius going from 4 to 6 is 5 at half time.
			float lerpedMag = Mathf.Lerp (startingDist, endingDist, t);

			Vector3 currentVecLength = normStartingVec * lerpedMag;
			_position = (angleSoFar * currentVecLength) + _o_orbitPoint;

			yield return null;
		}
		// Sets the exact end point after the loop, including when orbitTime is zero or less.
		Vector3 finalVecLength = normStartingVec * endingDist;
		Vector3 finalVec = totalChangeInRotation * finalVecLength;
		_position = finalVec + _o_orbitPoint;

	}
}
