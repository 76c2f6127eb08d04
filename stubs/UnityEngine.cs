// Stand-in for the Unity engine (UnityEngine): objects, components, transforms, the frame loop and
// coroutines. Not the engine: it renders nothing and runs the scripts the way Unity calls them.
// Engine is the host: it runs a frame, presses a key for one frame and clears the world.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        public string name { get; set; }
        /// <summary>
        /// Only a null reference tests false here; in Unity an object that has been destroyed also
        /// tests false.
        /// </summary>
        public static implicit operator bool(Object o) => o != null;
        public static T FindObjectOfType<T>() where T : Object => Engine.Components<T>(false).FirstOrDefault();
    }

    public class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        bool active = true;

        /// <summary>A RectTransform among the types makes the object a UI object.</summary>
        public GameObject(string name = "New Game Object", params Type[] types)
        {
            this.name = name;
            transform = types.Contains(typeof(RectTransform)) ? new RectTransform() : new Transform();
            transform.gameObject = this;
            components.Add(transform);
            Engine.objects.Add(this);
        }

        public Transform transform { get; }
        public bool activeSelf => active;
        public bool activeInHierarchy => active && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

        public void SetActive(bool value)
        {
            if (active == value) return;
            bool was = activeInHierarchy;
            active = value;
            if (was != activeInHierarchy) Engine.Activated(this, value);
        }

        public T AddComponent<T>() where T : Component, new()
        {
            var component = new T { gameObject = this };
            components.Add(component);
            if (component is MonoBehaviour script && activeInHierarchy) Engine.Enable(script);
            return component;
        }

        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();

        /// <summary>Depth first over active objects, this one first.</summary>
        public T GetComponentInChildren<T>() where T : class
        {
            if (!activeInHierarchy) return null;
            return GetComponent<T>() ?? transform.children.Select(c => c.gameObject.GetComponentInChildren<T>()).FirstOrDefault(c => c != null);
        }

        public static GameObject Find(string name) => Engine.objects.FirstOrDefault(o => o.activeInHierarchy && o.name == name);
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;
        public T GetComponent<T>() => gameObject.GetComponent<T>();
        public T GetComponentInChildren<T>() where T : class => gameObject.GetComponentInChildren<T>();
    }

    public class Behaviour : Component
    {
        /// <summary>
        /// A plain flag: setting it calls neither OnEnable nor OnDisable as Unity would; Engine
        /// only reads it when choosing which scripts run.
        /// </summary>
        public bool enabled { get; set; } = true;
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool awoken, started;
        /// <summary>
        /// Returns void; Unity's StartCoroutine returns a Coroutine that a caller can yield on or
        /// pass to StopCoroutine.
        /// </summary>
        public void StartCoroutine(IEnumerator routine) => Engine.StartCoroutine(this, routine);
        public void StopAllCoroutines() => Engine.StopCoroutines(this);
    }

    public class Transform : Component
    {
        internal readonly List<Transform> children = new List<Transform>();
        public Transform parent { get; private set; }
        public Vector3 localPosition { get; set; }
        public Quaternion localRotation { get; set; } = Quaternion.identity;
        public Vector3 localScale { get; set; } = Vector3.one;

        public Vector3 localEulerAngles
        {
            get => localRotation.eulerAngles;
            set => localRotation = Quaternion.Euler(value);
        }

        public Vector3 position
        {
            get => parent == null ? localPosition : parent.TransformPoint(localPosition);
            set => localPosition = parent == null ? value : parent.InverseTransformPoint(value);
        }

        public Quaternion rotation
        {
            get => parent == null ? localRotation : parent.rotation * localRotation;
            set => localRotation = parent == null ? value : Quaternion.Inverse(parent.rotation) * value;
        }

        public Transform GetChild(int index) => children[index];
        public int childCount => children.Count;

        public void SetParent(Transform newParent, bool worldPositionStays = true)
        {
            Vector3 keptPosition = position;
            Quaternion keptRotation = rotation;
            parent?.children.Remove(this);
            parent = newParent;
            newParent?.children.Add(this);
            // Only position and rotation are kept; Unity also adjusts localScale so that the world
            // scale stays.
            if (!worldPositionStays) return;
            position = keptPosition;
            rotation = keptRotation;
        }

        public void Rotate(Vector3 eulers) => localRotation *= Quaternion.Euler(eulers);
        public void Rotate(float x, float y, float z) => Rotate(new Vector3(x, y, z));

        public Vector3 TransformPoint(Vector3 point)
        {
            var inParent = localPosition + localRotation * Vector3.Scale(localScale, point);
            return parent == null ? inParent : parent.TransformPoint(inParent);
        }

        public Vector3 InverseTransformPoint(Vector3 point)
        {
            var inParent = parent == null ? point : parent.InverseTransformPoint(point);
            var p = Quaternion.Inverse(localRotation) * (inParent - localPosition);
            return new Vector3(p.x / localScale.x, p.y / localScale.y, p.z / localScale.z);
        }
    }

    public class RectTransform : Transform
    {
        public Vector2 anchoredPosition { get; set; }
    }

    public class SerializeField : Attribute { }

    public class WaitForSeconds
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public abstract class CustomYieldInstruction
    {
        public abstract bool keepWaiting { get; }
    }

    public class WaitWhile : CustomYieldInstruction
    {
        readonly Func<bool> predicate;
        public WaitWhile(Func<bool> predicate) { this.predicate = predicate; }
        public override bool keepWaiting => predicate();
    }

    public enum KeyCode { None, P }

    public static class Input
    {
        internal static KeyCode released;
        /// <summary>
        /// Only the single key given to Engine.Frame for the current frame counts as released;
        /// Unity reports every key let go in that frame.
        /// </summary>
        public static bool GetKeyUp(KeyCode key) => key == released;
    }

    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine(message);
    }

    /// <summary>
    /// The host: runs the frames as Unity does (Start before a script's first Update, then Update,
    /// tweens, coroutines and LateUpdate on enabled scripts of active objects) and owns the world.
    /// </summary>
    public static class Engine
    {
        class Routine
        {
            public MonoBehaviour owner;
            public IEnumerator body;
            public int frame;
            public double resume;
            public bool stopped;
        }

        internal static readonly List<GameObject> objects = new List<GameObject>();
        static readonly List<Routine> routines = new List<Routine>();
        static readonly Dictionary<(Type, string), MethodInfo> messages = new Dictionary<(Type, string), MethodInfo>();
        static int frameCount;

        /// <summary>Runs one frame of deltaTime seconds; keyUp is the key released in it.</summary>
        public static void Frame(float deltaTime, KeyCode keyUp = KeyCode.None)
        {
            frameCount++;
            Time.deltaTime = deltaTime;
            Time.now += deltaTime;
            Input.released = keyUp;
            var scripts = Components<MonoBehaviour>(false).ToList();
            foreach (var script in scripts.Where(Runs).Where(s => !s.started))
            {
                script.started = true;
                Send(script, "Start");
            }
            foreach (var script in scripts.Where(Runs)) Send(script, "Update");
            DG.Tweening.DOTween.Step(deltaTime);
            foreach (var routine in routines.ToList().Where(r => !r.stopped && Ready(r))) Advance(routine);
            foreach (var script in scripts.Where(Runs)) Send(script, "LateUpdate");
            Input.released = KeyCode.None;
        }

        /// <summary>Empties the world, the coroutines, the tweens and the clock.</summary>
        public static void Clear()
        {
            objects.Clear();
            routines.Clear();
            DG.Tweening.DOTween.KillAll();
            Time.now = 0;
            frameCount = 0;
        }

        internal static IEnumerable<T> Components<T>(bool includeInactive) =>
            objects.ToList().Where(o => includeInactive || o.activeInHierarchy).SelectMany(o => o.components.OfType<T>().ToList());

        static bool Runs(MonoBehaviour script) => script.enabled && script.gameObject.activeInHierarchy;

        internal static void Enable(MonoBehaviour script)
        {
            if (!script.awoken)
            {
                script.awoken = true;
                Send(script, "Awake");
            }
            if (Runs(script)) Send(script, "OnEnable");
        }

        /// <summary>Wakes or disables the scripts below an object that has just turned on or off.</summary>
        internal static void Activated(GameObject gameObject, bool active)
        {
            foreach (var script in gameObject.components.OfType<MonoBehaviour>().ToList())
            {
                if (gameObject.activeInHierarchy != active) return;
                if (active) Enable(script);
                else
                {
                    StopCoroutines(script);
                    if (script.enabled) Send(script, "OnDisable");
                }
            }
            foreach (var child in gameObject.transform.children.ToList().Where(c => c.gameObject.activeSelf))
                Activated(child.gameObject, active);
        }

        /// <summary>Calls a message by name, private ones too, declared by the script or a base class.</summary>
        static void Send(MonoBehaviour script, string message)
        {
            var key = (script.GetType(), message);
            if (!messages.TryGetValue(key, out var method))
            {
                for (var type = key.Item1; method == null && type != typeof(MonoBehaviour); type = type.BaseType)
                    method = type.GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
                messages[key] = method;
            }
            // The return value is dropped, so a Start or other message written as an IEnumerator
            // never runs its body; Unity runs such a Start as a coroutine.
            method?.Invoke(script, BindingFlags.DoNotWrapExceptions, null, null, null);
        }

        internal static void StartCoroutine(MonoBehaviour owner, IEnumerator body)
        {
            var routine = new Routine { owner = owner, body = body };
            routines.Add(routine);
            Advance(routine);
        }

        internal static void StopCoroutines(MonoBehaviour owner)
        {
            foreach (var routine in routines.Where(r => r.owner == owner)) routine.stopped = true;
            routines.RemoveAll(r => r.owner == owner);
        }

        static bool Ready(Routine routine) => routine.body.Current switch
        {
            WaitForSeconds _ => Time.now >= routine.resume,
            CustomYieldInstruction instruction => !instruction.keepWaiting,
            _ => frameCount > routine.frame,
        };

        /// <summary>Runs a coroutine to its next wait; a wait that is already over does not hold it.</summary>
        static void Advance(Routine routine)
        {
            do
            {
                if (!routine.body.MoveNext() || routine.stopped)
                {
                    routines.Remove(routine);
                    return;
                }
            } while (routine.body.Current is CustomYieldInstruction instruction && !instruction.keepWaiting);
            routine.frame = frameCount;
            if (routine.body.Current is WaitForSeconds wait) routine.resume = Time.now + wait.seconds;
        }
    }
}

namespace UnityEngine.Serialization
{
    public class FormerlySerializedAsAttribute : Attribute
    {
        public FormerlySerializedAsAttribute(string oldName) { }
    }
}
