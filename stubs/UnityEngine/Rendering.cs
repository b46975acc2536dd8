// Stands in for the Unity engine: camera, sprites, animators, sound and particles; nothing is drawn or heard.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    /// <summary>Orthographic: the view is 2 x orthographicSize high and as wide as the screen's aspect.</summary>
    public class Camera : Behaviour
    {
        public float orthographicSize = 5;
        public Color backgroundColor;

        public static Camera main => FindObjectsOfType<Camera>().FirstOrDefault(c => c.gameObject.CompareTag("MainCamera"));

        float HalfWidth => orthographicSize * Screen.width / Screen.height;

        public Vector3 ScreenToWorldPoint(Vector3 p) => new Vector3(
            transform.position.x + (p.x / Screen.width - 0.5f) * 2 * HalfWidth,
            transform.position.y + (p.y / Screen.height - 0.5f) * 2 * orthographicSize,
            transform.position.z + p.z);

        public Vector3 WorldToScreenPoint(Vector3 p)
        {
            Vector3 v = WorldToViewportPoint(p);
            return new Vector3(v.x * Screen.width, v.y * Screen.height, v.z);
        }

        public Vector3 WorldToViewportPoint(Vector3 p) => new Vector3(
            (p.x - transform.position.x) / (2 * HalfWidth) + 0.5f,
            (p.y - transform.position.y) / (2 * orthographicSize) + 0.5f,
            p.z - transform.position.z);

        internal bool Sees(Vector3 center, Vector2 size) =>
            Mathf.Abs(center.x - transform.position.x) < HalfWidth + size.x / 2 &&
            Mathf.Abs(center.y - transform.position.y) < orthographicSize + size.y / 2;
    }

    public struct Bounds
    {
        public Vector3 size;
    }

    /// <summary>Missing art: a blank placeholder with a name and a size in world units.</summary>
    public class Sprite : Object
    {
        public Bounds bounds;

        public Sprite(string name, float width, float height)
        {
            this.name = name;
            bounds.size = new Vector3(width, height, 0);
        }
    }

    public class SpriteRenderer : Component
    {
        public Sprite sprite;
        public bool enabled = true;
        public Color color = new Color(1, 1, 1);
        public int sortingOrder;
        public bool isVisible { get; internal set; }

        internal bool Visible()
        {
            Camera camera = Camera.main;
            Vector3 scale = transform.localScale;
            return enabled && sprite != null && camera != null && gameObject.activeInHierarchy &&
                camera.Sees(transform.position, new Vector2(sprite.bounds.size.x * Mathf.Abs(scale.x), sprite.bounds.size.y * Mathf.Abs(scale.y)));
        }
    }

    /// <summary>Keeps what it was told; clips are not rebuilt. A trigger reads as a bool until reset.</summary>
    public class Animator : Behaviour
    {
        readonly Dictionary<string, object> parameters = new Dictionary<string, object>();
        string state;

        public static int StringToHash(string name) => name.GetHashCode();
        public void SetTrigger(string name) => parameters[name] = true;
        public void SetBool(string name, bool value) => parameters[name] = value;
        public void SetInteger(string name, int value) => parameters[name] = value;
        public bool GetBool(string name) => parameters.TryGetValue(name, out object v) && (bool)v;
        public int GetInteger(string name) => parameters.TryGetValue(name, out object v) ? (int)v : 0;
        public void Play(string stateName) => state = stateName;
    }

    public class AudioClip : Object { }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public bool mute;
        public void Play() { }
        public void PlayOneShot(AudioClip oneShot) { }
        public void Stop() { }
    }

    public class Gradient { }

    public struct MinMaxGradient
    {
        public Gradient gradient;
        public static implicit operator MinMaxGradient(Gradient g) => new MinMaxGradient { gradient = g };
    }

    public class ParticleSystem : Component
    {
        MinMaxGradient lifetimeColor;
        public bool isPlaying { get; private set; }
        public void Play() => isPlaying = true;
        public ColorOverLifetimeModule colorOverLifetime => new ColorOverLifetimeModule(this);

        /// <summary>A handle on the system: setting its color sets the system's.</summary>
        public struct ColorOverLifetimeModule
        {
            readonly ParticleSystem system;
            internal ColorOverLifetimeModule(ParticleSystem system) => this.system = system;
            public MinMaxGradient color { get => system.lifetimeColor; set => system.lifetimeColor = value; }
        }
    }
}
