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
    readonly List<GameObject> parts = new List<GameObject>();
    // One of these per scene: every field of such a type points at the same object.
    readonly Dictionary<Type, Component> shared = new Dictionary<Type, Component>();
    // Scene roots that other objects only point at when the scene file says so: left empty elsewhere.
    readonly HashSet<Type> unfilled = new HashSet<Type> { typeof(MatchHandler), typeof(GameView), typeof(InGameManager), typeof(GamingHouse), typeof(TitleHandler), typeof(NetworkHandler) };
    // Prefab fields ("Owner.Field"): the components the code looks up on their copies.
    static readonly Dictionary<string, Type[]> prefabs = new Dictionary<string, Type[]>();
    static readonly Dictionary<string, Type[]> children = new Dictionary<string, Type[]>();
    // Prefab fields and nested prefabs ("Owner.Field") taken from data/ (prefab JSON paths).
    static readonly Dictionary<string, Action<Component>[]> buttons = new Dictionary<string, Action<Component>[]>();
    static readonly Dictionary<string, string[]> onClicks = new Dictionary<string, string[]>();
    static readonly List<(UnityEngine.UI.Selectable, object, string)> persistent = new List<(UnityEngine.UI.Selectable, object, string)>();
    static readonly Dictionary<Type, Action<Component>> clicks = new Dictionary<Type, Action<Component>>();
    static readonly Dictionary<string, (string, Action<Component, int>)> choices = new Dictionary<string, (string, Action<Component, int>)>();
    static readonly Dictionary<string, object> values = new Dictionary<string, object>();
    static readonly Dictionary<string, string> texts = new Dictionary<string, string>();
    static readonly Dictionary<Type, Type[]> with = new Dictionary<Type, Type[]>();
    static readonly HashSet<string> empty = new HashSet<string>();
    static readonly HashSet<string> hidden = new HashSet<string>();
    static readonly Dictionary<string, int> lists = new Dictionary<string, int>();
    static readonly Dictionary<string, Type[]> kinds = new Dictionary<string, Type[]>();
    static readonly Dictionary<string, (string, object[])> indexes = new Dictionary<string, (string, object[])>();
    static readonly Dictionary<string, string[]> assets = new Dictionary<string, string[]>();
    static readonly Dictionary<string, string> under = new Dictionary<string, string>();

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

    /// <summary>Parts the scene holds once (panels that several others point at): each a root of its own that
    /// every field of its type points at.</summary>
    public SceneBuilder One(params Type[] types)
    {
        foreach (var t in types) Share(Root(t.Name, t).GetComponent(t));
        return this;
    }

    /// <summary>A prefab field of a component type: a template carrying these components. Registered for another part
    /// of the same object, it lays out the field of each part there (an athlete card's slots on one window).</summary>
    public static void Prefab<TOwner>(string field, params Type[] components)
        => prefabs[typeof(TOwner).Name + "." + field] = components;

    /// <summary>A child object field: the components the code looks up on it.</summary>
    public static void Field<TOwner>(string field, params Type[] components)
        => children[typeof(TOwner).Name + "." + field] = components;

    /// <summary>A prefab field (or list of prefabs) from data/; on a component field, a copy of the prefab as
    /// a child (a prefab nested in the scene or in another prefab).</summary>
    public static void Prefab<TOwner>(string field, params string[] paths)
        => assets[typeof(TOwner).Name + "." + field] = paths;

    /// <summary>A panel field (a component or an object) whose buttons call its owner back, the first one focused
    /// first (the buttons' On Click in the scene); on a
    /// button field, that button; with no field name, the owner's own object where it is a button.</summary>
    public static void Button<TOwner>(string field, params System.Linq.Expressions.Expression<Action<TOwner>>[] clicks)
    {
        buttons[typeof(TOwner).Name + "." + field] = clicks.Select(e => e.Compile()).Select(click => (Action<Component>)(o => click((TOwner)(object)o))).ToArray();
        onClicks[typeof(TOwner).Name + "." + field] = clicks.Select(e => (e.Body as System.Linq.Expressions.MethodCallExpression)?.Method.Name).ToArray();
    }

    /// <summary>A scene button whose On Click calls another object of the scene (a persistent call).</summary>
    public static void OnClick(GameObject button, UnityEngine.Events.UnityAction call)
    {
        persistent.RemoveAll(p => !p.Item1);
        persistent.Add((button.GetComponent<UnityEngine.UI.Button>(), call.Target, call.Method.Name));
        button.GetComponent<UnityEngine.UI.Button>().onClick.AddListener(call);
    }

    /// <summary>The buttons whose On Click is the owner's method (what a layout word names): those of its button fields,
    /// its own object (none where it is no button), its choices (for a word with an argument, the one it names), the
    /// scene's buttons that call it, and a menu entry that opens it (in a closed drop-down, the drop-down's button).</summary>
    public static IEnumerable<UnityEngine.UI.Selectable> Calling(Component owner, string method, string argument)
    {
        foreach (var (button, target, called) in persistent)
            if (target == (object)owner && called == method && button) yield return button;
        if (method == "Open")
            foreach (var entry in UnityEngine.Object.FindObjectsOfType<Ver2.PopupOpenButton>(true).Where(e => e.Window == (object)owner))
                yield return (entry.gameObject.activeSelf && entry.GetComponentInParent<SubMenu>(true) is { } sub && !sub.gameObject.activeSelf ? sub.transform.parent : entry.transform).GetComponent<UnityEngine.UI.Selectable>();
        if (onClicks.TryGetValue(Key(owner, ""), out var own) && own.Contains(method)) yield return owner.GetComponent<UnityEngine.UI.Selectable>();
        foreach (var f in owner.GetType().GetFields())
            if (onClicks.TryGetValue(Key(owner, f.Name), out var called) && f.GetValue(owner) is IList list)
            {
                for (var i = 0; i < list.Count; i++)
                    if ((called.Length == 1 ? called[0] : called.ElementAtOrDefault(i)) == method && (argument == null || argument == i.ToString()))
                        yield return (list[i] as Component)?.GetComponent<UnityEngine.UI.Selectable>();
            }
            else if (called != null && (f.GetValue(owner) is Component c ? c.gameObject : f.GetValue(owner) as GameObject) is GameObject panel && panel)
                for (var i = 0; i < called.Length; i++)
                    if (called[i] == method)
                        yield return (called.Length == 1 && panel.TryGetComponent<UnityEngine.UI.Button>(out _) ? panel.transform : panel.transform.Find("Button" + (i > 0 ? i : "")))?.GetComponent<UnityEngine.UI.Selectable>();
    }

    /// <summary>A button on objects carrying T calls this (its On Click in the prefab); objects carrying T get a Button.</summary>
    public static void Click<T>(Action<T> click) where T : Component
    {
        clicks[typeof(T)] = c => click((T)c);
        With<T>(typeof(UnityEngine.UI.Button));
    }

    /// <summary>The UI input module's submit: the selected button is clicked, if it can be (shown and interactable).</summary>
    public static void Submit(GameObject selected)
    {
        if (!selected || !selected.activeInHierarchy || !selected.TryGetComponent<UnityEngine.UI.Button>(out var button) || !button.IsInteractable()) return;
        button.onClick.Invoke();
        foreach (var c in selected.GetComponents<Component>())
            for (var t = c.GetType(); t != null; t = t.BaseType)
                if (clicks.TryGetValue(t, out var click)) click(c);
        // A button or choice field's On Click, from its owner up the hierarchy (a prefab's copies keep no listener); an
        // object's own.
        foreach (var owner in selected.GetComponents<MonoBehaviour>())
            if (buttons.TryGetValue(Key(owner, ""), out var own))
            {
                own[0](owner);
                return;
            }
        for (var up = selected.transform; up; up = up.parent)
            foreach (var owner in up.GetComponents<MonoBehaviour>())
                foreach (var f in owner.GetType().GetFields())
                {
                    var value = f.GetValue(owner);
                    if (buttons.TryGetValue(Key(owner, f.Name), out var presses) && Pressed(value, selected, presses.Length) is var i && i >= 0)
                        presses[i](owner);
                    else if (choices.TryGetValue(owner.GetType().Name + "." + f.Name, out var choice) && value is IList list
                             && list.OfType<Component>().FirstOrDefault(e => e && e.gameObject == selected) is Component element)
                        choice.Item2(owner, list.IndexOf(element));
                    else continue;
                    return;
                }
    }

    /// <summary>Which of a panel field's buttons the selected object is (-1: none): the panel itself when it is its
    /// one button, else Button, Button1... under it.</summary>
    static int Pressed(object panel, GameObject selected, int count)
    {
        var go = panel is Component c ? c.gameObject : panel as GameObject;
        if (!go) return -1;
        if (go == selected) return count == 1 ? 0 : -1;
        if (selected.transform.parent != go.transform || !selected.name.StartsWith("Button")) return -1;
        var i = selected.name == "Button" ? 0 : int.TryParse(selected.name.Substring(6), out var n) ? n : -1;
        return i < count ? i : -1;
    }

    /// <summary>The UI input module's navigation, in its plainest form: an arrow moves the selection to the next
    /// (Right, Down) or previous (Left, Up) active, interactable control beside it; at the end of its row, inside the
    /// focused window, to the nearest one in the rows after (before) it.</summary>
    public static GameObject Navigate(GameObject selected, string key)
    {
        var step = key == "Right" || key == "Down" ? 1 : -1;
        var top = Syvovan.UI.FocusStack.Top ? Syvovan.UI.FocusStack.Top.transform : null;
        var within = top && selected && selected.GetComponentsInParent<Transform>(true).Contains(top);
        // With nothing selected, the first control of the focused window.
        if (!selected) return top?.GetComponentsInChildren<UnityEngine.UI.Selectable>().FirstOrDefault(s => s.IsInteractable())?.gameObject;
        for (var t = selected.transform; t.parent; t = t.parent)
        {
            var parent = t.parent;
            var index = Enumerable.Range(0, parent.childCount).First(i => parent.GetChild(i) == t);
            for (var i = index + step; i >= 0 && i < parent.childCount; i += step)
            {
                var controls = parent.GetChild(i).GetComponentsInChildren<UnityEngine.UI.Selectable>().Where(s => s.IsInteractable());
                var next = step > 0 ? controls.FirstOrDefault() : controls.LastOrDefault();
                if (next) return next.gameObject;
            }
            if (!within || parent == top) break;
        }
        return selected;
    }

    /// <summary>A list of choices laid out under the owner's object field `parent` (null: under the owner itself):
    /// element i is a button that calls click(owner, i), the first one focused first (the buttons' On Click).</summary>
    public static void Choices<TOwner>(string field, string parent, System.Linq.Expressions.Expression<Action<TOwner, int>> click)
    {
        var call = click.Compile();
        choices[typeof(TOwner).Name + "." + field] = (parent, (o, i) => call((TOwner)(object)o, i));
        onClicks[typeof(TOwner).Name + "." + field] = click.Body is System.Linq.Expressions.MethodCallExpression m && m.Object == click.Parameters[0] ? new[] { m.Method.Name } : new string[0];
    }

    /// <summary>A list of choices whose element i calls clicks[i] of its owner.</summary>
    public static void Choices<TOwner>(string field, string parent, params System.Linq.Expressions.Expression<Action<TOwner>>[] clicks)
    {
        var calls = clicks.Select(e => e.Compile()).ToArray();
        choices[typeof(TOwner).Name + "." + field] = (parent, (o, i) => calls[i]((TOwner)(object)o));
        onClicks[typeof(TOwner).Name + "." + field] = clicks.Select(e => ((System.Linq.Expressions.MethodCallExpression)e.Body).Method.Name).ToArray();
    }

    /// <summary>An inspector value of a field (a scene name...).</summary>
    public static void Value<TOwner>(string field, object value) => values[typeof(TOwner).Name + "." + field] = value;

    /// <summary>The texts of the owner's labels as the scene holds them (an I18nLabel's key): on a label field, on each
    /// label of a list, or on the label that an object field carries.</summary>
    public static void Labels<TOwner>(params (string field, string text)[] labels)
    {
        foreach (var (field, text) in labels) texts[typeof(TOwner).Name + "." + field] = text;
    }

    /// <summary>The components that every object carrying T carries as well (a prefab's other parts).</summary>
    public static void With<T>(params Type[] components) => with[typeof(T)] = with.GetValueOrDefault(typeof(T), new Type[0]).Union(components).ToArray();

    /// <summary>An object or component field that the scene holds hidden (the code shows it).</summary>
    public static void Hidden<TOwner>(string field) => hidden.Add(typeof(TOwner).Name + "." + field);

    /// <summary>Fields that lie inside the owner's panel field (a tab, a state that the code shows and hides), not
    /// directly under the owner; registered for another part of the same object, its fields of these names.</summary>
    public static void Under<TOwner>(string panel, params string[] fields)
    {
        foreach (var f in fields) under[typeof(TOwner).Name + "." + f] = panel;
    }

    /// <summary>Fields the scene leaves empty (the code sets them as it runs).</summary>
    public static void Empty<TOwner>(params string[] fields)
    {
        foreach (var f in fields) empty.Add(typeof(TOwner).Name + "." + f);
    }

    /// <summary>A list field laid out in the scene: this many placeholder children of its element type.</summary>
    public static void List<TOwner>(string field, int count) => lists[typeof(TOwner).Name + "." + field] = count;

    /// <summary>A list laid out with one child of each of these types (kinds of its element type).</summary>
    public static void List<TOwner>(string field, params Type[] elements)
    {
        List<TOwner>(field, elements.Length);
        kinds[typeof(TOwner).Name + "." + field] = elements;
    }

    /// <summary>An inspector value of each element of the owner's list: values[i], or the element's index i.</summary>
    public static void Index<TOwner>(string list, string field, params object[] values) => indexes[typeof(TOwner).Name + "." + list] = (field, values);

    /// <summary>"Owner.Field" as registered: for the owner's type or the nearest type it derives from.</summary>
    static string Key(Component owner, string name)
    {
        for (var t = owner.GetType(); t != null && t != typeof(MonoBehaviour); t = t.BaseType)
        {
            var key = t.Name + "." + name;
            if (children.ContainsKey(key) || buttons.ContainsKey(key) || empty.Contains(key) || lists.ContainsKey(key) || values.ContainsKey(key) || indexes.ContainsKey(key) || texts.ContainsKey(key) || under.ContainsKey(key)) return key;
        }
        return owner.GetType().Name + "." + name;
    }

    /// <summary>A template object outside the scene (a prefab): it never runs, its copies do.</summary>
    public GameObject Template(string name, Type[] components) => EngineHost.BuildPrefab(() =>
    {
        var go = new GameObject(name, new[] { typeof(RectTransform) }.Concat(With(components)).ToArray());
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

    /// <summary>A part of the scene under another (a menu's button...): its components and those that go with them,
    /// filled when the scene wakes.</summary>
    public GameObject Part(Transform parent, string name, params Type[] components)
    {
        var go = Inactive(name, components);
        go.transform.SetParent(parent, false);
        go.SetActive(true);
        parts.Add(go);
        return go;
    }

    /// <summary>A root window (a focus group): it stays closed until the code opens it.</summary>
    public T Window<T>(string name) where T : Component => (T)Window(name, typeof(T));

    public Component Window(string name, Type type)
    {
        var go = Root(name, typeof(CanvasGroup), typeof(Syvovan.UI.UIElement), type);
        windows.Add(go);
        return go.GetComponent(type);
    }

    /// <summary>Components with those that go with them (and those that go with these), once each.</summary>
    static IEnumerable<Type> With(IEnumerable<Type> components)
    {
        var all = components.ToList();
        for (var i = 0; i < all.Count; i++) all.AddRange(with.GetValueOrDefault(all[i], new Type[0]).Except(all));
        return all.Distinct();
    }

    static GameObject Inactive(string name, Type[] components)
    {
        var go = new GameObject(name, typeof(RectTransform));
        go.SetActive(false);
        foreach (var t in With(components))
            if (!go.GetComponent(t)) go.AddComponent(t);
        // Art: a blank sprite on every image and sprite renderer.
        foreach (var image in go.GetComponents<UnityEngine.UI.Image>()) image.sprite ??= new Sprite { name = name };
        foreach (var sprite in go.GetComponents<SpriteRenderer>()) sprite.sprite ??= new Sprite { name = name };
        // A scroll view scrolls its content object.
        foreach (var scroll in go.GetComponents<UnityEngine.UI.ScrollRect>()) scroll.content = Child(scroll, "Content", new Type[0]).GetComponent<RectTransform>();
        // An input field shows its text in a Text child.
        foreach (var input in go.GetComponents<UnityEngine.UI.InputField>()) input.textComponent = Child(input, "Text", new[] { typeof(UnityEngine.UI.Text) }).GetComponent<UnityEngine.UI.Text>();
        return go;
    }

    /// <summary>Fills every component's empty fields, then (after `filled`) wakes the scene.</summary>
    public void Activate(System.Action filled = null)
    {
        foreach (var root in roots.ToList())
            foreach (var c in root.GetComponents<Component>()) Fill(c, 0);
        foreach (var part in parts)
            foreach (var c in part.GetComponents<Component>()) Fill(c, 1);
        filled?.Invoke();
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
        var made = MakeValue(type, name, owner, depth);
        // In a panel of the owner, or of another part of its object (an athlete card's age in a recruit slot's Result).
        if (owner.GetComponents<MonoBehaviour>().OrderBy(p => p != owner).FirstOrDefault(p => under.ContainsKey(Key(p, name))) is { } host)
            foreach (var part in made as IList ?? new[] { made })
                (part as Component ?? (part as GameObject)?.transform)?.transform.SetParent(Parent(host, under[Key(host, name)], depth), false);
        if (texts.TryGetValue(Key(owner, name), out var text))
            foreach (var part in made as IList ?? new[] { made })
                if ((part as Component ?? (part as GameObject)?.transform)?.GetComponent<UnityEngine.UI.Text>() is { } label && label) label.text = text;
        return made;
    }

    object MakeValue(Type type, string name, Component owner, int depth)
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
            var kind = kinds.GetValueOrDefault(Key(owner, name));
            for (var i = 0; i < count; i++) list.Add(Make(kind?[i] ?? type.GetGenericArguments()[0], name + i, owner, depth));
            if (indexes.TryGetValue(Key(owner, name), out var inspector))
                for (var i = 0; i < count; i++)
                {
                    var f = list[i].GetType().GetField(inspector.Item1);
                    f.SetValue(list[i], inspector.Item2.Length > i ? inspector.Item2[i] : f.FieldType.IsEnum ? Enum.ToObject(f.FieldType, i) : i);
                }
            if (choices.TryGetValue(owner.GetType().Name + "." + name, out var choice))
                for (var i = 0; i < count; i++)
                {
                    var element = ((Component)list[i]).gameObject;
                    element.transform.SetParent(Parent(owner, choice.Item1, depth), false);
                    element.AddComponent<UnityEngine.UI.Button>();
                    if (i == 0) element.AddComponent<UIFirstFocus>();
                }
            return list;
        }
        if (type.IsArray) return Array.CreateInstance(type.GetElementType(), 0);
        if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>)) return Activator.CreateInstance(type);
        if (typeof(ScriptableObject).IsAssignableFrom(type)) return FromConfig(type);
        if (type == typeof(GameObject))
        {
            // A prefab that another part of the object lays out for this one (an athlete card's slots) comes first.
            foreach (var part in owner.GetComponents<MonoBehaviour>())
                if (part != owner && prefabs.TryGetValue(part.GetType().Name + "." + name, out var own)) return Template(name, own);
            for (var t = owner.GetType(); t != typeof(MonoBehaviour) && t != null; t = t.BaseType)
                if (prefabs.TryGetValue(t.Name + "." + name, out var components)) return Template(name, components);
            if (depth >= Depth) return null;
            var child = Child(owner, name, children.GetValueOrDefault(Key(owner, name), new Type[0]));
            foreach (var part in child.GetComponents<Component>()) Fill(part, depth + 1);
            Buttons(owner, name, child);
            child.SetActive(!hidden.Contains(Key(owner, name)));
            return child;
        }
        if (typeof(Transform).IsAssignableFrom(type)) return depth < Depth ? Child(owner, name, children.GetValueOrDefault(Key(owner, name), new Type[0])).transform : null;
        if (typeof(Component).IsAssignableFrom(type))
        {
            if (shared.TryGetValue(type, out var one)) return one;
            // A child that another part of the object laid out under that name is one part for both (a row's label).
            foreach (var part in owner.GetComponents<MonoBehaviour>())
                if (part != owner && part.GetType().GetField(name)?.GetValue(part) is Component same && same && same.GetType() == type && same.transform.parent == owner.transform) return same;
            if (type.IsAbstract || depth >= Depth || unfilled.Any(u => u.IsAssignableFrom(type))) return null;
            // An animator animates a sprite on its object; a canvas group (with its field's parts) or a window is a focus
            // group; a kind of the field's type among its parts stands for it (a label for a text).
            var own = children.GetValueOrDefault(Key(owner, name), new Type[0]);
            var go = Child(owner, name, type == typeof(Animator) ? new[] { typeof(SpriteRenderer), type }
                : type == typeof(CanvasGroup) ? new[] { type, typeof(Syvovan.UI.UIElement) }.Concat(own).ToArray()
                : typeof(Ver2.PopupWindow).IsAssignableFrom(type) ? new[] { typeof(CanvasGroup), typeof(Syvovan.UI.UIElement), type }.Concat(with.GetValueOrDefault(type, new Type[0])).ToArray()
                : (own.Any(type.IsAssignableFrom) ? new Type[0] : new[] { type }).Concat(with.GetValueOrDefault(type, new Type[0])).Concat(own).ToArray());
            var c = go.GetComponent(type);
            Buttons(owner, name, go);
            foreach (var part in go.GetComponents<Component>()) Fill(part, depth + 1);
            if (c is Ver2.PopupWindow || hidden.Contains(Key(owner, name))) go.SetActive(false); // a window shows when it is opened, a hidden part when the code shows it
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

    /// <summary>Where a list of choices or a part lies: the owner's object field of that name (made now if it is still
    /// empty; Tabs0 the first of the list Tabs), or with no name the owner's own object.</summary>
    Transform Parent(Component owner, string field, int depth)
    {
        if (field == null) return owner.transform;
        var list = field.TrimEnd("0123456789".ToCharArray());
        if (list != field && owner.GetType().GetField(list)?.GetValue(owner) is IList elements)
            return ((GameObject)elements[int.Parse(field.Substring(list.Length))]).transform;
        var f = owner.GetType().GetField(field);
        if (!(f.GetValue(owner) is GameObject parent && parent)) f.SetValue(owner, parent = (GameObject)Make(typeof(GameObject), field, owner, depth));
        return parent.transform;
    }

    /// <summary>The buttons registered for the owner's panel field, laid out in the panel (Submit finds their
    /// clicks): the panel itself when it is a button (its field carries one), else Button, Button1...</summary>
    static void Buttons(Component owner, string name, GameObject panel)
    {
        if (!buttons.TryGetValue(Key(owner, name), out var clicks) || clicks.Length == 1 && panel.TryGetComponent<UnityEngine.UI.Button>(out _)) return;
        for (var i = 0; i < clicks.Length; i++)
            Child(panel.transform, "Button" + (i > 0 ? i : ""), i == 0 ? new[] { typeof(UnityEngine.UI.Button), typeof(UIFirstFocus) } : new[] { typeof(UnityEngine.UI.Button) });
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
