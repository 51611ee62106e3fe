// Stand-in for the engine's object copy behind Object.Instantiate (Unity engine), written from the calls in src/.
// A GameObject is copied with its components and children; fields are copied the way the engine serializes them
// (public or [SerializeField], not [NonSerialized], of serializable types), and references to objects inside the
// copied hierarchy point at their copies. Other objects (ScriptableObject, Material...) are copied field by field.
// The stand-ins' own components (this assembly) have all their fields copied, except event listeners.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    internal static class Cloner
    {
        const BindingFlags Fields = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
        static readonly Assembly engine = typeof(Object).Assembly;

        internal static Object Clone(Object original, Transform parent, bool worldPositionStays)
        {
            if (original == null) throw new ArgumentException("The Object you want to instantiate is null.");
            GameObject sourceRoot = original is GameObject g ? g : (original as Component)?.gameObject;
            Dictionary<object, object> map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            if (sourceRoot == null)
            {
                Object copy = (Object)New(original.GetType());
                CopyFields(original, copy, map);
                copy.name = original.name + "(Clone)";
                return copy;
            }
            List<KeyValuePair<Component, Component>> pairs = new List<KeyValuePair<Component, Component>>();
            GameObject root = Build(sourceRoot, null, map, pairs);
            root.name = sourceRoot.name + "(Clone)";
            foreach (KeyValuePair<Component, Component> p in pairs)
            {
                CopyFields(p.Key, p.Value, map);
            }
            if (parent != null) root.transform.SetParent(parent, worldPositionStays);
            foreach (KeyValuePair<Component, Component> p in pairs) EngineHost.Track(p.Value);
            EngineHost.Activate(root);
            return (Object)map[original];
        }

        static GameObject Build(GameObject source, Transform parent, Dictionary<object, object> map, List<KeyValuePair<Component, Component>> pairs)
        {
            Transform t = (Transform)Activator.CreateInstance(source.transform.GetType(), true);
            GameObject copy = new GameObject(source.name, t);
            copy.active = source.active;
            copy.tag = source.tag;
            copy.layer = source.layer;
            map[source] = copy;
            map[source.transform] = t;
            t.CopyFrom(source.transform);
            t.parentTransform = parent;
            parent?.children.Add(t);
            foreach (Component c in source.components)
            {
                if (c is Transform || c.destroyed) continue;
                Component cc = (Component)Activator.CreateInstance(c.GetType(), true);
                if (c is Behaviour b) ((Behaviour)cc).enabledFlag = b.enabledFlag;
                copy.Attach(cc);
                map[c] = cc;
                pairs.Add(new KeyValuePair<Component, Component>(c, cc));
            }
            foreach (Transform child in source.transform.children)
            {
                Build(child.gameObject, t, map, pairs);
            }
            return copy;
        }

        static object New(Type type)
        {
            if (type.IsValueType || type.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null)
            {
                return Activator.CreateInstance(type, true);
            }
            return RuntimeHelpers.GetUninitializedObject(type);
        }

        // Engine base classes keep their state themselves (set by Build); their fields are never copied here.
        static bool IsBase(Type t)
        {
            return t == typeof(Object) || t == typeof(Component) || t == typeof(Behaviour) || t == typeof(MonoBehaviour) || t == typeof(Transform) || t == typeof(ScriptableObject);
        }

        static void CopyFields(object source, object target, Dictionary<object, object> map)
        {
            for (Type t = source.GetType(); t != null && !IsBase(t) && t != typeof(object) && t != typeof(ValueType); t = t.BaseType)
            {
                bool ours = t.Assembly == engine;
                foreach (FieldInfo f in t.GetFields(Fields))
                {
                    if (f.IsLiteral || f.IsDefined(typeof(NonSerializedAttribute), false)) continue;
                    if (ours)
                    {
                        if (typeof(Delegate).IsAssignableFrom(f.FieldType) || typeof(Events.UnityEventBase).IsAssignableFrom(f.FieldType)) continue;
                    }
                    else if ((!f.IsPublic && f.GetCustomAttribute<SerializeField>() == null) || f.IsInitOnly || !Serializable(f.FieldType))
                    {
                        continue;
                    }
                    f.SetValue(target, CopyValue(f.GetValue(source), map, ours));
                }
            }
        }

        static readonly Dictionary<Type, FieldInfo[]> fillable = new Dictionary<Type, FieldInfo[]>();

        // Fields the engine would serialize (user types only) whose type it would create when missing.
        static FieldInfo[] Fillable(Type type)
        {
            if (fillable.TryGetValue(type, out FieldInfo[] found)) return found;
            List<FieldInfo> list = new List<FieldInfo>();
            for (Type t = type; t != null && !IsBase(t) && t != typeof(object); t = t.BaseType)
            {
                if (t.Assembly == engine) continue;
                foreach (FieldInfo f in t.GetFields(Fields))
                {
                    Type ft = f.FieldType;
                    if (f.IsLiteral || f.IsInitOnly || f.IsDefined(typeof(NonSerializedAttribute), false)) continue;
                    if (!f.IsPublic && !f.IsDefined(typeof(SerializeField), false)) continue;
                    if (ft.IsValueType || ft == typeof(string) || typeof(Object).IsAssignableFrom(ft) || !Serializable(ft)) continue;
                    list.Add(f);
                }
            }
            found = list.ToArray();
            fillable[type] = found;
            return found;
        }

        internal static void FillSerializedDefaults(object target, int depth)
        {
            // Stops filling below depth 7, so at most eight nested levels get instances; Unity's
            // serializer stops at its depth limit of 10.
            if (depth > 7) return;
            foreach (FieldInfo f in Fillable(target.GetType()))
            {
                if (f.GetValue(target) != null) continue;
                Type ft = f.FieldType;
                object value = ft.IsArray ? Array.CreateInstance(ft.GetElementType(), 0) : New(ft);
                if (!ft.IsArray && !(value is IList) && !(value is Object)) FillSerializedDefaults(value, depth + 1);
                f.SetValue(target, value);
            }
        }

        static bool Serializable(Type t)
        {
            if (t.IsPrimitive || t.IsEnum || t == typeof(string) || t == typeof(decimal)) return true;
            if (typeof(Object).IsAssignableFrom(t)) return true;
            if (typeof(Delegate).IsAssignableFrom(t) || t.IsInterface || t.IsAbstract || t == typeof(object)) return false;
            if (t.IsArray) return t.GetArrayRank() == 1 && Serializable(t.GetElementType());
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return Serializable(t.GetGenericArguments()[0]);
            if (t.IsGenericType && !t.IsValueType) return t.IsDefined(typeof(SerializableAttribute), false) && !typeof(IEnumerable).IsAssignableFrom(t);
            return t.Assembly == engine || (t.IsDefined(typeof(SerializableAttribute), false) && !typeof(IEnumerable).IsAssignableFrom(t));
        }

        static object CopyValue(object value, Dictionary<object, object> map, bool ours)
        {
            // A null field value stays null in the copy; Unity's serializer would give a null
            // field of a serializable class, array or list type a new instance or an empty
            // collection.
            if (value == null || value is string || value.GetType().IsPrimitive || value.GetType().IsEnum) return value;
            if (value is Object o) return map.TryGetValue(o, out object mapped) ? mapped : o;
            Type type = value.GetType();
            if (type.IsValueType && type.Assembly == engine) return value;
            // Returning the copy already made keeps objects shared between fields shared in the
            // clone and keeps cycles finite; Unity's serializer writes each field's plain object
            // separately, so its clone gets distinct copies.
            if (!type.IsValueType && map.TryGetValue(value, out object done)) return done;
            if (value is Array array)
            {
                Array copy = Array.CreateInstance(type.GetElementType(), array.Length);
                map[value] = copy;
                for (int i = 0; i < array.Length; i++) copy.SetValue(CopyValue(array.GetValue(i), map, ours), i);
                return copy;
            }
            if (value is IList list && type.IsGenericType)
            {
                IList copy = (IList)Activator.CreateInstance(type);
                map[value] = copy;
                foreach (object item in list) copy.Add(CopyValue(item, map, ours));
                return copy;
            }
            if (value is IDictionary dict)
            {
                IDictionary copy = (IDictionary)Activator.CreateInstance(type);
                map[value] = copy;
                foreach (DictionaryEntry e in dict) copy[e.Key] = CopyValue(e.Value, map, ours);
                return copy;
            }
            if (!ours && !type.IsDefined(typeof(SerializableAttribute), false)) return value;
            // Listeners added at run time are not part of what the engine copies.
            if (value is Events.UnityEventBase) return New(type);
            // The copy takes the value's run-time type; Unity, without SerializeReference,
            // serializes by the declared field type, so a subclass instance would come back as the
            // field's own type.
            object clone = New(type);
            if (!type.IsValueType) map[value] = clone;
            CopyFields(value, clone, map);
            return clone;
        }
    }
}
