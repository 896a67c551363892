// Stand-in for the Unity engine: Material, keeping the shader properties the code sets and reads.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Material : Object
    {
        readonly Dictionary<string, object> _properties = new Dictionary<string, object>();

        internal Material() { }
        public Material(Shader shader) { this.shader = shader; }
        public Material(Material source)
        {
            shader = source.shader;
            name = source.name;
            foreach (var p in source._properties) _properties[p.Key] = p.Value;
        }

        public Shader shader { get; set; }
        public Texture mainTexture { get { return GetTexture("_MainTex"); } set { SetTexture("_MainTex", value); } }
        public Color color { get { return GetColor("_Color"); } set { SetColor("_Color", value); } }

        static string Key(int id) { return "#" + id; }
        public void SetTexture(string name, Texture value) { _properties[name] = value; }
        /// <summary>
        /// The id gets its own key, so a property set by id can't be read by name, while in Unity
        /// both address one property.
        /// </summary>
        public void SetTexture(int id, Texture value) { _properties[Key(id)] = value; }
        public Texture GetTexture(string name) { return _properties.TryGetValue(name, out var v) ? v as Texture : null; }
        public void SetFloat(string name, float value) { _properties[name] = value; }
        public float GetFloat(string name) { return _properties.TryGetValue(name, out var v) && v is float f ? f : 0f; }
        public void SetColor(string name, Color value) { _properties[name] = value; }
        public Color GetColor(string name) { return _properties.TryGetValue(name, out var v) && v is Color c ? c : Color.white; }
    }
}
