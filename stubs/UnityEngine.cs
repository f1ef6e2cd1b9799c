// Stand-in for the Unity engine (UnityEngine): objects, transforms, components, math structs,
// Resources, Time, Input, PlayerPrefs and attributes. Plain code, only what the game calls.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;

namespace UnityEngine
{
    [AttributeUsage(AttributeTargets.Field, AllowMultiple = true)]
    public class HeaderAttribute : Attribute
    {
        public readonly string header;

        public HeaderAttribute(string header)
        {
            this.header = header;
        }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class HideInInspectorAttribute : Attribute
    {
    }

    public struct Vector3
    {
        public float x, y, z;

        public Vector3(float x, float y, float z)
        {
            this.x = x;
            this.y = y;
            this.z = z;
        }

        public static Vector3 zero => new Vector3(0f, 0f, 0f);
        public static Vector3 one => new Vector3(1f, 1f, 1f);

        public float magnitude => (float)Math.Sqrt(x * x + y * y + z * z);

        public static Vector3 Scale(Vector3 a, Vector3 b) => new Vector3(a.x * b.x, a.y * b.y, a.z * b.z);

        public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
        public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
        public static Vector3 operator -(Vector3 a) => new Vector3(-a.x, -a.y, -a.z);
        public static Vector3 operator *(Vector3 a, float d) => new Vector3(a.x * d, a.y * d, a.z * d);
        public static Vector3 operator *(float d, Vector3 a) => new Vector3(a.x * d, a.y * d, a.z * d);
        public static Vector3 operator /(Vector3 a, float d) => new Vector3(a.x / d, a.y / d, a.z / d);

        public override string ToString()
        {
            CultureInfo c = CultureInfo.InvariantCulture;
            return "(" + x.ToString("F1", c) + ", " + y.ToString("F1", c) + ", " + z.ToString("F1", c) + ")";
        }
    }

    public struct Color
    {
        public float r, g, b, a;

        public Color(float r, float g, float b) : this(r, g, b, 1f)
        {
        }

        public Color(float r, float g, float b, float a)
        {
            this.r = r;
            this.g = g;
            this.b = b;
            this.a = a;
        }

        public static Color white => new Color(1f, 1f, 1f, 1f);

        public static Color HSVToRGB(float H, float S, float V)
        {
            float h = (H - (float)Math.Floor(H)) * 6f;
            int i = (int)Math.Floor(h) % 6;
            float f = h - (float)Math.Floor(h);
            float p = V * (1f - S);
            float q = V * (1f - S * f);
            float t = V * (1f - S * (1f - f));
            switch (i)
            {
                case 0: return new Color(V, t, p);
                case 1: return new Color(q, V, p);
                case 2: return new Color(p, V, t);
                case 3: return new Color(p, q, V);
                case 4: return new Color(t, p, V);
                default: return new Color(V, p, q);
            }
        }

        public override string ToString()
        {
            CultureInfo c = CultureInfo.InvariantCulture;
            return "RGBA(" + r.ToString("F3", c) + ", " + g.ToString("F3", c) + ", " + b.ToString("F3", c) + ", "
                + a.ToString("F3", c) + ")";
        }
    }

    public partial class Object
    {
        private string objectName;

        // A component's name is its gameObject's name.
        public string name
        {
            get => this is Component c && c.gameObject != null ? c.gameObject.name : objectName;
            set
            {
                if (this is Component c && c.gameObject != null)
                {
                    c.gameObject.name = value;
                }
                else
                {
                    objectName = value;
                }
            }
        }

        internal Object ShallowCopy() => (Object)MemberwiseClone();
    }

    public class GameObject : Object
    {
        public string tag = "Untagged";
        internal readonly List<Component> components = new List<Component>();
        private bool active = true;

        public GameObject(string name = "GameObject")
        {
            this.name = name;
            Engine.Register(this);
            Transform t = new Transform();
            t.gameObject = this;
            components.Add(t);
            Engine.Register(t);
        }

        public Transform transform => (Transform)components[0];

        public bool activeSelf => active;

        public bool activeInHierarchy
        {
            get
            {
                Transform p = transform.parent;
                return active && (p == null || p.gameObject.activeInHierarchy);
            }
        }

        // A deactivated body leaves the physics world, so it comes back at rest.
        public void SetActive(bool value)
        {
            active = value;
            Rigidbody body = GetComponent<Rigidbody>();
            if (!value && body != null)
            {
                body.velocity = Vector3.zero;
            }
        }

