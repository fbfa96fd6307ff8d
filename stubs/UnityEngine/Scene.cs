// Stand-in for the Unity engine (not Unity's code): objects, components, the scene tree and the
// frames that run the scripts, written from what the map editor's scripts and its host call.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        internal bool destroyed;

        public virtual string name { get; set; }

        internal virtual bool Dead => destroyed;

        // As in Unity, a destroyed object equals null and tests false.
        public static implicit operator bool(Object obj) => !ReferenceEquals(obj, null) && !obj.Dead;

        public static bool operator ==(Object a, Object b) => a ? ReferenceEquals(a, b) : !b;

        public static bool operator !=(Object a, Object b) => !(a == b);

        public override bool Equals(object other) => ReferenceEquals(this, other);

        public override int GetHashCode() => base.GetHashCode();

        public static GameObject Instantiate(GameObject original, Vector3 position, Quaternion rotation, Transform parent = null)
        {
            GameObject clone = original.Clone(parent);
            clone.name = original.name + "(Clone)";
            clone.transform.position = position;
            clone.transform.rotation = rotation;
            return clone;
        }

        // Takes the object out of the scene at the end of the frame.
        public static void Destroy(GameObject obj)
        {
            if (obj)
            {
                Engine.toDestroy.Add(obj);
            }
        }
    }

    public class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        public readonly Transform transform;
        public int layer;
        public string tag = "Untagged";
        public bool activeSelf { get; private set; } = true;

        public GameObject(string name)
        {
            this.name = name;
            transform = new Transform { gameObject = this };
            transform.parent = null;
        }

        public GameObject gameObject => this;

        public bool activeInHierarchy => activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

        /// <summary>
        /// SetActive here only sets the flag; Unity also sends OnEnable or OnDisable to the
        /// object's scripts.
        /// </summary>
        public void SetActive(bool value) => activeSelf = value;

        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();

        public T[] GetComponents<T>() => components.OfType<T>().ToArray();

        public T AddComponent<T>() where T : Component, new() => (T)Attach(new T());

        public static GameObject Find(string name) => Engine.Active().FirstOrDefault(g => g.name == name);

        public static GameObject[] FindGameObjectsWithTag(string tag) => Engine.Active().Where(g => g.tag == tag).ToArray();

        // Calls the public method of that name on the object's scripts, the arguments read as its parameters' types.
        public void SendMessage(string methodName, params string[] args)
        {
            // Unity passes at most one object and reaches private methods too. This stub finds
            // only public methods and turns the words into each parameter's type, the last
            // parameter taking all remaining words: "send Settings UpdateName My map" passes "My
            // map" to a single string parameter. A missing receiver is no error here, where
            // Unity's default logs one.
            foreach (Component component in components.ToList())
            {
                MethodInfo method = component.GetType().GetMethod(methodName);
                if (method == null)
                {
                    continue;
                }
                ParameterInfo[] parameters = method.GetParameters();
                object[] values = parameters.Select((p, i) => Convert.ChangeType(
                    i == parameters.Length - 1 ? string.Join(" ", args.Skip(i)) : args[i],
                    p.ParameterType, CultureInfo.InvariantCulture)).ToArray();
                Engine.Invoke(component, method, values);
            }
        }

        internal Component Attach(Component component)
        {
            component.gameObject = this;
            components.Add(component);
            if (component is MonoBehaviour behaviour)
            {
                // Start is only queued here; Unity calls Awake at once when a script is added to
                // an active object.
                behaviour.started = false;
                Engine.toStart.Add(behaviour);
            }
            if (component is BoxCollider box)
            {
                Engine.colliders.Add(box);
            }
            return component;
        }

        internal GameObject Clone(Transform parent)
        {
            GameObject clone = new GameObject(name) { layer = layer, tag = tag, activeSelf = activeSelf };
            clone.transform.parent = parent;
            clone.transform.localPosition = transform.localPosition;
            clone.transform.rotation = transform.rotation;
            clone.transform.localScale = transform.localScale;
            foreach (Component component in components)
            {
                clone.Attach(component.Copy());
            }
            foreach (Transform child in transform.children)
            {
                child.gameObject.Clone(clone.transform);
            }
            return clone;
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }

        public Transform transform => gameObject.transform;

        public string tag => gameObject.tag;

        public override string name { get => gameObject.name; set => gameObject.name = value; }

        internal override bool Dead => gameObject.Dead;

        public T GetComponent<T>() => gameObject.GetComponent<T>();

        /// <summary>
        /// A shallow copy: fields pointing at the original or its children are not remapped to the
        /// clone as Unity does, and lists stay shared.
        /// </summary>
        internal Component Copy() => (Component)MemberwiseClone();
    }

    public class MonoBehaviour : Component
    {
        internal bool started;

        // Runs the routine up to its first yield now, the rest in later frames.
        public void StartCoroutine(IEnumerator routine) => Engine.Step(new Engine.Routine { owner = this, steps = routine });
    }

    // Positions add up through parents; rotation is only stored.
    public class Transform : Component
    {
        internal readonly List<Transform> children = new List<Transform>();
        Transform parentTransform;
        public Vector3 localPosition;
        public Quaternion rotation;
        public Vector3 localScale = new Vector3(1, 1, 1);

        public Vector3 position
        {
            get => parentTransform == null ? localPosition : parentTransform.position + localPosition;
            set => localPosition = parentTransform == null ? value : value - parentTransform.position;
        }

        public Transform parent
        {
            get => parentTransform;
            // Setting parent here keeps localPosition, so the world position moves with the new
            // parent; Unity's parent setter keeps the world position.
            set
            {
                Siblings().Remove(this);
                parentTransform = value;
                Siblings().Add(this);
            }
        }

        public int childCount => children.Count;

        public Transform GetChild(int index) => children[index];

        /// <summary>
        /// Only direct children by name here; Unity's Transform.Find also takes a path such as
        /// "Panel/Name".
        /// </summary>
        public Transform Find(string name) => children.FirstOrDefault(c => c.name == name);

        internal List<Transform> Siblings() => parentTransform == null ? Engine.roots : parentTransform.children;
    }

    // The host's side of the stand-in: what the Unity player does around the scripts.
    public static class Engine
    {
        internal class Routine
        {
            public MonoBehaviour owner;
            public IEnumerator steps;
            public int frame;
            public bool endOfFrame;
        }

        internal static readonly List<Transform> roots = new List<Transform>();
        internal static readonly List<MonoBehaviour> toStart = new List<MonoBehaviour>();
        internal static readonly List<GameObject> toDestroy = new List<GameObject>();
        internal static readonly List<BoxCollider> colliders = new List<BoxCollider>();
        static readonly List<Routine> routines = new List<Routine>();
        static readonly Dictionary<(Type, string), MethodInfo> messages = new Dictionary<(Type, string), MethodInfo>();
        internal static readonly bool[] buttons = new bool[3];
        internal static readonly int[] downFrame = new int[3];
        internal static float scroll;
        internal static int scrollFrame;
        static (int x, int z)? pointer;
        static GameObject hovered;

        public static int frameCount { get; private set; }

        // True while a coroutine waits for a later frame.
        public static bool Waiting => routines.Count > 0;

        public static void Reset()
        {
            roots.Clear();
            toStart.Clear();
            toDestroy.Clear();
            colliders.Clear();
            routines.Clear();
            Array.Clear(buttons);
            pointer = null;
            hovered = null;
            Cursor.current = null;
        }

        // The pointer stands on map cell x, z.
        public static void PointAt(int x, int z)
        {
            pointer = (x, z);
            Input.mousePosition = new Vector3(x, z, 0);
        }

        public static void Press(int button, bool down)
        {
            buttons[button] = down;
            if (down)
            {
                downFrame[button] = frameCount + 1;
            }
        }

        public static void Scroll(float delta)
        {
            scroll = delta;
            scrollFrame = frameCount + 1;
        }

        public static void Frame()
        {
            frameCount++;
            for (int i = 0; i < toStart.Count; i++)
            {
                MonoBehaviour behaviour = toStart[i];
                if (!behaviour.Dead && behaviour.gameObject.activeInHierarchy)
                {
                    behaviour.started = true;
                    Send(behaviour, "Start");
                }
            }
            toStart.RemoveAll(b => b.started || b.Dead);

            MouseMessages();

            foreach (MonoBehaviour behaviour in Active().SelectMany(g => g.components).OfType<MonoBehaviour>().Where(b => b.started).ToList())
            {
                Send(behaviour, "Update");
            }

            foreach (Routine routine in routines.Where(r => !r.endOfFrame && r.frame < frameCount).ToList())
            {
                Step(routine);
            }
            foreach (Routine routine in routines.Where(r => r.endOfFrame && r.frame <= frameCount).ToList())
            {
                Step(routine);
            }

            foreach (GameObject obj in toDestroy.Where(g => !g.destroyed))
            {
                obj.transform.Siblings().Remove(obj.transform);
                Kill(obj);
            }
            toDestroy.Clear();
            colliders.RemoveAll(c => c.Dead);
        }

        // The active scene objects, parents before their children.
        internal static IEnumerable<GameObject> Active() => Walk(roots);

        static IEnumerable<GameObject> Walk(List<Transform> level)
        {
            foreach (Transform t in level)
            {
                if (t.gameObject.activeSelf)
                {
                    yield return t.gameObject;
                    foreach (GameObject child in Walk(t.children))
                    {
                        yield return child;
                    }
                }
            }
        }

        static void Kill(GameObject obj)
        {
            obj.destroyed = true;
            foreach (Transform child in obj.transform.children)
            {
                Kill(child.gameObject);
            }
        }

        internal static void Step(Routine routine)
        {
            routines.Remove(routine);
            if (routine.owner.Dead || !routine.owner.gameObject.activeInHierarchy)
            {
                return;
            }
            try
            {
                if (!routine.steps.MoveNext())
                {
                    return;
                }
            }
            catch (Exception e)
            {
                Console.Error.WriteLine(e);
                return;
            }
            // Any yielded value but WaitForEndOfFrame resumes on the next frame here, so a
            // WaitForSeconds would not wait its time as in Unity.
            routine.endOfFrame = routine.steps.Current is WaitForEndOfFrame;
            routine.frame = frameCount;
            routines.Add(routine);
        }

        // The object under the pointer: the nearest collider hit straight down at its cell, "Ignore Raycast" left out.
        static void MouseMessages()
        {
            // Only enter, exit, over and down are sent here, from a ray straight down. Unity casts
            // from the camera through the mouse and also sends OnMouseUp and OnMouseDrag.
            GameObject under = null;
            if (pointer is (int x, int z) && Physics.Raycast(new Vector3(x, 100, z), new Vector3(0, -1, 0), out RaycastHit hit, float.PositiveInfinity, ~LayerMask.GetMask("Ignore Raycast")))
            {
                under = hit.collider.gameObject;
            }
            if (under != hovered)
            {
                if (hovered)
                {
                    SendAll(hovered, "OnMouseExit");
                }
                if (under)
                {
                    SendAll(under, "OnMouseEnter");
                }
                hovered = under;
            }
            if (under)
            {
                SendAll(under, "OnMouseOver");
                if (Input.GetMouseButtonDown(0))
                {
                    SendAll(under, "OnMouseDown");
                }
            }
        }

        static void SendAll(GameObject obj, string method)
        {
            foreach (MonoBehaviour behaviour in obj.components.OfType<MonoBehaviour>().ToList())
            {
                Send(behaviour, method);
            }
        }

        // Calls a script's message method (private ones too), as Unity does by name.
        static void Send(MonoBehaviour behaviour, string method)
        {
            Type type = behaviour.GetType();
            if (!messages.TryGetValue((type, method), out MethodInfo info))
            {
                info = type.GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, Type.EmptyTypes);
                messages[(type, method)] = info;
            }
            if (info != null)
            {
                Invoke(behaviour, info, null);
            }
        }

        // An exception from a script is logged and the frame goes on.
        internal static void Invoke(object target, MethodInfo method, object[] args)
        {
            try
            {
                method.Invoke(target, args);
            }
            catch (TargetInvocationException e)
            {
                Console.Error.WriteLine(e.InnerException);
            }
        }
    }
}
