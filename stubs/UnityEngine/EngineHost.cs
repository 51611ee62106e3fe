// Stand-in for the Unity engine's player loop (Unity engine): the part of the engine that creates, runs and
// destroys objects. Not a Unity API; the start/ program and the tests drive the engine through it.
//
// Host API (all static):
//   Configure(dataPath, persistentDataPath)  folders behind Application.dataPath / persistentDataPath
//                                            (PlayerPrefs are kept in persistentDataPath/PlayerPrefs.json).
//   FrameTime                                seconds per frame (default 1/60); Time.deltaTime = FrameTime * Time.timeScale.
//   new GameObject(name, typeof(A), ...)     builds scene objects as usual; Awake/OnEnable run as components are added.
//   NewPrefab(name, typeof(A), ...) / BuildPrefab(() => { ...new GameObject... })
//                                            a prefab: outside the scene, no life cycle; Instantiate copies it in.
//   RunFrame()                               one frame: Rigidbody2D moves and 2D triggers, Start (pending),
//                                            Update, coroutines, LateUpdate, end-of-frame coroutines,
//                                            destroy queue, clock advance.
//   RunFrames(n) / RunUntil(condition, maxFrames)   several frames; RunUntil returns whether condition came true.
//   SceneLoadRequested (event), PendingSceneLoad, TakeSceneLoadRequest()
//                                            SceneManager.LoadScene records the request and raises the event;
//                                            the host calls BeginScene(name), then builds the scene's objects.
//   BeginScene(name)                         destroys every root object not kept by DontDestroyOnLoad and makes
//                                            `name` the active scene.
//   Input.PressKey(key)                      a key held down during the next frame.
//   Random.InitState(seed)                   reseeds UnityEngine.Random for repeatable runs.
//   Exceptions                               exceptions thrown by life-cycle methods, messages and coroutines
//                                            (the engine logs them and carries on; so does this, and keeps them).
//   Quit()                                   sends OnApplicationQuit to every behaviour (the engine does so at exit).
//   Reset()                                  destroys everything, clears the queues, the SceneLoadRequested handlers
//                                            and the clock (between tests).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public static class EngineHost
    {
        static readonly List<GameObject> objects = new List<GameObject>();
        static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        static readonly List<Coroutine> coroutines = new List<Coroutine>();
        static readonly List<Rigidbody2D> bodies = new List<Rigidbody2D>();
        static readonly List<Collider2D> colliders = new List<Collider2D>();
        static readonly HashSet<(Collider2D, Collider2D)> touching = new HashSet<(Collider2D, Collider2D)>();
        static readonly List<KeyValuePair<Object, float>> destroyQueue = new List<KeyValuePair<Object, float>>();
        static readonly Dictionary<(Type, string, bool), MethodInfo> messageCache = new Dictionary<(Type, string, bool), MethodInfo>();

        public static readonly List<Exception> Exceptions = new List<Exception>();
        public static event Action<string> SceneLoadRequested;
        public static string PendingSceneLoad { get; private set; }

        public static float FrameTime
        {
            get { return Time.step; }
            set { Time.step = value; }
        }

        public static void Configure(string dataPath, string persistentDataPath)
        {
            Application.dataPath = dataPath;
            Application.persistentDataPath = persistentDataPath;
            PlayerPrefs.Reload();
        }

        // ---- frames ----

        public static void RunFrame()
        {
            bodies.RemoveAll(b => b.destroyed);
            foreach (Rigidbody2D body in bodies.ToArray())
            {
                // Bodies move once per frame by velocity times deltaTime and nothing else: no
                // gravity, no collision response and no FixedUpdate message. Unity steps 2D
                // physics at its fixed timestep and sends FixedUpdate.
                if (body.gameObject.activeInHierarchy) body.transform.position += (Vector3)(body.velocity * Time.deltaTime);
            }
            StepTriggers();
            foreach (MonoBehaviour mb in behaviours.ToArray())
            {
                if (!mb.started && mb.awoken && !mb.destroyed && mb.isActiveAndEnabled)
                {
                    mb.started = true;
                    Send(mb, "Start");
                }
            }
            foreach (MonoBehaviour mb in behaviours.ToArray())
            {
                if (mb.started && !mb.destroyed && mb.isActiveAndEnabled) Send(mb, "Update");
            }
            StepCoroutines(false);
            foreach (MonoBehaviour mb in behaviours.ToArray())
            {
                if (mb.started && !mb.destroyed && mb.isActiveAndEnabled) Send(mb, "LateUpdate");
            }
            StepCoroutines(true);
            // Queued destroys happen after the end-of-frame coroutines here. Unity destroys before
            // rendering, which comes ahead of WaitForEndOfFrame, so here an end-of-frame coroutine
            // on an object destroyed during Update still runs that frame.
            ProcessDestroyQueue();
            Input.EndFrame();
            Time.frameCount++;
            Time.time += Time.deltaTime;
            Time.unscaledTime += Time.step;
        }

        public static void RunFrames(int count)
        {
            for (int i = 0; i < count; i++) RunFrame();
        }

        public static bool RunUntil(Func<bool> condition, int maxFrames)
        {
            for (int i = 0; i < maxFrames; i++)
            {
                if (condition()) return true;
                RunFrame();
            }
            return condition();
        }

        // ---- scenes ----

        internal static void RequestSceneLoad(string name)
        {
            PendingSceneLoad = name;
            SceneLoadRequested?.Invoke(name);
        }

        public static string TakeSceneLoadRequest()
        {
            string name = PendingSceneLoad;
            PendingSceneLoad = null;
            return name;
        }

        public static void BeginScene(string name)
        {
            foreach (GameObject go in Roots().Where(g => !g.dontDestroyOnLoad).ToList()) DestroyNow(go);
            SceneManager.activeScene = new Scene(name);
        }

        internal static IEnumerable<GameObject> Roots()
        {
            return objects.Where(g => !g.destroyed && g.transform.parent == null);
        }

        public static void Quit()
        {
            // Only OnApplicationQuit is sent and nothing is disabled or destroyed. Unity goes on
            // to call OnDisable and OnDestroy when it quits.
            foreach (MonoBehaviour mb in behaviours.ToArray())
            {
                if (!mb.destroyed) Send(mb, "OnApplicationQuit");
            }
        }

        public static void Reset()
        {
            foreach (GameObject go in Roots().ToList()) DestroyNow(go);
            objects.Clear();
            behaviours.Clear();
            coroutines.Clear();
            bodies.Clear();
            colliders.Clear();
            touching.Clear();
            destroyQueue.Clear();
            Exceptions.Clear();
            SceneLoadRequested = null;
            PendingSceneLoad = null;
            Input.EndFrame();
            SceneManager.activeScene = new Scene(null);
            Time.time = 0f;
            Time.unscaledTime = 0f;
            Time.frameCount = 0;
            Time.timeScale = 1f;
        }

        // ---- objects and life cycle ----

        static int assetScope;

        // A prefab: an object outside the scene (no life cycle, not found by Find, kept across scenes and Reset)
        // that Object.Instantiate copies into the scene.
        public static GameObject NewPrefab(string name, params Type[] components)
        {
            return BuildPrefab(() => new GameObject(name, components));
        }

        // A prefab hierarchy: every GameObject made inside build belongs to it.
        public static GameObject BuildPrefab(Func<GameObject> build)
        {
            assetScope++;
            try
            {
                return build();
            }
            finally
            {
                assetScope--;
            }
        }

        internal static void Register(GameObject go)
        {
            if (assetScope > 0) go.isAsset = true;
            else objects.Add(go);
        }

        internal static IEnumerable<GameObject> AllGameObjects()
        {
            return objects.Where(g => !g.destroyed).ToList();
        }

        internal static void ComponentAdded(Component c)
        {
            if (c.gameObject.isAsset) return;
            if (c is Rigidbody2D body) bodies.Add(body);
            if (c is Collider2D col) colliders.Add(col);
            if (c is MonoBehaviour mb)
            {
                behaviours.Add(mb);
                if (mb.gameObject.activeInHierarchy) Enliven(mb);
            }
        }

        // Components made by the cloner: tracked now, woken by Activate once their fields are set.
        internal static void Track(Component c)
        {
            if (c.gameObject.isAsset) return;
            if (c is Rigidbody2D body) bodies.Add(body);
            if (c is Collider2D col) colliders.Add(col);
            if (c is MonoBehaviour mb) behaviours.Add(mb);
        }

        internal static void Activate(GameObject root)
        {
            if (root.activeInHierarchy) HierarchyActiveChanged(root, true);
        }

        static void Enliven(MonoBehaviour mb)
        {
            if (!mb.awoken)
            {
                mb.awoken = true;
                Send(mb, "Awake");
            }
            if (mb.enabledFlag && !mb.enableSent && !mb.destroyed && mb.gameObject.activeInHierarchy)
            {
                mb.enableSent = true;
                Send(mb, "OnEnable");
            }
        }

        static void Quiet(MonoBehaviour mb)
        {
            if (mb.enableSent)
            {
                mb.enableSent = false;
                Send(mb, "OnDisable");
            }
        }

        internal static void HierarchyActiveChanged(GameObject go, bool nowActive)
        {
            if (go.isAsset) return;
            if (nowActive)
            {
                foreach (GameObject g in go.Walk(false).ToList())
                {
                    foreach (MonoBehaviour mb in g.components.OfType<MonoBehaviour>().ToList())
                    {
                        if (!mb.destroyed && g.activeInHierarchy) Enliven(mb);
                    }
                }
            }
            else
            {
                foreach (GameObject g in SelfActive(go).ToList())
                {
                    foreach (MonoBehaviour mb in g.components.OfType<MonoBehaviour>().ToList())
                    {
                        Quiet(mb);
                        StopCoroutines(mb, c => true);
                    }
                }
            }
        }

        // The object and the descendants reached through active-self objects (those an ancestor's switch affects).
        static IEnumerable<GameObject> SelfActive(GameObject go)
        {
            yield return go;
            foreach (Transform child in go.transform.children.ToArray())
            {
                if (child.gameObject.active)
                {
                    foreach (GameObject g in SelfActive(child.gameObject)) yield return g;
                }
            }
        }

        internal static void EnabledChanged(Behaviour b)
        {
            if (!(b is MonoBehaviour mb) || b.gameObject == null || !b.gameObject.activeInHierarchy) return;
            if (b.enabledFlag) Enliven(mb);
            else Quiet(mb);
        }

        internal static MethodInfo FindMessage(Type type, string name, bool withArgument)
        {
            var key = (type, name, withArgument);
            if (messageCache.TryGetValue(key, out MethodInfo found)) return found;
            const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
            for (Type t = type; t != null && found == null; t = t.BaseType)
            {
                foreach (MethodInfo m in t.GetMethods(flags))
                {
                    if (m.Name != name) continue;
                    int n = m.GetParameters().Length;
                    if (n == 0 || (withArgument && n == 1))
                    {
                        found = m;
                        if (n == (withArgument ? 1 : 0)) break;
                    }
                }
            }
            messageCache[key] = found;
            return found;
        }

        // Calls a life-cycle message; an IEnumerator result (Start as a coroutine) is started as a coroutine.
        static void Send(MonoBehaviour mb, string message)
        {
            MethodInfo m = FindMessage(mb.GetType(), message, false);
            if (m == null || m.GetParameters().Length != 0) return;
            try
            {
                object result = m.Invoke(mb, null);
                if (result is IEnumerator routine) StartCoroutine(mb, routine);
            }
            catch (TargetInvocationException e)
            {
                Report(e.InnerException);
            }
        }

        internal static void Report(Exception e)
        {
            Exceptions.Add(e);
            Debug.LogException(e);
        }

        // A pair counts when one of them is a trigger and one of their objects has a Rigidbody2D (as in the engine).
        static void StepTriggers()
        {
            colliders.RemoveAll(c => c.destroyed);
            List<Collider2D> live = colliders.Where(c => c.enabledFlag && c.gameObject.activeInHierarchy).ToList();
            HashSet<(Collider2D, Collider2D)> now = new HashSet<(Collider2D, Collider2D)>();
            for (int i = 0; i < live.Count; i++)
            {
                for (int j = i + 1; j < live.Count; j++)
                {
                    Collider2D a = live[i], b = live[j];
                    if (a.gameObject == b.gameObject || !(a.isTrigger || b.isTrigger)) continue;
                    if (a.GetComponentInParent<Rigidbody2D>() == null && b.GetComponentInParent<Rigidbody2D>() == null) continue;
                    if (a.Touches(b)) now.Add((a, b));
                }
            }
            // Only enter and exit are sent. Unity also sends OnTriggerStay2D at each physics step
            // while a pair keeps overlapping.
            foreach ((Collider2D a, Collider2D b) in touching.Where(p => !now.Contains(p)).ToList())
            {
                if (!a.destroyed && !b.destroyed)
                {
                    a.gameObject.SendMessage("OnTriggerExit2D", b, SendMessageOptions.DontRequireReceiver);
                    b.gameObject.SendMessage("OnTriggerExit2D", a, SendMessageOptions.DontRequireReceiver);
                }
            }
            foreach ((Collider2D a, Collider2D b) in now.Where(p => !touching.Contains(p)).ToList())
            {
                a.gameObject.SendMessage("OnTriggerEnter2D", b, SendMessageOptions.DontRequireReceiver);
                b.gameObject.SendMessage("OnTriggerEnter2D", a, SendMessageOptions.DontRequireReceiver);
            }
            touching.Clear();
            touching.UnionWith(now);
        }

        // ---- destroy ----

        internal static void QueueDestroy(Object obj, float delay)
        {
            destroyQueue.Add(new KeyValuePair<Object, float>(obj, Time.time + delay));
        }

        // What an OnDestroy destroys goes in the same pass (before the next frame, as the engine does).
        static void ProcessDestroyQueue()
        {
            List<KeyValuePair<Object, float>> due;
            while ((due = destroyQueue.Where(p => p.Value <= Time.time).ToList()).Count > 0)
            {
                destroyQueue.RemoveAll(p => p.Value <= Time.time);
                foreach (KeyValuePair<Object, float> p in due)
                {
                    if (!p.Key.destroyed) DestroyNow(p.Key);
                }
            }
        }

        internal static void DestroyNow(Object obj)
        {
            if (obj is GameObject go)
            {
                List<GameObject> all = go.Walk(true).ToList();
                if (go.activeInHierarchy) HierarchyActiveChanged(go, false);
                foreach (GameObject g in all)
                {
                    foreach (MonoBehaviour mb in g.components.OfType<MonoBehaviour>().ToList())
                    {
                        EndBehaviour(mb);
                    }
                }
                go.transform.parentTransform?.children.Remove(go.transform);
                foreach (GameObject g in all)
                {
                    foreach (Component c in g.components) c.destroyed = true;
                    g.destroyed = true;
                    objects.Remove(g);
                }
            }
            else if (obj is Transform)
            {
                Debug.LogError("Destroying the transform component is not allowed; destroy its GameObject.");
            }
            else if (obj is Component c)
            {
                if (c is MonoBehaviour mb)
                {
                    Quiet(mb);
                    EndBehaviour(mb);
                }
                c.gameObject?.components.Remove(c);
                c.destroyed = true;
            }
            else
            {
                obj.destroyed = true;
            }
        }

        static void EndBehaviour(MonoBehaviour mb)
        {
            StopCoroutines(mb, c => true);
            if (mb.awoken && !mb.destroyed) Send(mb, "OnDestroy");
            mb.destroyed = true;
            behaviours.Remove(mb);
        }

        // ---- coroutines ----

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            if (routine == null) return null;
            if (!owner.gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the game object '" + owner.name + "' is inactive!");
                return null;
            }
            Coroutine co = new Coroutine(owner, routine);
            Advance(co);
            if (!co.done) coroutines.Add(co);
            return co;
        }

        internal static void StopCoroutines(MonoBehaviour owner, Func<Coroutine, bool> which)
        {
            foreach (Coroutine co in coroutines.Where(c => c.owner == owner && which(c)).ToList())
            {
                co.done = true;
                coroutines.Remove(co);
            }
        }

        static void StepCoroutines(bool endOfFrame)
        {
            foreach (Coroutine co in coroutines.ToList())
            {
                if (co.done || co.owner.destroyed)
                {
                    coroutines.Remove(co);
                    continue;
                }
                if (co.lastFrame == Time.frameCount && !endOfFrame) continue;
                bool ready;
                if (co.waitingFor is WaitForEndOfFrame) ready = endOfFrame;
                else if (endOfFrame) ready = false;
                else if (co.waitingFor is WaitForSeconds) ready = Time.time >= co.resumeAt;
                else if (co.waitingFor is Coroutine other) ready = other.done;
                else if (co.waitingFor is AsyncOperation op) ready = op.isDone;
                else ready = true;
                if (!ready) continue;
                Advance(co);
                if (co.done) coroutines.Remove(co);
            }
        }

        // Runs the coroutine until its next wait. A yielded IEnumerator (also a CustomYieldInstruction) runs nested.
        static void Advance(Coroutine co)
        {
            co.lastFrame = Time.frameCount;
            co.waitingFor = null;
            while (!co.done && co.stack.Count > 0)
            {
                IEnumerator top = co.stack.Peek();
                bool moved;
                try
                {
                    moved = top.MoveNext();
                }
                catch (Exception e)
                {
                    Report(e);
                    co.done = true;
                    break;
                }
                if (!moved)
                {
                    co.stack.Pop();
                    continue;
                }
                object current = top.Current;
                if (current is IEnumerator nested)
                {
                    co.stack.Push(nested);
                    continue;
                }
                if (current is null)
                {
                    co.waitingFor = null;
                    return;
                }
                co.waitingFor = current;
                if (current is WaitForSeconds w) co.resumeAt = Time.time + w.seconds;
                return;
            }
            co.done = true;
            // A coroutine waiting for this one goes on at once, as in the engine.
            foreach (Coroutine waiter in coroutines.Where(c => c.waitingFor == co && !c.done).ToList())
            {
                Advance(waiter);
                if (waiter.done) coroutines.Remove(waiter);
            }
        }
    }
}
