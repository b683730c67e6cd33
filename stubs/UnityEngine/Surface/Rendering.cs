// Stand-in for the engine's Renderer, TrailRenderer, Light, TextMesh and Animation components: they keep the values set on them; nothing is drawn or animated.
namespace UnityEngine
{
    public class Renderer : Component
    {
        private Material _sharedMaterial;

        public bool enabled { get; set; } = true;

        public Material sharedMaterial
        {
            get
            {
                if (_sharedMaterial == null)
                {
                    _sharedMaterial = new Material();
                    _sharedMaterial.name = "Default-Material";
                }
                return _sharedMaterial;
            }
        }

        // Like the engine: the first read gives this renderer its own copy of the shared material.
        public Material material
        {
            get
            {
                Material shared = sharedMaterial;
                if (shared.owner != this)
                {
                    _sharedMaterial = new Material(shared);
                    _sharedMaterial.name = shared.name + " (Instance)";
                    _sharedMaterial.owner = this;
                }
                return _sharedMaterial;
            }
            set { _sharedMaterial = value; }
        }

        public Material[] materials
        {
            get { return new Material[] { material }; }
        }

        public Bounds bounds
        {
            get { return new Bounds(transform.position, Vector3.one * 0.1f); }
        }
    }

    public class TrailRenderer : Renderer
    {
        public float time { get; set; }
        public float startWidth { get; set; }
        public float endWidth { get; set; }
    }

    public class Light : Behaviour
    {
        public Color color { get; set; } = Color.white;
        public float intensity { get; set; } = 1f;
    }

    public class TextMesh : Component
    {
        public string text { get; set; }
    }

    public enum QueueMode
    {
        CompleteOthers = 0,
        PlayNow = 2
    }

    // No clips exist here, so nothing is ever playing.
    public class Animation : Behaviour
    {
        public bool isPlaying
        {
            get { return false; }
        }

        public void CrossFade(string animation, float fadeLength)
        {
        }

        public void CrossFadeQueued(string animation, float fadeLength, QueueMode queue)
        {
        }
    }
}
