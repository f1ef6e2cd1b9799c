// Stand-in for the Unity engine's player loop (UnityEngine): the frame loop, a plain sphere-vs-box physics
// step, message dispatch by name (Awake/Start/Update/collisions/triggers) and Instantiate cloning.
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.ExceptionServices;

namespace UnityEngine
{
    public static class Engine
    {
        public static float frameLength = 1f / 60f;

        private static readonly List<GameObject> gameObjects = new List<GameObject>();
        private static readonly List<Component> components = new List<Component>();
        private static List<(SphereCollider sphere, BoxCollider box)> contacts =
            new List<(SphereCollider sphere, BoxCollider box)>();
        private static readonly Dictionary<(Type, string), MethodInfo> messages =
            new Dictionary<(Type, string), MethodInfo>();
        private static readonly Dictionary<Type, FieldInfo[]> fieldCache = new Dictionary<Type, FieldInfo[]>();

        internal static void Register(GameObject go)
        {
            gameObjects.Add(go);
        }

        internal static void Register(Component c)
        {
            components.Add(c);
        }

        public static void Frame()
        {
            Time.deltaTime = frameLength;
            Time.time += frameLength;
            // Physics takes exactly one step per frame, using the frame length, whereas Unity runs
            // its physics at a fixed timestep that may step several times or not at all in a
            // frame.
            PhysicsStep(frameLength);
            foreach (Component c in components.ToArray())
            {
                if (!(c is MonoBehaviour mb) || !mb.enabled || !mb.gameObject.activeInHierarchy)
                {
                    continue;
                }
                // Awake is put off until the first frame in which the behaviour is enabled and its
                // object active, just before Start; Unity calls Awake when an active object is
                // loaded or instantiated, even if the script is disabled.
                if (!mb.awoken)
                {
                    mb.awoken = true;
                    Send(mb, "Awake", null);
                }
                if (!mb.started)
                {
                    mb.started = true;
                    Send(mb, "Start", null);
                }
                Send(mb, "Update", null);
            }
            DG.Tweening.DOTween.ManualUpdate(frameLength, frameLength);
        }

        public static void Reset()
        {
            gameObjects.Clear();
            components.Clear();
            contacts.Clear();
            Time.time = 0f;
            Input.SetPointer(false, Input.mousePosition);
            RenderSettings.fogColor = RenderSettings.defaultFogColor;
            DG.Tweening.DOTween.Clear();
        }

        // ---- messages ----

        private static void Send(MonoBehaviour target, string message, object arg)
        {
            MethodInfo m = FindMessage(target.GetType(), message, arg != null);
            if (m == null)
            {
                return;
            }
            object[] args = m.GetParameters().Length == 1 ? new object[] { arg } : null;
            try
            {
                m.Invoke(target, args);
            }
            catch (TargetInvocationException e) when (e.InnerException != null)
            {
                ExceptionDispatchInfo.Capture(e.InnerException).Throw();
            }
        }

        private static MethodInfo FindMessage(Type type, string name, bool withArg)
        {
            if (messages.TryGetValue((type, name), out MethodInfo found))
            {
                return found;
            }
            const BindingFlags flags = BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public
                | BindingFlags.NonPublic;
            for (Type t = type; t != null && found == null; t = t.BaseType)
            {
                foreach (MethodInfo m in t.GetMethods(flags))
                {
                    int count = m.GetParameters().Length;
                    if (m.Name == name && (count == 0 || (withArg && count == 1)))
                    {
                        if (found == null || count == 1)
                        {
                            found = m;
                        }
                    }
                }
            }
            messages[(type, name)] = found;
            return found;
        }

        private static void SendToObject(GameObject go, string message, object arg)
        {
            foreach (Component c in go.components.ToArray())
            {
                if (c is MonoBehaviour mb)
                {
                    Send(mb, message, arg);
                }
            }
        }

        // ---- physics ----