        public T AddComponent<T>() where T : Component, new()
        {
            T c = new T();
            c.gameObject = this;
            components.Add(c);
            Engine.Register(c);
            return c;
        }

        public T GetComponent<T>()
        {
            foreach (Component c in components)
            {
                if (c is T t)
                {
                    return t;
                }
            }
            return default(T);
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }

        public Transform transform => gameObject.transform;

        public string tag => gameObject.tag;

        public T GetComponent<T>() => gameObject.GetComponent<T>();
    }

    public class Behaviour : Component
    {
        public bool enabled = true;
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool awoken;
        internal bool started;
    }

    public class Transform : Component, IEnumerable
    {
        public Vector3 localPosition;
        public Vector3 localEulerAngles;
        public Vector3 localScale = Vector3.one;
        internal Transform parentTransform;
        internal readonly List<Transform> children = new List<Transform>();

        public Vector3 position
        {
            // World position adds the parent's position and scales by its lossy scale, but parent
            // rotation is ignored, unlike Unity.
            get => parentTransform == null
                ? localPosition
                : parentTransform.position + Vector3.Scale(parentTransform.lossyScale, localPosition);
            set
            {
                if (parentTransform == null)
                {
                    localPosition = value;
                }
                else
                {
                    localPosition = Divide(value - parentTransform.position, parentTransform.lossyScale);
                }
            }
        }

        public Vector3 eulerAngles
        {
            // Returns the local angles with no parent rotation combined, whereas Unity's
            // eulerAngles is the world rotation.
            get => localEulerAngles;
            set => localEulerAngles = value;
        }

        public Vector3 lossyScale => parentTransform == null
            ? localScale
            : Vector3.Scale(parentTransform.lossyScale, localScale);

        public Transform parent
        {
            get => parentTransform;
            set => SetParent(value, true);
        }

        public int childCount => children.Count;

        public Transform GetChild(int index) => children[index];

        public void SetParent(Transform parent, bool worldPositionStays = true)
        {
            Vector3 worldPosition = position;
            Vector3 worldScale = lossyScale;
            if (parentTransform != null)
            {
                parentTransform.children.Remove(this);
            }
            parentTransform = parent;
            if (parent != null)
            {
                parent.children.Add(this);
            }
            if (worldPositionStays)
            {
                localScale = parent == null ? worldScale : Divide(worldScale, parent.lossyScale);
                position = worldPosition;
            }
        }

        public void RotateAround(Vector3 point, Vector3 axis, float angle)
        {
            float len = axis.magnitude;
            if (len == 0f)
            {
                return;
            }
            Vector3 k = axis / len;
            Vector3 v = position - point;
            double rad = angle * Math.PI / 180.0;
            float cos = (float)Math.Cos(rad);
            float sin = (float)Math.Sin(rad);
            Vector3 cross = new Vector3(k.y * v.z - k.z * v.y, k.z * v.x - k.x * v.z, k.x * v.y - k.y * v.x);
            float dot = k.x * v.x + k.y * v.y + k.z * v.z;
            position = point + v * cos + cross * sin + k * (dot * (1f - cos));
            // Rotation is tracked by adding the axis times the angle to the Euler angles, unlike
            // Unity, which composes the rotation as a quaternion.
            localEulerAngles = localEulerAngles + k * angle;
        }

        public IEnumerator GetEnumerator() => new List<Transform>(children).GetEnumerator();

        private static Vector3 Divide(Vector3 a, Vector3 b)
        {
            return new Vector3(b.x == 0f ? 0f : a.x / b.x, b.y == 0f ? 0f : a.y / b.y, b.z == 0f ? 0f : a.z / b.z);
        }
    }

    public class Camera : Behaviour
    {
        public float fieldOfView = 60f;
        public Color backgroundColor;
    }

    public static class RenderSettings
    {
        internal static readonly Color defaultFogColor = new Color(0.5f, 0.5f, 0.5f, 1f);
        public static Color fogColor = defaultFogColor;
    }

    public class Texture : Object
    {
    }

    public class Sprite : Object
    {
    }

    public class Material
    {
        public Color color = Color.white;
        public Texture mainTexture;
    }

    public class Renderer : Component
    {
        public bool enabled = true;
        internal Material sharedMaterial;

        public Material material
        {
            // The getter returns the same shared object, creating it on first use. Unity's
            // Renderer.material instead gives a per-renderer copy of the shared material.
            get => sharedMaterial ?? (sharedMaterial = new Material());
            set => sharedMaterial = value;
        }
    }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite;

