// Stand-in for the Unity engine: Material, keeping the shader properties the code sets and reads.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Material : Object
    {
        readonly Dictionary<string, object> _properties = new Dictionary<string, object>();
        readonly HashSet<string> _keywords = new HashSet<string>();

        internal Material() { }
        public Material(Shader shader) { this.shader = shader; }
        public Material(Material source)
        {
            shader = source.shader;
            name = source.name;
            foreach (var p in source._properties) _properties[p.Key] = p.Value;
        }

        public Shader shader { get; set; }
        public int renderQueue { get; set; } = 2000;
        public Texture mainTexture { get { return GetTexture("_MainTex"); } set { SetTexture("_MainTex", value); } }
        public Color color { get { return GetColor("_Color"); } set { SetColor("_Color", value); } }

        static string Key(int id) { return "#" + id; }

        public bool HasProperty(string name) { return _properties.ContainsKey(name); }
        public void SetTexture(string name, Texture value) { _properties[name] = value; }
        public void SetTexture(int id, Texture value) { _properties[Key(id)] = value; }
        public Texture GetTexture(string name) { return _properties.TryGetValue(name, out var v) ? v as Texture : null; }
        public Texture GetTexture(int id) { return GetTexture(Key(id)); }
        public void SetFloat(string name, float value) { _properties[name] = value; }
        public void SetFloat(int id, float value) { _properties[Key(id)] = value; }
        public float GetFloat(string name) { return _properties.TryGetValue(name, out var v) && v is float f ? f : 0f; }
        public float GetFloat(int id) { return GetFloat(Key(id)); }
        public void SetInt(string name, int value) { SetFloat(name, value); }
        public int GetInt(string name) { return (int)GetFloat(name); }
        public void SetColor(string name, Color value) { _properties[name] = value; }
        public void SetColor(int id, Color value) { _properties[Key(id)] = value; }
        public Color GetColor(string name) { return _properties.TryGetValue(name, out var v) && v is Color c ? c : Color.white; }
        public Color GetColor(int id) { return GetColor(Key(id)); }
        public void SetVector(string name, Vector4 value) { _properties[name] = value; }
        public Vector4 GetVector(string name) { return _properties.TryGetValue(name, out var v) && v is Vector4 c ? c : Vector4.zero; }
        public void EnableKeyword(string keyword) { _keywords.Add(keyword); }
        public void DisableKeyword(string keyword) { _keywords.Remove(keyword); }
        public bool IsKeywordEnabled(string keyword) { return _keywords.Contains(keyword); }
    }
}
