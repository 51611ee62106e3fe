// Stand-in for UnityEngine.Material (Unity engine), written from the calls in src/.
// An inert holder of shader properties by name (nothing renders them).
using System.Collections.Generic;

namespace UnityEngine
{
    public class Material : Object
    {
        readonly Dictionary<string, object> properties = new Dictionary<string, object>();

        public Shader shader;

        public Material(Shader shader)
        {
            this.shader = shader;
            name = shader != null ? shader.name : "";
        }

        public Material(Material source)
        {
            name = source.name;
            shader = source.shader;
            properties = new Dictionary<string, object>(source.properties);
        }

        public void SetFloat(string n, float value) { properties[n] = value; }
        public void SetInt(string n, int value) { properties[n] = (float)value; }
        public void SetColor(string n, Color value) { properties[n] = value; }
        public void SetVector(string n, Vector4 value) { properties[n] = value; }
        public void SetTexture(string n, Texture value) { properties[n] = value; }
        public void SetFloatArray(string n, float[] values) { properties[n] = (float[])values.Clone(); }
        public void SetFloatArray(string n, System.Collections.Generic.List<float> values) { SetFloatArray(n, values.ToArray()); }

        /// <summary>
        /// A name never set gives 0 here; Unity returns the default value the shader declares for
        /// that property.
        /// </summary>
        public float GetFloat(string n) { return properties.TryGetValue(n, out object v) && v is float f ? f : 0f; }
    }
}
