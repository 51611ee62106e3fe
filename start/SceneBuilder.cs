// The part of a scene file the engine would deserialize: root objects whose components have their inspector
// fields filled. A field of a component type gets a placeholder child object carrying that component (its own
// fields filled the same way, a few levels deep); a GameObject field an empty child; art and sound fields blank
// placeholders; Config and other assets come from data/. The tree is built inactive and then activated, so that
// Awake runs once every field is set, as when a scene loads.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;

public class SceneBuilder
{
    const int Depth = 5;
    readonly DataLoader loader;
    Config config => loader.LoadConfig();
    readonly List<GameObject> roots = new List<GameObject>();
    readonly List<GameObject> windows = new List<GameObject>();
    // One of these per scene: every field of such a type points at the same object.
    readonly Dictionary<Type, Component> shared = new Dictionary<Type, Component>();
    // Scene roots that other objects only point at when the scene file says so: left empty elsewhere.
    readonly HashSet<Type> unfilled = new HashSet<Type> { typeof(MatchHandler), typeof(GameView), typeof(InGameManager), typeof(GamingHouse), typeof(TitleHandler), typeof(NetworkHandler) };
    // Prefab fields ("Owner.Field"): the components the code looks up on their copies.
    static readonly Dictionary<string, Type[]> prefabs = new Dictionary<string, Type[]>();
    static readonly Dictionary<string, Type[]> children = new Dictionary<string, Type[]>();
    // Prefab fields and nested prefabs ("Owner.Field") taken from data/ (prefab JSON paths).
    static readonly Dictionary<string, Action<Component>> buttons = new Dictionary<string, Action<Component>>();
    static readonly Dictionary<Type, Action<Component>> clicks = new Dictionary<Type, Action<Component>>();
    static readonly Dictionary<string, (string, Action<Component, int>)> choices = new Dictionary<string, (string, Action<Component, int>)>();
    static readonly Dictionary<string, object> values = new Dictionary<string, object>();
    static readonly Dictionary<Type, Type[]> with = new Dictionary<Type, Type[]>();
    static readonly HashSet<string> empty = new HashSet<string>();
    static readonly Dictionary<string, int> lists = new Dictionary<string, int>();
    static readonly Dictionary<string, string[]> assets = new Dictionary<string, string[]>();

    public SceneBuilder(DataLoader loader)
    {
        this.loader = loader;
    }

    /// <summary>Marks a component type as the scene's single instance (InputHandler, EventSystem...).</summary>
    public SceneBuilder Share(Component component)
    {
        // Also under the types it derives from (TestMatchHandler stands where a MatchHandler does).
        for (var t = component.GetType(); t != null && t != typeof(MonoBehaviour) && t != typeof(Component); t = t.BaseType) shared[t] = component;
        return this;
    }

    /// <summary>A prefab field of a component type: a template carrying these components.</summary>
    public static void Prefab<TOwner>(string field, params Type[] components)
        => prefabs[typeof(TOwner).Name + "." + field] = components;

    /// <summary>A child object field: the components the code looks up on it.</summary>
    public static void Field<TOwner>(string field, params Type[] components)
        => children[typeof(TOwner).Name + "." + field] = components;

    /// <summary>A prefab field (or list of prefabs) from data/; on a component field, a copy of the prefab as
    /// a child (a prefab nested in the scene or in another prefab).</summary>
    public static void Prefab<TOwner>(string field, params string[] paths)
        => assets[typeof(TOwner).Name + "." + field] = paths;

    /// <summary>A panel field whose first focused button calls its owner back (the button's On Click in the scene).</summary>
    public static void Button<TOwner>(string field, Action<TOwner> click)
        => buttons[typeof(TOwner).Name + "." + field] = o => click((TOwner)(object)o);

    /// <summary>A button on objects carrying T calls this (its On Click in the prefab); objects carrying T get a Button.</summary>
    public static void Click<T>(Action<T> click) where T : Component
    {
        clicks[typeof(T)] = c => click((T)c);
        With<T>(typeof(UnityEngine.UI.Button));
    }

