// Stand-in for the Unity engine: assets and renderers that only hold their values (textures, sprites, fonts, materials, audio, particles).
using System.Collections.Generic;

namespace UnityEngine
{
    public class Texture : Object { public int width, height; }
    public class Texture2D : Texture
    {
        Texture2D() { }
        public Texture2D(int width, int height) { this.width = width; this.height = height; }
        /// <summary>
        /// This copies no pixels, so the texture stays as it was; Unity reads the given screen area
        /// into the texture.
        /// </summary>
        public void ReadPixels(Rect source, int destX, int destY) { }
        public void Apply() { }
    }
    public class Sprite : Object { public Texture2D texture; Sprite() { } }
    public class Font : Object { public Font() { } public Font(string name) { this.name = name; } }
    public class Shader : Object { public static Shader Find(string name) => new Shader { name = name }; }

    public class Material : Object
    {
        public Shader shader;
        public Color color = Color.white;
        public Texture mainTexture;
        public int renderQueue = 2000;
        readonly Dictionary<string, Color> colors = new Dictionary<string, Color>();
        Material() { }
        public Material(Shader shader) { this.shader = shader; }
        public Material(Material source)
        {
            name = source.name; shader = source.shader; color = source.color; mainTexture = source.mainTexture; renderQueue = source.renderQueue;
            foreach (var kv in source.colors) colors[kv.Key] = kv.Value;
        }
        public Color GetColor(string propertyName) => propertyName == "_Color" ? color : colors.TryGetValue(propertyName, out var c) ? c : Color.white;
        public void SetColor(string propertyName, Color value) { if (propertyName == "_Color") color = value; else colors[propertyName] = value; }
        /// <summary>
        /// This is always true, whereas Unity answers whether the material's shader defines the
        /// property.
        /// </summary>
        public bool HasProperty(string propertyName) => true;
    }

    public class Renderer : Component
    {
        public bool enabled = true;
        public int sortingOrder, sortingLayerID;
        public string sortingLayerName = "Default";
        [SerializeField] Material m_Material;
        Material instance;
        public Material sharedMaterial { get => m_Material; set => m_Material = value; }
        public Material material
        {
            get { if (instance == null) instance = m_Material = m_Material != null ? new Material(m_Material) : new Material((Shader)null); return instance; }
            set { instance = m_Material = value; }
        }
        /// <summary>
        /// This is always a one-element array built around material, unlike Unity, which returns
        /// every material of the renderer; setting it keeps only the first element.
        /// </summary>
        public Material[] materials { get => new[] { material }; set => material = value.Length > 0 ? value[0] : null; }
        public Material[] sharedMaterials { get => new[] { m_Material }; set => m_Material = value.Length > 0 ? value[0] : null; }
    }
    public class SpriteRenderer : Renderer { public Color color = Color.white; public Sprite sprite; }
    public class ParticleSystemRenderer : Renderer { }

    [RequireComponent(typeof(ParticleSystemRenderer))]
    public class ParticleSystem : Component
    {
        public float startSize = 1f, startSpeed = 5f, startLifetime = 5f, startRotation, duration = 5f, playbackSpeed = 1f, emissionRate = 10f, time;
        public Color startColor = Color.white;
        public bool loop = true, playOnAwake = true, enableEmission = true;
        public int maxParticles = 1000;
        bool playing, paused;
        public bool isPlaying => playing;
        public bool isPaused => paused;
        public bool isStopped => !playing && !paused;
        /// <summary>
        /// This is always zero, and Emit adds nothing, while Unity counts the live particles.
        /// </summary>
        public int particleCount => 0;
        public void Play(bool withChildren = true) { playing = true; paused = false; }
        public void Stop(bool withChildren = true) { playing = paused = false; }
        public void Pause(bool withChildren = true) { if (playing) { playing = false; paused = true; } }
        public void Clear(bool withChildren = true) { }
        public void Emit(int count) { }
    }

    public class AudioClip : Object { public float length; public int frequency = 44100, channels = 1, samples; AudioClip() { } }
    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float volume = 1f, pitch = 1f, time;
        public bool mute, loop, playOnAwake = true;
        bool playing;
        public bool isPlaying => playing;
        public void Play() { playing = true; }
        public void Play(ulong delay) { playing = true; }
        public void Stop() { playing = false; time = 0f; }
        public void Pause() { playing = false; }
        public void UnPause() { playing = true; }
        public void PlayOneShot(AudioClip clip) { }
        public void PlayOneShot(AudioClip clip, float volumeScale) { }
        public static void PlayClipAtPoint(AudioClip clip, Vector3 position) { }
    }
}
