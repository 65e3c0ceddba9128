// Stand-in for the Unity components and services the game's scripts use: renderers, materials,
// particles, animator, audio (no sound: every play and stop is logged), camera, 2D colliders and
// joints (no physics simulation), input, and Resources. Not Unity itself.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Sprite : Object { }

    public class Texture : Object { }

    public class Material : Object
    {
        readonly Dictionary<string, float> m_Values = new Dictionary<string, float>();
        public Texture mainTexture;
        public void SetFloat(string property, float value) { m_Values[property] = value; }
        public float GetFloat(string property) => m_Values.TryGetValue(property, out float v) ? v : 0;
        public void SetInt(string property, int value) { m_Values[property] = value; }
        public int GetInt(string property) => (int)GetFloat(property);
    }

    public class Renderer : Behaviour
    {
        public Material material;
        public string sortingLayerName = "Default";
        public int sortingOrder;
    }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite;
        public Color color = Color.white;
    }

    public class ParticleSystem : Component
    {
        /// <summary>
        /// Holds only a copy of the duration, so setting a value on it changes nothing here. In
        /// Unity, the main module writes through to the particle system.
        /// </summary>
        public struct MainModule { public float duration; }

        [SerializeField] float m_Duration = 1f;
        float m_PlayedAt;
        public bool loop;
        public MainModule main => new MainModule { duration = m_Duration };
        public bool isPlaying => m_PlayedAt >= 0 && (loop || Time.time - m_PlayedAt < m_Duration);

        public ParticleSystem() { m_PlayedAt = -1; }

        public void Play()
        {
            m_PlayedAt = Time.time;
            Engine.Write("particle: " + name + " play at " + transform.position);
        }

        public void Stop()
        {
            m_PlayedAt = -1;
            Engine.Write("particle: " + name + " stop");
        }
    }

    /// <summary>Plays one state at a time; a clip lasts clipLength seconds at speed 1.</summary>
    public class Animator : Behaviour
    {
        public float clipLength = 1f;
        public float speed = 1f;
        public string currentState { get; private set; }
        public float stateTime { get; private set; }

        public void Play(string stateName)
        {
            currentState = stateName;
            stateTime = 0;
            Engine.Write("anim: " + name + " " + stateName);
        }

        void Update() { if (currentState != null) stateTime += Time.deltaTime * speed; }
    }

    public class AudioClip : Object
    {
        public float length = 1f;
    }

    public static class AudioListener
    {
        public static float volume = 1f;
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public bool loop;
        public bool playOnAwake;
        public float volume = 1f;
        float m_EndTime = -1;

        public bool isPlaying => m_EndTime >= 0 && (loop || Time.time < m_EndTime);

        static void LogSound(string what, AudioClip c, float vol)
        {
            Engine.Write(what + ": " + (c ? c.name : "none") + (vol * AudioListener.volume == 0 ? " (muted)" : ""));
        }

        public void Play()
        {
            m_EndTime = Time.time + (clip ? clip.length : 0);
            LogSound(loop ? "music" : "sound", clip, volume);
        }

        public void PlayOneShot(AudioClip oneShot, float volumeScale = 1f) { LogSound("sound", oneShot, volume * volumeScale); }

        public void Stop()
        {
            m_EndTime = -1;
            Engine.Write("stop: " + (clip ? clip.name : "none"));
        }
    }

    /// <summary>The host taps at world positions, so screen and world points are the same.</summary>
    public class Camera : Behaviour
    {
        static Camera s_Main;
        /// <summary>
        /// Never null here, unlike Unity, where Camera.main is null when no enabled camera is
        /// tagged MainCamera.
        /// </summary>
        public static Camera main => s_Main ?? (s_Main = new Camera());
        public Vector3 ScreenToWorldPoint(Vector3 position) => position;
    }

    public class Canvas : Behaviour
    {
        public int sortingOrder;
    }

    public abstract class Collider2D : Behaviour
    {
        public bool isTrigger;
        public Vector2 offset;
        public abstract bool Overlaps(Vector3 point, float radius);
    }

    public class CircleCollider2D : Collider2D
    {
        public float radius = 0.5f;

        public override bool Overlaps(Vector3 point, float r)
        {
            Vector3 s = transform.lossyScale;
            Vector3 centre = transform.position + Vector3.Scale(s, offset);
            float worldRadius = radius * Math.Max(Math.Abs(s.x), Math.Abs(s.y));
            return Vector3.Distance(new Vector3(point.x, point.y, centre.z), centre) <= worldRadius + r;
        }
    }

    public enum RigidbodyType2D { Dynamic, Kinematic, Static }

    public class Rigidbody2D : Component
    {
        public RigidbodyType2D bodyType;
        public float mass = 1;
        public float gravityScale = 1;
    }

    public class AnchoredJoint2D : Behaviour
    {
        public Rigidbody2D connectedBody;
        public Vector2 anchor;
        public Vector2 connectedAnchor;
        public bool autoConfigureConnectedAnchor = true;
        public bool autoConfigureDistance = true;
        public float distance = 1;
    }

    public class SpringJoint2D : AnchoredJoint2D { }

    public class DistanceJoint2D : AnchoredJoint2D { }

    /// <summary>Overlap tests against enabled colliders on active objects; the topmost (last in the
    /// hierarchy) comes first.</summary>
    public static class Physics2D
    {
        public static Collider2D[] OverlapCircleAll(Vector2 point, float radius)
        {
            var hits = new List<Collider2D>();
            foreach (GameObject go in Engine.SceneObjects())
                if (go.activeInHierarchy)
                    foreach (Collider2D c in go.GetComponents<Collider2D>())
                        if (c.enabled && c.Overlaps(point, radius)) hits.Insert(0, c);
            return hits.ToArray();
        }

        public static Collider2D OverlapPoint(Vector2 point)
        {
            // Picks the collider listed last in the hierarchy. Unity picks the one with the lowest
            // z instead.
            Collider2D[] hits = OverlapCircleAll(point, 0);
            return hits.Length > 0 ? hits[0] : null;
        }
    }

    /// <summary>One pointer, set by the host with SetPointer and read by the scripts.</summary>
    public static class Input
    {
        static Vector3 s_Position, s_Next;
        static bool s_Held, s_PrevHeld, s_NextHeld;

        public static Vector3 mousePosition => s_Position;
        /// <summary>
        /// The button argument is ignored by all three queries, so every button number reads the
        /// one pointer. Unity tells buttons apart.
        /// </summary>
        public static bool GetMouseButton(int button) => s_Held;
        public static bool GetMouseButtonDown(int button) => s_Held && !s_PrevHeld;
        public static bool GetMouseButtonUp(int button) => !s_Held && s_PrevHeld;

        /// <summary>Stand-in only: where the pointer is and whether it is pressed from the next frame.</summary>
        public static void SetPointer(Vector3 position, bool pressed)
        {
            s_Next = position;
            s_NextHeld = pressed;
        }

        internal static void NextFrame()
        {
            s_PrevHeld = s_Held;
            s_Held = s_NextHeld;
            s_Position = s_Next;
        }
    }

    /// <summary>Prefabs are built by a registered builder the first time they are loaded; an
    /// AudioClip path gives a blank placeholder clip of that name.</summary>
    public static class Resources
    {
        static readonly Dictionary<string, Func<GameObject>> s_Builders = new Dictionary<string, Func<GameObject>>();
        static readonly Dictionary<string, Object> s_Loaded = new Dictionary<string, Object>();

        public static void Register(string path, Func<GameObject> builder)
        {
            s_Builders[path] = builder;
            s_Loaded.Remove(path);
        }

        public static T Load<T>(string path) where T : Object
        {
            if (!s_Loaded.TryGetValue(path, out Object asset))
            {
                // Any path gives a clip, even one that holds no asset, whereas Unity's
                // Resources.Load returns null for a missing path.
                if (typeof(T) == typeof(AudioClip)) asset = new AudioClip { name = path };
                else if (s_Builders.TryGetValue(path, out Func<GameObject> build)) asset = Engine.BuildAsset(build);
                else return null;
                s_Loaded[path] = asset;
            }
            if (asset is T found) return found;
            return asset is GameObject go ? go.GetComponent<T>() : null;
        }
    }
}
