// Stand-in for the Unity engine: the player loop (lifecycle, coroutines, timers, destroys, scene
// loads) and the entry points the host program (example/) drives it through.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    // Stand-in's entry points for the host program (example/): not part of Unity's API.
    public static class Host
    {
        public static string PersistentDataPath = ".", StreamingAssetsPath = ".", DeviceId = "device-1", Proxy;
        public static int ScreenWidth = 1080, ScreenHeight = 1920;
        public static bool Verbose;
        public static Func<string, string> SceneName;        // requested → canonical scene name, or null
        public static Action<string> BuildScene;             // builds the objects of a canonical scene name
        public static Func<string, Object> LoadResource;     // "Prefabs/X", "Images/shareLogo" → asset or null
        public static Dictionary<string, List<(float time, string method)>> AnimationEvents = new Dictionary<string, List<(float time, string method)>>();
        public static Action<string, string> Print = (tag, text) =>
        {
            Console.Out.WriteLine($"[{tag}] {text}");
            Console.Out.Flush();
        };
        public static Action OnQuit;

        public static void BeginBuild()
        {
            Runtime.buildDepth++;
        }

        public static void EndBuild()
        {
            Runtime.EndBuild();
        }

        public static GameObject MakePrefab(string name, Func<GameObject> build)
        {
            return new GameObject(name, true) { factory = build };
        }

        public static void LoadFirstScene(string name)
        {
            string canonical = SceneName?.Invoke(name);
            if (canonical == null)
            {
                Debug.LogError($"Scene '{name}' couldn't be loaded.");
                return;
            }
            Runtime.LoadNow(canonical);
            Runtime.ApplyDestroys();
        }

        public static void Frame(float dt)
        {
            Runtime.Frame(dt);
        }

        public static void PressKey(KeyCode key)
        {
            Input.pressed.Add(key);
        }

        public static void SendPause(bool paused)
        {
            foreach (MonoBehaviour mb in Runtime.behaviours.ToArray())
            {
                if (mb.awoken && !mb.destroyed && mb.gameObject.activeInHierarchy)
                {
                    Runtime.Call(mb, "OnApplicationPause", paused);
                }
            }
        }

        public static void SendQuit()
        {
            foreach (MonoBehaviour mb in Runtime.behaviours.ToArray())
            {
                if (mb.awoken && !mb.destroyed)
                {
                    Runtime.Call(mb, "OnApplicationQuit");
                }
            }
        }

        public static string ActiveSceneName => Runtime.sceneName;

        public static IEnumerable<GameObject> Roots()
        {
            return Runtime.roots.Where(r => !r.destroyed).ToList();
        }
    }

    internal static class Runtime
    {
        sealed class Timer
        {
            public float remaining;
            public int frame;
            public Object owner;
            public Action act;
        }

        internal static readonly List<GameObject> roots = new List<GameObject>();
        internal static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        static readonly List<Coroutine> coroutines = new List<Coroutine>();
        static readonly List<Timer> timers = new List<Timer>();
        static readonly List<Object> toDestroy = new List<Object>();
        static List<MonoBehaviour> pending = new List<MonoBehaviour>();
        static readonly Dictionary<(Type, string, int), MethodInfo> methods = new Dictionary<(Type, string, int), MethodInfo>();
        internal static int buildDepth, frameCount, order;
        internal static string sceneName = "", sceneToLoad;

        internal static void LogException(Exception e)
        {
            while (e is TargetInvocationException && e.InnerException != null)
            {
                e = e.InnerException;
            }
            Console.Error.WriteLine(e);
        }

        // A method by exact name with argc parameters, private ones and base types included.
        internal static MethodInfo FindMethod(Type type, string name, int argc)
        {
            if (methods.TryGetValue((type, name, argc), out MethodInfo found))
            {
                return found;
            }
            for (Type t = type; t != null && t != typeof(Object); t = t.BaseType)
            {
                found = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .FirstOrDefault(m => m.Name == name && m.GetParameters().Length == argc && !m.IsGenericMethodDefinition);
                if (found != null)
                {
                    break;
                }
            }
            methods[(type, name, argc)] = found;
            return found;
        }

        internal static object Run(object target, MethodInfo m, object[] args)
        {
            try
            {
                return m.Invoke(target, args);
            }
            catch (Exception e)
            {
                LogException(e);
                return null;
            }
        }

        internal static object Call(MonoBehaviour mb, string name, params object[] args)
        {
            MethodInfo m = FindMethod(mb.GetType(), name, args.Length);
            return m == null ? null : Run(mb, m, args);
        }

        // SendMessage: the named method on every behaviour of the object; an IEnumerator result runs as a coroutine.
        internal static bool SendMessage(GameObject go, string method, object arg)
        {
            bool received = false;
            foreach (Component c in go.components.ToArray())
            {
                if (!(c is MonoBehaviour mb) || mb.destroyed)
                {
                    continue;
                }
                MethodInfo m = (arg != null ? FindMethod(mb.GetType(), method, 1) : null) ?? FindMethod(mb.GetType(), method, 0);
                if (m == null)
                {
                    continue;
                }
                received = true;
                if (Run(mb, m, m.GetParameters().Length == 1 ? new[] { arg } : Array.Empty<object>()) is IEnumerator e)
                {
                    mb.StartCoroutine(e);
                }
            }
            return received;
        }

        internal static Component AddComponent(GameObject go, Type type)
        {
            Component c = (Component)Activator.CreateInstance(type, true);
            c.gameObjectValue = go;
            go.components.Add(c);
            if (c is MonoBehaviour mb && !go.isAsset)
            {
                mb.order = order++;
                behaviours.Add(mb);
                if (buildDepth > 0)
                {
                    pending.Add(mb);
                }
                else
                {
                    Wake(mb);
                }
            }
            return c;
        }

        static void Wake(MonoBehaviour mb)
        {
            if (mb.awoken || mb.destroyed || !mb.gameObject.activeInHierarchy)
            {
                return;
            }
            mb.awoken = true;
            Call(mb, "Awake");
            mb.Refresh();
        }

        internal static void EndBuild()
        {
            if (buildDepth > 0 && --buildDepth > 0)
            {
                return;
            }
            List<MonoBehaviour> list = pending;
            pending = new List<MonoBehaviour>();
            foreach (MonoBehaviour mb in list)
            {
                Wake(mb);
            }
        }

        // The object's active-in-hierarchy state changed: Awake/OnEnable or OnDisable below it.
        internal static void ActiveChanged(GameObject go, bool active)
        {
            foreach (Component c in go.components.ToArray())
            {
                if (!(c is MonoBehaviour mb) || mb.destroyed)
                {
                    continue;
                }
                if (!active)
                {
                    mb.Refresh();
                    StopCoroutines(mb);
                }
                else if (mb.awoken)
                {
                    mb.Refresh();
                }
                else if (buildDepth > 0)
                {
                    if (!pending.Contains(mb))
                    {
                        pending.Add(mb);
                    }
                }
                else
                {
                    Wake(mb);
                }
            }
            foreach (Transform child in go.transform.children.ToArray())
            {
                if (child.gameObject.activeSelfValue)
                {
                    ActiveChanged(child.gameObject, active);
                }
            }
        }

        internal static GameObject FindActive(GameObject go, string name)
        {
            if (go.destroyed || !go.activeSelfValue)
            {
                return null;
            }
            if (go.name == name)
            {
                return go;
            }
            foreach (Transform child in go.transform.children)
            {
                GameObject found = FindActive(child.gameObject, name);
                if (found != null)
                {
                    return found;
                }
            }
            return null;
        }

        /// <summary>
        /// Only a GameObject made by Host.MakePrefab can be instantiated here; anything else
        /// throws. The copy is built afresh by the prefab's factory, not cloned, so changes made to
        /// the prefab object are not carried over. Unity's Instantiate instead copies the given
        /// Object as it stands, including scene objects and components.
        /// </summary>
        internal static Object Instantiate(Object original)
        {
            if (!(original is GameObject prefab) || prefab.factory == null)
            {
                throw new ArgumentException("The Object you want to instantiate is null or not a prefab.");
            }
            GameObject go;
            Host.BeginBuild();
            try
            {
                go = prefab.factory();
                go.name = prefab.name + "(Clone)";
            }
            finally
            {
                Host.EndBuild();
            }
            return go;
        }

        internal static void AddTimer(float time, Object owner, Action act)
        {
            timers.Add(new Timer { remaining = time, frame = frameCount, owner = owner, act = act });
        }

        internal static void RemoveTimers(Object owner)
        {
            timers.RemoveAll(t => ReferenceEquals(t.owner, owner));
        }

        internal static void Invoke(MonoBehaviour mb, string name, float time)
        {
            MethodInfo m = FindMethod(mb.GetType(), name, 0);
            if (m == null)
            {
                Console.Error.WriteLine($"Trying to Invoke method: {mb.GetType().Name}.{name} couldn't be called.");
                return;
            }
            AddTimer(time, mb, () => Run(mb, m, Array.Empty<object>()));
        }

        internal static Coroutine StartCoroutine(MonoBehaviour mb, IEnumerator routine)
        {
            if (routine == null)
            {
                throw new ArgumentNullException(nameof(routine));
            }
            if (!mb || (mb.gameObject != null && !mb.gameObject.activeInHierarchy))
            {
                Console.Error.WriteLine($"Coroutine couldn't be started because the game object '{mb.name}' is inactive!");
                return null;
            }
            Coroutine c = new Coroutine { owner = mb };
            c.stack.Push(routine);
            coroutines.Add(c);
            Step(c);
            return c;
        }

        internal static void StopCoroutines(MonoBehaviour mb)
        {
            foreach (Coroutine c in coroutines)
            {
                if (c.owner == (object)mb)
                {
                    c.done = true;
                }
            }
        }

        // Runs the routine to its next yield; nested IEnumerators run inside it.
        static void Step(Coroutine c)
        {
            c.frame = frameCount;
            while (!c.done)
            {
                if (c.stack.Count == 0)
                {
                    c.done = true;
                    return;
                }
                IEnumerator top = c.stack.Peek();
                bool moved;
                try
                {
                    moved = top.MoveNext();
                }
                catch (Exception e)
                {
                    LogException(e);
                    c.done = true;
                    return;
                }
                if (c.done)
                {
                    return;
                }
                if (!moved)
                {
                    c.stack.Pop();
                    continue;
                }
                object y = top.Current;
                if (y is IEnumerator nested && !(y is CustomYieldInstruction))
                {
                    c.stack.Push(nested);
                    continue;
                }
                c.wait = y;
                if (y is WaitForSeconds w)
                {
                    c.remaining = w.seconds;
                }
                return;
            }
        }

        static bool Alive(Coroutine c)
        {
            if (!c.done && c.owner.destroyed)
            {
                c.done = true;
            }
            return !c.done;
        }

        internal static void Frame(float dt)
        {
            // What the host did between frames (a tap, a pause) belongs to the frame before: its
            // destroys and scene load complete before this frame runs, as in Unity.
            EndFrame();
            frameCount++;
            Time.unscaledDeltaTime = dt;
            // The host's dt is used as given. Unity caps Time.deltaTime at Time.maximumDeltaTime,
            // a third of a second by default.
            Time.deltaTime = dt * Time.timeScale;
            Time.time += Time.deltaTime;
            bool any = true;
            while (any)
            {
                any = false;
                foreach (MonoBehaviour mb in behaviours.ToArray())
                {
                    if (!mb.started && mb.onEnabled && !mb.destroyed)
                    {
                        mb.started = any = true;
                        if (Call(mb, "Start") is IEnumerator e)
                        {
                            mb.StartCoroutine(e);
                        }
                    }
                }
            }
            foreach (MonoBehaviour mb in behaviours.ToArray())
            {
                if (mb.started && mb.onEnabled && !mb.destroyed)
                {
                    Call(mb, "Update");
                }
            }
            foreach (Timer t in timers.ToArray())
            {
                if (!ReferenceEquals(t.owner, null) && t.owner.destroyed)
                {
                    timers.Remove(t);
                }
                else if (t.frame < frameCount && (t.remaining -= Time.deltaTime) <= 0)
                {
                    timers.Remove(t);
                    try
                    {
                        t.act();
                    }
                    catch (Exception e)
                    {
                        LogException(e);
                    }
                }
            }
            foreach (Coroutine c in coroutines.ToArray())
            {
                if (c.wait is WaitForSeconds && c.frame < frameCount && Alive(c) && (c.remaining -= Time.deltaTime) <= 0)
                {
                    Step(c);
                }
            }
            foreach (Coroutine c in coroutines.ToArray())
            {
                if (c.frame >= frameCount || c.wait is WaitForSeconds || c.wait is WaitForEndOfFrame || !Alive(c))
                {
                    continue;
                }
                if (c.wait is Coroutine other ? other.done : !(c.wait is CustomYieldInstruction y && y.keepWaiting))
                {
                    Step(c);
                }
            }
            foreach (Coroutine c in coroutines.Where(c => c.wait is WaitForEndOfFrame).ToArray())
            {
                if (c.wait is WaitForEndOfFrame && Alive(c))
                {
                    Step(c);
                }
            }
            coroutines.RemoveAll(c => c.done);
            Input.pressed.Clear();
            EndFrame();
        }

        static void EndFrame()
        {
            ApplyDestroys();
            if (sceneToLoad != null)
            {
                string name = sceneToLoad;
                sceneToLoad = null;
                LoadNow(name);
                ApplyDestroys();
            }
        }

        internal static void Destroy(Object obj)
        {
            if (obj && !toDestroy.Contains(obj))
            {
                toDestroy.Add(obj);
            }
        }

        internal static void ApplyDestroys()
        {
            while (toDestroy.Count > 0)
            {
                Object[] list = toDestroy.ToArray();
                toDestroy.Clear();
                foreach (Object o in list)
                {
                    DestroyNow(o);
                }
            }
            behaviours.RemoveAll(b => b.destroyed);
        }

        static void Collect(GameObject go, List<GameObject> list)
        {
            list.Add(go);
            foreach (Transform child in go.transform.children)
            {
                Collect(child.gameObject, list);
            }
        }

        static void Finish(Component c)
        {
            if (c is MonoBehaviour mb)
            {
                if (mb.onEnabled)
                {
                    mb.onEnabled = false;
                    Call(mb, "OnDisable");
                }
                if (mb.awoken)
                {
                    Call(mb, "OnDestroy");
                }
            }
        }

        static void DestroyNow(Object o)
        {
            // Destroying a Transform is silently ignored in this stub, whereas Unity logs an error
            // that the transform component of a GameObject may not be destroyed.
            if (o.destroyed || o is Transform)
            {
                return;
            }
            if (o is GameObject go && !go.isAsset)
            {
                List<GameObject> list = new List<GameObject>();
                Collect(go, list);
                foreach (GameObject g in list)
                {
                    foreach (Component c in g.components.ToArray())
                    {
                        Finish(c);
                    }
                }
                foreach (GameObject g in list)
                {
                    g.destroyed = true;
                    g.components.ForEach(c => c.destroyed = true);
                }
                if (go.transform.parentValue != null)
                {
                    go.transform.parentValue.children.Remove(go.transform);
                }
                else
                {
                    roots.Remove(go);
                }
            }
            else if (o is Component comp)
            {
                Finish(comp);
                comp.destroyed = true;
                comp.gameObjectValue.components.Remove(comp);
            }
            else
            {
                o.destroyed = true;
            }
        }

        internal static void LoadScene(string requested)
        {
            string canonical = Host.SceneName?.Invoke(requested);
            if (canonical == null)
            {
                Debug.LogError($"Scene '{requested}' couldn't be loaded because it has not been added to the build settings.");
                return;
            }
            sceneToLoad = canonical;
        }

        internal static void LoadNow(string name)
        {
            Host.Print("scene", name);
            foreach (GameObject root in roots.ToArray())
            {
                if (!root.kept)
                {
                    DestroyNow(root);
                }
            }
            ApplyDestroys();
            sceneName = name;
            Host.BeginBuild();
            try
            {
                Host.BuildScene?.Invoke(name);
            }
            finally
            {
                Host.EndBuild();
            }
        }
    }
}