        public Color color
        {
            get => material.color;
            set => material.color = value;
        }
    }

    public class TrailRenderer : Renderer
    {
    }

    public static class Resources
    {
        private static readonly Dictionary<string, Object> loaded = new Dictionary<string, Object>();

        public static T Load<T>(string path) where T : Object, new()
        {
            string key = typeof(T).FullName + "|" + path;
            if (!loaded.TryGetValue(key, out Object o))
            {
                // A path with nothing behind it still yields a new object named by that path,
                // cached per type and path; Unity returns null for a missing asset.
                o = new T();
                o.name = path;
                loaded[key] = o;
            }
            return (T)o;
        }
    }

    public class AudioSource : Behaviour
    {
        public float volume = 1f;
        public float pitch = 1f;
        public int plays;

        public bool isPlaying { get; private set; }

        public void Play()
        {
            plays++;
            // isPlaying stays true for good here, whereas Unity clears it when the clip ends.
            isPlaying = true;
        }
    }

    public class ParticleSystem : Component
    {
        public bool isPlaying { get; private set; }

        /// <summary>
        /// Only a flag changes and withChildren is ignored; Unity also plays or stops the child
        /// systems.
        /// </summary>
        public void Play(bool withChildren = true)
        {
            isPlaying = true;
        }

        public void Stop(bool withChildren = true)
        {
            isPlaying = false;
        }
    }

    public class Collider : Component
    {
        public bool enabled = true;
        public bool isTrigger;
    }

    public class BoxCollider : Collider
    {
        public Vector3 center;
        public Vector3 size = Vector3.one;
    }

    public class SphereCollider : Collider
    {
        public Vector3 center;
        public float radius = 0.5f;
    }

    public class Rigidbody : Component
    {
        public Vector3 velocity;
        public bool isKinematic;
        public bool useGravity = true;
        public bool detectCollisions = true;
    }

    public class Collision
    {
        public GameObject gameObject;
        public Collider collider;
    }

    public static class Physics
    {
        public static Vector3 gravity = new Vector3(0f, -9.81f, 0f);
    }

    public static class Time
    {
        /// <summary>
        /// Tests and the engine loop set these directly; in Unity they are read-only and advanced
        /// by the engine.
        /// </summary>
        public static float time;
        public static float deltaTime;
    }

    public static class Input
    {
        private static bool held;
        private static Vector3 pointer;

        public static Vector3 mousePosition => pointer;

        /// <summary>
        /// The button argument is ignored, so every button reports the one held flag, unlike Unity,
        /// which checks the given button.
        /// </summary>
        public static bool GetMouseButton(int button) => held;

        public static void SetPointer(bool held, Vector3 position)
        {
            Input.held = held;
            pointer = position;
        }
    }

    public static class PlayerPrefs
    {
        private static string file;
        private static Dictionary<string, int> values;

        public static string path
        {
            get => file ?? (file = Environment.GetEnvironmentVariable("PLAYERPREFS_PATH") ?? "playerprefs.txt");
            set
            {
                file = value;
                values = null;
            }
        }

        public static int GetInt(string key, int defaultValue = 0)
        {
            return Values.TryGetValue(key, out int v) ? v : defaultValue;
        }

        public static void SetInt(string key, int value)
        {
            Values[key] = value;
        }

        public static bool HasKey(string key) => Values.ContainsKey(key);

        public static void Save()
        {
            string dir = Path.GetDirectoryName(Path.GetFullPath(path));
            if (!string.IsNullOrEmpty(dir))
            {
                Directory.CreateDirectory(dir);
            }
            List<string> lines = new List<string>();
            foreach (KeyValuePair<string, int> kv in Values)
            {
                lines.Add(kv.Key + "=" + kv.Value.ToString(CultureInfo.InvariantCulture));
            }
            File.WriteAllLines(path, lines);
        }

        private static Dictionary<string, int> Values
        {
            get
            {
                if (values == null)
                {
                    values = new Dictionary<string, int>();
                    if (File.Exists(path))
                    {
                        foreach (string line in File.ReadAllLines(path))
                        {
                            int eq = line.LastIndexOf('=');
                            if (eq > 0 && int.TryParse(line.Substring(eq + 1).Trim(), NumberStyles.Integer,
                                CultureInfo.InvariantCulture, out int v))
                            {
                                values[line.Substring(0, eq)] = v;
                            }
                        }
                    }
                }
                return values;
            }
        }
    }
}
