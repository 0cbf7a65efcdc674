// Stand-in for the Unity player loop, plus the one host-facing class (Engine) the example and tests drive.
// Not a Unity type: it registers scenes and prefabs, boots, runs frames, sets input and resets all state.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public static class Engine
    {
        static readonly List<GameObject> s_objects = new List<GameObject>();
        static List<Component> s_components = new List<Component>();
        static readonly List<Routine> s_routines = new List<Routine>();
        static readonly List<KeyValuePair<Object, float>> s_destroyQueue = new List<KeyValuePair<Object, float>>();
        static readonly Dictionary<string, Action<GameObject>> s_prefabBuilders = new Dictionary<string, Action<GameObject>>();
        static readonly Dictionary<string, GameObject> s_prefabs = new Dictionary<string, GameObject>();
        static readonly Dictionary<(Type, string), MethodInfo> s_methods = new Dictionary<(Type, string), MethodInfo>();
        internal static bool s_buildingAsset;
        internal static int s_buildingScene = -1;
        internal static int s_deferDepth;
        internal static bool Deferred { get { return s_deferDepth > 0; } }

        /// <summary>Fired by Reset: every stand-in part clears its static state here.</summary>
        public static event Action ResetHooks;
        /// <summary>Every line the game logged since the last reset.</summary>
        public static readonly List<string> Log = new List<string>();
        /// <summary>Exceptions thrown by game code inside engine messages since the last reset.</summary>
        public static readonly List<Exception> Errors = new List<Exception>();
        public static bool EchoLog = true;

        // ---- registry ----
        internal static void Register(GameObject go) { if (!go.m_isAsset) s_objects.Add(go); }
        internal static void Register(Component c) { if (!c.gameObject.m_isAsset) s_components.Add(c); }
        internal static IEnumerable<GameObject> LiveObjects() { return s_objects.Where(g => !g.m_destroyed).ToList(); }
        /// <summary>Every live component of type T in creation order, inactive ones included.</summary>
        public static IEnumerable<T> All<T>() { return s_components.Where(c => !c.m_destroyed).OfType<T>().ToList(); }

        // ---- host: setup ----
        /// <summary>Clears all engine state; the next PlayerPrefs and file writes go to dataPath.</summary>
        public static void Reset(string dataPath)
        {
            foreach (GameObject g in s_objects.ToList()) { g.m_destroyed = true; }
            foreach (Component c in s_components) c.m_destroyed = true;
            s_objects.Clear(); s_components.Clear(); s_routines.Clear(); s_destroyQueue.Clear();
            s_prefabBuilders.Clear(); s_prefabs.Clear(); Log.Clear(); Errors.Clear();
            s_buildingAsset = false; s_buildingScene = -1; s_deferDepth = 0;
            Application.persistentDataPath = dataPath;
            Directory.CreateDirectory(dataPath);
            Time.ResetTime(); Input.ResetInput(); PlayerPrefs.Unload(); Resources.ResetCache(); SceneManager.ResetScenes();
            Screen.width = 1920; Screen.height = 1080;
            Application.systemLanguage = SystemLanguage.English;
            ResetHooks?.Invoke();
        }

        /// <summary>Adds the next scene of the build list; build creates its objects.</summary>
        public static void AddScene(string name, Action build) { SceneManager.AddBuildScene(name, build); }

        /// <summary>Registers a prefab that Resources.Load(path) returns; build fills its root object.</summary>
        public static void RegisterPrefab(string path, Action<GameObject> build) { s_prefabBuilders[path] = build; s_prefabs.Remove(path); }

        internal static GameObject Prefab(string path)
        {
            if (s_prefabs.TryGetValue(path, out GameObject go)) return go;
            if (!s_prefabBuilders.TryGetValue(path, out Action<GameObject> build)) return null;
            bool was = s_buildingAsset;
            s_buildingAsset = true;
            try { go = new GameObject(Path.GetFileName(path)); build(go); }
            finally { s_buildingAsset = was; }
            s_prefabs[path] = go;
            return go;
        }
        internal static IEnumerable<string> PrefabPaths() { return s_prefabBuilders.Keys; }

        /// <summary>Loads build index `index` and runs its first frame.</summary>
        public static void Boot(int index = 0) { SceneManager.LoadScene(index); SceneManager.ProcessPending(); Frame(); }

        // ---- host: input ----
        public static void Press(int fingerId, Vector2 screenPosition) { Input.HostPress(fingerId, screenPosition); }
        public static void Release(int fingerId) { Input.HostRelease(fingerId); }
        public static void SetMouse(Vector2 screenPosition, bool down) { Input.HostMouse(screenPosition, down); }

        /// <summary>Clicks a UI object as a touch would: a Button's onClick, else its pointer-down handlers.</summary>
        public static bool Click(GameObject go)
        {
            if (go == null || !go.activeInHierarchy) return false;
            UI.Button b = go.GetComponent<UI.Button>();
            if (b != null && b.enabled)
            {
                if (!b.interactable) return false;
                Guard(() => b.onClick.Invoke());
                return true;
            }
            IPointerDownHandler[] handlers = Handlers<IPointerDownHandler>(go);
            foreach (IPointerDownHandler h in handlers) Guard(() => h.OnPointerDown(new PointerEventData(null)));
            return handlers.Length > 0;
        }

        static T[] Handlers<T>(GameObject go) { return go.GetComponents<T>().Where(h => !(h is Behaviour hb) || hb.enabled).ToArray(); }

        /// <summary>
        /// Drags a UI object as a finger would: begin-drag at the screen's centre, the finger moved dx screen units
        /// sideways over `frames` frames, held still `holdFrames` frames, then lifted (end-drag); each event goes to
        /// the object's handlers. False when nothing there takes a drag.
        /// </summary>
        public static bool Drag(GameObject go, float dx, int frames = 10, int holdFrames = 20)
        {
            if (go == null || !go.activeInHierarchy || Handlers<IBeginDragHandler>(go).Length == 0) return false;
            Vector2 start = new Vector2(Screen.width * 0.5f, Screen.height * 0.5f);
            PointerEventData finger = new PointerEventData(null) { position = start };
            foreach (IBeginDragHandler h in Handlers<IBeginDragHandler>(go)) Guard(() => h.OnBeginDrag(finger));
            for (int i = 1; i <= frames; i++)
            {
                finger.position = start + new Vector2(dx * i / frames, 0f);
                foreach (IDragHandler h in Handlers<IDragHandler>(go)) Guard(() => h.OnDrag(finger));
                Frame();
            }
            Frame(holdFrames);
            foreach (IEndDragHandler h in Handlers<IEndDragHandler>(go)) Guard(() => h.OnEndDrag(finger));
            return true;
        }

        /// <summary>Calls an animation event on the object, as an animation clip would.</summary>
        public static void AnimationEvent(GameObject go, string function, object arg = null) { go.SendMessage(function, arg, SendMessageOptions.DontRequireReceiver); }

        /// <summary>The animator's current state by name ("" before any), as Unity's editor shows it.</summary>
        public static string AnimatorState(Animator a) { return a.GetCurrentAnimatorStateInfo(0).m_name; }

        public static void ApplicationPause(bool paused)
        {
            foreach (MonoBehaviour mb in All<MonoBehaviour>()) if (mb.isActiveAndEnabled) Invoke(mb, "OnApplicationPause", paused);
        }

        // ---- the frame ----
        public static void Frame(int count = 1) { for (int i = 0; i < count; i++) OneFrame(); }

        static void OneFrame()
        {
            Time.BeginFrame();
            Input.BeginFrame();
            CallStarts();
            Time.s_fixedAccumulator += Time.deltaTime;
            while (Time.timeScale > 0f && Time.s_fixedAccumulator >= Time.fixedDeltaTime - 1e-6f)
            {
                Time.s_fixedAccumulator -= Time.fixedDeltaTime;
                Time.s_inFixed = true;
                try
                {
                    Broadcast("FixedUpdate");
                    Guard(() => Physics2D.Simulate(Time.fixedDeltaTime));
                }
                finally { Time.s_inFixed = false; }
            }
            CallStarts();
            Broadcast("Update");
            RunRoutines(false);
            Broadcast("LateUpdate");
            RunRoutines(true);
            RunDestroys();
            SceneManager.ProcessPending();
        }

        static void CallStarts()
        {
            foreach (Behaviour b in All<Behaviour>())
                if (b.m_awoken && !b.m_started && !b.m_destroyed && b.isActiveAndEnabled) { b.m_started = true; Invoke(b, "Start", null); }
        }

        static void Broadcast(string message)
        {
            foreach (MonoBehaviour b in All<MonoBehaviour>())
                if (b.m_started && !b.m_destroyed && b.isActiveAndEnabled) Invoke(b, message, null);
        }

        // ---- messages ----
        internal static MethodInfo FindMethod(Type type, string name)
        {
            if (s_methods.TryGetValue((type, name), out MethodInfo m)) return m;
            for (Type t = type; t != null && m == null; t = t.BaseType)
                m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .Where(x => x.Name == name && x.GetParameters().Length <= 1).OrderByDescending(x => x.GetParameters().Length).FirstOrDefault();
            s_methods[(type, name)] = m;
            return m;
        }

        /// <summary>Calls a message on a behaviour if it has it; true when it had.</summary>
        internal static bool Invoke(Behaviour b, string name, object arg)
        {
            MethodInfo m = FindMethod(b.GetType(), name);
            if (m == null) return false;
            ParameterInfo[] ps = m.GetParameters();
            if (ps.Length == 1 && arg != null && !ps[0].ParameterType.IsInstanceOfType(arg)) return false;
            object result = null;
            Guard(() => result = m.Invoke(b, ps.Length == 0 ? null : new[] { arg }));
            if (result is IEnumerator e && b is MonoBehaviour mb && (name == "Start" || name.StartsWith("On"))) StartCoroutine(mb, e);
            return true;
        }

        internal static void Guard(Action a)
        {
            try { a(); }
            catch (TargetInvocationException e) { Fail(e.InnerException); }
            catch (Exception e) { Fail(e); }
        }
        static void Fail(Exception e)
        {
            Errors.Add(e);
            Debug.LogError(e.ToString());
        }

        // ---- lifecycle ----
        internal static void Awaken(Component c)
        {
            if (!(c is Behaviour b) || b.m_awoken) return;
            b.m_awoken = true;
            if (b is MonoBehaviour) Invoke(b, "Awake", null);
            if (b.enabled && !b.m_destroyed && b.gameObject.activeInHierarchy) CallEnable(b);
        }
        internal static void CallEnable(Behaviour b) { if (b.m_onEnableCalled) return; b.m_onEnableCalled = true; if (b is MonoBehaviour) Invoke(b, "OnEnable", null); }
        internal static void CallDisable(Behaviour b) { if (!b.m_onEnableCalled) return; b.m_onEnableCalled = false; if (b is MonoBehaviour) Invoke(b, "OnDisable", null); }

        internal static void Activate(GameObject go)
        {
            if (Deferred) return;
            foreach (Component c in go.m_components.ToList())
            {
                if (c.m_destroyed || !go.activeInHierarchy) continue;
                if (c is Behaviour b) { if (!b.m_awoken) Awaken(b); else if (b.enabled) CallEnable(b); }
            }
        }
        internal static void Deactivate(GameObject go)
        {
            foreach (Component c in go.m_components.ToList()) if (c is Behaviour b && b.m_awoken) CallDisable(b);
            s_routines.RemoveAll(r => r.Owner.gameObject == go);
        }

        /// <summary>Runs Awake/OnEnable for every object made while deferred (a scene build or a clone).</summary>
        internal static void AwakenObjects(IEnumerable<GameObject> objects)
        {
            foreach (GameObject g in objects.ToList())
                if (g.activeInHierarchy) Activate(g);
        }

        // ---- destroy ----
        internal static void ScheduleDestroy(Object obj, float t)
        {
            if (obj.m_destroyPending) return;
            obj.m_destroyPending = true;
            s_destroyQueue.Add(new KeyValuePair<Object, float>(obj, Time.time + t));
        }
        static void RunDestroys()
        {
            List<KeyValuePair<Object, float>> due = s_destroyQueue.Where(p => p.Value <= Time.time + 1e-5f).ToList();
            foreach (var p in due) { s_destroyQueue.Remove(p); DestroyNow(p.Key); }
        }
        internal static void DestroyNow(Object obj)
        {
            if (obj.m_destroyed) return;
            if (obj is Component c)
            {
                // Unity refuses to destroy a Transform and logs an error, but this stub destroys
                // the whole GameObject instead.
                if (c is Transform) { DestroyNow(c.gameObject); return; }
                if (c is Behaviour b && b.m_awoken) { CallDisable(b); if (b is MonoBehaviour) Invoke(b, "OnDestroy", null); }
                c.m_destroyed = true;
                c.gameObject.m_components.Remove(c);
                s_routines.RemoveAll(r => r.Owner == c);
                return;
            }
            if (obj is GameObject go)
            {
                List<GameObject> tree = go.HierarchyList();
                foreach (GameObject g in tree)
                    foreach (Component comp in g.m_components.ToList())
                        if (comp is Behaviour b && b.m_awoken) CallDisable(b);
                foreach (GameObject g in tree)
                    foreach (Component comp in g.m_components.ToList())
                        if (comp is MonoBehaviour mb && mb.m_awoken) Invoke(mb, "OnDestroy", null);
                go.transform.DetachForDestroy();
                foreach (GameObject g in tree)
                {
                    foreach (Component comp in g.m_components) comp.m_destroyed = true;
                    g.m_destroyed = true;
                    s_routines.RemoveAll(r => r.Owner.gameObject == g);
                }
                s_objects.RemoveAll(g => g.m_destroyed);
                s_components.RemoveAll(x => x.m_destroyed);
                return;
            }
            obj.m_destroyed = true;
        }

        /// <summary>Destroys every live object of a scene (a scene unload).</summary>
        internal static void DestroyScene(Func<int, bool> which)
        {
            foreach (GameObject g in s_objects.Where(g => !g.m_destroyed && g.transform.parent == null && which(g.m_scene)).ToList()) DestroyNow(g);
        }

        // ---- Instantiate ----
        internal static Object Clone(Object original, Transform parent)
        {
            if (original == null) throw new ArgumentException("The Object you want to instantiate is null.");
            GameObject source = original as GameObject ?? (original as Component)?.gameObject;
            // Unity's Instantiate returns a new copy of any Object, such as a ScriptableObject,
            // but this stub gives back the same instance when the original is neither a GameObject
            // nor a Component.
            if (source == null) return original;
            var map = new Dictionary<Object, Object>();
            List<GameObject> tree = source.HierarchyList();
            s_deferDepth++;
            try
            {
                foreach (GameObject g in tree)
                {
                    // Unity names the root of an instantiated copy with "(Clone)" appended, but
                    // this stub keeps every copied object's name unchanged, root included.
                    GameObject copy = new GameObject(g.name) { tag = g.tag, layer = g.layer };
                    copy.m_activeSelf = g.m_activeSelf;
                    copy.m_isAsset = false;
                    map[g] = copy;
                    map[g.transform] = copy.transform;
                    foreach (Component c in g.m_components)
                        if (!(c is Transform) && !c.m_destroyed) map[c] = copy.AddComponentInternal(c.GetType());
                }
                foreach (GameObject g in tree)
                {
                    GameObject copy = (GameObject)map[g];
                    Transform t = g.transform, ct = copy.transform;
                    if (g != source) ct.SetParent((Transform)map[t.parent], false);
                    ct.localPosition = t.localPosition; ct.localRotation = t.localRotation; ct.localScale = t.localScale;
                    foreach (Component c in g.m_components)
                        if (!(c is Transform) && !c.m_destroyed) CopyFields(c, map[c], map);
                }
                GameObject root = (GameObject)map[source];
                if (parent != null) root.transform.SetParent(parent, false);
            }
            finally { s_deferDepth--; }
            if (!Deferred) AwakenObjects(tree.Select(g => (GameObject)map[g]));
            return map[original];
        }

        static readonly HashSet<Type> s_plain = new HashSet<Type> { typeof(string), typeof(Vector2), typeof(Vector3), typeof(Vector4), typeof(Quaternion), typeof(Color), typeof(Rect), typeof(Bounds), typeof(LayerMask) };

        static bool IsEngineType(Type t) { return t.Assembly == typeof(Engine).Assembly; }

        /// <summary>Copies what Unity would serialize; stand-in components copy all their state.</summary>
        static void CopyFields(object from, object to, Dictionary<Object, Object> map)
        {
            for (Type t = from.GetType(); t != null && t != typeof(Component) && t != typeof(Behaviour) && t != typeof(MonoBehaviour) && t != typeof(Object) && t != typeof(object); t = t.BaseType)
            {
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (f.IsInitOnly && !IsEngineType(t)) continue;
                    if (!IsEngineType(t) && !IsSerialized(f)) continue;
                    f.SetValue(to, CopyValue(f.GetValue(from), map, IsEngineType(t)));
                }
            }
            if (from is Behaviour fb && to is Behaviour tb) tb.enabled = fb.enabled;
        }

        static bool IsSerialized(FieldInfo f)
        {
            if (f.IsNotSerialized || f.IsStatic) return false;
            if (!f.IsPublic && f.GetCustomAttribute<SerializeField>() == null) return false;
            return IsSerializableType(f.FieldType);
        }
        static bool IsSerializableType(Type t)
        {
            if (t.IsPrimitive || t.IsEnum || s_plain.Contains(t) || typeof(Object).IsAssignableFrom(t)) return true;
            if (t.IsArray) return IsSerializableType(t.GetElementType());
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return IsSerializableType(t.GetGenericArguments()[0]);
            if (typeof(Delegate).IsAssignableFrom(t)) return false;
            // Any .NET type marked serializable passes here, so a Dictionary field on a game
            // script is copied into the clone with its entries. Unity does not serialize
            // dictionaries, so its clone gets the field's initial value.
            return t.IsSerializable || IsEngineType(t);
        }

        static object CopyValue(object v, Dictionary<Object, Object> map, bool engineOwner)
        {
            // A null stays null in the copy. Unity's serializer gives a null field of a
            // serializable plain class a new instance when it instantiates.
            if (v == null) return null;
            Type t = v.GetType();
            if (v is Object o) return map.TryGetValue(o, out Object m) ? m : o;
            if (t.IsPrimitive || t.IsEnum || s_plain.Contains(t) || v is Type) return v;
            if (v is Delegate d)
            {
                Delegate result = null;
                foreach (Delegate one in d.GetInvocationList())
                {
                    object target = one.Target is Object to && map.TryGetValue(to, out Object mt) ? mt : one.Target;
                    result = Delegate.Combine(result, target == null ? one : Delegate.CreateDelegate(one.GetType(), target, one.Method));
                }
                return result;
            }
            if (v is Array a)
            {
                Array copy = Array.CreateInstance(t.GetElementType(), a.Length);
                for (int i = 0; i < a.Length; i++) copy.SetValue(CopyValue(a.GetValue(i), map, engineOwner), i);
                return copy;
            }
            if (v is IList list && t.IsGenericType)
            {
                IList copy = (IList)Activator.CreateInstance(t);
                foreach (object e in list) copy.Add(CopyValue(e, map, engineOwner));
                return copy;
            }
            if (v is IDictionary dict)
            {
                IDictionary copy = (IDictionary)Activator.CreateInstance(t);
                foreach (DictionaryEntry e in dict) copy[e.Key] = CopyValue(e.Value, map, engineOwner);
                return copy;
            }
            if (!engineOwner && !t.IsSerializable) return null;
            object clone = t.IsValueType ? v : System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(t);
            // For a serializable plain class, this stub copies every instance field, private ones
            // without SerializeField included. Unity copies only the public and SerializeField
            // ones.
            for (Type bt = t; bt != null && bt != typeof(object); bt = bt.BaseType)
                foreach (FieldInfo f in bt.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    f.SetValue(clone, CopyValue(f.GetValue(v), map, engineOwner));
            return clone;
        }

        // ---- coroutines ----
        class Routine
        {
            public MonoBehaviour Owner;
            public Coroutine Handle;
            public readonly Stack<IEnumerator> Stack = new Stack<IEnumerator>();
            public object Wait;
            public float WaitUntil;
            public int WaitFrame;
        }

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            if (routine == null) return null;
            if (!owner.gameObject.activeInHierarchy) { Debug.LogError("Coroutine couldn't be started because the game object '" + owner.name + "' is inactive!"); return null; }
            Routine r = new Routine { Owner = owner, Handle = new Coroutine() };
            r.Stack.Push(routine);
            s_routines.Add(r);
            Step(r);
            return r.Handle;
        }

        /// <summary>Stops the owner's coroutine `handle`, or all of the owner's when it is null.</summary>
        internal static void StopCoroutine(MonoBehaviour owner, Coroutine handle)
        {
            foreach (Routine r in s_routines.Where(r => r.Owner == owner && (handle == null || r.Handle == handle)).ToList())
            {
                s_routines.Remove(r);
                r.Handle.m_done = true;
            }
        }

        static bool Ready(Routine r, bool endOfFrame)
        {
            object w = r.Wait;
            if (w is WaitForEndOfFrame) return endOfFrame;
            if (endOfFrame) return false;
            if (w is WaitForSeconds) return Time.time >= r.WaitUntil - 1e-5f;
            if (w is AsyncOperation op) return op.isDone;
            if (w is Coroutine c) return c.m_done;
            return Time.frameCount > r.WaitFrame;
        }

        static void RunRoutines(bool endOfFrame)
        {
            foreach (Routine r in s_routines.ToList())
            {
                if (!s_routines.Contains(r) || r.Owner.m_destroyed || !r.Owner.gameObject.activeInHierarchy) continue;
                if (Ready(r, endOfFrame)) Step(r);
            }
        }

        static void Step(Routine r)
        {
            while (r.Stack.Count > 0)
            {
                IEnumerator top = r.Stack.Peek();
                bool more = false;
                Guard(() => more = top.MoveNext());
                if (!s_routines.Contains(r)) return;
                if (!more) { r.Stack.Pop(); continue; }
                object y = top.Current;
                if (y is IEnumerator nested) { r.Stack.Push(nested); continue; }
                r.Wait = y;
                r.WaitFrame = Time.frameCount;
                if (y is WaitForSeconds ws) r.WaitUntil = Time.time + ws.m_seconds;
                return;
            }
            s_routines.Remove(r);
            r.Handle.m_done = true;
        }
    }

    public class YieldInstruction { }
    public sealed class Coroutine : YieldInstruction { internal bool m_done; }
    public sealed class WaitForEndOfFrame : YieldInstruction { }
    public sealed class WaitForSeconds : YieldInstruction { internal float m_seconds; public WaitForSeconds(float seconds) { m_seconds = seconds; } }
    public class AsyncOperation : YieldInstruction
    {
        public bool isDone { get; internal set; }
        /// <summary>
        /// Unity reports progress gradually while the operation runs, but this stub reports only 0
        /// until done and 1 after.
        /// </summary>
        public float progress { get { return isDone ? 1f : 0f; } }
        internal void Complete() { isDone = true; }
    }
}
