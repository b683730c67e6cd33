// Stand-in for the engine's ParticleSystem: keeps its settings and a particle array (empty unless set); nothing is simulated or drawn.
namespace UnityEngine
{
    public class ParticleSystem : Component
    {
        private Color _startColor = Color.white;
        private MinMaxCurve _startLifetime = 5f;
        private MinMaxCurve _startSize = 1f;
        private MinMaxCurve _startSpeed = 5f;
        private MinMaxCurve _startRotation = 0f;
        private bool _emissionEnabled = true;
        private MinMaxCurve _rateOverTime = 10f;
        private Particle[] _particles = new Particle[0];

        public MainModule main
        {
            get { return new MainModule(this); }
        }

        public EmissionModule emission
        {
            get { return new EmissionModule(this); }
        }

        public bool isPlaying { get; private set; }

        public void Play()
        {
            isPlaying = true;
        }

        public void Play(bool withChildren)
        {
            isPlaying = true;
        }

        public void Stop()
        {
            isPlaying = false;
        }

        public void Clear()
        {
            _particles = new Particle[0];
        }

        /// <summary>
        /// Adds no particles, unlike Unity, so GetParticles still returns only what SetParticles
        /// put in.
        /// </summary>
        public void Emit(int count)
        {
        }

        public int GetParticles(Particle[] particles)
        {
            int count = System.Math.Min(particles.Length, _particles.Length);
            System.Array.Copy(_particles, particles, count);
            return count;
        }

        public void SetParticles(Particle[] particles, int size)
        {
            _particles = new Particle[size];
            System.Array.Copy(particles, _particles, size);
        }

        public struct MainModule
        {
            private readonly ParticleSystem _system;

            internal MainModule(ParticleSystem system)
            {
                _system = system;
            }

            public int maxParticles
            {
                // Fixed at 1000, Unity's default, and read-only here, while Unity lets it be set.
                get { return 1000; }
            }

            public MinMaxGradient startColor
            {
                get { return new MinMaxGradient(_system._startColor); }
                set { _system._startColor = value.color; }
            }

            public MinMaxCurve startLifetime
            {
                get { return _system._startLifetime; }
                set { _system._startLifetime = value; }
            }

            public MinMaxCurve startSize
            {
                get { return _system._startSize; }
                set { _system._startSize = value; }
            }

            public MinMaxCurve startSpeed
            {
                get { return _system._startSpeed; }
                set { _system._startSpeed = value; }
            }

            public MinMaxCurve startRotation
            {
                get { return _system._startRotation; }
                set { _system._startRotation = value; }
            }
        }

        public struct EmissionModule
        {
            private readonly ParticleSystem _system;

            internal EmissionModule(ParticleSystem system)
            {
                _system = system;
            }

            public bool enabled
            {
                get { return _system._emissionEnabled; }
                set { _system._emissionEnabled = value; }
            }

            public MinMaxCurve rateOverTime
            {
                get { return _system._rateOverTime; }
                set { _system._rateOverTime = value; }
            }
        }

        public struct MinMaxCurve
        {
            public float constant;

            public MinMaxCurve(float constant)
            {
                this.constant = constant;
            }

            public static implicit operator MinMaxCurve(float constant)
            {
                return new MinMaxCurve(constant);
            }
        }

        public struct MinMaxGradient
        {
            public Color color;

            public MinMaxGradient(Color color)
            {
                this.color = color;
            }

            public static implicit operator MinMaxGradient(Color color)
            {
                return new MinMaxGradient(color);
            }
        }

        public struct Particle
        {
            public Vector3 position { get; set; }
            public Vector3 velocity { get; set; }
        }
    }
}
