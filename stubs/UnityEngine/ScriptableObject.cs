// Stand-in for UnityEngine.ScriptableObject (Unity engine), written from the calls in src/.
// A plain data object; Object.Instantiate makes a field-by-field copy of it.

using System;

namespace UnityEngine
{
    public class ScriptableObject : Object
    {
        public static T CreateInstance<T>() where T : ScriptableObject
        {
            return (T)CreateInstance(typeof(T));
        }

        public static ScriptableObject CreateInstance(Type type)
        {
            ScriptableObject o = (ScriptableObject)Activator.CreateInstance(type, true);
            o.name = type.Name;
            return o;
        }
    }
}
