// Stand-in for the Unity player loop: scene loading through registered builders, waking
// components, frames of 0.02 s (FixedUpdate, physics, Update, coroutines, LateUpdate), coroutines,
// Instantiate and Destroy, and the messages Unity sends by method name.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class UnityPlayer
    {
        public const float FrameTime = 0.02f;
        public static readonly Dictionary<string, Action> Scenes = new Dictionary<string, Action>();
        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static bool loading;
        static bool inFrame;
        static string pendingLevel;
        static int frameCount;
        static readonly List<GameObject> toDestroy = new List<GameObject>();
        static readonly List<Routine> routines = new List<Routine>();
        static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();

        class Routine
        {
            public MonoBehaviour owner;
            public IEnumerator body;
            public object wait;
            public float until;
            public int frame;
            public bool done;
        }

        public static GameObject[] ActiveObjects()
        {
            return objects.Where(g => g.activeInHierarchy).ToArray();
        }

        /// <summary> Keeps a builder's template out of the scene: no messages or physics until copied. </summary>
        public static GameObject Prefab(GameObject go)
        {
            foreach (GameObject g in go.Tree())
            {
                g.prefab = true;
                objects.Remove(g);
            }
            return go;
        }

        /// <summary> Destroys every object, kept ones too, for a fresh start. </summary>
        public static void Reset()
        {
            foreach (GameObject go in objects.Where(g => g.transform.parent == null).ToArray())
                Kill(go);
            toDestroy.Clear();
            pendingLevel = null;
            Time.timeScale = 1f;
        }

        internal static void LoadLevel(string name)
        {
            if (inFrame)
            {
                pendingLevel = name;
                return;
            }
            foreach (GameObject go in objects.Where(g => g.transform.parent == null && !g.kept && (g.hideFlags & HideFlags.DontSave) == 0).ToArray())
                Kill(go);
            loading = true;
            try { Scenes[name](); }
            finally { loading = false; }
            Wake(objects.ToArray());
        }

        public static void Frame()
        {
            inFrame = true;
            frameCount++;
            Time.unscaledDeltaTime = FrameTime;
            Time.realtimeSinceStartup += FrameTime;
            Time.deltaTime = FrameTime * Time.timeScale;
            Time.time += Time.deltaTime;
            if (Time.timeScale > 0f)
            {
                // Exactly one FixedUpdate and one physics step run per frame in this stub; Unity
                // runs as many fixed steps as the elapsed time calls for, which can be none or
                // several.
                Pass("FixedUpdate");
                Physics.Step();
                Resume(true);
            }
            Pass("Update");
            Resume(false);
            Pass("LateUpdate");
            foreach (GameObject go in toDestroy.ToArray())
                Kill(go);
            toDestroy.Clear();
            inFrame = false;
            if (pendingLevel != null)
            {
                string level = pendingLevel;
                pendingLevel = null;
                LoadLevel(level);
            }
        }

        public static void Run(float seconds)
        {
            for (int i = 0; i < Mathf.RoundToInt(seconds / FrameTime); i++)
                Frame();
        }

        static IEnumerable<Behaviour> Behaviours()
        {
            return objects.ToArray().SelectMany(g => g.components.ToArray()).OfType<Behaviour>();
        }

        static bool Live(Behaviour b) { return b.awoken && !b.destroyed && b.gameObject.activeInHierarchy; }

        static void Pass(string method)
        {
            foreach (Behaviour b in Behaviours())
                if (Live(b) && !b.started)
                {
                    b.started = true;
                    Send(b, "Start");
                }
            foreach (Behaviour b in Behaviours())
                if (Live(b) && b.started)
                    Send(b, method);
        }

        static void Wake(GameObject[] gameObjects)
        {
            foreach (GameObject go in gameObjects)
                if (go.activeInHierarchy)
                    foreach (Component c in go.components.ToArray())
                        Wake(c);
        }

        internal static void Wake(Component c)
        {
            if (c is Behaviour b && !b.destroyed)
            {
                if (!b.awoken)
                {
                    b.awoken = true;
                    Send(b, "Awake");
                }
                Send(b, "OnEnable");
            }
        }

        static MethodInfo Find(Type type, string name)
        {
            if (!methods.TryGetValue((type, name), out MethodInfo m))
            {
                for (Type t = type; m == null && t != null; t = t.BaseType)
                    m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly).FirstOrDefault(x => x.Name == name);
                methods[(type, name)] = m;
            }
            return m;
        }

        internal static bool Send(Component c, string name, params object[] args)
        {
            MethodInfo m = Find(c.GetType(), name);
            if (m == null || m.GetParameters().Length != args.Length)
                return false;
            try
            {
                object[] values = m.GetParameters().Select((p, i) => args[i] == null || p.ParameterType.IsInstanceOfType(args[i]) ? args[i] : Convert.ChangeType(args[i], p.ParameterType)).ToArray();
                m.Invoke(c, values);
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException);
            }
            return true;
        }

        internal static void SendMessage(GameObject go, string name, object value)
        {
            object[] args = value == null ? new object[0] : new[] { value };
            bool received = false;
            foreach (MonoBehaviour b in go.components.OfType<MonoBehaviour>().ToArray())
                received |= Send(b, name, args);
            if (!received)
                Debug.Log("SendMessage " + name + " has no receiver!");
        }

        internal static void SendAll(GameObject go, string name, object arg)
        {
            foreach (MonoBehaviour b in go.components.OfType<MonoBehaviour>().ToArray())
                if (Live(b))
                    Send(b, name, arg);
        }

        internal static void SetActive(GameObject go, bool value)
        {
            if (go.active == value)
                return;
            var before = go.Tree().Where(g => g.activeInHierarchy).ToList();
            go.active = value;
            if (go.prefab || loading)
                return;
            foreach (GameObject g in go.Tree())
            {
                if (!before.Contains(g) && g.activeInHierarchy)
                    foreach (Component c in g.components.ToArray())
                        Wake(c);
                else if (before.Contains(g) && !g.activeInHierarchy)
                    foreach (Behaviour b in g.components.OfType<Behaviour>().Where(b => b.awoken).ToArray())
                    {
                        StopCoroutines(b);
                        Send(b, "OnDisable");
                    }
            }
        }

        internal static GameObject Instantiate(GameObject original, Vector3 position, Quaternion rotation)
        {
            var map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
            GameObject copy = Copy(original, map);
            copy.name = original.name + "(Clone)";
            foreach (KeyValuePair<Object, Object> pair in map.Where(p => p.Key is Component).ToArray())
                CopyFields((Component)pair.Key, (Component)pair.Value, map);
            copy.transform.position = position;
            copy.transform.rotation = rotation;
            if (copy.activeInHierarchy && !loading)
                Wake(copy.Tree().ToArray());
            return copy;
        }

        static GameObject Copy(GameObject original, Dictionary<Object, Object> map)
        {
            var copy = new GameObject(original.name, original.transform is RectTransform ? new[] { typeof(RectTransform) } : Type.EmptyTypes);
            copy.tag = original.tag;
            copy.active = original.active;
            map[original] = copy;
            map[original.transform] = copy.transform;
            foreach (Component c in original.components.Where(c => !(c is Transform)))
                map[c] = copy.Attach((Component)Activator.CreateInstance(c.GetType(), true));
            foreach (Transform child in original.transform.children)
                Copy(child.gameObject, map).transform.SetParent(copy.transform, false);
            return copy;
        }

        // Serialized fields are copied; those that point inside the original point at the copy's part.
        static void CopyFields(Component from, Component to, Dictionary<Object, Object> map)
        {
            if (from is Transform t)
            {
                to.transform.localPosition = t.localPosition;
                to.transform.localRotation = t.localRotation;
                to.transform.localScale = t.localScale;
                return;
            }
            // Every instance field is copied, private and non-serialized ones too; Unity's
            // Instantiate copies only serialized fields.
            for (Type type = from.GetType(); type != typeof(Behaviour) && type != typeof(Component); type = type.BaseType)
                foreach (FieldInfo f in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    f.SetValue(to, CopyValue(f.GetValue(from), map));
        }

        static object CopyValue(object value, Dictionary<Object, Object> map)
        {
            if (value is Object o)
                return map.TryGetValue(o, out Object mapped) ? mapped : o;
            if (value is Array array)
            {
                var copy = Array.CreateInstance(array.GetType().GetElementType(), array.Length);
                for (int i = 0; i < array.Length; i++)
                    copy.SetValue(CopyValue(array.GetValue(i), map), i);
                return copy;
            }
            if (value is IList list && value.GetType().IsGenericType)
            {
                var copy = (IList)Activator.CreateInstance(value.GetType());
                foreach (object item in list)
                    copy.Add(CopyValue(item, map));
                return copy;
            }
            // Any other reference, such as a plain class instance, is shared with the copy; Unity
            // gives the clone its own copy of serializable class fields.
            return value;
        }

        internal static void Destroy(GameObject go)
        {
            toDestroy.Add(go);
        }

        static void Kill(GameObject go)
        {
            go.transform.SetParent(null, false);
            foreach (GameObject g in go.Tree())
            {
                foreach (Component c in g.components)
                {
                    if (c is MonoBehaviour b)
                        StopCoroutines(b);
                    // Objects are marked destroyed without OnDisable or OnDestroy being sent;
                    // Unity calls both on a destroyed object's behaviours.
                    c.destroyed = true;
                }
                g.destroyed = true;
                objects.Remove(g);
            }
        }

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator body)
        {
            if (!owner.gameObject.activeInHierarchy)
            {
                Debug.Log("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!");
                return null;
            }
            var r = new Routine { owner = owner, body = body };
            routines.Add(r);
            Step(r);
            return new Coroutine();
        }

        static void Step(Routine r)
        {
            bool more;
            try { more = r.body.MoveNext(); }
            catch (Exception e)
            {
                Debug.LogException(e);
                more = false;
            }
            if (!more)
            {
                r.done = true;
                routines.Remove(r);
                return;
            }
            r.wait = r.body.Current;
            r.frame = frameCount;
            if (r.wait is WaitForSeconds w)
                r.until = Time.time + w.seconds;
        }

        static void Resume(bool fixedStep)
        {
            foreach (Routine r in routines.ToArray())
            {
                if (r.done || fixedStep != r.wait is WaitForFixedUpdate)
                    continue;
                if (r.wait is WaitForSeconds ? Time.time < r.until - 1e-4f : r.wait == null && r.frame == frameCount)
                    continue;
                Step(r);
            }
        }

        static void StopCoroutines(Behaviour b)
        {
            foreach (Routine r in routines.Where(r => r.owner == (object)b).ToArray())
            {
                r.done = true;
                routines.Remove(r);
            }
        }
    }
}
