// Stand-in for the Unity engine: ScriptableObject (data assets, read from src/Resources by Resources)
// and TextAsset.
using System;

namespace UnityEngine
{
    public class ScriptableObject : Object
    {
        public static T CreateInstance<T>() where T : ScriptableObject { return (T)CreateInstance(typeof(T)); }

        public static ScriptableObject CreateInstance(Type type)
        {
            var so = (ScriptableObject)Activator.CreateInstance(type, true);
            so.name = string.Empty;
            EngineLoop.CallMessage(so, "Awake", null);
            EngineLoop.CallMessage(so, "OnEnable", null);
            return so;
        }

        internal ScriptableObject CloneAsset()
        {
            var copy = (ScriptableObject)Activator.CreateInstance(GetType(), true);
            UnitySerializer.Overwrite(UnitySerializer.ToJson(this, false), copy);
            copy.name = name + "(Clone)";
            return copy;
        }
    }

    public class TextAsset : Object
    {
        readonly string _text;

        public TextAsset() : this(string.Empty) { }
        public TextAsset(string text) { _text = text; }

        public string text { get { return _text; } }
        /// <summary>
        /// In this stub, bytes is the UTF-8 encoding of the text, built anew on each call. Unity
        /// instead gives the asset's raw file bytes.
        /// </summary>
        public byte[] bytes { get { return System.Text.Encoding.UTF8.GetBytes(_text); } }
        public override string ToString() { return _text; }
    }
}