        private static void PhysicsStep(float dt)
        {
            List<BoxCollider> boxes = new List<BoxCollider>();
            List<(Rigidbody body, SphereCollider sphere)> bodies = new List<(Rigidbody, SphereCollider)>();
            foreach (Component c in components)
            {
                if (c is BoxCollider box && box.enabled && box.gameObject.activeInHierarchy)
                {
                    boxes.Add(box);
                }
                else if (c is Rigidbody rb && rb.gameObject.activeInHierarchy)
                {
                    SphereCollider sphere = rb.GetComponent<SphereCollider>();
                    if (sphere != null && sphere.enabled)
                    {
                        bodies.Add((rb, sphere));
                    }
                }
            }

            List<(SphereCollider sphere, BoxCollider box)> current = new List<(SphereCollider, BoxCollider)>();
            foreach ((Rigidbody body, SphereCollider sphere) in bodies)
            {
                if (!body.isKinematic)
                {
                    if (body.useGravity)
                    {
                        body.velocity = body.velocity + Physics.gravity * dt;
                    }
                    body.transform.position = body.transform.position + body.velocity * dt;
                    foreach (BoxCollider box in boxes)
                    {
                        if (box.gameObject == body.gameObject || box.isTrigger || sphere.isTrigger || !body.detectCollisions)
                        {
                            continue;
                        }
                        SphereOf(sphere, out Vector3 c, out float r);
                        BoxOf(box, out Vector3 bc, out Vector3 half);
                        // A blocking contact only lifts a sphere that is falling onto a box from
                        // above so it rests on the top face, and it zeroes the vertical speed.
                        // Unity's solver also handles side and bottom contacts, bounce and
                        // friction, and other collider pairs besides sphere against box.
                        if (Distance(c, bc, half) <= r && c.y >= bc.y && body.velocity.y <= 0f)
                        {
                            body.transform.position = body.transform.position + new Vector3(0f, bc.y + half.y + r - c.y, 0f);
                            body.velocity = new Vector3(body.velocity.x, 0f, body.velocity.z);
                        }
                    }
                }
                // Contacts are recorded for kinematic bodies too, so a kinematic sphere touching a
                // non-trigger box gets OnCollision messages, which Unity does not send between a
                // kinematic body and a static collider.
                foreach (BoxCollider box in boxes)
                {
                    if (box.gameObject == body.gameObject || !body.detectCollisions)
                    {
                        continue;
                    }
                    SphereOf(sphere, out Vector3 c, out float r);
                    BoxOf(box, out Vector3 bc, out Vector3 half);
                    if (Distance(c, bc, half) <= r + 0.01f)
                    {
                        current.Add((sphere, box));
                    }
                }
            }

            List<(SphereCollider sphere, BoxCollider box)> previous = contacts;
            contacts = current;
            foreach ((SphereCollider sphere, BoxCollider box) pair in current)
            {
                Dispatch(pair.sphere, pair.box, previous.Contains(pair) ? "Stay" : "Enter");
            }
            foreach ((SphereCollider sphere, BoxCollider box) pair in previous)
            {
                if (!current.Contains(pair) && pair.sphere.enabled && pair.box.enabled
                    && pair.sphere.gameObject.activeInHierarchy && pair.box.gameObject.activeInHierarchy)
                {
                    Dispatch(pair.sphere, pair.box, "Exit");
                }
            }
        }

        private static void Dispatch(SphereCollider sphere, BoxCollider box, string phase)
        {
            if (box.isTrigger || sphere.isTrigger)
            {
                SendToObject(sphere.gameObject, "OnTrigger" + phase, box);
                SendToObject(box.gameObject, "OnTrigger" + phase, sphere);
            }
            else
            {
                SendToObject(sphere.gameObject, "OnCollision" + phase,
                    new Collision { gameObject = box.gameObject, collider = box });
                SendToObject(box.gameObject, "OnCollision" + phase,
                    new Collision { gameObject = sphere.gameObject, collider = sphere });
            }
        }

        private static void SphereOf(SphereCollider s, out Vector3 center, out float radius)
        {
            Vector3 scale = s.transform.lossyScale;
            center = s.transform.position + Vector3.Scale(scale, s.center);
            radius = s.radius * Math.Max(Math.Abs(scale.x), Math.Max(Math.Abs(scale.y), Math.Abs(scale.z)));
        }

        private static void BoxOf(BoxCollider b, out Vector3 center, out Vector3 half)
        {
            Vector3 scale = b.transform.lossyScale;
            center = b.transform.position + Vector3.Scale(scale, b.center);
            half = Vector3.Scale(new Vector3(Math.Abs(scale.x), Math.Abs(scale.y), Math.Abs(scale.z)), b.size) / 2f;
        }

        private static float Distance(Vector3 p, Vector3 center, Vector3 half)
        {
            Vector3 closest = new Vector3(
                Math.Clamp(p.x, center.x - half.x, center.x + half.x),
                Math.Clamp(p.y, center.y - half.y, center.y + half.y),
                Math.Clamp(p.z, center.z - half.z, center.z + half.z));
            return (p - closest).magnitude;
        }

