// Stand-in for UnityEngine.Shader (Unity engine), written from the calls in the UI stand-ins (Graphic's default
// material): a named handle; Find gives the one shader of that name.
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class Shader : Object
    {
        static readonly Dictionary<string, Shader> byName = new Dictionary<string, Shader>();

        public static Shader Find(string name)
        {
            if (!byName.TryGetValue(name, out Shader s) || s == null)
            {
                s = new Shader { name = name };
                byName[name] = s;
            }
            return s;
        }
    }
}
