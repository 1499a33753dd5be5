// Stand-in for the Unity engine: saved preferences, pointer input, the camera, and the values that
// a renderer, an animator, particles and audio would use (no renderer is there).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    /// <summary>
    /// Kept in a plain text file, one "key type value" line a key, at the path in PLAYERPREFS_FILE
    /// (PlayerPrefs.txt in the working directory by default), written on every change.
    /// </summary>
    public static class PlayerPrefs
    {
        static Dictionary<string, object> values;
        static string path;

        static Dictionary<string, object> Values
        {
            get
            {
                if (values == null)
                {
                    Load();
                }
                return values;
            }
        }

        internal static void Load()
        {
            path = Environment.GetEnvironmentVariable("PLAYERPREFS_FILE") ?? "PlayerPrefs.txt";
            values = new Dictionary<string, object>();
            if (!File.Exists(path))
            {
                return;
            }
            foreach (string line in File.ReadAllLines(path))
            {
                string[] parts = line.Split(' ', 3);
                if (parts.Length == 3)
                {
                    values[parts[0]] = parts[1] == "int" ? int.Parse(parts[2], CultureInfo.InvariantCulture)
                        : parts[1] == "float" ? float.Parse(parts[2], CultureInfo.InvariantCulture) : (object)parts[2];
                }
            }
        }

        static void Set(string key, object value)
        {
            Values[key] = value;
            // Unity writes preferences to disk on Save or when the application quits, while this
            // stub rewrites the whole file after every Set.
            Save();
        }

        public static void Save()
        {
            File.WriteAllLines(path, Values.Select(p => p.Key + " " + (p.Value is int ? "int" : p.Value is float ? "float" : "string") + " "
                + Convert.ToString(p.Value, CultureInfo.InvariantCulture)));
        }

        static T Get<T>(string key, T defaultValue)
        {
            return Values.TryGetValue(key, out object value) && value is T t ? t : defaultValue;
        }

        public static int GetInt(string key, int defaultValue = 0) { return Get(key, defaultValue); }
        public static float GetFloat(string key, float defaultValue = 0f) { return Get(key, defaultValue); }
        public static string GetString(string key, string defaultValue = "") { return Get(key, defaultValue); }
        public static void SetInt(string key, int value) { Set(key, value); }
        public static void SetFloat(string key, float value) { Set(key, value); }
        public static void SetString(string key, string value) { Set(key, value); }

        public static bool HasKey(string key)
        {
            return Values.ContainsKey(key);
        }

        public static void DeleteAll()
        {
            Values.Clear();
            Save();
        }
    }

    public enum TouchPhase
    {
        Began,
        Moved,
        Stationary,
        Ended,
        Canceled
    }

    public struct Touch
    {
        public int fingerId;
        public TouchPhase phase;
    }

    /// <summary>The host holds or lifts the pointer; its position is in world units.</summary>
    public static class Input
    {
        public static bool pointerHeld;
        public static Vector3 pointerPosition;

        internal static void Reset()
        {
            pointerHeld = false;
            pointerPosition = Vector3.zero;
            EventSystems.EventSystem.current.pointerOverUI = false;
        }

        public static bool GetMouseButton(int button)
        {
            return button == 0 && pointerHeld;
        }

        public static Vector3 mousePosition
        {
            get { return pointerPosition; }
        }

        public static int touchCount
        {
            // This is always 0 here, so code that reads touches never sees a finger, whereas Unity
            // counts the fingers on a touch screen.
            get { return 0; }
        }

        public static Touch[] touches
        {
            get { return new Touch[0]; }
        }
    }

    public class Camera : Behaviour
    {
        /// <summary>The first active camera, the one the scene makes first.</summary>
        public static Camera main
        {
            // Unity's Camera.main looks for an enabled camera tagged MainCamera, but this stub
            // takes the first active and enabled camera whatever its tag.
            get { return Engine.Live<Camera>().FirstOrDefault(c => c.isActiveAndEnabled); }
        }

        /// <summary>The pointer is already in world units, so it passes through.</summary>
        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            // Unity converts screen pixels to world space here, but this stub returns the position
            // unchanged.
            return position;
        }
    }

    public class Sprite : Object
    {
    }

    public class Material : Object
    {
    }

    public class Texture : Object
    {
    }

    public class SpriteRenderer : Component
    {
        public Sprite sprite;
        public Color color = Color.white;
    }

    public class MeshRenderer : Component
    {
    }

    public class AnimationCurve
    {
    }

    public class AnimationClip : Object
    {
        public float length = 1f;
    }

    public class Animation : Behaviour
    {
        public AnimationClip clip;

        /// <summary>
        /// This does nothing in this stub, whereas Unity starts the clip.
        /// </summary>
        public void Play()
        {
        }
    }

    /// <summary>A one-shot effect: the object switches itself off once its duration has run.</summary>
    public class ParticleSystem : Behaviour
    {
        public float duration = 1f;
        Color startColorValue = Color.white;
        float age;

        public struct MainModule
        {
            readonly ParticleSystem system;

            internal MainModule(ParticleSystem system)
            {
                this.system = system;
            }

            public Color startColor
            {
                get { return system.startColorValue; }
                set { system.startColorValue = value; }
            }
        }

        public MainModule main
        {
            get { return new MainModule(this); }
        }

        void OnEnable()
        {
            age = 0f;
        }

        void Update()
        {
            age += Time.deltaTime;
            if (age >= duration)
            {
                // Unity leaves the object active when a system finishes unless its stop action
                // says otherwise, but this stub always deactivates it.
                gameObject.SetActive(false);
            }
        }
    }

    public class AudioClip : Object
    {
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public bool loop;
        public float volume = 1f;

        /// <summary>
        /// No sound plays in this stub, unlike Unity.
        /// </summary>
        public void Play()
        {
        }
    }
}

namespace UnityEngine.EventSystems
{
    public class EventSystem
    {
        public static EventSystem current { get; } = new EventSystem();

        /// <summary>Set by the host while the pointer is over the UI.</summary>
        public bool pointerOverUI;

        public bool IsPointerOverGameObject()
        {
            return pointerOverUI;
        }

        public bool IsPointerOverGameObject(int pointerId)
        {
            return pointerOverUI;
        }
    }
}
