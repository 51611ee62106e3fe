// Stand-in for UnityEngine.GameObject (Unity engine), written from the calls in src/.
// Holds its components, its Transform, its own active flag and tag; activation runs the life cycle.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool active = true;
        internal bool dontDestroyOnLoad;
        internal bool isAsset;
        /// <summary>
        /// Any string can be assigned here; Unity throws a UnityException when the tag is not
        /// defined in the project's tag list.
        /// </summary>
        public string tag = "Untagged";
        /// <summary>
        /// Any int is kept here, while Unity accepts only layers 0 to 31 and reports an error for
        /// others.
        /// </summary>
        public int layer;
        Transform cachedTransform;

        public GameObject() : this("New Game Object")
        {
        }

        public GameObject(string name) : this(name, new Type[0])
        {
        }

        public GameObject(string name, params Type[] components)
        {
            this.name = name;
            bool rect = components.Any(t => typeof(RectTransform).IsAssignableFrom(t));
            cachedTransform = rect ? new RectTransform() : new Transform();
            Attach(cachedTransform);
            EngineHost.Register(this);
            foreach (Type t in components)
            {
                if (!typeof(Transform).IsAssignableFrom(t)) AddComponent(t);
            }
        }

        // Used by the cloner: a bare object whose Transform is given afterwards.
        internal GameObject(string name, Transform transform)
        {
            this.name = name;
            cachedTransform = transform;
            Attach(transform);
            EngineHost.Register(this);
        }

        internal void Attach(Component c)
        {
            c.gameObject = this;
            components.Add(c);
        }

        internal void ReplaceTransform(Transform t)
        {
            components.Remove(cachedTransform);
            cachedTransform.destroyed = true;
            cachedTransform = t;
            t.gameObject = this;
            components.Insert(0, t);
        }

        public GameObject gameObject
        {
            get { return this; }
        }

        public Transform transform
        {
            get { return cachedTransform; }
        }

        public bool activeSelf
        {
            get { return active; }
        }

        public bool activeInHierarchy
        {
            get
            {
                if (destroyed) return false;
                for (Transform t = cachedTransform; t != null; t = t.parentTransform)
                {
                    if (!t.gameObject.active) return false;
                }
                return true;
            }
        }

        public void SetActive(bool value)
        {
            if (active == value) return;
            bool was = activeInHierarchy;
            active = value;
            bool now = activeInHierarchy;
            if (was != now) EngineHost.HierarchyActiveChanged(this, now);
        }

        public bool CompareTag(string t)
        {
            return tag == t;
        }

        public T AddComponent<T>() where T : Component
        {
            return (T)AddComponent(typeof(T));
        }

        public Component AddComponent(Type type)
        {
            foreach (RequireComponent req in type.GetCustomAttributes(typeof(RequireComponent), true))
            {
                foreach (Type need in req.types)
                {
                    if (GetComponent(need) == null) AddComponent(need);
                }
            }
            if (typeof(Transform).IsAssignableFrom(type))
            {
                if (type == typeof(RectTransform) && !(cachedTransform is RectTransform))
                {
                    RectTransform rt = new RectTransform();
                    rt.TakePlaceOf(cachedTransform);
                    ReplaceTransform(rt);
                }
                return cachedTransform;
            }
            // A second instance is added even for a type marked DisallowMultipleComponent, which
            // Unity refuses with an error.
            Component c = (Component)Activator.CreateInstance(type, true);
            // The name is copied once, so renaming the GameObject later leaves this component's
            // name unchanged; in Unity a component's name always reads and writes its GameObject's
            // name.
            c.name = name;
            Attach(c);
            EngineHost.ComponentAdded(c);
            return c;
        }

        public T GetComponent<T>()
        {
            return (T)(object)GetComponent(typeof(T));
        }

        public Component GetComponent(Type type)
        {
            foreach (Component c in components)
            {
                if (!c.destroyed && type.IsInstanceOfType(c)) return c;
            }
            return null;
        }

        public bool TryGetComponent<T>(out T component)
        {
            component = GetComponent<T>();
            return component != null;
        }

        public T[] GetComponents<T>()
        {
            return components.Where(c => !c.destroyed).OfType<T>().ToArray();
        }

        public T GetComponentInChildren<T>()
        {
            return GetComponentInChildren<T>(false);
        }

        public T GetComponentInChildren<T>(bool includeInactive)
        {
            // The object it is called on is searched whether it is active or not.
            var own = GetComponent<T>();
            return own != null ? own : GetComponentsInChildren<T>(includeInactive).FirstOrDefault();
        }

        public T[] GetComponentsInChildren<T>()
        {
            return GetComponentsInChildren<T>(false);
        }

        public T[] GetComponentsInChildren<T>(bool includeInactive)
        {
            return Walk(includeInactive).SelectMany(g => g.GetComponents<T>()).ToArray();
        }

        public T GetComponentInParent<T>()
        {
            return GetComponentInParent<T>(false);
        }

        public T GetComponentInParent<T>(bool includeInactive)
        {
            return GetComponentsInParent<T>(includeInactive).FirstOrDefault();
        }

        public T[] GetComponentsInParent<T>(bool includeInactive = false)
        {
            List<T> found = new List<T>();
            for (Transform t = cachedTransform; t != null; t = t.parentTransform)
            {
                if (includeInactive || t.gameObject.activeInHierarchy) found.AddRange(t.gameObject.GetComponents<T>());
            }
            return found.ToArray();
        }

        // This object then its descendants depth first; inactive branches skipped unless asked for.
        internal IEnumerable<GameObject> Walk(bool includeInactive)
        {
            if (destroyed || (!includeInactive && !activeInHierarchy)) yield break;
            yield return this;
            foreach (Transform child in cachedTransform.children.ToArray())
            {
                foreach (GameObject g in child.gameObject.Walk(includeInactive)) yield return g;
            }
        }

        public void SendMessage(string methodName)
        {
            SendMessage(methodName, null, SendMessageOptions.RequireReceiver);
        }

        public void SendMessage(string methodName, object value)
        {
            SendMessage(methodName, value, SendMessageOptions.RequireReceiver);
        }

        public void SendMessage(string methodName, SendMessageOptions options)
        {
            SendMessage(methodName, null, options);
        }

        public void SendMessage(string methodName, object value, SendMessageOptions options)
        {
            if (!Deliver(this, methodName, value) && options == SendMessageOptions.RequireReceiver)
            {
                Debug.LogError("SendMessage " + methodName + " has no receiver!");
            }
        }

        public void BroadcastMessage(string methodName)
        {
            BroadcastMessage(methodName, null, SendMessageOptions.RequireReceiver);
        }

        public void BroadcastMessage(string methodName, object parameter)
        {
            BroadcastMessage(methodName, parameter, SendMessageOptions.RequireReceiver);
        }

        public void BroadcastMessage(string methodName, SendMessageOptions options)
        {
            BroadcastMessage(methodName, null, options);
        }

        public void BroadcastMessage(string methodName, object parameter, SendMessageOptions options)
        {
            bool any = false;
            foreach (GameObject g in Walk(false).ToList())
            {
                any |= Deliver(g, methodName, parameter);
            }
            if (!any && options == SendMessageOptions.RequireReceiver)
            {
                Debug.LogError("BroadcastMessage " + methodName + " has no receiver!");
            }
        }

        // Calls the named method on every MonoBehaviour of the object (the engine skips none for being disabled).
        static bool Deliver(GameObject go, string methodName, object value)
        {
            bool any = false;
            foreach (Component c in go.components.ToArray())
            {
                if (c.destroyed || !(c is MonoBehaviour)) continue;
                MethodInfo m = EngineHost.FindMessage(c.GetType(), methodName, value != null);
                if (m == null) continue;
                any = true;
                try
                {
                    object result = m.Invoke(c, m.GetParameters().Length == 0 ? null : new[] { value });
                    if (result is System.Collections.IEnumerator routine) ((MonoBehaviour)c).StartCoroutine(routine);
                }
                catch (TargetInvocationException e)
                {
                    EngineHost.Report(e.InnerException);
                }
            }
            return any;
        }

        public static GameObject Find(string name)
        {
            if (name.Contains('/'))
            {
                string[] parts = name.TrimStart('/').Split(new[] { '/' }, 2);
                foreach (GameObject root in EngineHost.AllGameObjects().Where(g => g.transform.parent == null && g.activeInHierarchy))
                {
                    if (root.name != parts[0]) continue;
                    Transform found = root.transform.Find(parts[1]);
                    if (found != null && found.gameObject.activeInHierarchy) return found.gameObject;
                }
                return null;
            }
            return EngineHost.AllGameObjects().FirstOrDefault(g => g.activeInHierarchy && g.name == name);
        }

        public static GameObject FindGameObjectWithTag(string tag)
        {
            return FindGameObjectsWithTag(tag).FirstOrDefault();
        }

        // The tag is looked at first: it is the cheap test (the code looks for a tag each frame from many objects).
        public static GameObject[] FindGameObjectsWithTag(string tag)
        {
            // A tag that is not defined just finds nothing in this stub, unlike Unity, which
            // throws a UnityException for it.
            return EngineHost.AllGameObjects().Where(g => g.tag == tag && g.activeInHierarchy).ToArray();
        }
    }

    public enum SendMessageOptions
    {
        RequireReceiver,
        DontRequireReceiver
    }
}
