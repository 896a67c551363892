// Stand-in for the Unity engine: Resources. Data assets come from the src/Resources folder copied
// beside the program: "<path>.json" holds a ScriptableObject's fields (an optional "$type" names its
// class when the caller asks for a base class), any file can be read as a TextAsset. Art (textures,
// sprites, meshes, materials, audio, prefabs) is a blank placeholder named after its path; an
// untyped Load of a path with no data file gives a blank texture.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Newtonsoft.Json.Linq;

namespace UnityEngine
{
    public static class Resources
    {
        static readonly Dictionary<string, Object> _loaded = new Dictionary<string, Object>();
        static readonly Dictionary<Object, string> _paths = new Dictionary<Object, string>();

        /// <summary>The folder that holds the data; the build copies src/Resources beside the program.</summary>
        public static string Root { get; set; } = Path.Combine(AppContext.BaseDirectory, "Resources");

        public static T Load<T>(string path) where T : Object { return Load(path, typeof(T)) as T; }

        public static Object Load(string path) { return Load(path, typeof(Object)); }

        public static Object Load(string path, Type type)
        {
            if (string.IsNullOrEmpty(path)) return null;
            path = path.Replace('\\', '/').TrimEnd('/');
            string key = path + "|" + type.FullName;
            if (_loaded.TryGetValue(key, out var cached) && cached) return cached;
            // One asset per path, as in Unity: loaded once by its own class, a load by a base class
            // (or untyped) gives that same asset.
            var same = _loaded.FirstOrDefault(p => p.Key.StartsWith(path + "|") && p.Value && type.IsInstanceOfType(p.Value)).Value;
            if (same != null) return _loaded[key] = same;
            var asset = Create(path, type);
            if (asset != null)
            {
                _loaded[key] = asset;
                _paths[asset] = path;
            }
            return asset;
        }

        static Object Create(string path, Type type)
        {
            string file = FindFile(path);
            if (type == typeof(TextAsset))
                return file == null ? null : new TextAsset(File.ReadAllText(file)) { name = Path.GetFileName(path) };
            if (file != null && file.EndsWith(".json"))
            {
                var asset = FromData(file, type);
                if (asset != null) return asset;
            }
            if (type == typeof(Object)) type = typeof(Texture2D);
            return Placeholder(type, Path.GetFileName(path));
        }

        static string FindFile(string path)
        {
            string full = Path.Combine(Root, path);
            if (File.Exists(full + ".json")) return full + ".json";
            if (!Directory.Exists(Path.GetDirectoryName(full))) return null;
            return Directory.GetFiles(Path.GetDirectoryName(full), Path.GetFileName(full) + ".*").FirstOrDefault();
        }

        static Object FromData(string file, Type requested)
        {
            string json = File.ReadAllText(file);
            var type = DataType(JObject.Parse(json), requested);
            if (type == null || !requested.IsAssignableFrom(type) || type.IsAbstract) return null;
            var asset = (Object)UnitySerializer.FromJson(json, type);
            asset.name = Path.GetFileNameWithoutExtension(file);
            return asset;
        }

        static Type DataType(JObject data, Type requested)
        {
            var typeName = (string)data["$type"];
            if (typeName == null) return typeof(ScriptableObject).IsAssignableFrom(requested) ? requested : null;
            return FindType(typeName);
        }

        static Type FindType(string name)
        {
            foreach (var asm in AppDomain.CurrentDomain.GetAssemblies())
            {
                Type[] types;
                try { types = asm.GetTypes(); } catch (System.Reflection.ReflectionTypeLoadException e) { types = e.Types.Where(t => t != null).ToArray(); }
                var t = types.FirstOrDefault(x => x.FullName == name) ?? types.FirstOrDefault(x => x.Name == name);
                if (t != null) return t;
            }
            return null;
        }

        /// <summary>A blank art asset, or null for data types that have no data.</summary>
        internal static Object Placeholder(Type type, string name)
        {
            if (type == typeof(GameObject))
                return new GameObject(name) { isAsset = true };
            if (typeof(Component).IsAssignableFrom(type))
            {
                if (type.IsAbstract) return null;
                var go = new GameObject(name) { isAsset = true };
                return go.GetComponent(type) ?? go.AddComponent(type);
            }
            if (typeof(ScriptableObject).IsAssignableFrom(type) || type.IsAbstract) return null;
            var obj = (Object)Activator.CreateInstance(type, true);
            obj.name = name;
            return obj;
        }

        public static T[] LoadAll<T>(string path) where T : Object { return LoadAll(path, typeof(T)).Cast<T>().ToArray(); }

        public static Object[] LoadAll(string path) { return LoadAll(path, typeof(Object)); }

        public static Object[] LoadAll(string path, Type type)
        {
            string dir = Path.Combine(Root, path.Replace('\\', '/').TrimEnd('/'));
            if (!Directory.Exists(dir)) return new Object[0];
            return Directory.GetFiles(dir, "*.json", SearchOption.AllDirectories)
                .OrderBy(f => f, StringComparer.Ordinal)
                .Select(f => Load(Path.GetRelativePath(Root, f).Replace('\\', '/').Replace(".json", ""), type))
                .Where(a => a != null && type.IsInstanceOfType(a))
                .ToArray();
        }

        /// <summary>The data asset of a type, found by its file name or its "$type"; null if none.</summary>
        public static Object FindDataOfType(Type type)
        {
            if (!Directory.Exists(Root)) return null;
            foreach (var file in Directory.GetFiles(Root, "*.json", SearchOption.AllDirectories).OrderBy(f => f, StringComparer.Ordinal))
            {
                bool byName = Path.GetFileNameWithoutExtension(file) == type.Name;
                if (!byName && !File.ReadAllText(file).Contains("\"$type\"")) continue;
                var asset = Load(Path.GetRelativePath(Root, file).Replace('\\', '/').Replace(".json", ""), type);
                if (asset != null && type.IsInstanceOfType(asset) && (byName || asset.GetType() == type)) return asset;
            }
            return null;
        }

        public static ResourceRequest LoadAsync(string path) { return LoadAsync(path, typeof(Object)); }

        public static ResourceRequest LoadAsync<T>(string path) where T : Object { return LoadAsync(path, typeof(T)); }

        public static ResourceRequest LoadAsync(string path, Type type)
        {
            var request = new ResourceRequest(Load(path, type));
            EngineLoop.Track(request);
            return request;
        }

        public static void UnloadAsset(Object assetToUnload)
        {
            if (assetToUnload == null || !_paths.TryGetValue(assetToUnload, out var path)) return;
            foreach (var key in _loaded.Where(p => p.Value == assetToUnload).Select(p => p.Key).ToList()) _loaded.Remove(key);
            _paths.Remove(assetToUnload);
        }

        internal static string PathOf(Object asset) { return asset != null && _paths.TryGetValue(asset, out var p) ? p : null; }

        /// <summary>A new play session: the loaded assets are gone, so they are read again.</summary>
        internal static void Clear()
        {
            foreach (var asset in _loaded.Values) if (!ReferenceEquals(asset, null)) asset.destroyed = true;
            _loaded.Clear();
            _paths.Clear();
        }
    }

    public class ResourceRequest : AsyncOperation
    {
        readonly Object _asset;

        internal ResourceRequest(Object asset) { _asset = asset; }

        public Object asset { get { return _asset; } }
    }
}
