// Stand-in for the Unity engine (UnityEngine): time, input, screen, camera, 2D physics, layers,
// the application, logging and the inspector attributes.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public static class Time
    {
        static float now;
        static int frames;

        public static float time { get { return now; } }
        public static float deltaTime { get { return Host.DeltaTime; } }
        public static int frameCount { get { return frames; } }

        internal static void Advance(float dt)
        {
            now += dt;
            frames++;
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
        public Vector2 position;
        public TouchPhase phase;
    }

    public enum KeyCode
    {
        None = 0,
        Escape = 27
    }

    public static class Input
    {
        static List<Touch> queued = new List<Touch>();
        static List<Touch> touches = new List<Touch>();
        static List<KeyCode> queuedKeys = new List<KeyCode>();
        static List<KeyCode> keysUp = new List<KeyCode>();

        public static int touchCount { get { return touches.Count; } }

        public static Touch GetTouch(int index)
        {
            return touches[index];
        }

        public static bool GetKeyUp(KeyCode key)
        {
            return keysUp.Contains(key);
        }

        internal static void AddTouch(Vector2 position)
        {
            // Each touch here lasts one frame and only in phase Began, unlike Unity, where a touch
            // goes on through Moved or Stationary to Ended.
            queued.Add(new Touch { position = position, phase = TouchPhase.Began });
        }

        internal static void AddKeyUp(KeyCode key)
        {
            queuedKeys.Add(key);
        }

        internal static void BeginFrame()
        {
            touches = queued;
            queued = new List<Touch>();
            keysUp = queuedKeys;
            queuedKeys = new List<KeyCode>();
        }

        internal static void EndFrame()
        {
            touches.Clear();
            keysUp.Clear();
        }
    }

    public static class SleepTimeout
    {
        public const int NeverSleep = -1;
        public const int SystemSetting = -2;
    }

    public static class Screen
    {
        /// <summary>
        /// Fixed, writable fields here, unlike Unity, where width and height are read-only and
        /// report the real screen.
        /// </summary>
        public static int width = 720;
        public static int height = 1280;
        public static int sleepTimeout = SleepTimeout.SystemSetting;
    }

    public sealed class Camera : Behaviour
    {
        public float orthographicSize = 6.4f;

        /// <summary>The first enabled camera in the scene.</summary>
        public static Camera main
        {
            get
            {
                // No tag is checked here, unlike Unity, whose Camera.main needs the MainCamera
                // tag.
                foreach (GameObject go in Host.AllObjects())
                {
                    Camera c = go.GetComponent<Camera>();
                    if (c != null && c.isActiveAndEnabled)
                    {
                        return c;
                    }
                }
                return null;
            }
        }

        float HalfWidth { get { return orthographicSize * Screen.width / Screen.height; } }

        public Vector3 ScreenToWorldPoint(Vector3 p)
        {
            Vector3 c = transform.position;
            return new Vector3(c.x + (p.x / Screen.width - 0.5f) * 2 * HalfWidth, c.y + (p.y / Screen.height - 0.5f) * 2 * orthographicSize, c.z + p.z);
        }

        public Vector3 WorldToScreenPoint(Vector3 p)
        {
            Vector3 c = transform.position;
            return new Vector3(((p.x - c.x) / (2 * HalfWidth) + 0.5f) * Screen.width, ((p.y - c.y) / (2 * orthographicSize) + 0.5f) * Screen.height, p.z - c.z);
        }
    }

    public static class Physics
    {
        public static Vector3 gravity = new Vector3(0, -9.81f, 0);
    }

    public class Collider2D : Behaviour
    {
        internal virtual bool OverlapPoint(Vector2 point)
        {
            return false;
        }
    }

    public sealed class BoxCollider2D : Collider2D
    {
        public Vector2 size = Vector2.one;

        internal override bool OverlapPoint(Vector2 point)
        {
            Vector3 scale = transform.lossyScale;
            Vector3 centre = transform.position;
            return Math.Abs(point.x - centre.x) <= Math.Abs(size.x * scale.x) / 2 && Math.Abs(point.y - centre.y) <= Math.Abs(size.y * scale.y) / 2;
        }
    }

    public static class Physics2D
    {
        /// <summary>The last made active collider under the point.</summary>
        public static Collider2D OverlapPoint(Vector2 point)
        {
            Collider2D found = null;
            foreach (GameObject go in Host.AllObjects())
            {
                foreach (Collider2D c in go.GetComponents<Collider2D>())
                {
                    if (c.isActiveAndEnabled && c.OverlapPoint(point))
                    {
                        found = c;
                    }
                }
            }
            return found;
        }
    }

    public static class LayerMask
    {
        /// <summary>
        /// The project's layer names (Unity's Tags and Layers settings); index is the layer.
        /// </summary>
        public static string[] layerNames = BuiltIn();

        static string[] BuiltIn()
        {
            string[] names = new string[32];
            names[0] = "Default";
            names[1] = "TransparentFX";
            names[2] = "Ignore Raycast";
            names[4] = "Water";
            names[5] = "UI";
            return names;
        }

        public static int NameToLayer(string layerName)
        {
            return Array.IndexOf(layerNames, layerName);
        }
    }

    public enum SystemLanguage
    {
        Portuguese,
        English,
        Spanish,
        French,
        German,
        Italian,
        Unknown
    }

    public enum RuntimePlatform
    {
        OSXPlayer,
        WindowsPlayer,
        IPhonePlayer,
        Android,
        LinuxPlayer
    }

    public static class Application
    {
        /// <summary>
        /// Always Android here, unlike Unity, which reports the platform actually running.
        /// </summary>
        public static RuntimePlatform platform { get { return RuntimePlatform.Android; } }

        /// <summary>The device's language, from the LANG variable (pt_BR.UTF-8 gives Portuguese).</summary>
        public static SystemLanguage systemLanguage
        {
            get
            {
                string lang = Environment.GetEnvironmentVariable("LANG") ?? string.Empty;
                string code = lang.Length >= 2 ? lang.Substring(0, 2).ToLowerInvariant() : lang;
                switch (code)
                {
                    case "pt": return SystemLanguage.Portuguese;
                    case "en": return SystemLanguage.English;
                    case "es": return SystemLanguage.Spanish;
                    case "fr": return SystemLanguage.French;
                    case "de": return SystemLanguage.German;
                    case "it": return SystemLanguage.Italian;
                    default: return SystemLanguage.Unknown;
                }
            }
        }

        /// <summary>Saves PlayerPrefs, as quitting does, and tells the host to end.</summary>
        public static void Quit()
        {
            PlayerPrefs.Save();
            Host.HasQuit = true;
        }

        public static void OpenURL(string url)
        {
            // Only prints the address here; Unity opens it.
            Console.WriteLine("[device] open URL " + url);
        }
    }

    public static class Debug
    {
        public static void Log(object message)
        {
            Console.Error.WriteLine(message);
        }

        public static void LogWarning(object message)
        {
            Console.Error.WriteLine("Warning: " + message);
        }

        public static void LogError(object message)
        {
            Console.Error.WriteLine("Error: " + message);
        }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class PropertyAttribute : Attribute
    {
    }

    public sealed class RangeAttribute : PropertyAttribute
    {
        public readonly float min;
        public readonly float max;

        public RangeAttribute(float min, float max)
        {
            this.min = min;
            this.max = max;
        }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class HideInInspector : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public sealed class RequireComponent : Attribute
    {
        public Type m_Type0;

        public RequireComponent(Type requiredComponent)
        {
            m_Type0 = requiredComponent;
        }
    }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
    }
}
