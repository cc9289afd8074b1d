// Stand-in for the Unity engine (UnityEngine): the player loop. Not Unity's API: Host is what the
// host program (example/Player) and the tests use to run frames, press and touch, send the Escape
// key and focus changes, and reset the world as Unity's domain reload does.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Reflection.Emit;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace UnityEngine
{
    public static class Host
    {
        /// <summary>
        /// Every frame advances time by exactly this amount, whereas Unity's Time.deltaTime follows
        /// the real length of each frame.
        /// </summary>
        public const float DeltaTime = 1f / 30f;

        static List<GameObject> objects = new List<GameObject>();
        static List<Behaviour> behaviours = new List<Behaviour>();
        static List<Coroutine> coroutines = new List<Coroutine>();
        static List<Action> nextFrame = new List<Action>();
        static List<KeyValuePair<Object, float>> toDestroy = new List<KeyValuePair<Object, float>>();
        static List<Invocation> invokes = new List<Invocation>();
        static Dictionary<string, MethodInfo> methods = new Dictionary<string, MethodInfo>();
        static bool loading;

        /// <summary>Exceptions that game code threw inside engine messages, logged as Unity does.</summary>
        public static List<Exception> Errors = new List<Exception>();

        /// <summary>Set by Application.Quit.</summary>
        public static bool HasQuit;

        class Invocation
        {
            public MonoBehaviour target;
            public string method;
            public float time;
        }

        internal static void Register(GameObject go)
        {
            objects.Add(go);
        }

        internal static IEnumerable<GameObject> AllObjects()
        {
            return objects.Where(o => !o.destroyed).ToList();
        }

        /// <summary>The scene's root objects, in creation order.</summary>
        public static List<GameObject> Roots
        {
            get { return objects.Where(o => !o.destroyed && !o.isPrefab && o.transform.parent == null).ToList(); }
        }

        public static string PathOf(GameObject go)
        {
            Transform p = go.transform.parent;
            return p == null ? go.name : PathOf(p.gameObject) + "/" + go.name;
        }

        /// <summary>Finds an object by its path from the scene's root, inactive ones too.</summary>
        public static GameObject Find(string path)
        {
            string[] parts = path.Split(new[] { '/' }, 2);
            foreach (GameObject root in Roots)
            {
                if (root.name == parts[0])
                {
                    Transform t = parts.Length == 1 ? root.transform : root.transform.Find(parts[1]);
                    if (t != null)
                    {
                        return t.gameObject;
                    }
                }
            }
            return null;
        }

        /// <summary>Makes a prefab: an object outside the scene that Instantiate copies.</summary>
        public static GameObject Prefab(string name)
        {
            return new GameObject(name, true);
        }

        /// <summary>While the scene loads, Awake and OnEnable wait for EndScene, as in Unity.</summary>
        public static void BeginScene()
        {
            loading = true;
        }

        public static void EndScene()
        {
            loading = false;
            foreach (GameObject root in Roots)
            {
                Refresh(root);
            }
        }

        public static void NextFrame(Action action)
        {
            nextFrame.Add(action);
        }

        internal static void Added(Component c)
        {
            Behaviour b = c as Behaviour;
            if (b != null)
            {
                behaviours.Add(b);
            }
        }

        // ------------------------------------------------------------------ messages

        static MethodInfo FindMethod(Type type, string name, Type[] args)
        {
            string key = type.FullName + ":" + name;
            MethodInfo m;
            if (methods.TryGetValue(key, out m))
            {
                return m;
            }
            for (Type t = type; t != null && t != typeof(MonoBehaviour) && t != typeof(Behaviour); t = t.BaseType)
            {
                m = t.GetMethod(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, args, null);
                if (m != null)
                {
                    break;
                }
            }
            methods[key] = m;
            return m;
        }

        internal static void Send(Behaviour b, string message, params object[] args)
        {
            if (!(b is MonoBehaviour))
            {
                Internal(b, message);
                return;
            }
            MethodInfo m = FindMethod(b.GetType(), message, args.Select(a => a.GetType()).ToArray());
            if (m == null)
            {
                return;
            }
            try
            {
                m.Invoke(b, args);
            }
            catch (TargetInvocationException e)
            {
                LogException(e.InnerException);
            }
        }

        internal static void LogException(Exception e)
        {
            Errors.Add(e);
            Debug.LogError(e.ToString());
        }

        /// <summary>The engine's own components (Animator, AudioSource...) get their messages here.</summary>
        static void Internal(Behaviour b, string message)
        {
            IEngineUpdate u = b as IEngineUpdate;
            if (u != null && message == "Update")
            {
                u.EngineUpdate();
            }
        }

        /// <summary>
        /// Runs Awake, OnEnable and OnDisable on a hierarchy whose activation may have changed.
        /// </summary>
        internal static void Refresh(GameObject go)
        {
            if (loading || go == null)
            {
                return;
            }
            bool active = go.activeInHierarchy;
            foreach (Component c in go.components.ToArray())
            {
                Behaviour b = c as Behaviour;
                if (b == null || b.destroyed)
                {
                    continue;
                }
                if (active && !b.awoken)
                {
                    b.awoken = true;
                    Send(b, "Awake");
                }
                bool on = go.activeInHierarchy && !b.destroyed;
                if (on && !b.running)
                {
                    b.running = true;
                    Send(b, "OnEnable");
                }
                else if (!on && b.running)
                {
                    b.running = false;
                    Send(b, "OnDisable");
                }
                MonoBehaviour mb = b as MonoBehaviour;
                if (!on && mb != null)
                {
                    StopCoroutines(mb);
                }
            }
            foreach (Transform child in go.transform.children.ToArray())
            {
                Refresh(child.gameObject);
            }
        }

        // ------------------------------------------------------------------ coroutines

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            Coroutine co = new Coroutine();
            co.owner = owner;
            co.routine = routine;
            coroutines.Add(co);
            // The routine runs to its first yield even when the owner's object is inactive, and
            // Alive ends it only at the next frame. Unity refuses to start a coroutine on an
            // inactive object and logs an error.
            Step(co);
            return co;
        }

        static void Step(Coroutine co)
        {
            if (co.done)
            {
                return;
            }
            bool more;
            try
            {
                more = co.routine.MoveNext();
            }
            catch (Exception e)
            {
                LogException(e);
                more = false;
            }
            if (!more)
            {
                co.done = true;
                return;
            }
            object current = co.routine.Current;
            co.resumeFrame = Time.frameCount + 1;
            co.resumeTime = 0;
            co.endOfFrame = false;
            // Any other yielded value resumes on the next frame, including a nested IEnumerator, a
            // Coroutine, WaitUntil or WaitForFixedUpdate. Unity instead waits for a nested routine
            // to finish, for a WaitUntil condition to hold, or for the next fixed step.
            if (current is WaitForSeconds)
            {
                co.resumeTime = Time.time + ((WaitForSeconds)current).seconds;
                co.resumeFrame = 0;
            }
            else if (current is WaitForEndOfFrame)
            {
                co.endOfFrame = true;
            }
        }

        static bool Alive(Coroutine co)
        {
            if (!co.done && (co.owner == null || !co.owner.gameObject.activeInHierarchy))
            {
                co.done = true;
            }
            return !co.done;
        }

        internal static void StopCoroutines(MonoBehaviour owner)
        {
            foreach (Coroutine co in coroutines)
            {
                if (co.owner == owner)
                {
                    co.done = true;
                }
            }
        }

        internal static void AddInvoke(MonoBehaviour target, string method, float time)
        {
            invokes.Add(new Invocation { target = target, method = method, time = Time.time + time });
        }

        internal static void CancelInvokes(MonoBehaviour target, string method)
        {
            invokes.RemoveAll(i => i.target == (object)target && (method == null || i.method == method));
        }

        // ------------------------------------------------------------------ destruction

        internal static void ScheduleDestroy(Object obj, float t)
        {
            toDestroy.Add(new KeyValuePair<Object, float>(obj, Time.time + t));
        }

        static void DestroyNow(Object obj)
        {
            if (obj.destroyed)
            {
                return;
            }
            GameObject go = obj as GameObject;
            Component c = obj as Component;
            if (go != null)
            {
                List<GameObject> all = new List<GameObject>();
                Collect(go, all);
                foreach (GameObject g in all)
                {
                    foreach (Component comp in g.components.ToArray())
                    {
                        Ending(comp);
                    }
                }
                foreach (GameObject g in all)
                {
                    g.destroyed = true;
                    foreach (Component comp in g.components)
                    {
                        comp.destroyed = true;
                    }
                }
                if (go.transform.parent != null)
                {
                    go.transform.parent.children.Remove(go.transform);
                }
                objects.RemoveAll(o => o.destroyed);
                behaviours.RemoveAll(b => b.destroyed);
            }
            else if (c != null && !(c is Transform))
            {
                Ending(c);
                c.destroyed = true;
                c.gameObject.components.Remove(c);
                behaviours.Remove(c as Behaviour);
            }
            else
            {
                // A Transform lands here too and is only flagged, while its object keeps it; Unity
                // refuses to destroy a Transform and logs an error.
                obj.destroyed = true;
            }
        }

        static void Collect(GameObject go, List<GameObject> all)
        {
            all.Add(go);
            foreach (Transform child in go.transform.children)
            {
                Collect(child.gameObject, all);
            }
        }

        static void Ending(Component c)
        {
            Behaviour b = c as Behaviour;
            if (b == null || b.destroyed)
            {
                return;
            }
            if (b.running)
            {
                b.running = false;
                Send(b, "OnDisable");
            }
            if (b.awoken)
            {
                Send(b, "OnDestroy");
            }
            MonoBehaviour mb = b as MonoBehaviour;
            if (mb != null)
            {
                StopCoroutines(mb);
                CancelInvokes(mb, null);
            }
        }

        // ------------------------------------------------------------------ instantiate

        internal static Object Clone(Object original)
        {
            GameObject source = original is Component ? ((Component)original).gameObject : original as GameObject;
            if (source == null)
            {
                // A non-GameObject asset such as a TextAsset comes back as the original itself,
                // where Unity's Instantiate returns a new copy of it.
                return original;
            }
            Dictionary<Object, Object> map = new Dictionary<Object, Object>();
            bool wasLoading = loading;
            loading = true;
            GameObject copy = CopyHierarchy(source, null, map);
            copy.name = source.name + "(Clone)";
            foreach (KeyValuePair<Object, Object> pair in map.ToList())
            {
                if (pair.Key is Component && !(pair.Key is Transform))
                {
                    Serialization.CopyFields(pair.Key, pair.Value, map);
                }
            }
            loading = wasLoading;
            Refresh(copy);
            return map[original];
        }

        static GameObject CopyHierarchy(GameObject source, Transform parent, Dictionary<Object, Object> map)
        {
            GameObject copy = new GameObject(source.name);
            copy.layer = source.layer;
            copy.selfActive = source.selfActive;
            map[source] = copy;
            map[source.transform] = copy.transform;
            RectTransform from = (RectTransform)source.transform;
            RectTransform to = (RectTransform)copy.transform;
            if (parent != null)
            {
                to.SetParent(parent, false);
            }
            to.localPosition = from.localPosition;
            to.localScale = from.localScale;
            to.localEulerAngles = from.localEulerAngles;
            to.sizeDelta = from.sizeDelta;
            foreach (Component c in source.components)
            {
                if (!(c is Transform))
                {
                    Component cc = (Component)Activator.CreateInstance(c.GetType(), true);
                    cc.Attach(copy);
                    copy.components.Add(cc);
                    Added(cc);
                    map[c] = cc;
                }
            }
            foreach (Transform child in source.transform.children)
            {
                CopyHierarchy(child.gameObject, to, map);
            }
            return copy;
        }

        // ------------------------------------------------------------------ frames

        public static void Frame()
        {
            // No FixedUpdate, OnGUI or physics step runs in this loop, whereas Unity also sends
            // FixedUpdate at its fixed timestep.
            Time.Advance(DeltaTime);
            Input.BeginFrame();

            foreach (Behaviour b in behaviours.ToArray())
            {
                if (!b.started && b.running && !b.destroyed)
                {
                    b.started = true;
                    Send(b, "Start");
                }
            }
            foreach (Behaviour b in behaviours.ToArray())
            {
                if (b.running && !b.destroyed && b.started)
                {
                    Send(b, "Update");
                }
            }
            foreach (Coroutine co in coroutines.ToArray())
            {
                if (Alive(co) && !co.endOfFrame)
                {
                    if (Time.frameCount >= co.resumeFrame && Time.time >= co.resumeTime - 0.0001f)
                    {
                        Step(co);
                    }
                }
            }
            List<Action> actions = nextFrame;
            nextFrame = new List<Action>();
            foreach (Action a in actions)
            {
                try
                {
                    a();
                }
                catch (Exception e)
                {
                    LogException(e);
                }
            }
            foreach (Invocation i in invokes.ToArray())
            {
                if (i.time <= Time.time + 0.0001f && invokes.Remove(i) && !i.target.destroyed)
                {
                    MethodInfo m = FindMethod(i.target.GetType(), i.method, Type.EmptyTypes);
                    if (m == null)
                    {
                        Debug.LogError("Trying to Invoke method: " + i.target.GetType().Name + "." + i.method + " couldn't be called.");
                        continue;
                    }
                    try
                    {
                        m.Invoke(i.target, null);
                    }
                    catch (TargetInvocationException e)
                    {
                        LogException(e.InnerException);
                    }
                }
            }
            foreach (Behaviour b in behaviours.ToArray())
            {
                if (b.running && !b.destroyed && b.started)
                {
                    Send(b, "LateUpdate");
                }
            }
            // Every active LayoutGroup is rearranged on every frame, whereas Unity rebuilds only
            // the layouts marked dirty, during the canvas update before rendering.
            foreach (GameObject root in Roots)
            {
                Layout(root);
            }
            foreach (KeyValuePair<Object, float> d in toDestroy.ToArray())
            {
                if (d.Value <= Time.time + 0.0001f)
                {
                    toDestroy.Remove(d);
                    DestroyNow(d.Key);
                }
            }
            foreach (Coroutine co in coroutines.ToArray())
            {
                if (co.endOfFrame && Alive(co))
                {
                    co.endOfFrame = false;
                    Step(co);
                    if (co.endOfFrame)
                    {
                        co.resumeFrame = Time.frameCount + 1;
                    }
                }
            }
            coroutines.RemoveAll(c => c.done);
            Input.EndFrame();
        }

        static void Layout(GameObject go)
        {
            if (!go.activeInHierarchy)
            {
                return;
            }
            LayoutGroup group = go.GetComponent<LayoutGroup>();
            if (group != null)
            {
                group.Arrange();
            }
            foreach (Transform child in go.transform.children.ToArray())
            {
                Layout(child.gameObject);
            }
        }

        public static void Run(float seconds)
        {
            int frames = Mathf.RoundToInt(seconds / DeltaTime);
            for (int i = 0; i < frames && !HasQuit; i++)
            {
                Frame();
            }
        }

        // ------------------------------------------------------------------ the player's input

        static T Handler<T>(GameObject go) where T : class
        {
            for (Transform t = go.transform; t != null; t = t.parent)
            {
                foreach (Component c in t.gameObject.components)
                {
                    Behaviour b = c as Behaviour;
                    if (c is T && (b == null || b.running))
                    {
                        return c as T;
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// A finger goes down on the object and comes up on it: pointer down, up and click, each to
        /// the nearest handler from the object up. False when the object is not active.
        /// </summary>
        public static bool Press(GameObject go)
        {
            if (go == null || !go.activeInHierarchy)
            {
                return false;
            }
            // The events go straight to this object with no raycast, so a press also reaches
            // objects that are covered or have no raycast target. Unity's EventSystem picks the
            // object from a raycast at the pointer's position.
            PointerEventData data = new PointerEventData();
            Guard(() => { IPointerDownHandler h = Handler<IPointerDownHandler>(go); if (h != null) h.OnPointerDown(data); });
            Guard(() => { IPointerUpHandler h = Handler<IPointerUpHandler>(go); if (h != null) h.OnPointerUp(data); });
            Guard(() => { IPointerClickHandler h = Handler<IPointerClickHandler>(go); if (h != null) h.OnPointerClick(data); });
            return true;
        }

        static void Guard(Action a)
        {
            try
            {
                a();
            }
            catch (Exception e)
            {
                LogException(e);
            }
        }

        /// <summary>A touch that begins where the object stands, in the next frame.</summary>
        public static void Tap(GameObject go)
        {
            Vector3 p = Camera.main.WorldToScreenPoint(go.transform.position);
            Input.AddTouch(new Vector2(p.x, p.y));
        }

        /// <summary>The Escape (Android back) key comes up in the next frame.</summary>
        public static void Escape()
        {
            Input.AddKeyUp(KeyCode.Escape);
        }

        public static void Focus(bool hasFocus)
        {
            foreach (Behaviour b in behaviours.ToArray())
            {
                if (b.running && !b.destroyed)
                {
                    Send(b, "OnApplicationFocus", hasFocus);
                }
            }
        }

        // ------------------------------------------------------------------ reset

        /// <summary>
        /// As Unity's domain reload: every object goes, time starts again, the static initialisers
        /// of the game's and the engine's classes run again. PlayerPrefs are emptied, or with
        /// keepPrefs saved as on quitting and read back, as on a new start of the app.
        /// </summary>
        public static void Reset(bool keepPrefs = false)
        {
            if (keepPrefs)
            {
                PlayerPrefs.Save();
            }
            else
            {
                PlayerPrefs.DeleteAll();
                PlayerPrefs.Save();
            }
            // Objects are only flagged, with no OnDisable or OnDestroy sent. Unity, on leaving
            // play mode, sends OnDisable and OnDestroy to every scene object before it is torn
            // down.
            foreach (GameObject go in objects)
            {
                go.destroyed = true;
                foreach (Component c in go.components)
                {
                    c.destroyed = true;
                }
            }
            List<Assembly> assemblies = AppDomain.CurrentDomain.GetAssemblies()
                .Where(a => a == typeof(Host).Assembly || a.GetName().Name == "Assembly-CSharp").ToList();
            foreach (Assembly assembly in assemblies)
            {
                foreach (Type type in assembly.GetTypes())
                {
                    if (type.ContainsGenericParameters || type.Name.Contains("<"))
                    {
                        continue;
                    }
                    foreach (FieldInfo f in type.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    {
                        if (!f.IsLiteral && !f.IsInitOnly)
                        {
                            f.SetValue(null, f.FieldType.IsValueType ? Activator.CreateInstance(f.FieldType) : null);
                        }
                    }
                    if (type.TypeInitializer != null)
                    {
                        // Reflection runs a static constructor only once; a call from IL runs it again.
                        DynamicMethod rerun = new DynamicMethod("Rerun", null, Type.EmptyTypes, type.Module, true);
                        ILGenerator il = rerun.GetILGenerator();
                        il.Emit(OpCodes.Call, type.TypeInitializer);
                        il.Emit(OpCodes.Ret);
                        rerun.Invoke(null, null);
                    }
                }
            }
        }
    }

    /// <summary>The engine's own components that run each frame.</summary>
    internal interface IEngineUpdate
    {
        void EngineUpdate();
    }
}
