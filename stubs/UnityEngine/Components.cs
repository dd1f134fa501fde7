// Stand-in for the Unity engine's built-in components: Camera, colliders, renderers, materials, audio and animation. Nothing is drawn or heard.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum CameraClearFlags { Skybox = 1, SolidColor = 2, Depth = 3, Nothing = 4 }
    public enum WrapMode { Default = 0, Once = 1, Loop = 2, PingPong = 4, ClampForever = 8 }

    public class Camera : Behaviour
    {
        /// <summary>
        /// Starts orthographic here, while a new Unity camera starts in perspective.
        /// </summary>
        public bool orthographic = true;
        public float orthographicSize = 5f;
        public int cullingMask = -1;
        public Color backgroundColor = Color.black;
        public CameraClearFlags clearFlags = CameraClearFlags.Skybox;
        private float _aspect = -1f;

        /// <summary>Screen width over height unless set.</summary>
        public float aspect
        {
            get { return _aspect > 0 ? _aspect : Screen.width / (float)Screen.height; }
            set { _aspect = value; }
        }

        public static Camera main { get { return allCameras.FirstOrDefault(c => c.gameObject.tag == "MainCamera"); } }
        public static Camera[] allCameras { get { return Object.FindObjectsOfType<Camera>().Where(c => c.enabled).ToArray(); } }
        public static int allCamerasCount { get { return allCameras.Length; } }

        /// <summary>An orthographic camera's ray through a screen point, along the camera's forward.</summary>
        public Ray ScreenPointToRay(Vector3 position)
        {
            // The ray is always built as for an orthographic camera, whatever the orthographic
            // field holds; Unity casts a perspective camera's rays out from the camera's position
            // through the point.
            var rotation = transform.rotation;
            var halfHeight = orthographicSize;
            var halfWidth = orthographicSize * aspect;
            var dx = (position.x / Screen.width * 2f - 1f) * halfWidth;
            var dy = (position.y / Screen.height * 2f - 1f) * halfHeight;
            var origin = transform.position + rotation * new Vector3(dx, dy, 0f);
            return new Ray(origin, rotation * Vector3.forward);
        }
    }

    public class Collider : Component
    {
        public bool enabled = true;
        public virtual bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance)
        {
            // The base collider never reports a hit here, while Unity tests the collider's real
            // shape.
            hitInfo = default(RaycastHit);
            return false;
        }
    }

    public class BoxCollider : Collider
    {
        public Vector3 center = Vector3.zero;
        public Vector3 size = Vector3.one;

        /// <summary>Slab test of the ray, taken into the box's local space, against the box.</summary>
        public override bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance)
        {
            hitInfo = default(RaycastHit);
            if (!enabled) { return false; }
            var origin = transform.InverseTransformPoint(ray.origin);
            var direction = transform.InverseTransformPoint(ray.origin + ray.direction) - origin;
            var min = center - size / 2f;
            var max = center + size / 2f;
            float tMin = 0f, tMax = float.MaxValue;
            float[] o = { origin.x, origin.y, origin.z }, d = { direction.x, direction.y, direction.z };
            float[] lo = { min.x, min.y, min.z }, hi = { max.x, max.y, max.z };
            for (int i = 0; i < 3; i++)
            {
                if (Math.Abs(d[i]) < 1e-9f)
                {
                    if (o[i] < lo[i] || o[i] > hi[i]) { return false; }
                    continue;
                }
                var t1 = (lo[i] - o[i]) / d[i];
                var t2 = (hi[i] - o[i]) / d[i];
                tMin = Math.Max(tMin, Math.Min(t1, t2));
                tMax = Math.Min(tMax, Math.Max(t1, t2));
                if (tMin > tMax) { return false; }
            }
            var point = transform.TransformPoint(origin + direction * tMin);
            var distance = Vector3.Distance(ray.origin, point);
            if (distance > maxDistance) { return false; }
            hitInfo = new RaycastHit { point = point, distance = distance, collider = this };
            return true;
        }
    }

    public class Shader : Object
    {
        /// <summary>
        /// Any name gives a new shader here; Unity returns null for a shader it cannot find.
        /// </summary>
        public static Shader Find(string name) { return new Shader { name = name }; }
    }

    public class Material : Object
    {
        private readonly Dictionary<string, float> floats = new Dictionary<string, float>();
        public Shader shader;
        public Color color = Color.white;
        public Material(Shader shader) { this.shader = shader; }
        public Material(Material source)
        {
            shader = source.shader;
            color = source.color;
            floats = new Dictionary<string, float>(source.floats);
            name = source.name;
        }
        public void SetFloat(string name, float value) { floats[name] = value; }
        public float GetFloat(string name) { return floats.TryGetValue(name, out var v) ? v : 0f; }
    }

    public class Renderer : Component
    {
        private Material _material;
        public bool enabled = true;
        public Material sharedMaterial = new Material(Shader.Find("Standard"));

        /// <summary>The renderer's own copy of the shared material, made on first use.</summary>
        public Material material
        {
            get
            {
                if (_material == null)
                {
                    // The copy keeps the shared material's name; Unity adds " (Instance)" to it.
                    _material = new Material(sharedMaterial);
                    sharedMaterial = _material;
                }
                return _material;
            }
            set { _material = value; sharedMaterial = value; }
        }
    }

    public class MeshRenderer : Renderer { }

    public class AudioClip : Object
    {
        public float length;
    }

    public class AudioSource : Behaviour
    {
        /// <summary>Each clip played, in order, for a host or test to read.</summary>
        public static readonly List<string> played = new List<string>();
        public float volume = 1f;

        /// <summary>
        /// Nothing is heard: both calls only record the clip's name and print it, where Unity plays
        /// the sound.
        /// </summary>
        public void PlayOneShot(AudioClip clip) { Record(clip); }
        public static void PlayClipAtPoint(AudioClip clip, Vector3 position) { Record(clip); }

        private static void Record(AudioClip clip)
        {
            if (clip == null) { return; }
            played.Add(clip.name);
            Console.WriteLine("[Audio] play " + clip.name);
        }
    }

    public class AnimationClip : Object
    {
        public float length;
        public WrapMode wrapMode;
    }

    public class AnimationState
    {
        public string name;
        public AnimationClip clip;
        public float time;
        public float speed = 1f;
        public bool enabled;
        public WrapMode wrapMode;
        public float length { get { return clip.length; } }
    }

    public class Animation : Behaviour
    {
        public List<AnimationClip> clips = new List<AnimationClip>();
        public WrapMode wrapMode;
        private Dictionary<string, AnimationState> _states;
        private string _playing;

        /// <summary>The clip and time the last Sample posed, for a host or test to read.</summary>
        public string sampledClip { get; private set; }
        public float sampledTime { get; private set; }

        private Dictionary<string, AnimationState> states
        {
            get
            {
                if (_states == null)
                {
                    _states = clips.ToDictionary(c => c.name, c => new AnimationState { name = c.name, clip = c, wrapMode = c.wrapMode });
                }
                return _states;
            }
        }

        public AnimationState this[string name] { get { return states.TryGetValue(name, out var s) ? s : null; } }
        public bool IsPlaying(string name) { return _playing == name; }

        public bool Play(string name)
        {
            var state = this[name];
            if (state == null) { return false; }
            _playing = name;
            state.enabled = true;
            return true;
        }

        public void Sample()
        {
            // Only the first enabled state is noted and no pose is applied, while Unity samples
            // every enabled state onto the object.
            var state = states.Values.FirstOrDefault(s => s.enabled);
            if (state == null) { return; }
            sampledClip = state.name;
            sampledTime = state.time;
        }

        private void Update()
        {
            if (_playing == null) { return; }
            var state = states[_playing];
            state.time += Time.deltaTime * state.speed;
            var mode = state.wrapMode == WrapMode.Default ? wrapMode : state.wrapMode;
            if (state.time >= state.length && mode != WrapMode.Loop && mode != WrapMode.PingPong && mode != WrapMode.ClampForever)
            {
                state.time = 0f;
                state.enabled = false;
                _playing = null;
            }
        }
    }

    public class TextAsset : Object
    {
        public string text { get; internal set; }
    }

    public class AssetBundle : Object
    {
        /// <summary>The stand-in reads no bundle format: any data makes a bundle of that name.</summary>
        public static AssetBundle LoadFromMemory(byte[] binary) { return binary == null ? null : new AssetBundle(); }
    }

    /// <summary>There is no Java VM here: the game runs off-device, so every Java call throws.</summary>
    public class AndroidJavaObject
    {
        public AndroidJavaObject(string className, params object[] args) { throw new Exception("AndroidJavaObject: no Java VM off-device (" + className + ")"); }
        public T Get<T>(string fieldName) { throw new Exception("AndroidJavaObject: no Java VM off-device"); }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(className) { }
        public T GetStatic<T>(string fieldName) { throw new Exception("AndroidJavaClass: no Java VM off-device"); }
    }
}
