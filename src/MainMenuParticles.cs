/*
 * Draws a ribbon of particles along a moving sine wave behind the main menu. Update moves this
 * object to random points on the curve and emits one particle at each. LateUpdate then pulls every
 * live particle back toward the same curve and adds a sideways drift. Wave phase, length and
 * height advance over time, and both passes read them through GetYFromT, so emission and steering
 * follow one shape. SetMovementDelta adds a sideways push that fades each frame and can flip the
 * drift direction. Both passes do nothing while UIManager reports a blocking view.
 */
using UnityEngine;

public class MainMenuParticles : MonoBehaviour {

    private static MainMenuParticles _instance;
    /// <summary>
    /// Finds the component with FindObjectOfType on first access and caches it. If none exists, it
    /// logs a message and returns null, and it searches again on every later access.
    /// </summary>
    public static MainMenuParticles Instance
    {
        get
        {
            if(_instance == null)
            {
                _instance = GameObject.FindObjectOfType<MainMenuParticles>();
            }

            if(_instance == null)
            {
                Debug.Log ("No MainMenuParticles Script in scene! tried to get an Instance of it");
            }

            return _instance;
        }
    }

    public float _xMagnitude = 0.5f;
    public float _xDrag = 0.8f;

    public float yMag = 0.2f;
    public float yCutoff = 0.1f;

    public int _particlesPerSecond = 4000;

    public float _constantWaveXSpeed = 0.005f;
    public float _constantWaveMovementSpeed = 0.1f;
    public float _constantWaveLengthChangeSpeed = 0.05f;
    public float _constantWaveHeightChangeSpeed = 0.25f;

    private Transform rayTransform;
    private ParticleSystem ps;
    /// <summary>
    /// Sized in Awake to the system's maxParticles, so GetParticles can copy every live particle
    /// into it.
    /// </summary>
    private ParticleSystem.Particle[] particles;

    private float _movementDelta = 0;
    private float _waveOffset = 0;
    private float _waveLength = 0;
    private float _waveLengthT = 0;
    private float waveHeight = 0;
    private float waveHeightT = 0;

    //========================================================================================
    //	PUBLIC INTERFACE
    //========================================================================================
    public void SetMovementDelta(float delta)
    {
        // A delta beyond ±0.01 sets the sign of both constant drift speeds, and a smaller delta
        // keeps their current direction. For example, delta -0.05 makes both negative and adds
        // -0.05 * 0.5 = -0.025 to the pending push.
        if (delta > 0.01f )
        {
            _constantWaveXSpeed = Mathf.Abs(_constantWaveXSpeed);
            _constantWaveMovementSpeed = Mathf.Abs(_constantWaveMovementSpeed);
        }
        else if (delta < -0.01f )
        {
            _constantWaveXSpeed = -Mathf.Abs(_constantWaveXSpeed);
            _constantWaveMovementSpeed = -Mathf.Abs(_constantWaveMovementSpeed);
        }
        
        _movementDelta += delta * _xMagnitude;
    }

    public void SetColor(Color col)
    {
    }

    //========================================================================================
    //	INTERNAL
    //========================================================================================
    private float GetYFromT( float t)
    {
        // The sample x is shifted by 10 before it is scaled. With _waveLengthT = 1 and x = 0, the
        // angle is _waveOffset + 10 * 2π * 0.4 = _waveOffset + 8π.
        float dist = t + 10f;

        return Mathf.Sin(_waveOffset + _waveLengthT * dist * Mathf.PI * 2 * 0.4f ) * waveHeightT;
    }


    //========================================================================================
    //	MONOBEHAVIOUR
    //========================================================================================
    void Awake()
    {
        rayTransform = transform.Find("Ray");

        ps = GetComponent<ParticleSystem>();

        var main = ps.main;
        particles = new ParticleSystem.Particle[main.maxParticles];
    }


    void Start()
    {

    }


    void Update()
    {
        if( UIManager.Instance.IsBlockingView() ) { return; }

        _waveLength += Time.deltaTime * _constantWaveLengthChangeSpeed;
        // The wavelength factor swings between 0.5 and 1.5, and below the height factor swings
        // between 0.35 and 0.55.
        _waveLengthT = 1f + 0.5f * Mathf.Sin(_waveLength);

        _waveOffset += Time.deltaTime * -_constantWaveMovementSpeed;

        waveHeight += Time.deltaTime * _constantWaveHeightChangeSpeed;
        waveHeightT = 0.45f + 0.1f * Mathf.Sin(waveHeight);

        float z = transform.position.z;
        // Truncated to an int. At 4000 per second and 60 fps this emits 66 particles (4000/60 ≈
        // 66.7), and a frame shorter than 1/4000 s emits none.
        int particlesThisFrame = (int)(_particlesPerSecond * Time.deltaTime);
        for (int i = 0; i < particlesThisFrame; ++i)
        {
            float x = Random.Range( -2f, 2f);
            float y = GetYFromT(x);

            // Moves the object to each sampled point before Emit(1), so every particle starts on
            // the curve.
            transform.position = new Vector3( x, y, z);
            // Holds the "Ray" child at x = 0, y = 0, just in front of this object's depth, while
            // the parent jumps around.
            rayTransform.position = new Vector3( 0f, 0f, z - 0.06f);
            ps.Emit(1);
        }
    }


    void LateUpdate()
    {
        if( UIManager.Instance.IsBlockingView() ) { return; }

        int numParticles = ps.GetParticles(particles);

        Vector3 displacement = Vector3.zero;
        Vector3 movement = new Vector3( _movementDelta, 0, 0);
        for( int i = 0; i < numParticles; i++)
        {
            displacement = Vector3.zero;

            float dispY = GetYFromT(particles[i].position.x);
            // A correcting force applies only outside a band of ±yCutoff around the curve, and it
            // grows with the distance. For example, with curve y 0.3, particle y 0.6 and cutoff
            // 0.1, velocity gains 0.2 * 0.3 = 0.06 downward.
            if (particles[i].position.y > (dispY + yCutoff))
            {
                displacement += Vector3.down * yMag * (particles[i].position.y - dispY);
            }
            if (particles[i].position.y < (dispY - yCutoff))
            {
                displacement += Vector3.up * yMag * (dispY - particles[i].position.y);
            }

            // Velocity is added to every frame, not set, so the pull and the drift build up over a
            // particle's life.
            particles[i].velocity += displacement;

            particles[i].velocity += movement;
            particles[i].velocity += Vector3.right * _constantWaveXSpeed;
        }

        // Decays the external push each frame. With drag 0.8, a push of 1 becomes 0.8, then 0.64.
        _movementDelta *= _xDrag;

        // Writes back only the count that GetParticles returned.
        ps.SetParticles(particles, numParticles);
    }
}
