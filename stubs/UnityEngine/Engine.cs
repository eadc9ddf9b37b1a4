// Stand-in for the Unity engine (UnityEngine), not Unity itself: the scene and the frame loop that
// Unity runs. The host (example/) builds a scene, then advances it with Frame and feeds it clicks.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.ExceptionServices;

namespace UnityEngine
{
    public static class Engine
    {
        /// <summary>Game time per frame, in seconds.</summary>
        public const float step = 0.02f;
        private const float epsilon = 1e-4f;

        internal class Invocation
        {
            internal MonoBehaviour owner;
            internal string method;
            internal float due, rate;
        }

        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<GameObject> toDestroy = new List<GameObject>();
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
        internal static readonly List<Invocation> invokes = new List<Invocation>();
        private static HashSet<(CircleCollider2D, CircleCollider2D)> touching = new HashSet<(CircleCollider2D, CircleCollider2D)>();
        private static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();
        private static long frame;

        /// <summary>The objects in the scene, in the order they were made.</summary>
        public static IReadOnlyList<GameObject> Objects => objects;

        /// <summary>Empties the scene and sets game time to 0, for a new scene.</summary>
        public static void Reset()
        {
            objects.Clear();
            toDestroy.Clear();
            coroutines.Clear();
            invokes.Clear();
            touching.Clear();
            DG.Tweening.DOTween.KillAll();
            frame = 0;
            Time.time = 0;
            Camera.main = null;
            Input.mousePosition = new Vector3(640, 360, 0);
        }

        /// <summary>Takes root and its children out of the scene: a prefab, to be copied by Instantiate.</summary>
        public static void MakePrefab(GameObject root)
        {
            foreach (GameObject go in Tree(root))
            {
                go.inScene = false;
                objects.Remove(go);
            }
        }

        /// <summary>
        /// Clicks the object: OnMouseDown, OnMouseUp and OnMouseUpAsButton go to its behaviours. False,
        /// and no click, unless it is in the scene, active, with an enabled Collider2D, and not scaled to
        /// nothing.
        /// </summary>
        public static bool Click(GameObject go)
        {
            Collider2D collider = go.GetComponent<Collider2D>();
            if (!go.inScene || !go.activeInHierarchy || collider == null || !collider.enabled || go.transform.localScale.x == 0)
            {
                return false;
            }
            foreach (string message in new[] { "OnMouseDown", "OnMouseUp", "OnMouseUpAsButton" }) SendAll(go, message);
            return true;
        }

        /// <summary>
        /// One frame: trigger enters, Start and Update, tweens, due invokes, due coroutines, then the
        /// objects that Destroy marked leave the scene.
        /// </summary>
        public static void Frame()
        {
            frame++;
            Time.time = frame * step;
            Triggers();
            List<MonoBehaviour> behaviours = objects.ToList().SelectMany(go => go.components.OfType<MonoBehaviour>().ToList()).ToList();
            foreach (MonoBehaviour b in behaviours)
            {
                if (!b.started && Runs(b))
                {
                    b.started = true;
                    Send(b, "Start");
                }
            }
            foreach (MonoBehaviour b in behaviours)
            {
                if (b.started && Runs(b)) Send(b, "Update");
            }
            DG.Tweening.DOTween.Step(step);
            foreach (Invocation i in invokes.ToList())
            {
                if (!invokes.Contains(i) || Time.time < i.due - epsilon) continue;
                if (i.rate >= 0) i.due += i.rate;
                else invokes.Remove(i);
                if (i.owner.gameObject.destroyed) invokes.Remove(i);
                else Send(i.owner, i.method);
            }
            foreach (Coroutine c in coroutines.ToList())
            {
                if (!coroutines.Contains(c) || Time.time < c.wakeTime - epsilon) continue;
                GameObject go = c.owner.gameObject;
                if (go.destroyed || !go.activeInHierarchy || !Advance(c)) coroutines.Remove(c);
            }
            foreach (GameObject go in toDestroy.ToList())
            {
                go.transform.parent?.children.Remove(go.transform);
                foreach (GameObject part in Tree(go))
                {
                    part.destroyed = true;
                    objects.Remove(part);
                }
            }
            toDestroy.Clear();
        }

        /// <summary>Runs a coroutine to its next yield; false once it has ended.</summary>
        internal static bool Advance(Coroutine c)
        {
            if (!c.routine.MoveNext()) return false;
            // WaitForSeconds resumes once its time is over; anything else on the next frame.
            c.wakeTime = Time.time + (c.routine.Current is WaitForSeconds wait ? wait.seconds : step / 2);
            return true;
        }

        internal static void Attach(GameObject go, Component c)
        {
            c.gameObject = go;
            go.components.Add(c);
            c.Created();
            if (go.inScene && c is MonoBehaviour b) Send(b, "Awake");
        }

