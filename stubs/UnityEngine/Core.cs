// Stand-in for the Unity engine's object model and player loop (UnityEngine namespace). It is not the
// engine: it keeps game objects, components and transforms, and calls the scripts' messages in the
// engine's order so that the game's own code runs. Physics, rendering and audio are plain holders.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        static int nextId;
        internal int id = ++nextId;
        internal bool destroyed;
        string objectName = string.Empty;
        public virtual string name { get { return objectName; } set { objectName = value; } }
        public int GetInstanceID() { return id; }
        /// <summary>
        /// MemberwiseClone copies every field, private and non-serialised ones included, and leaves
        /// lists and other plain reference fields shared with the original. Unity's Instantiate
        /// copies only serialised fields, by value, and gives the rest their initial values.
        /// </summary>
        internal Object CloneShallow() { Object o = (Object)MemberwiseClone(); o.id = ++nextId; return o; }
        public static implicit operator bool(Object o) { return !ReferenceEquals(o, null) && !o.destroyed; }
        public static bool operator ==(Object a, Object b)
        {
            bool aLive = a, bLive = b;
            if (!aLive || !bLive) return !aLive && !bLive;
            return ReferenceEquals(a, b);
        }
        public static bool operator !=(Object a, Object b) { return !(a == b); }
        public override bool Equals(object o) { return ReferenceEquals(this, o) || (o == null && destroyed); }
        public override int GetHashCode() { return id; }
        public override string ToString() { return name + " (" + GetType().Name + ")"; }
        public static void Destroy(Object o) { PlayerLoop.Destroy(o, 0f); }
        public static void Destroy(Object o, float t) { PlayerLoop.Destroy(o, t); }
        public static void DestroyObject(Object o) { PlayerLoop.Destroy(o, 0f); }
        public static void DestroyObject(Object o, float t) { PlayerLoop.Destroy(o, t); }
        /// <summary>
        /// This stub marks the root of any object it is given, while Unity keeps only root objects
        /// this way and warns for a child.
        /// </summary>
        public static void DontDestroyOnLoad(Object o)
        {
            GameObject go = o as GameObject ?? (o as Component)?.gameObject;
            if (go) go.transform.root.gameObject.keepOnLoad = true;
        }
        /// <summary>The active scripts of a type in the loaded scenes.</summary>
        public static T[] FindObjectsOfType<T>() where T : Object
        {
            return PlayerLoop.Live().Where(g => g.activeInHierarchy).SelectMany(g => g.components.OfType<T>()).Where(c => c).ToArray();
        }
        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
        {
            return PlayerLoop.Instantiate(original, position, rotation);
        }
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool active = true, inScene = true, keepOnLoad;
        /// <summary>
        /// This stub accepts any string as a tag, while Unity throws for a tag not defined in the
        /// project.
        /// </summary>
        public string tag { get; set; } = "Untagged";
        public int layer { get; set; }
        public Transform transform { get; private set; }
        public GameObject() : this("New Game Object") { }
        public GameObject(string name)
        {
            this.name = name;
            transform = new Transform();
            transform.gameObject = this;
            components.Add(transform);
            PlayerLoop.objects.Add(this);
        }
        public bool activeSelf { get { return active; } }
        public bool activeInHierarchy
        {
            get { return active && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
        }
        public void SetActive(bool value)
        {
            if (active == value) return;
            bool before = activeInHierarchy;
            active = value;
            if (before != activeInHierarchy) PlayerLoop.ActivationChanged(this, activeInHierarchy);
        }
        public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }
        public Component AddComponent(Type type)
        {
            Component c = (Component)Activator.CreateInstance(type);
            c.gameObject = this;
            PlayerLoop.FillSerializedFields(c);
            components.Add(c);
            PlayerLoop.ComponentAdded(c);
            return c;
        }
        public T GetComponent<T>() { return components.Where(c => !c.destroyed).OfType<T>().FirstOrDefault(); }
        public T[] GetComponentsInChildren<T>() { return transform.GetComponentsInChildren<T>(false); }
        public T[] GetComponentsInChildren<T>(bool includeInactive) { return transform.GetComponentsInChildren<T>(includeInactive); }
        public Component GetComponent(Type type) { return components.FirstOrDefault(c => !c.destroyed && type.IsInstanceOfType(c)); }
        public Collider collider { get { return GetComponent<Collider>(); } }
        public Renderer renderer { get { return GetComponent<Renderer>(); } }
        public Rigidbody rigidbody { get { return GetComponent<Rigidbody>(); } }
        public AudioSource audio { get { return GetComponent<AudioSource>(); } }
        /// <summary>
        /// This stub matches only an exact name, while Unity's Find also accepts a hierarchy path
        /// joined by slashes.
        /// </summary>
        public static GameObject Find(string name)
        {
            return PlayerLoop.Live().FirstOrDefault(g => g.activeInHierarchy && g.name == name);
        }
        public static GameObject FindGameObjectWithTag(string tag)
        {
            return PlayerLoop.Live().FirstOrDefault(g => g.activeInHierarchy && g.tag == tag);
        }
        public static GameObject[] FindGameObjectsWithTag(string tag)
        {
            return PlayerLoop.Live().Where(g => g.activeInHierarchy && g.tag == tag).ToArray();
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public override string name { get { return gameObject.name; } set { gameObject.name = value; } }
        public Transform transform { get { return gameObject.transform; } }
        public string tag { get { return gameObject.tag; } set { gameObject.tag = value; } }
        public T GetComponent<T>() { return gameObject.GetComponent<T>(); }
        public T[] GetComponentsInChildren<T>() { return transform.GetComponentsInChildren<T>(false); }
        public AudioSource audio { get { return GetComponent<AudioSource>(); } }
        public Light light { get { return GetComponent<Light>(); } }
        public Renderer renderer { get { return GetComponent<Renderer>(); } }
        public Rigidbody rigidbody { get { return GetComponent<Rigidbody>(); } }
        internal virtual void AfterClone() { }
    }

    public class Behaviour : Component
    {
        internal bool isEnabled = true, awoken, started, enableCalled;
        public bool enabled
        {
            get { return isEnabled; }
            set
            {
                if (isEnabled == value) return;
                isEnabled = value;
                if (!(this is MonoBehaviour) || !gameObject.inScene || !gameObject.activeInHierarchy || !awoken) return;
                if (value != enableCalled)
                {
                    enableCalled = value;
                    PlayerLoop.Send(this, value ? "OnEnable" : "OnDisable");
                }
            }
        }
    }

    public class Coroutine
    {
        internal IEnumerator routine;
        internal MonoBehaviour owner;
        internal bool done;
    }

    public class MonoBehaviour : Behaviour
    {
        public Coroutine StartCoroutine(IEnumerator routine) { return PlayerLoop.StartCoroutine(this, routine); }
        /// <summary>
        /// A name with no parameterless method leaves m null and throws NullReferenceException in
        /// this stub, while Unity logs that the coroutine could not be started.
        /// </summary>
        public Coroutine StartCoroutine(string methodName)
        {
            MethodInfo m = PlayerLoop.FindMethod(GetType(), methodName, 0);
            return StartCoroutine((IEnumerator)m.Invoke(this, null));
        }
        public void Invoke(string methodName, float time) { PlayerLoop.invokes.Add(new PlayerLoop.Invocation { owner = this, method = methodName, at = Time.time + time }); }
    }

    public class Transform : Component
    {
        Transform parentTransform;
        internal readonly List<Transform> children = new List<Transform>();
        public Vector3 localPosition { get; set; }
        public Quaternion localRotation { get; set; } = Quaternion.identity;
        public Vector3 localScale { get; set; } = Vector3.one;

        public Transform parent
        {
            get { return parentTransform; }
            set
            {
                Vector3 p = position; Quaternion r = rotation;
                bool wasActive = gameObject.activeInHierarchy;
                if (parentTransform != null) parentTransform.children.Remove(this);
                parentTransform = value;
                if (value != null) value.children.Add(this);
                position = p; rotation = r;
                if (wasActive != gameObject.activeInHierarchy) PlayerLoop.ActivationChanged(gameObject, !wasActive);
            }
        }
        public Transform root { get { return parentTransform == null ? this : parentTransform.root; } }
        public int childCount { get { return children.Count; } }
        public Transform GetChild(int i) { return children[i]; }

        Vector3 LocalToParent(Vector3 p) { return localPosition + localRotation * Vector3.Scale(localScale, p); }
        public Vector3 TransformPoint(Vector3 p)
        {
            Vector3 q = LocalToParent(p);
            return parentTransform == null ? q : parentTransform.TransformPoint(q);
        }
        public Vector3 InverseTransformPoint(Vector3 p)
        {
            Vector3 q = parentTransform == null ? p : parentTransform.InverseTransformPoint(p);
            Vector3 v = Quaternion.Inverse(localRotation) * (q - localPosition);
            return new Vector3(v.x / localScale.x, v.y / localScale.y, v.z / localScale.z);
        }
        public Vector3 TransformDirection(Vector3 d) { return rotation * d; }
        public Vector3 position
        {
            get { return parentTransform == null ? localPosition : parentTransform.TransformPoint(localPosition); }
            set { localPosition = parentTransform == null ? value : parentTransform.InverseTransformPoint(value); }
        }
        public Quaternion rotation
        {
            get { return parentTransform == null ? localRotation : parentTransform.rotation * localRotation; }
            set { localRotation = parentTransform == null ? value : Quaternion.Inverse(parentTransform.rotation) * value; }
        }
        public Vector3 eulerAngles { get { return rotation.eulerAngles; } set { rotation = Quaternion.Euler(value); } }
        public Vector3 localEulerAngles { get { return localRotation.eulerAngles; } set { localRotation = Quaternion.Euler(value); } }
        public Vector3 forward { get { return rotation * Vector3.forward; } }
        public Vector3 right { get { return rotation * Vector3.right; } }
        public Vector3 up { get { return rotation * Vector3.up; } }

        public void Rotate(Vector3 euler) { Rotate(euler.x, euler.y, euler.z, Space.Self); }
        public void Rotate(float x, float y, float z) { Rotate(x, y, z, Space.Self); }
        public void Rotate(float x, float y, float z, Space space)
        {
            Quaternion q = Quaternion.Euler(x, y, z);
            if (space == Space.Self) localRotation = localRotation * q;
            else rotation = q * rotation;
        }
        public void Translate(float x, float y, float z, Space space)
        {
            Vector3 v = new Vector3(x, y, z);
            position = position + (space == Space.Self ? TransformDirection(v) : v);
        }
        public void RotateAround(Vector3 point, Vector3 axis, float angle)
        {
            Quaternion q = Quaternion.AngleAxis(angle, axis);
            position = point + q * (position - point);
            rotation = q * rotation;
        }
        public void LookAt(Transform target) { LookAt(target.position); }
        public void LookAt(Vector3 target)
        {
            Vector3 d = target - position;
            if (d.magnitude > 1e-5f) rotation = Quaternion.LookRotation(d);
        }
        internal IEnumerable<Transform> SelfAndDescendants()
        {
            yield return this;
            foreach (Transform c in children.ToList())
                foreach (Transform t in c.SelfAndDescendants()) yield return t;
        }
        public T[] GetComponentsInChildren<T>(bool includeInactive)
        {
            return SelfAndDescendants().Where(t => includeInactive || t.gameObject.activeInHierarchy)
                .SelectMany(t => t.gameObject.components.Where(c => !c.destroyed).OfType<T>()).ToArray();
        }
    }

    /// <summary>
    /// The engine's part: scenes registered by name, object lists, the messages and the frame.
    /// </summary>
    public static class PlayerLoop
    {
        internal class Invocation { public MonoBehaviour owner; public string method; public float at; }
        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<Invocation> invokes = new List<Invocation>();
        static readonly List<Coroutine> coroutines = new List<Coroutine>();
        static readonly List<KeyValuePair<Object, float>> destroyQueue = new List<KeyValuePair<Object, float>>();
        static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
        static readonly Dictionary<Tuple<Type, string, int>, MethodInfo> methodCache = new Dictionary<Tuple<Type, string, int>, MethodInfo>();
        static readonly List<Behaviour> pending = new List<Behaviour>();
        static int buildDepth;
        static string levelToLoad;
        static bool loadAdditive;
        internal static bool inFixedUpdate;
        static float fixedAccumulator;
        /// <summary>Unscaled seconds that each frame advances.</summary>
        public static float frameTime = 1f / 60f;
        /// <summary>Exceptions thrown by the scripts' messages, logged as the engine would.</summary>
        public static readonly List<Exception> errors = new List<Exception>();

        internal static IEnumerable<GameObject> Live() { return objects.Where(g => !g.destroyed && g.inScene).ToList(); }

        public static void RegisterScene(string name, Action build) { scenes[name] = build; }

        /// <summary>Runs build with Awake and OnEnable held back until every object it makes is wired, as a scene load does.</summary>
        public static void Build(Action build)
        {
            buildDepth++;
            try { build(); }
            finally { buildDepth--; }
            if (buildDepth == 0)
            {
                List<Behaviour> list = pending.ToList();
                pending.Clear();
                foreach (Behaviour b in list) Wake(b);
            }
        }

        /// <summary>Takes an object out of the scene: it becomes an asset (a prefab) that only Instantiate copies.</summary>
        public static GameObject MakePrefab(GameObject go)
        {
            foreach (Transform t in go.transform.SelfAndDescendants()) { t.gameObject.inScene = false; objects.Remove(t.gameObject); }
            return go;
        }

        internal static void FillSerializedFields(Component c)
        {
            for (Type t = c.GetType(); t != null && t.Assembly != typeof(PlayerLoop).Assembly; t = t.BaseType)
            {
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.DeclaredOnly))
                {
                    if (f.IsInitOnly || f.GetCustomAttribute<NonSerializedAttribute>() != null || f.GetValue(c) != null) continue;
                    if (f.FieldType == typeof(string)) f.SetValue(c, string.Empty);
                    else if (f.FieldType == typeof(GUIStyle)) f.SetValue(c, new GUIStyle { name = f.Name });
                    else if (f.FieldType.IsArray) f.SetValue(c, Array.CreateInstance(f.FieldType.GetElementType(), 0));
                }
            }
        }

        internal static void ComponentAdded(Component c)
        {
            Behaviour b = c as Behaviour;
            if (b == null || !c.gameObject.inScene || !c.gameObject.activeInHierarchy) return;
            if (buildDepth > 0) pending.Add(b); else Wake(b);
        }

        static void Wake(Behaviour b)
        {
            if (b.destroyed || !b.gameObject.inScene || !b.gameObject.activeInHierarchy) return;
            if (!b.awoken) { b.awoken = true; Send(b, "Awake"); }
            if (b.isEnabled && !b.enableCalled && b.gameObject.activeInHierarchy) { b.enableCalled = true; Send(b, "OnEnable"); }
        }

        internal static void ActivationChanged(GameObject go, bool nowActive)
        {
            if (!go.inScene) return;
            foreach (Transform t in go.transform.SelfAndDescendants())
            {
                if (t != go.transform && !t.gameObject.active) continue;
                foreach (Behaviour b in t.gameObject.components.OfType<Behaviour>().ToList())
                {
                    if (nowActive)
                    {
                        if (buildDepth > 0) pending.Add(b); else Wake(b);
                    }
                    else
                    {
                        coroutines.RemoveAll(co => co.owner == b);
                        if (b.enableCalled) { b.enableCalled = false; Send(b, "OnDisable"); }
                    }
                }
            }
        }

        internal static MethodInfo FindMethod(Type type, string name, int args)
        {
            Tuple<Type, string, int> key = Tuple.Create(type, name, args);
            MethodInfo m;
            if (methodCache.TryGetValue(key, out m)) return m;
            for (Type t = type; t != null && m == null; t = t.BaseType)
                m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .FirstOrDefault(x => x.Name == name && x.GetParameters().Length == args);
            methodCache[key] = m;
            return m;
        }

        /// <summary>Calls a script's message if it has one; an exception is logged and the loop goes on.</summary>
        public static void Send(Component c, string message, params object[] args)
        {
            MethodInfo m = FindMethod(c.GetType(), message, args.Length);
            if (m == null) return;
            try
            {
                object r = m.Invoke(c, args);
                // Any message whose method returns IEnumerator is run as a coroutine in this stub,
                // Awake and Update included, while Unity does so only for messages such as Start.
                if (r is IEnumerator && c is MonoBehaviour) StartCoroutine((MonoBehaviour)c, (IEnumerator)r);
            }
            catch (TargetInvocationException e) { LogError(e.InnerException); }
        }

        /// <summary>What the Android activity's UnitySendMessage does: the message, with its one argument, to the scripts of the named object. False when there is no such object.</summary>
        public static bool UnitySendMessage(string objectName, string message, string arg)
        {
            GameObject target = GameObject.Find(objectName);
            if (target == null) return false;
            // In this stub the message reaches the scripts on the object's active children too,
            // while Unity's SendMessage reaches only the scripts on the named object itself.
            foreach (MonoBehaviour script in target.GetComponentsInChildren<MonoBehaviour>()) Send(script, message, arg);
            return true;
        }

        static void LogError(Exception e)
        {
            errors.Add(e);
            Debug.Log(e.GetType().Name + ": " + e.Message + "\n" + e.StackTrace);
        }

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            Coroutine co = new Coroutine { routine = routine, owner = owner };
            Step(co);
            if (!co.done) coroutines.Add(co);
            return co;
        }

        static void Step(Coroutine co)
        {
            try { co.done = !co.routine.MoveNext(); }
            catch (Exception e) { co.done = true; LogError(e); }
        }

        static IEnumerable<Behaviour> Running()
        {
            return Live().Where(g => g.activeInHierarchy).SelectMany(g => g.components.OfType<Behaviour>()).ToList();
        }

        static void SendAll(string message, params object[] args) { SendWhere(message, null, args); }

        /// <summary>The message to every started, enabled script in the scene that passes the filter (all when null).</summary>
        static void SendWhere(string message, Func<Behaviour, bool> only, params object[] args)
        {
            foreach (Behaviour b in Running())
                if (!b.destroyed && b.isEnabled && b.started && b.gameObject.activeInHierarchy && b is MonoBehaviour && (only == null || only(b)))
                    Send(b, message, args);
        }

        static void StartPhase()
        {
            foreach (Behaviour b in Running())
                if (!b.destroyed && b.isEnabled && b.awoken && !b.started && b.gameObject.activeInHierarchy && b is MonoBehaviour)
                {
                    b.started = true;
                    Send(b, "Start");
                }
        }

        /// <summary>One frame of the engine's loop.</summary>
        public static void RunFrame()
        {
            Time.BeginFrame(frameTime);
            StartPhase();
            fixedAccumulator += Time.deltaTime;
            // This loop moves no bodies and sends no collision or trigger messages, which Unity's
            // physics step adds after each FixedUpdate.
            while (Time.fixedDeltaTime > 0f && fixedAccumulator >= Time.fixedDeltaTime)
            {
                fixedAccumulator -= Time.fixedDeltaTime;
                inFixedUpdate = true;
                SendAll("FixedUpdate");
                inFixedUpdate = false;
            }
            SendAll("Update");
            foreach (Invocation inv in invokes.Where(i => i.at <= Time.time).ToList())
            {
                invokes.Remove(inv);
                if (inv.owner && inv.owner.gameObject.activeInHierarchy) Send(inv.owner, inv.method);
            }
            foreach (Coroutine co in coroutines.ToList())
            {
                if (!co.owner || !co.owner.gameObject.activeInHierarchy) { coroutines.Remove(co); continue; }
                // Only a WWW still loading or an unfinished Coroutine holds a routine back here;
                // anything else yielded, WaitForSeconds included, resumes it in the next frame,
                // while Unity waits out the seconds.
                object wait = co.routine.Current;
                if (wait is WWW && !((WWW)wait).isDone) continue;
                if (wait is Coroutine && !((Coroutine)wait).done) continue;
                Step(co);
                if (co.done) coroutines.Remove(co);
            }
            SendAll("LateUpdate");
            foreach (string message in new[] { "OnPreCull", "OnPreRender", "OnPostRender" })
                SendWhere(message, b => b.GetComponent<Camera>() != null);
            GUI.BeginPass();
            // This stub sends OnGUI once per frame, while Unity sends it at least twice per frame
            // (layout and repaint) and again for each input event.
            SendAll("OnGUI");
            GUI.EndPass();
            foreach (var d in destroyQueue.Where(d => d.Value <= Time.time).ToList())
            {
                destroyQueue.Remove(d);
                DestroyNow(d.Key);
            }
            Input.EndFrame();
            if (levelToLoad != null) LoadPending();
        }

        public static void RunFrames(int count) { for (int i = 0; i < count; i++) RunFrame(); }

        /// <summary>Sends OnApplicationPause to every running script, as the engine does when the app goes to the background and back.</summary>
        public static void ApplicationPause(bool paused) { SendAll("OnApplicationPause", paused); }

        internal static void Destroy(Object o, float t)
        {
            if (o) destroyQueue.Add(new KeyValuePair<Object, float>(o, Time.time + t));
        }

        internal static void DestroyNow(Object o)
        {
            if (!o) return;
            GameObject go = o as GameObject;
            if (go != null)
            {
                foreach (Transform t in go.transform.SelfAndDescendants().Reverse().ToList())
                {
                    foreach (Component c in t.gameObject.components.ToList()) DestroyComponent(c);
                    t.gameObject.destroyed = true;
                }
                if (go.transform.parent != null) go.transform.parent.children.Remove(go.transform);
                objects.RemoveAll(g => g.destroyed);
                return;
            }
            Component comp = (Component)o;
            DestroyComponent(comp);
            comp.gameObject.components.Remove(comp);
        }

        static void DestroyComponent(Component c)
        {
            Behaviour b = c as Behaviour;
            if (b != null && b.gameObject.inScene)
            {
                coroutines.RemoveAll(co => co.owner == b);
                if (b.enableCalled) { b.enableCalled = false; Send(b, "OnDisable"); }
                if (b.awoken) Send(b, "OnDestroy");
            }
            c.destroyed = true;
        }

        internal static void LoadLevel(string name, bool additive) { levelToLoad = name; loadAdditive = additive; }

        /// <summary>Loads a level now (the host's start); a script's LoadLevel waits for the end of the frame.</summary>
        public static void LoadLevelNow(string name) { LoadLevel(name, false); LoadPending(); }

        static void LoadPending()
        {
            string name = levelToLoad;
            levelToLoad = null;
            Action build;
            if (!scenes.TryGetValue(name, out build)) { Debug.Log("Level '" + name + "' is not registered"); return; }
            if (!loadAdditive)
            {
                foreach (GameObject g in Live().Where(g => g.transform.parent == null && !g.transform.root.gameObject.keepOnLoad))
                    DestroyNow(g);
                invokes.RemoveAll(i => !i.owner);
                destroyQueue.Clear();
                Application.loadedLevelName = name;
            }
            Build(build);
        }

        /// <summary>Destroys every object and forgets every scene, input and timer: a fresh engine for the next test.</summary>
        public static void Reset()
        {
            foreach (GameObject g in Live().Where(g => g.transform.parent == null)) DestroyNow(g);
            objects.Clear(); invokes.Clear(); coroutines.Clear(); destroyQueue.Clear(); scenes.Clear(); pending.Clear();
            errors.Clear(); levelToLoad = null; buildDepth = 0; fixedAccumulator = 0f;
            Application.loadedLevelName = string.Empty;
            Time.Reset(); Input.Reset(); GUI.Reset(); Physics.answer = null; WheelCollider.ground = null; AndroidJavaObject.adServer = null;
        }

        internal static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
        {
            GameObject src = original as GameObject ?? ((Component)original).gameObject;
            Dictionary<Object, Object> map = new Dictionary<Object, Object>();
            GameObject clone = null;
            // The copy's Awake and OnEnable run when this Build ends, before Instantiate returns;
            // during a scene load they wait for the whole scene. Unity calls them inside
            // Instantiate itself.
            Build(() =>
            {
                clone = CloneTree(src, map);
                clone.name = src.name + "(Clone)";
                foreach (Component c in map.Values.OfType<Component>()) Remap(c, map);
                clone.transform.position = position;
                clone.transform.rotation = rotation;
                if (clone.activeInHierarchy) ActivationChanged(clone, true);
            });
            return original is GameObject ? clone : map[original];
        }

        static GameObject CloneTree(GameObject src, Dictionary<Object, Object> map)
        {
            GameObject go = new GameObject(src.name) { tag = src.tag, layer = src.layer, active = src.active, inScene = true };
            map[src] = go;
            map[src.transform] = go.transform;
            go.transform.localPosition = src.transform.localPosition;
            go.transform.localRotation = src.transform.localRotation;
            go.transform.localScale = src.transform.localScale;
            foreach (Component c in src.components.Where(c => !(c is Transform) && !c.destroyed))
            {
                Component copy = (Component)c.CloneShallow();
                copy.gameObject = go;
                Behaviour b = copy as Behaviour;
                if (b != null) { b.awoken = false; b.started = false; b.enableCalled = false; }
                copy.AfterClone();
                go.components.Add(copy);
                map[c] = copy;
            }
            foreach (Transform child in src.transform.children)
            {
                GameObject childCopy = CloneTree(child.gameObject, map);
                childCopy.transform.parentSet(go.transform);
            }
            return go;
        }

        static void Remap(Component c, Dictionary<Object, Object> map)
        {
            for (Type t = c.GetType(); t != null && t != typeof(Component); t = t.BaseType)
            {
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    object v = f.GetValue(c);
                    Object o = v as Object;
                    Object mapped;
                    if (o != null && map.TryGetValue(o, out mapped)) f.SetValue(c, mapped);
                    else if (v is Array && !f.IsInitOnly)
                    {
                        Array a = (Array)((Array)v).Clone();
                        for (int i = 0; i < a.Length; i++)
                        {
                            Object e = a.GetValue(i) as Object;
                            if (e != null && map.TryGetValue(e, out mapped)) a.SetValue(mapped, i);
                        }
                        f.SetValue(c, a);
                    }
                }
            }
        }

        static void parentSet(this Transform child, Transform parent)
        {
            Vector3 p = child.localPosition; Quaternion r = child.localRotation;
            bool active = child.gameObject.active;
            child.gameObject.active = false;
            child.parent = parent;
            child.localPosition = p; child.localRotation = r;
            child.gameObject.active = active;
        }
    }
}