    /// <summary>The UI input module's submit: the selected button is clicked, if it can be.</summary>
    public static void Submit(GameObject selected)
    {
        if (!selected || !selected.TryGetComponent<UnityEngine.UI.Button>(out var button) || !button.IsInteractable()) return;
        button.onClick.Invoke();
        foreach (var c in selected.GetComponents<Component>())
            for (var t = c.GetType(); t != null; t = t.BaseType)
                if (clicks.TryGetValue(t, out var click)) click(c);
    }

    /// <summary>The UI input module's navigation, in its plainest form: an arrow moves the selection to the next
    /// (Right, Down) or previous (Left, Up) active, interactable control beside it.</summary>
    public static GameObject Navigate(GameObject selected, string key)
    {
        // With nothing selected, the first control of the focused window.
        if (!selected) return Syvovan.UI.FocusStack.Top?.GetComponentsInChildren<UnityEngine.UI.Selectable>().FirstOrDefault(s => s.IsInteractable())?.gameObject;
        if (!selected.transform.parent) return selected;
        var parent = selected.transform.parent;
        var index = Enumerable.Range(0, parent.childCount).First(i => parent.GetChild(i) == selected.transform);
        var step = key == "Right" || key == "Down" ? 1 : -1;
        for (var i = index + step; i >= 0 && i < parent.childCount; i += step)
        {
            var next = parent.GetChild(i).gameObject;
            if (next.activeInHierarchy && next.TryGetComponent<UnityEngine.UI.Selectable>(out var s) && s.IsInteractable()) return next;
        }
        return selected;
    }

    /// <summary>A list of choices laid out under the owner's object field `parent`: element i is a button that
    /// calls click(owner, i), the first one focused first (the buttons' On Click in the scene).</summary>
    public static void Choices<TOwner>(string field, string parent, Action<TOwner, int> click)
        => choices[typeof(TOwner).Name + "." + field] = (parent, (o, i) => click((TOwner)(object)o, i));

    /// <summary>An inspector value of a field (a scene name...).</summary>
    public static void Value<TOwner>(string field, object value) => values[typeof(TOwner).Name + "." + field] = value;

    /// <summary>The components that every object carrying T carries as well (a prefab's other parts); each once, however
    /// often the start is made in one process.</summary>
    public static void With<T>(params Type[] components) => with[typeof(T)] = with.GetValueOrDefault(typeof(T), new Type[0]).Concat(components).Distinct().ToArray();

    /// <summary>Fields the scene leaves empty (the code sets them as it runs).</summary>
    public static void Empty<TOwner>(params string[] fields)
    {
        foreach (var f in fields) empty.Add(typeof(TOwner).Name + "." + f);
    }

    /// <summary>A list field laid out in the scene: this many placeholder children of its element type.</summary>
    public static void List<TOwner>(string field, int count) => lists[typeof(TOwner).Name + "." + field] = count;

    /// <summary>"Owner.Field" as registered: for the owner's type or the nearest type it derives from.</summary>
    static string Key(Component owner, string name)
    {
        for (var t = owner.GetType(); t != null && t != typeof(MonoBehaviour); t = t.BaseType)
        {
            var key = t.Name + "." + name;
            if (children.ContainsKey(key) || buttons.ContainsKey(key) || empty.Contains(key) || lists.ContainsKey(key) || values.ContainsKey(key)) return key;
        }
        return owner.GetType().Name + "." + name;
    }

    /// <summary>A template object outside the scene (a prefab): it never runs, its copies do.</summary>
    public GameObject Template(string name, Type[] components) => EngineHost.BuildPrefab(() =>
    {
        var go = new GameObject(name, new[] { typeof(RectTransform) }.Concat(components).Concat(components.SelectMany(c => with.GetValueOrDefault(c, new Type[0]))).ToArray());
        foreach (var c in go.GetComponents<Component>()) Fill(c, 1);
        return go;
    });

    /// <summary>A root object with components; inactive until Activate.</summary>
    public GameObject Root(string name, params Type[] components)
    {
        var go = Inactive(name, components);
        roots.Add(go);
        return go;
    }

    public T Root<T>(string name) where T : Component => Root(name, typeof(T)).GetComponent<T>();

    /// <summary>A root window (a focus group): it stays closed until the code opens it.</summary>
    public T Window<T>(string name) where T : Component
    {
        var go = Root(name, typeof(CanvasGroup), typeof(Syvovan.UI.UIElement), typeof(T));
        windows.Add(go);
        return go.GetComponent<T>();
    }

