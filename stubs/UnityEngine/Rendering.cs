// Stand-in for the Unity engine (UnityEngine): rendering and audio objects. Nothing is drawn or
// heard: textures, sprites, meshes and clips are blank placeholders that keep their values; an
// AudioSource plays for its clip's length unless it loops; an Animator fires the animation events
// its controller would, some time after a trigger.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Texture : Object
    {
        public int width;
        public int height;
    }

    public sealed class Texture2D : Texture
    {
        public Texture2D(int width, int height)
        {
            this.width = width;
            this.height = height;
        }
    }

    public sealed class Sprite : Object
    {
        public Texture2D texture;
        public Rect rect;

        /// <summary>
        /// The pivot is dropped, while Unity's sprite keeps it.
        /// </summary>
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot)
        {
            return new Sprite { texture = texture, rect = rect };
        }
    }

    public sealed class Shader : Object
    {
        /// <summary>
        /// This stores nothing, while Unity makes the texture available to every shader under that
        /// property name.
        /// </summary>
        public static void SetGlobalTexture(string propertyName, Texture tex)
        {
        }
    }

    public class Material : Object
    {
        readonly Dictionary<string, float> floats = new Dictionary<string, float>();

        /// <summary>
        /// The shader is not kept, while Unity's material holds it as its shader.
        /// </summary>
        public Material(Shader shader)
        {
        }

        public void SetFloat(string propertyName, float value)
        {
            floats[propertyName] = value;
        }

        public float GetFloat(string propertyName)
        {
            float value;
            return floats.TryGetValue(propertyName, out value) ? value : 0;
        }
    }

    public sealed class Mesh : Object
    {
        public Vector3[] vertices = new Vector3[0];
        public int[] triangles = new int[0];
        public Vector2[] uv = new Vector2[0];
        public Color[] colors = new Color[0];

        public void Clear()
        {
            vertices = new Vector3[0];
            triangles = new int[0];
            uv = new Vector2[0];
            colors = new Color[0];
        }

        public void MarkDynamic()
        {
        }

        /// <summary>
        /// The body is empty, so no normals are computed, while Unity works them out from the
        /// triangles; RecalculateBounds below likewise computes no bounds.
        /// </summary>
        public void RecalculateNormals()
        {
        }

        public void RecalculateBounds()
        {
        }
    }

    public sealed class MeshFilter : Component
    {
        public Mesh mesh;
    }

    public class Renderer : Behaviour
    {
        public Material material;
        public Rendering.ShadowCastingMode shadowCastingMode;
        public bool receiveShadows = true;
        public bool useLightProbes = true;
        public Rendering.ReflectionProbeUsage reflectionProbeUsage;
    }

    public sealed class MeshRenderer : Renderer
    {
    }

    public sealed class SpriteRenderer : Renderer
    {
        public Sprite sprite;
        public Color color = Color.white;
    }

    public sealed class CanvasGroup : Behaviour
    {
        public float alpha = 1;
    }

    public sealed class AudioClip : Object
    {
        public int samples;
        public int frequency;

        public float length { get { return frequency > 0 ? (float)samples / frequency : 0; } }

        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream)
        {
            return new AudioClip { name = name, samples = lengthSamples, frequency = frequency };
        }
    }

    public sealed class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float volume = 1;
        public bool loop;
        bool playing;
        float startTime;

        public bool isPlaying
        {
            get { return playing && clip != null && isActiveAndEnabled && (loop || Time.time - startTime < clip.length); }
        }

        public void Play()
        {
            playing = true;
            startTime = Time.time;
        }

        public void Stop()
        {
            playing = false;
        }
    }

    public sealed class AudioListener : Behaviour
    {
    }

    /// <summary>
    /// Not Unity's API: one animation event of the stand-in controller, the method called on the
    /// object's scripts some time after the trigger was set.
    /// </summary>
    [Serializable]
    public class AnimatorEvent
    {
        public string trigger;
        public float time;
        public string function;
    }

    public sealed class Animator : Behaviour, IEngineUpdate
    {
        public List<AnimatorEvent> events = new List<AnimatorEvent>();
        readonly List<KeyValuePair<AnimatorEvent, float>> pending = new List<KeyValuePair<AnimatorEvent, float>>();

        public void SetTrigger(string name)
        {
            foreach (AnimatorEvent e in events)
            {
                if (e.trigger == name)
                {
                    pending.Add(new KeyValuePair<AnimatorEvent, float>(e, Time.time + e.time));
                }
            }
        }

        public void ResetTrigger(string name)
        {
            pending.RemoveAll(p => p.Key.trigger == name);
        }

        void IEngineUpdate.EngineUpdate()
        {
            foreach (KeyValuePair<AnimatorEvent, float> p in pending.ToArray())
            {
                if (p.Value <= Time.time + 0.0001f && pending.Remove(p))
                {
                    foreach (MonoBehaviour mb in GetComponents<MonoBehaviour>())
                    {
                        Host.Send(mb, p.Key.function);
                    }
                }
            }
        }
    }
}

namespace UnityEngine.Rendering
{
    public enum ShadowCastingMode
    {
        Off,
        On
    }

    public enum ReflectionProbeUsage
    {
        Off,
        BlendProbes
    }
}