        internal static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
        {
            GameObject source = (original as GameObject) ?? ((Component)(object)original).gameObject;
            var copies = new Dictionary<Object, Object>();
            GameObject copy = Copy(source, null, copies);
            copy.name = source.name + "(Clone)";
            copy.transform.position = position;
            copy.transform.rotation = rotation;
            copy.SetActive(true);
            foreach (var pair in copies)
            {
                if (pair.Key is Component from && !(from is Transform)) CopyFields(from, (Component)pair.Value, copies);
            }
            foreach (GameObject go in Tree(copy))
            {
                foreach (Component c in go.components.ToList())
                {
                    c.Created();
                    if (c is MonoBehaviour b) Send(b, "Awake");
                }
            }
            return (T)copies[original];
        }

        /// <summary>Copies the tree of source into the scene, its components still blank.</summary>
        private static GameObject Copy(GameObject source, Transform parent, Dictionary<Object, Object> copies)
        {
            var copy = new GameObject(source.name);
            copy.transform.parent = parent;
            copy.SetActive(source.activeSelf);
            copies[source] = copy;
            copies[source.transform] = copy.transform;
            copy.transform.localPosition = source.transform.localPosition;
            copy.transform.localScale = source.transform.localScale;
            copy.transform.eulerAngles = source.transform.eulerAngles;
            foreach (Component c in source.components)
            {
                var blank = (Component)Activator.CreateInstance(c.GetType());
                blank.gameObject = copy;
                copy.components.Add(blank);
                copies[c] = blank;
            }
            foreach (Transform child in source.transform.children)
            {
                Copy(child.gameObject, copy.transform, copies);
            }
            return copy;
        }

        /// <summary>
        /// Copies every field but delegates and [NonSerialized] ones; references to objects of the
        /// copied tree, alone or in arrays, point at their copies.
        /// </summary>
        private static void CopyFields(Component from, Component to, Dictionary<Object, Object> copies)
        {
            for (Type t = from.GetType(); t != typeof(Component); t = t.BaseType)
            {
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (f.IsDefined(typeof(NonSerializedAttribute)) || typeof(Delegate).IsAssignableFrom(f.FieldType)) continue;
                    object value = f.GetValue(from);
                    if (value is Object o && copies.TryGetValue(o, out Object mapped))
                    {
                        value = mapped;
                    }
                    else if (value is Object[] array)
                    {
                        var copied = (Object[])array.Clone();
                        for (int i = 0; i < copied.Length; i++)
                        {
                            if (copied[i] != null && copies.TryGetValue(copied[i], out Object m)) copied[i] = m;
                        }
                        value = copied;
                    }
                    f.SetValue(to, value);
                }
            }
        }

        /// <summary>A trigger enter goes to both sides when two circles, one a trigger, start to overlap.</summary>
        private static void Triggers()
        {
            List<CircleCollider2D> colliders = objects.Where(go => go.activeInHierarchy)
                .SelectMany(go => go.components.OfType<CircleCollider2D>()).Where(c => c.enabled).ToList();
            var now = new HashSet<(CircleCollider2D, CircleCollider2D)>();
            var enters = new List<(CircleCollider2D, CircleCollider2D)>();
            for (int i = 0; i < colliders.Count; i++)
            {
                for (int j = i + 1; j < colliders.Count; j++)
                {
                    CircleCollider2D a = colliders[i], b = colliders[j];
                    Vector3 d = a.transform.position - b.transform.position;
                    if (!(a.isTrigger || b.isTrigger) || d.x * d.x + d.y * d.y >= (a.radius + b.radius) * (a.radius + b.radius)) continue;
                    now.Add((a, b));
                    if (!touching.Contains((a, b))) enters.Add((a, b));
                }
            }
            touching = now;
            foreach (var (a, b) in enters)
            {
                SendAll(a.gameObject, "OnTriggerEnter2D", b);
                SendAll(b.gameObject, "OnTriggerEnter2D", a);
            }
        }

        private static bool Runs(MonoBehaviour b)
        {
            return b.enabled && b.gameObject.inScene && !b.gameObject.destroyed && b.gameObject.activeInHierarchy;
        }

        private static void SendAll(GameObject go, string message, params object[] args)
        {
            foreach (MonoBehaviour b in go.components.OfType<MonoBehaviour>().ToList())
            {
                if (Runs(b)) Send(b, message, args);
            }
        }

        /// <summary>Calls the behaviour's method of that name, public or not, if it has one.</summary>
        private static void Send(MonoBehaviour b, string message, params object[] args)
        {
            if (!methods.TryGetValue((b.GetType(), message), out MethodInfo method))
            {
                for (Type t = b.GetType(); method == null && t != typeof(MonoBehaviour); t = t.BaseType)
                {
                    method = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                        .FirstOrDefault(m => m.Name == message && m.GetParameters().Length == args.Length);
                }
                methods[(b.GetType(), message)] = method;
            }
            try
            {
                method?.Invoke(b, args);
            }
            catch (TargetInvocationException e)
            {
                ExceptionDispatchInfo.Capture(e.InnerException).Throw();
            }
        }

        private static IEnumerable<GameObject> Tree(GameObject root)
        {
            yield return root;
            foreach (Transform child in root.transform.children.ToList())
            {
                foreach (GameObject go in Tree(child.gameObject)) yield return go;
            }
        }
    }
}