        // ---- Instantiate ----

        internal static T Instantiate<T>(T original, Transform parent) where T : Object
        {
            GameObject root = original as GameObject ?? (original as Component)?.gameObject;
            if (root == null)
            {
                return (T)original.ShallowCopy();
            }
            Dictionary<object, object> map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            List<Component> cloned = new List<Component>();
            GameObject copy = CloneObject(root, map, cloned);
            foreach (Component c in cloned)
            {
                Remap(c, c.GetType(), map);
            }
            if (parent != null)
            {
                copy.transform.SetParent(parent, false);
            }
            return (T)map[original];
        }

        private static GameObject CloneObject(GameObject source, Dictionary<object, object> map, List<Component> cloned)
        {
            // The clone keeps the source's name, whereas Unity appends "(Clone)" to the name of
            // the instantiated root.
            GameObject go = new GameObject(source.name);
            go.tag = source.tag;
            go.SetActive(source.activeSelf);
            Transform from = source.transform;
            Transform to = go.transform;
            to.localPosition = from.localPosition;
            to.localEulerAngles = from.localEulerAngles;
            to.localScale = from.localScale;
            map[source] = go;
            map[from] = to;
            foreach (Component c in source.components)
            {
                if (c is Transform)
                {
                    continue;
                }
                Component k = (Component)c.ShallowCopy();
                k.gameObject = go;
                if (k is MonoBehaviour mb)
                {
                    // The copy's Awake waits for the next Frame, whereas Unity runs Awake inside
                    // Instantiate for an active object.
                    mb.awoken = false;
                    mb.started = false;
                }
                // Each cloned renderer gets a new Material of its own, whereas a Unity clone
                // shares the original's sharedMaterial.
                if (k is Renderer r && r.sharedMaterial != null)
                {
                    r.sharedMaterial = new Material { color = r.sharedMaterial.color, mainTexture = r.sharedMaterial.mainTexture };
                }
                go.components.Add(k);
                Register(k);
                map[c] = k;
                cloned.Add(k);
            }
            foreach (Transform child in from.children.ToArray())
            {
                CloneObject(child.gameObject, map, cloned).transform.SetParent(to, false);
            }
            return go;
        }

        // Points references into the original hierarchy at their clones; returns true when something changed.
        private static bool Remap(object obj, Type type, Dictionary<object, object> map)
        {
            bool changed = false;
            foreach (FieldInfo f in FieldsOf(type))
            {
                Type ft = f.FieldType;
                if (ft.IsValueType)
                {
                    object boxed = f.GetValue(obj);
                    if (boxed != null && Remap(boxed, boxed.GetType(), map))
                    {
                        f.SetValue(obj, boxed);
                        changed = true;
                    }
                }
                else if (f.GetValue(obj) is Object o && map.TryGetValue(o, out object clone))
                {
                    f.SetValue(obj, clone);
                    changed = true;
                }
            }
            return changed;
        }

        private static FieldInfo[] FieldsOf(Type type)
        {
            if (fieldCache.TryGetValue(type, out FieldInfo[] fields))
            {
                return fields;
            }
            List<FieldInfo> list = new List<FieldInfo>();
            const BindingFlags flags = BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public
                | BindingFlags.NonPublic;
            for (Type t = type; t != null && t != typeof(Component) && t != typeof(object) && t != typeof(ValueType);
                t = t.BaseType)
            {
                foreach (FieldInfo f in t.GetFields(flags))
                {
                    Type ft = f.FieldType;
                    bool plainValue = ft.IsValueType
                        && (ft.IsPrimitive || ft.IsEnum || ft == typeof(Vector3) || ft == typeof(Color));
                    // Array and List fields are left out of remapping, so references inside them
                    // still point into the original hierarchy; Unity also remaps serialized
                    // references held in arrays and lists.
                    if (!plainValue && !ft.IsPointer && !ft.IsByRef && !ft.IsArray && ft != typeof(string))
                    {
                        list.Add(f);
                    }
                }
            }
            fields = list.ToArray();
            fieldCache[type] = fields;
            return fields;
        }
    }

    public partial class Object
    {
        public static T Instantiate<T>(T original) where T : Object => Engine.Instantiate(original, null);

        public static T Instantiate<T>(T original, Transform parent) where T : Object => Engine.Instantiate(original, parent);
    }
}
