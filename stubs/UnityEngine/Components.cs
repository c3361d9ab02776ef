// Stand-in for the Unity engine (UnityEngine): the built-in components and assets that the game
// uses. They hold what is set on them; nothing is drawn, played or simulated. Physics: the host
// and the tests set what the physics engine would (velocities, wheel contacts, collisions).
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Camera : Behaviour
    {
        public float farClipPlane = 1000, fieldOfView = 60;
        public static Camera main
        {
            get { return World.Live(typeof(Camera)).Cast<Camera>().FirstOrDefault(c => c.enabled && c.CompareTag("MainCamera")); }
        }
        public Ray ScreenPointToRay(Vector3 p)
        {
            float k = (float)Math.Tan(fieldOfView * Mathf.Deg2Rad / 2) / (Screen.height / 2f);
            var dir = new Vector3((p.x - Screen.width / 2f) * k, (p.y - Screen.height / 2f) * k, 1);
            return new Ray(transform.position, transform.rotation * dir.normalized);
        }
    }

    public enum LightType { Spot, Directional, Point }

    public class Light : Behaviour
    {
        public float intensity = 1;
        public LightType type = LightType.Point;
    }

    public static class RenderSettings
    {
        public static Color ambientLight;
    }

    public class Skybox : Behaviour
    {
        public Material material;
    }

    public class Material : Object
    {
        public Color color = Color.white;
        public Texture mainTexture;
        readonly Dictionary<string, Color> _colors = new Dictionary<string, Color>();
        public Material(string name) { this.name = name; }
        public Material(Material source) { name = source.name; color = source.color; mainTexture = source.mainTexture; _colors = new Dictionary<string, Color>(source._colors); }
        public void SetColor(string property, Color value) { _colors[property] = value; }
        public Color GetColor(string property) { return _colors.TryGetValue(property, out var c) ? c : Color.black; }
    }

    public class Renderer : Component
    {
        public Material[] sharedMaterials = new Material[0];
        [NonSerialized] Material[] _materials;
        public Material[] materials
        {
            get { return _materials ?? (_materials = sharedMaterials.Select(m => new Material(m) { name = m.name + " (Instance)" }).ToArray()); }
        }
        public Material material { get { return materials.FirstOrDefault(); } }
    }

    public class MeshRenderer : Renderer { }

    public class Mesh : Object
    {
        Vector3[] _vertices = new Vector3[0];
        public Vector3[] vertices { get { return _vertices.ToArray(); } set { _vertices = value.ToArray(); } }
        /// <summary>
        /// Does nothing here; Unity recomputes the mesh normals from its triangles.
        /// </summary>
        public void RecalculateNormals() { }
    }

    public class MeshFilter : Component
    {
        public Mesh sharedMesh;
        [NonSerialized] Mesh _mesh;
        public Mesh mesh
        {
            get { return _mesh ?? (_mesh = sharedMesh == null ? new Mesh() : new Mesh { name = sharedMesh.name + " Instance", vertices = sharedMesh.vertices }); }
        }
    }

    public class Texture : Object { }

    public class Texture2D : Texture
    {
        Color[][] _mips;
        public Texture2D(int width, int height, bool mipChain = true)
        {
            var mips = new List<Color[]>();
            for (int w = width, h = height; ; w = Math.Max(1, w / 2), h = Math.Max(1, h / 2))
            {
                mips.Add(new Color[w * h]);
                if (!mipChain || (w == 1 && h == 1)) break;
            }
            _mips = mips.ToArray();
        }
        public int mipmapCount { get { return _mips.Length; } }
        public Color[] GetPixels(int miplevel = 0) { return _mips[miplevel].ToArray(); }
        public void SetPixels(Color[] colors, int miplevel = 0) { _mips[miplevel] = colors.ToArray(); }
        /// <summary>
        /// Empty here: Unity uploads the pixels and, with updateMipmaps, rebuilds the smaller mip
        /// levels from level 0, which this stub leaves as they were set.
        /// </summary>
        public void Apply(bool updateMipmaps = true) { }
        internal override Object CloneAsset()
        {
            var copy = (Texture2D)base.CloneAsset();
            copy._mips = _mips.Select(m => m.ToArray()).ToArray();
            return copy;
        }
    }

    public class Sprite : Object { }

    public class TextAsset : Object
    {
        public string text { get; private set; }
        public TextAsset(string text) { this.text = text; }
    }

    public class TextMesh : Component
    {
        public string text = "";
        public int fontSize;
    }

    /// <summary>
    /// Starts stopped and changes only on Play and Stop; Unity's play-on-awake default, and a
    /// non-looping system ending after its duration, are not modelled.
    /// </summary>
    public class ParticleSystem : Component
    {
        bool _playing;
        public bool isPlaying { get { return _playing; } }
        public bool isStopped { get { return !_playing; } }
        public void Play() { _playing = true; }
        public void Stop() { _playing = false; }
    }

    public class AudioClip : Object
    {
        public float length { get; private set; }
        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream)
        {
            return new AudioClip { name = name, length = (float)lengthSamples / frequency };
        }
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        [NonSerialized] float _end = -1;
        /// <summary>Host side: the clip that played last.</summary>
        [NonSerialized] public AudioClip lastPlayed;
        public bool isPlaying { get { return Time.time < _end; } }
        public void Play() { PlayDelayed(0); }
        public void PlayDelayed(float delay) { Start(clip, delay); }
        public void PlayOneShot(AudioClip oneShot) { Start(oneShot, 0); }
        public void Stop() { _end = -1; }
        void Start(AudioClip c, float delay)
        {
            if (!enabled || c == null) return;
            lastPlayed = c;
            _end = Time.time + delay + Math.Max(c.length, World.FixedStep);
        }
    }

    public class Rigidbody : Component
    {
        public Vector3 velocity, angularVelocity, centerOfMass;
        public bool isKinematic;
        public Vector3 position { get { return transform.position; } set { transform.position = value; } }
        public Quaternion rotation { get { return transform.rotation; } }
        /// <summary>
        /// Moves the transform at once; Unity applies MovePosition in the next physics step, and
        /// here velocity never moves a body at all.
        /// </summary>
        public void MovePosition(Vector3 p) { transform.position = p; }
        public void MoveRotation(Quaternion r) { transform.rotation = r; }
    }

    public class Collider : Component
    {
        public bool isTrigger;
        internal virtual bool Raycast(Ray ray, out RaycastHit hit) { hit = default(RaycastHit); return false; }
    }

    public class BoxCollider : Collider
    {
        public Vector3 center, size = Vector3.one;
        internal override bool Raycast(Ray ray, out RaycastHit hit)
        {
            hit = default(RaycastHit);
            var c = transform.TransformPoint(center);
            var half = Vector3.Scale(size, transform.lossyScale) / 2;
            float near = float.MinValue, far = float.MaxValue;
            int axis = 0;
            float[] o = { ray.origin.x, ray.origin.y, ray.origin.z }, d = { ray.direction.x, ray.direction.y, ray.direction.z };
            // The box is tested as aligned with the world axes, so a rotated BoxCollider is hit as
            // if unrotated, unlike in Unity.
            float[] lo = { c.x - half.x, c.y - half.y, c.z - half.z }, hi = { c.x + half.x, c.y + half.y, c.z + half.z };
            for (int i = 0; i < 3; i++)
            {
                if (Math.Abs(d[i]) < 1e-8f) { if (o[i] < lo[i] || o[i] > hi[i]) return false; continue; }
                float t1 = (lo[i] - o[i]) / d[i], t2 = (hi[i] - o[i]) / d[i];
                if (t1 > t2) { var t = t1; t1 = t2; t2 = t; }
                if (t1 > near) { near = t1; axis = i; }
                far = Math.Min(far, t2);
            }
            if (near < 0 || near > far) return false;
            var normal = Vector3.zero;
            if (axis == 0) normal.x = -Math.Sign(d[0]); else if (axis == 1) normal.y = -Math.Sign(d[1]); else normal.z = -Math.Sign(d[2]);
            hit = new RaycastHit { collider = this, distance = near, point = ray.origin + ray.direction * near, normal = normal };
            return true;
        }
    }

    public struct WheelFrictionCurve
    {
        public float extremumSlip, stiffness;
    }

    public struct WheelHit
    {
        public Collider collider;
        public Vector3 point, normal, forwardDir;
        public float forwardSlip, sidewaysSlip;
    }

    public class WheelCollider : Collider
    {
        public float motorTorque, brakeTorque, steerAngle;
        public WheelFrictionCurve forwardFriction = new WheelFrictionCurve { extremumSlip = 0.4f, stiffness = 1 };
        public WheelFrictionCurve sidewaysFriction = new WheelFrictionCurve { extremumSlip = 0.2f, stiffness = 1 };
        /// <summary>Host side: the wheel's contact with the ground, as the physics engine finds it; null in the air.</summary>
        [NonSerialized] public WheelHit? contact;
        public bool GetGroundHit(out WheelHit hit)
        {
            hit = contact ?? default(WheelHit);
            return contact.HasValue;
        }
    }

    public class Collision
    {
        public Vector3 relativeVelocity { get; set; }
    }

    public struct Ray
    {
        public Vector3 origin, direction;
        public Ray(Vector3 origin, Vector3 direction) { this.origin = origin; this.direction = direction.normalized; }
    }

    public struct RaycastHit
    {
        public Collider collider;
        public Vector3 point, normal;
        public float distance;
    }

    public static class Physics
    {
        public static bool Raycast(Ray ray, out RaycastHit hitInfo)
        {
            hitInfo = default(RaycastHit);
            bool any = false;
            foreach (Collider c in World.Live(typeof(Collider)))
                if (c.Raycast(ray, out var h) && (!any || h.distance < hitInfo.distance)) { hitInfo = h; any = true; }
            return any;
        }
    }

    public sealed class WaitForSeconds
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }
}
