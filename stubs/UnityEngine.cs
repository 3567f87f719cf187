// Stand-in for the UnityEngine game engine: not the engine, only the members that src/ calls.
// The GameObject/Component model, the lifecycle (Awake, Start, Update, coroutines, Invoke) driven
// by Engine, the host loop, and the engine services the scripts use. What a player would see or
// hear is printed through Engine.Print.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    /// <summary>The host loop: loads the scene built in code, then runs frames.</summary>
    public static class Engine
    {
        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly HashSet<KeyCode> pressed = new HashSet<KeyCode>();
        static bool loaded;
        public static readonly List<string> Lines = new List<string>();
        public static bool QuitRequested;

        public static void Print(string line)
        {
            Lines.Add(line);
            Console.WriteLine(line);
        }

        /// <summary>Drops the previous scene; the next GameObjects make up the new one.</summary>
        public static void NewScene()
        {
            objects.Clear();
            pressed.Clear();
            Lines.Clear();
            loaded = false;
            QuitRequested = false;
            Time.frameCount = 0;
        }

        /// <summary>Calls Awake on every active object once the scene's references are set.</summary>
        public static void Load()
        {
            loaded = true;
            foreach (GameObject go in objects.ToList())
                if (go.activeInHierarchy) go.AwakeAll();
        }

        internal static void AwakeIfLoaded(GameObject go)
        {
            if (loaded && go.activeInHierarchy) go.AwakeAll();
        }

        /// <summary>One frame: Start where due, Update, then due coroutines and Invokes.</summary>
        public static void Frame()
        {
            List<MonoBehaviour> running = objects.Where(g => g.activeInHierarchy)
                .SelectMany(g => g.components.OfType<MonoBehaviour>()).ToList();
            foreach (MonoBehaviour b in running)
                if (!b.started && b.enabled && b.gameObject.activeInHierarchy)
                {
                    b.started = true;
                    b.SendMessage("Start");
                }
            foreach (MonoBehaviour b in running)
                if (b.enabled && b.gameObject.activeInHierarchy) b.SendMessage("Update");
            Time.frameCount++;
            foreach (MonoBehaviour b in objects.SelectMany(g => g.components.OfType<MonoBehaviour>()).ToList())
                b.Tick();
            pressed.Clear();
        }

        public static void Run(float seconds)
        {
            for (int i = (int)Math.Round(seconds / Time.deltaTime); i > 0 && !QuitRequested; i--) Frame();
        }

        /// <summary>The key counts as pressed during the next frame only.</summary>
        public static void PressKey(KeyCode key)
        {
            pressed.Add(key);
            Frame();
        }

        /// <summary>The physics' part: other enters the trigger of target.</summary>
        public static void Touch(GameObject target, Collider other)
        {
            foreach (MonoBehaviour b in target.components.OfType<MonoBehaviour>().ToList())
                b.SendMessage("OnTriggerEnter", other);
        }

        /// <summary>The first active GameObject of that name.</summary>
        public static GameObject Find(string name) => objects.FirstOrDefault(g => g.name == name && g.activeInHierarchy);

        /// <summary>The components of that type on active GameObjects, in scene order.</summary>
        public static IEnumerable<T> Active<T>() => objects.Where(g => g.activeInHierarchy).SelectMany(g => g.components.OfType<T>()).ToList();

        internal static GameObject Clone(GameObject original)
        {
            Dictionary<Object, Object> map = new Dictionary<Object, Object>();
            GameObject copy = CloneTree(original, null, map);
            // References inside the copy are pointed at the copies.
            foreach (Component c in map.Values.OfType<Component>())
                for (Type t = c.GetType(); t != typeof(Object); t = t.BaseType)
                    foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                        if (f.GetValue(c) is Object o && map.TryGetValue(o, out Object to))
                            f.SetValue(c, to);
            AwakeIfLoaded(copy);
            return copy;
        }

        static GameObject CloneTree(GameObject source, Transform parent, Dictionary<Object, Object> map)
        {
            // The copy keeps the original's name, whereas Unity names a clone after the original
            // with "(Clone)" appended.
            GameObject go = new GameObject(source.name, null) { tag = source.tag, activeSelf = source.activeSelf };
            map[source] = go;
            go.components.Clear();
            foreach (Component c in source.components)
            {
                Component copy = c.CloneFor(go);
                map[c] = copy;
                go.components.Add(copy);
            }
            go.transform.parent = parent;
            parent?.children.Add(go.transform);
            foreach (Transform child in source.transform.children)
                CloneTree(child.gameObject, go.transform, map);
            return go;
        }
    }

    public class Object
    {
        public virtual string name { get; set; }

        public static T Instantiate<T>(T original) where T : Object
        {
            // Only a GameObject is cloned here: any other Object reaches Clone as null, whereas
            // Unity also clones a component together with its GameObject and returns the copied
            // component.
            return (T)(Object)Engine.Clone(original as GameObject);
        }

        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
        {
            GameObject copy = Engine.Clone(original as GameObject);
            copy.transform.position = position;
            copy.transform.rotation = rotation;
            return (T)(Object)copy;
        }

        /// <summary>Frees an asset's engine memory; a stand-in texture holds no pixels, so there is none.</summary>
        public static void Destroy(Object obj)
        {
        }

        /// <summary>The first active component of that type.</summary>
        public static Object FindObjectOfType(Type type)
        {
            return Engine.objects.Where(g => g.activeInHierarchy)
                .SelectMany(g => g.components).FirstOrDefault(type.IsInstanceOfType);
        }

        public override string ToString()
        {
            // Gives the name alone, while Unity's Object.ToString adds the type in parentheses
            // after it.
            return name;
        }
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        public string tag = "Untagged";
        public bool activeSelf { get; internal set; } = true;
        public Transform transform => (Transform)components[0];

        /// <summary>A RectTransform among the types makes it a UI object.</summary>
        public GameObject(string name, params Type[] types)
        {
            this.name = name;
            Transform t = types != null && types.Contains(typeof(RectTransform)) ? new RectTransform() : new Transform();
            t.gameObject = this;
            components.Add(t);
            Engine.objects.Add(this);
            if (types != null)
                foreach (Type type in types.Where(x => !typeof(Transform).IsAssignableFrom(x))) AddComponent(type);
        }

        public bool activeInHierarchy => activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

        public void SetActive(bool value)
        {
            activeSelf = value;
            // Activation sends only Awake, and only when it is due; Unity also sends OnEnable here
            // and OnDisable on deactivation, and this stub sends neither.
            if (value) Engine.AwakeIfLoaded(this);
        }

        public bool CompareTag(string value) => tag == value;

        public Component AddComponent(Type type)
        {
            Component c = (Component)Activator.CreateInstance(type);
            c.gameObject = this;
            components.Add(c);
            Engine.AwakeIfLoaded(this);
            return c;
        }

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();

        /// <summary>Itself first, then its active children, depth first.</summary>
        public T GetComponentInChildren<T>()
        {
            T found = GetComponent<T>();
            foreach (Transform child in transform.children)
            {
                if (found != null) break;
                if (child.gameObject.activeSelf) found = child.gameObject.GetComponentInChildren<T>();
            }
            return found;
        }

        internal void AwakeAll()
        {
            foreach (MonoBehaviour b in components.OfType<MonoBehaviour>().ToList())
                if (!b.awoken)
                {
                    b.awoken = true;
                    b.SendMessage("Awake");
                }
            foreach (Transform child in transform.children.ToList())
                if (child.gameObject.activeSelf) child.gameObject.AwakeAll();
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public override string name { get => gameObject.name; set => gameObject.name = value; }
        public Transform transform => gameObject.transform;
        public bool CompareTag(string value) => gameObject.CompareTag(value);
        public T GetComponent<T>() => gameObject.GetComponent<T>();
        public T GetComponentInChildren<T>() => gameObject.GetComponentInChildren<T>();

        internal virtual Component CloneFor(GameObject go)
        {
            Component c = (Component)MemberwiseClone();
            c.gameObject = go;
            return c;
        }
    }

    public class Transform : Component
    {
        public Vector3 position;
        public Quaternion rotation = Quaternion.identity;
        internal List<Transform> children = new List<Transform>();
        public Transform parent { get; internal set; }

        public void SetParent(Transform p)
        {
            parent?.children.Remove(this);
            parent = p;
            p?.children.Add(this);
        }

        internal override Component CloneFor(GameObject go)
        {
            Transform t = (Transform)base.CloneFor(go);
            t.children = new List<Transform>();
            return t;
        }
    }

    public class RectTransform : Transform
    {
        public Vector2 offsetMin;
        public Vector2 sizeDelta;
    }

    public class Behaviour : Component
    {
        public bool enabled = true;
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool awoken, started;
        List<Coroutine> routines = new List<Coroutine>();
        List<KeyValuePair<string, float>> invokes = new List<KeyValuePair<string, float>>();

        /// <summary>Runs the routine at once up to its first yield.</summary>
        public Coroutine StartCoroutine(IEnumerator routine)
        {
            Coroutine c = new Coroutine(routine);
            routines.Add(c);
            c.Step(routines);
            return c;
        }

        public void StopAllCoroutines()
        {
            foreach (Coroutine c in routines) c.done = true;
            routines.Clear();
        }

        public void Invoke(string methodName, float time)
        {
            invokes.Add(new KeyValuePair<string, float>(methodName, Time.time + time));
        }

        internal void Tick()
        {
            foreach (Coroutine c in routines.ToList())
                if (!c.done && c.Ready()) c.Step(routines);
            foreach (KeyValuePair<string, float> due in invokes.Where(i => Time.time + 1e-4f >= i.Value).ToList())
            {
                invokes.Remove(due);
                SendMessage(due.Key);
            }
        }

        internal void SendMessage(string method, params object[] args)
        {
            MethodInfo m = GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            if (m == null) return;
            try
            {
                m.Invoke(this, m.GetParameters().Length == 0 ? null : args);
            }
            catch (TargetInvocationException e)
            {
                System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(e.InnerException).Throw();
            }
        }

        internal override Component CloneFor(GameObject go)
        {
            MonoBehaviour b = (MonoBehaviour)base.CloneFor(go);
            b.awoken = b.started = false;
            b.routines = new List<Coroutine>();
            b.invokes = new List<KeyValuePair<string, float>>();
            return b;
        }
    }

    public class YieldInstruction
    {
    }

    public sealed class Coroutine : YieldInstruction
    {
        readonly IEnumerator routine;
        internal bool done;
        float until;

        internal Coroutine(IEnumerator routine)
        {
            this.routine = routine;
        }

        internal void Step(List<Coroutine> owner)
        {
            if (!routine.MoveNext())
            {
                done = true;
                owner.Remove(this);
            }
            else if (routine.Current is WaitForSeconds w)
            {
                until = Time.time + w.seconds;
            }
        }

        internal bool Ready()
        {
            switch (routine.Current)
            {
                case WaitForSeconds _:
                    return Time.time + 1e-4f >= until;
                case WWW www:
                    // Holds up the whole frame until the request has ended, whereas Unity keeps
                    // running frames and resumes the coroutine once the download is done.
                    www.Wait();
                    return true;
                case Coroutine nested:
                    return nested.done;
                // A null yield, a WaitForEndOfFrame or any other value resumes at the next Tick,
                // which comes later in the same frame as Update. A coroutine started during Start
                // or Update therefore resumes in that same frame, whereas Unity resumes a null
                // yield after the next frame's Update.
                default:
                    return true;
            }
        }
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;

        public WaitForSeconds(float seconds)
        {
            this.seconds = seconds;
        }
    }

    public sealed class WaitForEndOfFrame : YieldInstruction
    {
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class HideInInspector : Attribute
    {
    }

    public static class Time
    {
        internal static int frameCount;
        /// <summary>
        /// Every frame lasts exactly 0.02 seconds here, so time is frameCount × 0.02 and Run(1)
        /// makes 50 frames; Unity measures each frame's real duration.
        /// </summary>
        public static float deltaTime => 0.02f;
        public static float time => frameCount * deltaTime;
    }

    public enum KeyCode
    {
        A,
        Escape
    }

    public static class Input
    {
        public static bool GetKeyDown(KeyCode key) => Engine.pressed.Contains(key);
    }

    public static class Random
    {
        static readonly System.Random random = new System.Random();

        public static int Range(int min, int max) => random.Next(min, max);
    }

    public static class Debug
    {
        public static void Log(object message) => Console.Error.WriteLine(message);
        public static void LogWarning(object message) => Console.Error.WriteLine(message);
        public static void LogError(object message) => Console.Error.WriteLine(message);
    }
}

namespace UnityEngine.SceneManagement
{
    /// <summary>Only named by a using; scenes are built in code by the host.</summary>
    public static class SceneManager
    {
    }
}