    static GameObject Inactive(string name, Type[] components)
    {
        var go = new GameObject(name, typeof(RectTransform));
        go.SetActive(false);
        foreach (var t in components) go.AddComponent(t);
        // Art: a blank sprite on every image.
        foreach (var image in go.GetComponents<UnityEngine.UI.Image>()) image.sprite ??= new Sprite { name = name };
        // A scroll view scrolls its content object.
        foreach (var scroll in go.GetComponents<UnityEngine.UI.ScrollRect>()) scroll.content = Child(scroll, "Content", new Type[0]).GetComponent<RectTransform>();
        // An input field shows its text in a Text child.
        foreach (var input in go.GetComponents<UnityEngine.UI.InputField>()) input.textComponent = Child(input, "Text", new[] { typeof(UnityEngine.UI.Text) }).GetComponent<UnityEngine.UI.Text>();
        return go;
    }

    /// <summary>Fills every component's empty fields, then wakes the scene.</summary>
    public void Activate()
    {
        foreach (var root in roots.ToList())
            foreach (var c in root.GetComponents<Component>()) Fill(c, 0);
        foreach (var root in roots.Except(windows)) root.SetActive(true);
    }

    public void Fill(Component component, int depth)
    {
        for (var type = component.GetType(); type != null && type.Assembly != typeof(GameObject).Assembly; type = type.BaseType)
        {
            foreach (var f in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
            {
                if (f.IsInitOnly || f.IsDefined(typeof(NonSerializedAttribute))) continue;
                if (!f.IsPublic && !f.IsDefined(typeof(SerializeField))) continue;
                if (values.TryGetValue(component.GetType().Name + "." + f.Name, out var set) && !f.FieldType.IsClass)
                {
                    f.SetValue(component, set);
                    continue;
                }
                var current = f.GetValue(component);
                if (current != null && current.GetType().IsClass && current.GetType().IsDefined(typeof(SerializableAttribute)) && !(current is IList))
                    FillPlain(current, f.Name, component, depth);
                if (current is UnityEngine.Object o ? o : current is IList l ? l.Count > 0 : current != null) continue;
                var value = Make(f.FieldType, f.Name, component, depth);
                if (value != null) f.SetValue(component, value);
            }
        }
    }

    /// <summary>A plain serialized class: its object fields point into the owner's hierarchy, like the owner's own.</summary>
    void FillPlain(object value, string name, Component owner, int depth)
    {
        foreach (var f in value.GetType().GetFields().Where(f => typeof(UnityEngine.Object).IsAssignableFrom(f.FieldType)))
            if (!(f.GetValue(value) is UnityEngine.Object o && o)) f.SetValue(value, Make(f.FieldType, name + f.Name, owner, depth));
    }

    object Make(Type type, string name, Component owner, int depth)
    {
        if (values.TryGetValue(Key(owner, name), out var set)) return set;
        if (type == typeof(string)) return "";
        if (empty.Contains(Key(owner, name))) return null;
        if (type == typeof(Config)) return config;
        if (type == typeof(TextAsset)) return DataFile(name);
        for (var t = owner.GetType(); t != typeof(MonoBehaviour) && t != null; t = t.BaseType)
            if (assets.TryGetValue(t.Name + "." + name, out var paths))
            {
                var prefab = loader.Load<GameObject>(paths[0]);
                if (type == typeof(GameObject)) return prefab;
                if (type == typeof(List<GameObject>)) return paths.Select(p => loader.Load<GameObject>(p)).ToList();
                return UnityEngine.Object.Instantiate(prefab, owner.transform).GetComponent(type);
            }
        if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>) && lists.TryGetValue(Key(owner, name), out var count))
        {
            var list = (IList)Activator.CreateInstance(type);
            for (var i = 0; i < count; i++) list.Add(Make(type.GetGenericArguments()[0], name + i, owner, depth));
            if (choices.TryGetValue(owner.GetType().Name + "." + name, out var choice))
                for (var i = 0; i < count; i++)
                {
                    var index = i;
                    var element = ((Component)list[i]).gameObject;
                    element.transform.SetParent(((GameObject)owner.GetType().GetField(choice.Item1).GetValue(owner)).transform, false);
                    element.AddComponent<UnityEngine.UI.Button>().onClick.AddListener(() => choice.Item2(owner, index));
                    if (i == 0) element.AddComponent<UIFirstFocus>();
                }
            return list;
        }
        if (type.IsArray) return Array.CreateInstance(type.GetElementType(), 0);
        if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>)) return Activator.CreateInstance(type);
        if (typeof(ScriptableObject).IsAssignableFrom(type)) return FromConfig(type);
        if (type == typeof(GameObject))
        {
            for (var t = owner.GetType(); t != typeof(MonoBehaviour) && t != null; t = t.BaseType)
                if (prefabs.TryGetValue(t.Name + "." + name, out var components)) return Template(name, components);
            if (depth >= Depth) return null;
            var child = Child(owner, name, children.GetValueOrDefault(Key(owner, name), new Type[0]));
            foreach (var part in child.GetComponents<Component>()) Fill(part, depth + 1);
            return child;
        }
        if (typeof(Transform).IsAssignableFrom(type)) return depth < Depth ? Child(owner, name, children.GetValueOrDefault(Key(owner, name), new Type[0])).transform : null;
        if (typeof(Component).IsAssignableFrom(type))
        {
            if (shared.TryGetValue(type, out var one)) return one;
            if (type.IsAbstract || depth >= Depth || unfilled.Any(u => u.IsAssignableFrom(type))) return null;
            // An animator animates a sprite on its object; a canvas group or a window is a focus group.
            var go = Child(owner, name, type == typeof(Animator) ? new[] { typeof(SpriteRenderer), type }
                : type == typeof(CanvasGroup) ? new[] { type, typeof(Syvovan.UI.UIElement) }
                : typeof(Ver2.PopupWindow).IsAssignableFrom(type) ? new[] { typeof(CanvasGroup), typeof(Syvovan.UI.UIElement), type }.Concat(with.GetValueOrDefault(type, new Type[0])).ToArray()
                : new[] { type }.Concat(with.GetValueOrDefault(type, new Type[0])).Concat(children.GetValueOrDefault(Key(owner, name), new Type[0])).ToArray());
            var c = go.GetComponent(type);
            if (buttons.TryGetValue(Key(owner, name), out var click))
            {
                var button = Child(c, "Button", new[] { typeof(UnityEngine.UI.Button), typeof(UIFirstFocus) }).GetComponent<UnityEngine.UI.Button>();
                button.onClick.AddListener(() => click(owner));
            }
            foreach (var part in go.GetComponents<Component>()) Fill(part, depth + 1);
            if (c is Ver2.PopupWindow) go.SetActive(false); // a window shows when it is opened
            return c;
        }
        if (typeof(UnityEngine.Object).IsAssignableFrom(type))
            return type.IsAbstract ? null : loader.Load("Art/" + name, type); // art, sound: blank placeholders
        if (type.IsClass && !type.IsAbstract && type.IsDefined(typeof(SerializableAttribute)) && type.GetConstructor(Type.EmptyTypes) != null)
        {
            var value = Activator.CreateInstance(type);
            FillPlain(value, name, owner, depth);
            return value;
        }
        return null;
    }

    static GameObject Child(Component owner, string name, Type[] components)
    {
        var go = Inactive(name, components);
        go.transform.SetParent(owner.transform, false);
        go.SetActive(true); // its parent is still inactive; it wakes with the scene
        return go;
    }

    TextAsset DataFile(string name)
    {
        var file = Directory.GetFiles(loader.Root, name + ".*").FirstOrDefault();
        return file == null ? null : loader.Load<TextAsset>(Path.GetFileName(file));
    }

    /// <summary>An asset the scene points at: the one of that type in the Config graph.</summary>
    object FromConfig(Type type)
    {
        foreach (var f in typeof(Config).GetFields())
            if (type.IsAssignableFrom(f.FieldType) && f.GetValue(config) is UnityEngine.Object o && o) return o;
        if (type.IsAssignableFrom(typeof(GameConfig))) return config.Game;
        // A config of the UI alone (UILayoutConfig): data/<its name>.json.
        return File.Exists(Path.Combine(loader.Root, type.Name + ".json")) ? loader.Load(type.Name, type) : null;
    }
}
