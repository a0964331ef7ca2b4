// Stand-in for the Unity engine (UnityEngine), which cannot be had here: the objects, components and
// messages that the game's scripts use, a frame loop on virtual time with coroutines, PlayerPrefs kept in a
// file, and the host's side (Engine) that the example uses in place of Unity's player.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.Json;

namespace UnityEngine
{
    [AttributeUsage(AttributeTargets.Field)]
    public class SerializeField : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Method)]
    public class ContextMenu : Attribute
    {
        /// <summary>
        /// The menu name is ignored, and no menu item is added anywhere.
        /// </summary>
        public ContextMenu(string itemName)
        {
        }
    }

    /// <summary>
    /// Without an == overload, a destroyed object still compares unequal to null; in Unity it
    /// compares equal to null.
    /// </summary>
    public class Object
    {
        public virtual string name { get; set; } = "";

        public static T Instantiate<T>(T original) where T : Object
        {
            return (T)Engine.Clone(original);
        }

        public static Object Instantiate(Object original)
        {
            return Engine.Clone(original);
        }

        public static void Destroy(Object obj)
        {
            if (obj != null && !Engine.destroyQueue.Contains(obj))
            {
                Engine.destroyQueue.Add(obj);
            }
        }

        public static T FindObjectOfType<T>() where T : Object
        {
            return Engine.objects.Where(o => o.activeInHierarchy).SelectMany(o => o.components).OfType<T>().FirstOrDefault();
        }
    }

    public sealed class GameObject : Object
    {
        internal List<Component> components = new List<Component>();
        internal bool active = true;
        internal bool destroyed;

        /// <summary>
        /// Unity names a GameObject made with no argument "New Game Object"; here the default is
        /// "GameObject".
        /// </summary>
        public GameObject(string name = "GameObject") : this(name, true)
        {
        }

        internal GameObject(string name, bool withTransform)
        {
            this.name = name;
            Engine.objects.Add(this);
            if (withTransform)
            {
                // Every object gets a RectTransform here, where Unity's constructor adds a plain
                // Transform.
                AddComponent<RectTransform>();
            }
        }

        public Transform transform
        {
            get { return (Transform)components[0]; }
        }

        public bool activeSelf
        {
            get { return active; }
        }

        public bool activeInHierarchy
        {
            get { return active && !destroyed && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
        }

        public void SetActive(bool value)
        {
            if (active != value)
            {
                active = value;
                Engine.Refresh(this);
            }
        }

        public T GetComponent<T>()
        {
            return components.OfType<T>().FirstOrDefault();
        }

        public T AddComponent<T>() where T : Component
        {
            T component = Activator.CreateInstance<T>();
            Engine.Attach(this, component);
            Engine.Refresh(this);
            return component;
        }
    }

    public class Component : Object
    {
        [NonSerialized]
        internal GameObject owner;

        public GameObject gameObject
        {
            get { return owner; }
        }

        public Transform transform
        {
            get { return owner.transform; }
        }

        public override string name
        {
            get { return owner.name; }
            set { owner.name = value; }
        }

        public T GetComponent<T>()
        {
            return owner.GetComponent<T>();
        }

        public T[] GetComponents<T>()
        {
            return owner.components.OfType<T>().ToArray();
        }

        public T[] GetComponentsInChildren<T>()
        {
            List<T> found = new List<T>();
            Engine.Walk(transform, t => t.gameObject.activeInHierarchy, t => found.AddRange(t.gameObject.components.OfType<T>()));
            return found.ToArray();
        }
    }

    public class Transform : Component, IEnumerable
    {
        [NonSerialized]
        internal Transform parentTransform;
        [NonSerialized]
        internal List<Transform> children = new List<Transform>();
        public Vector3 localScale = Vector3.one;
        /// <summary>
        /// Plain fields: position is not derived from the parent chain, as Unity's world position
        /// is.
        /// </summary>
        public Vector3 position;
        public Vector3 eulerAngles;

        public Transform parent
        {
            get { return parentTransform; }
            set { SetParent(value); }
        }

        public int childCount
        {
            get { return children.Count; }
        }

        public Transform GetChild(int index)
        {
            return children[index];
        }

        public int GetSiblingIndex()
        {
            return parentTransform == null ? 0 : parentTransform.children.IndexOf(this);
        }

        /// <summary>
        /// worldPositionStays is ignored and nothing is moved or rescaled; Unity keeps the world
        /// pose when it is true.
        /// </summary>
        public void SetParent(Transform newParent, bool worldPositionStays = true)
        {
            if (parentTransform != null)
            {
                parentTransform.children.Remove(this);
            }
            parentTransform = newParent;
            if (newParent != null)
            {
                newParent.children.Add(this);
            }
            Engine.Refresh(gameObject);
        }

        public void Rotate(Vector3 eulers)
        {
            eulerAngles = eulerAngles + eulers;
        }

        public IEnumerator GetEnumerator()
        {
            return children.ToList().GetEnumerator();
        }
    }

    public class RectTransform : Transform
    {
        public Vector2 sizeDelta;
    }

    public class Behaviour : Component
    {
        bool isEnabled = true;
        [NonSerialized]
        internal bool awoken, live, started;

        public bool enabled
        {
            get { return isEnabled; }
            set
            {
                isEnabled = value;
                Engine.Refresh(gameObject);
            }
        }
    }

    public class MonoBehaviour : Behaviour
    {
        public Coroutine StartCoroutine(IEnumerator routine)
        {
            if (!gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the game object '" + name + "' is inactive!");
                return null;
            }
            Coroutine coroutine = new Coroutine(this, routine);
            Engine.coroutines.Add(coroutine);
            Engine.Step(coroutine);
            return coroutine;
        }
    }

    public class YieldInstruction
    {
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour owner;
        internal Stack<IEnumerator> stack = new Stack<IEnumerator>();
        internal object waitFor;
        internal int waitFrame;
        internal float waitUntilTime;
        internal bool done;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine)
        {
            this.owner = owner;
            stack.Push(routine);
        }
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal float seconds;

        public WaitForSeconds(float seconds)
        {
            this.seconds = seconds;
        }
    }

    public sealed class WaitForEndOfFrame : YieldInstruction
    {
    }

    public sealed class WaitUntil : YieldInstruction
    {
        internal Func<bool> predicate;

        public WaitUntil(Func<bool> predicate)
        {
            this.predicate = predicate;
        }
    }

    public class AsyncOperation : YieldInstruction
    {
        /// <summary>
        /// Always true in this base class; Unity's isDone reports whether the operation has
        /// finished.
        /// </summary>
        public virtual bool isDone
        {
            get { return true; }
        }
    }

    public static class Time
    {
        /// <summary>
        /// Virtual time: every frame lasts 1/30 s whatever the wall clock does, so
        /// WaitForSeconds(1) ends after about 30 frames.
        /// </summary>
        public static float deltaTime
        {
            get { return Engine.FrameTime; }
        }

        public static float time
        {
            get { return Engine.frameCount * Engine.FrameTime; }
        }
    }

    public enum KeyCode
    {
        Escape
    }

    public static class Input
    {
        /// <summary>
        /// True only for keys queued with Engine.PressKey before the current frame ends; there is
        /// no device input.
        /// </summary>
        public static bool GetKeyDown(KeyCode key)
        {
            return Engine.keysDown.Contains(key);
        }
    }

    public static class Debug
    {
        /// <summary>
        /// Appends to Player.log in persistentDataPath rather than Unity's console; LogError also
        /// writes to standard error.
        /// </summary>
        public static void Log(object message)
        {
            File.AppendAllText(Path.Combine(Application.persistentDataPath, "Player.log"), message + Environment.NewLine);
        }

        public static void LogError(object message)
        {
            Log(message);
            Console.Error.WriteLine(message);
        }
    }

    public static class Application
    {
        static string dataPath;

        public static string persistentDataPath
        {
            get
            {
                if (dataPath == null)
                {
                    persistentDataPath = Environment.GetEnvironmentVariable("GEEKWORDS_DATA")
                        ?? Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "Geekwords");
                }
                return dataPath;
            }
            // Unity's persistentDataPath has no setter; here setting it creates the folder, and
            // PlayerPrefs reloads from the new folder on its next use.
            set
            {
                dataPath = value;
                Directory.CreateDirectory(value);
            }
        }

        public static void OpenURL(string url)
        {
            // Prints the URL instead of opening it.
            Console.WriteLine("OpenURL: " + url);
        }
    }

    public static class SystemInfo
    {
        public static string deviceModel
        {
            // The machine name, not the model string Unity reports.
            get { return Environment.MachineName; }
        }

        public static string operatingSystem
        {
            get { return System.Runtime.InteropServices.RuntimeInformation.OSDescription; }
        }
    }

    public static class Screen
    {
        /// <summary>
        /// Fixed, writable sizes; Unity's Screen reports the real display through read-only
        /// properties.
        /// </summary>
        public static int width = 1080;
        public static int height = 1920;
    }

    /// <summary>
    /// All types share one string store, so GetInt parses a number saved with SetString, which
    /// Unity's typed store does not do; every Set writes the whole file at once, where Unity writes
    /// on Save or on quit.
    /// </summary>
    public static class PlayerPrefs
    {
        static Dictionary<string, string> values;
        static string loadedFrom;

        static Dictionary<string, string> Values
        {
            get
            {
                string path = Path.Combine(Application.persistentDataPath, "PlayerPrefs.json");
                if (loadedFrom != path)
                {
                    loadedFrom = path;
                    values = File.Exists(path) ? JsonSerializer.Deserialize<Dictionary<string, string>>(File.ReadAllText(path)) : new Dictionary<string, string>();
                }
                return values;
            }
        }

        public static bool HasKey(string key)
        {
            return Values.ContainsKey(key);
        }

        public static string GetString(string key, string defaultValue = "")
        {
            string value;
            return Values.TryGetValue(key, out value) ? value : defaultValue;
        }

        public static int GetInt(string key, int defaultValue = 0)
        {
            int value;
            return int.TryParse(GetString(key), out value) ? value : defaultValue;
        }

        public static float GetFloat(string key, float defaultValue = 0f)
        {
            float value;
            return float.TryParse(GetString(key), System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out value) ? value : defaultValue;
        }

        public static void SetString(string key, string value)
        {
            Values[key] = value;
            Save();
        }

        public static void SetInt(string key, int value)
        {
            SetString(key, value.ToString());
        }

        public static void SetFloat(string key, float value)
        {
            SetString(key, value.ToString(System.Globalization.CultureInfo.InvariantCulture));
        }

        public static void Save()
        {
            File.WriteAllText(Path.Combine(Application.persistentDataPath, "PlayerPrefs.json"), JsonSerializer.Serialize(Values));
        }
    }

    public static class JsonUtility
    {
        /// <summary>
        /// System.Text.Json does the work here: it also writes public properties and skips private
        /// [SerializeField] fields, while Unity's JsonUtility skips properties and writes those
        /// fields.
        /// </summary>
        static readonly JsonSerializerOptions options = new JsonSerializerOptions { IncludeFields = true };

        public static string ToJson(object obj)
        {
            return JsonSerializer.Serialize(obj, obj.GetType(), options);
        }

        public static T FromJson<T>(string json)
        {
            return JsonSerializer.Deserialize<T>(json, options);
        }
    }

    public static class Engine
    {
        public const float FrameTime = 1f / 30f;
        public static int frameCount;
        public static Exception lastException;
        internal static List<GameObject> objects = new List<GameObject>();
        internal static List<Coroutine> coroutines = new List<Coroutine>();
        internal static List<Object> destroyQueue = new List<Object>();
        internal static HashSet<KeyCode> keysDown = new HashSet<KeyCode>();
        static Dictionary<(Type, string), MethodInfo> messages = new Dictionary<(Type, string), MethodInfo>();

        // Runs one frame: Start, Update, the coroutines, the end of the frame, then the destroyed objects.
        public static void Frame()
        {
            List<MonoBehaviour> behaviours = objects.SelectMany(o => o.components).OfType<MonoBehaviour>().Where(b => b.live).ToList();
            foreach (MonoBehaviour b in behaviours.Where(b => !b.started))
            {
                b.started = true;
                Send(b, "Start");
            }
            foreach (MonoBehaviour b in behaviours.Where(b => b.live))
            {
                Send(b, "Update");
            }
            foreach (Coroutine c in coroutines.ToList())
            {
                if (!c.done && !(c.waitFor is WaitForEndOfFrame) && Ready(c))
                {
                    Step(c);
                }
            }
            foreach (Coroutine c in coroutines.ToList())
            {
                if (!c.done && c.waitFor is WaitForEndOfFrame)
                {
                    Step(c);
                }
            }
            foreach (Object obj in destroyQueue.ToList())
            {
                DestroyNow(obj);
            }
            destroyQueue.Clear();
            coroutines.RemoveAll(c => c.done);
            keysDown.Clear();
            frameCount++;
        }

        // Runs frames until no coroutine, Start or animation is waiting (at most a few minutes of game time).
        public static void RunUntilIdle()
        {
            int frames = 0;
            do
            {
                Frame();
                if (coroutines.Any(c => c.waitFor is AsyncOperation))
                {
                    System.Threading.Thread.Sleep(1);
                }
            }
            while (++frames < 3000 && (coroutines.Count > 0 || objects.SelectMany(o => o.components).OfType<MonoBehaviour>().Any(b => b.live && (!b.started || b is Animator && ((Animator)b).IsLooping))));
        }

        public static void PressKey(KeyCode key)
        {
            keysDown.Add(key);
        }

        public static void Quit()
        {
            foreach (MonoBehaviour b in objects.SelectMany(o => o.components).OfType<MonoBehaviour>().Where(b => b.live).ToList())
            {
                Send(b, "OnApplicationQuit");
            }
        }

        // Unloads the scene: every object goes without messages, the clock starts again.
        public static void Reset()
        {
            objects.Clear();
            coroutines.Clear();
            destroyQueue.Clear();
            keysDown.Clear();
            frameCount = 0;
            lastException = null;
        }

        public static void SendMessage(GameObject target, string methodName)
        {
            foreach (MonoBehaviour b in target.components.OfType<MonoBehaviour>().ToList())
            {
                Send(b, methodName);
            }
        }

        internal static void Send(Behaviour b, string methodName)
        {
            MethodInfo method;
            if (!messages.TryGetValue((b.GetType(), methodName), out method))
            {
                for (Type t = b.GetType(); method == null && t != typeof(MonoBehaviour) && t != null; t = t.BaseType)
                {
                    // Only parameterless methods are found, so a message with arguments, such as
                    // OnApplicationPause(bool), is never delivered as Unity would deliver it.
                    method = t.GetMethod(methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
                }
                messages[(b.GetType(), methodName)] = method;
            }
            if (method != null)
            {
                Guard(() => method.Invoke(b, null));
            }
        }

        // Runs an action as Unity runs a script: an exception is logged, and the frame goes on.
        public static void Guard(Action action)
        {
            try
            {
                action();
            }
            catch (Exception e)
            {
                lastException = e is TargetInvocationException && e.InnerException != null ? e.InnerException : e;
                Debug.LogError(lastException);
            }
        }

        internal static void Walk(Transform root, Func<Transform, bool> enter, Action<Transform> visit)
        {
            if (!enter(root))
            {
                return;
            }
            visit(root);
            foreach (Transform child in root.children.ToList())
            {
                Walk(child, enter, visit);
            }
        }

        internal static void Attach(GameObject owner, Component component)
        {
            component.owner = owner;
            owner.components.Add(component);
            foreach (FieldInfo field in Fields(component.GetType()))
            {
                if (field.FieldType == typeof(string) && field.GetValue(component) == null && (field.IsPublic || field.IsDefined(typeof(SerializeField))))
                {
                    field.SetValue(component, string.Empty);
                }
            }
        }

        // Brings every behaviour under the object to its state: Awake once it is active, OnEnable and OnDisable as that changes.
        internal static void Refresh(GameObject root)
        {
            Walk(root.transform, t => true, t =>
            {
                foreach (Behaviour b in t.gameObject.components.OfType<Behaviour>().ToList())
                {
                    bool active = b.gameObject.activeInHierarchy;
                    if (active && !b.awoken)
                    {
                        b.awoken = true;
                        Send(b, "Awake");
                    }
                    bool live = active && b.enabled && b.gameObject.activeInHierarchy;
                    if (live != b.live)
                    {
                        b.live = live;
                        if (!b.gameObject.activeInHierarchy)
                        {
                            coroutines.ForEach(c => c.done |= c.owner == b);
                        }
                        Send(b, live ? "OnEnable" : "OnDisable");
                    }
                }
            });
        }

        static void DestroyNow(Object obj)
        {
            GameObject gameObject = obj as GameObject;
            Component component = obj as Component;
            if (gameObject != null)
            {
                List<Transform> all = new List<Transform>();
                Walk(gameObject.transform, t => true, all.Add);
                gameObject.transform.SetParent(null);
                gameObject.destroyed = true;
                Refresh(gameObject);
                foreach (Transform t in all)
                {
                    t.gameObject.destroyed = true;
                    t.gameObject.components.OfType<Behaviour>().Where(b => b.awoken).ToList().ForEach(b => Send(b, "OnDestroy"));
                    objects.Remove(t.gameObject);
                }
            }
            else if (component != null && component.owner.components.Remove(component) && component is Behaviour)
            {
                coroutines.ForEach(c => c.done |= c.owner == component);
                // A destroyed Behaviour component gets OnDestroy without OnDisable; Unity sends
                // OnDisable first when the component was enabled.
                Send((Behaviour)component, "OnDestroy");
            }
        }

        static bool Ready(Coroutine c)
        {
            object wait = c.waitFor;
            if (wait == null)
            {
                return frameCount > c.waitFrame;
            }
            if (wait is WaitForSeconds)
            {
                return Time.time >= c.waitUntilTime;
            }
            if (wait is WaitUntil)
            {
                return ((WaitUntil)wait).predicate();
            }
            if (wait is Coroutine)
            {
                return ((Coroutine)wait).done;
            }
            if (wait is AsyncOperation)
            {
                return ((AsyncOperation)wait).isDone;
            }
            return frameCount > c.waitFrame;
        }

        // Resumes a coroutine until it yields something to wait for; a yielded IEnumerator runs nested.
        internal static void Step(Coroutine c)
        {
            bool failed = true;
            Guard(() =>
            {
                Resume(c);
                failed = false;
            });
            c.done |= failed || c.stack.Count == 0;
        }

        static void Resume(Coroutine c)
        {
            while (c.stack.Count > 0)
            {
                IEnumerator top = c.stack.Peek();
                if (!top.MoveNext())
                {
                    c.stack.Pop();
                }
                else if (top.Current is IEnumerator)
                {
                    c.stack.Push((IEnumerator)top.Current);
                }
                else
                {
                    c.waitFor = top.Current;
                    c.waitFrame = frameCount;
                    if (top.Current is WaitForSeconds)
                    {
                        c.waitUntilTime = Time.time + ((WaitForSeconds)top.Current).seconds;
                    }
                    return;
                }
            }
        }

        static IEnumerable<FieldInfo> Fields(Type type)
        {
            for (Type t = type; t != typeof(Object); t = t.BaseType)
            {
                foreach (FieldInfo field in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (!field.IsDefined(typeof(NonSerializedAttribute)) && (field.IsPublic || field.IsDefined(typeof(SerializeField)) || t.Assembly == typeof(Object).Assembly))
                    {
                        yield return field;
                    }
                }
            }
        }

        // Instantiate: copies the hierarchy with its components, pointing references inside it at the copies.
        internal static Object Clone(Object original)
        {
            GameObject source = original is Component ? ((Component)original).gameObject : (GameObject)original;
            Dictionary<Object, Object> map = new Dictionary<Object, Object>();
            GameObject copy = CopyObject(source, map);
            foreach (KeyValuePair<Object, Object> pair in map.Where(p => p.Key is Component).ToList())
            {
                foreach (FieldInfo field in Fields(pair.Key.GetType()))
                {
                    field.SetValue(pair.Value, Remap(field.GetValue(pair.Key), map));
                }
            }
            copy.name = source.name + "(Clone)";
            Refresh(copy);
            return map[original];
        }

        static GameObject CopyObject(GameObject source, Dictionary<Object, Object> map)
        {
            GameObject copy = new GameObject(source.name, false);
            copy.active = source.active;
            map[source] = copy;
            foreach (Component component in source.components)
            {
                Component clone = (Component)Activator.CreateInstance(component.GetType());
                clone.owner = copy;
                copy.components.Add(clone);
                map[component] = clone;
            }
            foreach (Transform child in source.transform.children)
            {
                Transform childCopy = CopyObject(child.gameObject, map).transform;
                childCopy.parentTransform = copy.transform;
                copy.transform.children.Add(childCopy);
            }
            return copy;
        }

        static object Remap(object value, Dictionary<Object, Object> map)
        {
            Object obj = value as Object;
            if (obj != null)
            {
                return map.ContainsKey(obj) ? map[obj] : obj;
            }
            if (value is Events.UnityEvent)
            {
                // The copy's UnityEvent starts empty; Unity keeps the listeners set in the
                // inspector on the copy.
                return new Events.UnityEvent();
            }
            Array array = value as Array;
            if (array != null && typeof(Object).IsAssignableFrom(array.GetType().GetElementType()))
            {
                Array copy = (Array)array.Clone();
                for (int i = 0; i < copy.Length; i++)
                {
                    copy.SetValue(Remap(copy.GetValue(i), map), i);
                }
                return copy;
            }
            // Other values, including lists and arrays of non-Object types, are shared between the
            // original and the copy; Unity's Instantiate gives the copy its own serialised data.
            return value;
        }
    }
}
