// Stand-in for the engine's asset types (Texture, Texture2D, Sprite, Material, Shader, AudioClip): they keep their values; nothing is drawn or played.
using System.Collections.Generic;
using System.Collections.Immutable;

namespace UnityEngine
{
    public enum TextureFormat
    {
        RGB24 = 3
    }

    public enum TextureWrapMode
    {
        Repeat,
        Clamp
    }

    public class Texture : Object
    {
        public int width { get; set; }
        public int height { get; set; }
        public TextureWrapMode wrapMode { get; set; }
    }

    public class Texture2D : Texture
    {
        private byte[] _imageBytes;

        public Texture2D() : this(1, 1)
        {
        }

        public Texture2D(int width, int height)
        {
            this.width = width;
            this.height = height;
        }

        public Texture2D(int width, int height, TextureFormat textureFormat, bool mipChain) : this(width, height)
        {
        }

        /// <summary>
        /// Ignores its arguments: the colour is dropped, whereas Unity writes it into the texture.
        /// </summary>
        public void SetPixel(int x, int y, Color color)
        {
        }

        public void Apply()
        {
        }

        public bool LoadImage(byte[] data)
        {
            // Keeps the encoded bytes; nothing is decoded, so width and height stay as they were.
            _imageBytes = data;
            // Returns true for any bytes, where Unity returns false for data it cannot decode.
            return true;
        }
    }

    public class Sprite : Object
    {
    }

    public class Shader : Object
    {
        public static readonly HashSet<string> enabledKeywords = new HashSet<string>();

        public static void EnableKeyword(string keyword)
        {
            enabledKeywords.Add(keyword);
        }
    }

    public class Material : Object
    {
        // Immutable, so a memberwise copy made by Instantiate never shares changes with its source.
        private ImmutableDictionary<string, object> _properties = ImmutableDictionary<string, object>.Empty;

        // The renderer this material was copied for by Renderer.material (null for shared materials).
        internal Renderer owner;

        public Material()
        {
        }

        public Material(Material source)
        {
            name = source.name;
            renderQueue = source.renderQueue;
            _properties = source._properties;
        }

        public int renderQueue { get; set; } = 2000;

        public Color color
        {
            get
            {
                object value;
                return _properties.TryGetValue("_Color", out value) ? (Color)value : Color.white;
            }
            set { _properties = _properties.SetItem("_Color", value); }
        }

        public Texture mainTexture
        {
            get
            {
                object value;
                return _properties.TryGetValue("_MainTex", out value) ? (Texture)value : null;
            }
            set { _properties = _properties.SetItem("_MainTex", value); }
        }

        /// <summary>
        /// True for _Color and _MainTex whatever the shader, while Unity answers from the
        /// material's shader.
        /// </summary>
        public bool HasProperty(string propertyName)
        {
            return propertyName == "_Color" || propertyName == "_MainTex" || _properties.ContainsKey(propertyName);
        }

        public void SetFloat(string propertyName, float value)
        {
            _properties = _properties.SetItem(propertyName, value);
        }

        public void SetTexture(string propertyName, Texture value)
        {
            _properties = _properties.SetItem(propertyName, value);
        }

        public void SetTextureOffset(string propertyName, Vector2 value)
        {
            _properties = _properties.SetItem(propertyName + "_ST_Offset", value);
        }
    }

    public class AudioClip : Object
    {
        public float length
        {
            // Always 0, where Unity gives the clip's length in seconds.
            get { return 0f; }
        }
    }
}
