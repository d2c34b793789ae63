// Stand-in for the Unity engine (not the real thing): lights, renderers, sound, particles,
// animation and cameras. What a GPU or sound card would do is kept as plain state.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class Light : Behaviour
    {
        public float intensity = 1f;
        public Color color = Color.white;
    }

    public sealed class Shader : Object
    {
        /// <summary>
        /// Any name gives a new shader in this stub, whereas Unity's Shader.Find returns null for a
        /// shader it does not find.
        /// </summary>
        public static Shader Find(string name) { return new Shader { name = name }; }
    }

    public class Material : Object
    {
        readonly Dictionary<string, Color> colors = new Dictionary<string, Color>();
        public Vector2 mainTextureOffset;

        public Material(Shader shader) { name = shader == null ? "Material" : shader.name; }
        public Material(Material source)
        {
            name = source.name;
            colors = new Dictionary<string, Color>(source.colors);
            mainTextureOffset = source.mainTextureOffset;
        }

        public Color color { get { return GetColor("_Color"); } set { SetColor("_Color", value); } }
        public Color GetColor(string propertyName)
        {
            Color c;
            return colors.TryGetValue(propertyName, out c) ? c : (propertyName == "_Color" ? Color.white : new Color(0, 0, 0, 0));
        }
        public void SetColor(string propertyName, Color value) { colors[propertyName] = value; }
    }

    public class Renderer : Component
    {
        public bool enabled = true;
        Material shared;
        int ownerId;

        public Material sharedMaterial { set { shared = value; ownerId = 0; } }

        /// <summary>As in Unity, reading it gives this renderer its own copy of the shared material.</summary>
        public Material material
        {
            get
            {
                if (ownerId != id)
                {
                    shared = shared == null ? new Material((Shader)null) : new Material(shared);
                    ownerId = id;
                }
                return shared;
            }
            set { shared = value; ownerId = id; }
        }
    }

    public class MeshRenderer : Renderer { }
    public class SkinnedMeshRenderer : Renderer { }

    public enum FilterMode { Point, Bilinear, Trilinear }

    public class Texture : Object
    {
        public int width, height;
        public FilterMode filterMode = FilterMode.Bilinear;
    }

    public class Texture2D : Texture
    {
        public Texture2D(int width, int height)
        {
            this.width = width;
            this.height = height;
        }
        /// <summary>
        /// SetPixel and Apply do nothing here, so a texture holds no pixels; in Unity they set a
        /// pixel and upload the change.
        /// </summary>
        public void SetPixel(int x, int y, Color color) { }
        public void Apply() { }
    }

    public sealed class AudioClip : Object
    {
        public float length { get; private set; }
        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream)
        {
            return new AudioClip { name = name, length = (float)lengthSamples / frequency };
        }
    }

    public sealed class AudioListener : Behaviour { }

    public sealed class AudioSource : Behaviour
    {
        public AudioClip clip;
        public bool loop;
        public float volume = 1f;
        float startedAt = -1;

        /// <summary>True from Play until the clip's length has passed (forever while looping).</summary>
        public bool isPlaying
        {
            get { return startedAt >= 0 && clip != null && (loop || Engine.realtime - startedAt < clip.length); }
        }
        public void Play() { startedAt = Engine.realtime; }
        public void Stop() { startedAt = -1; }
        /// <summary>
        /// PlayOneShot does nothing in this stub, whereas Unity plays the clip once on the source.
        /// </summary>
        public void PlayOneShot(AudioClip oneShot) { }

        public static void PlayClipAtPoint(AudioClip clip, Vector3 position)
        {
            if (clip == null) return;
            var go = new GameObject("One shot audio");
            go.transform.position = position;
            AudioSource source = go.AddComponent<AudioSource>();
            source.clip = clip;
            source.Play();
            Object.Destroy(go, clip.length);
        }
    }

    public sealed class ParticleSystem : Component
    {
        public float duration = 1f;

        /// <summary>
        /// Play and Emit do nothing here, whereas Unity starts the system and emits particles.
        /// </summary>
        public void Play() { }
        public void Emit(int count) { }
    }

    public enum WrapMode { Default = 0, Once = 1, Loop = 2, PingPong = 4, ClampForever = 8 }

    public sealed class AnimationClip : Object { }

    public sealed class AnimationState
    {
        public string name;
        public float speed = 1f;
        public WrapMode wrapMode;
    }

    public sealed class Animation : Behaviour
    {
        public AnimationClip clip;
        List<AnimationState> states = new List<AnimationState>();

        public void AddClip(AnimationClip newClip, string newName)
        {
            states.Add(new AnimationState { name = newName });
            if (clip == null) clip = newClip;
        }

        internal override void AfterClone()
        {
            var copies = new List<AnimationState>();
            foreach (AnimationState s in states)
                copies.Add(new AnimationState { name = s.name, speed = s.speed, wrapMode = s.wrapMode });
            states = copies;
        }

        public AnimationState this[string name]
        {
            get { return states.Find(s => s.name == name); }
        }

        public bool Play() { return clip != null && Play(clip.name); }
        public bool Play(string animation) { return this[animation] != null; }
        /// <summary>
        /// CrossFade only calls Play, and PlayQueued and Stop do nothing, so nothing blends, queues
        /// or stops; Unity fades, queues and stops animations.
        /// </summary>
        public void CrossFade(string animation) { Play(animation); }
        public void PlayQueued(string animation) { }
        public void Stop() { }
    }

    public sealed class Camera : Behaviour
    {
        public float fieldOfView = 60f;
        public float nearClipPlane = 0.3f;

        /// <summary>The enabled camera on the active object tagged MainCamera.</summary>
        public static Camera main
        {
            get
            {
                foreach (GameObject go in Engine.objects)
                {
                    if (go.tag != "MainCamera" || !go.activeInHierarchy) continue;
                    Camera c = go.GetComponent<Camera>();
                    if (c != null && c.enabled) return c;
                }
                return null;
            }
        }
        public static Camera mainCamera { get { return main; } }

        float TanHalf { get { return Mathf.Sin(fieldOfView * 0.5f * Mathf.Deg2Rad) / Mathf.Cos(fieldOfView * 0.5f * Mathf.Deg2Rad); } }
        float Aspect { get { return (float)Screen.width / Screen.height; } }

        /// <summary>Pixels from the bottom left; z is the distance along the view.</summary>
        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            Vector3 l = Quaternion.Inverse(transform.rotation) * (position - transform.position);
            float z = Math.Abs(l.z) < 1e-6f ? 1e-6f : l.z;
            float x = (l.x / (z * TanHalf * Aspect) + 1f) * 0.5f * Screen.width;
            float y = (l.y / (z * TanHalf) + 1f) * 0.5f * Screen.height;
            return new Vector3(x, y, l.z);
        }

        public Ray ScreenPointToRay(Vector3 position)
        {
            var dir = new Vector3((2f * position.x / Screen.width - 1f) * TanHalf * Aspect, (2f * position.y / Screen.height - 1f) * TanHalf, 1f);
            Vector3 world = transform.rotation * dir;
            return new Ray(transform.position + world.normalized * nearClipPlane, world);
        }
    }
}
