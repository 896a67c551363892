/*
 * Caches Resources loads in one static path-to-object map that the plain, typed and async loaders
 * all share. A cached entry is reused while the object is alive, and a null or destroyed one is
 * loaded again. Unload drops the entry and releases the asset, and GetPath finds a texture's path
 * by scanning the cache.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Object = UnityEngine.Object;

namespace Zalvevex.Common
{
    /// <summary>
    /// Loads resources by path and keeps them until unloaded, so a path is loaded once and a
    /// loaded texture can be traced back to its path.
    /// </summary>
    public static class ResourcesManager
    {
        private static readonly Dictionary<string, Object> _loaded = new Dictionary<string, Object>();

        public static Object Load(string path)
        {
            Object resource;
            if (!_loaded.TryGetValue(path, out resource) || resource == null)
            {
                resource = Resources.Load(path);
                _loaded[path] = resource;
            }
            return resource;
        }

        public static Mesh LoadMesh(string path)
        {
            Object resource;
            // If the path holds something other than a Mesh, for example an object cached by Load,
            // the mesh load replaces that entry, and later Load calls for the path then get the
            // mesh.
            if (!_loaded.TryGetValue(path, out resource) || !(resource is Mesh))
            {
                resource = Resources.Load<Mesh>(path);
                _loaded[path] = resource;
            }
            return (Mesh)resource;
        }

        public static void LoadAsync(string path, Action<Object> loaded)
        {
            Object resource;
            if (_loaded.TryGetValue(path, out resource) && resource != null)
            {
                loaded(resource);
                return;
            }
            // A path that is not found stores null and hands null to the callback. Two calls for
            // the same path made before either finishes start two loads, and each one overwrites
            // the entry.
            Resources.LoadAsync(path).completed += operation =>
            {
                _loaded[path] = ((ResourceRequest)operation).asset;
                loaded(_loaded[path]);
            };
        }

        public static void Unload(string path)
        {
            Object resource;
            if (!_loaded.TryGetValue(path, out resource))
                return;
            _loaded.Remove(path);
            if (resource != null)
                Resources.UnloadAsset(resource);
        }

        public static string GetPath(Texture texture)
        {
            // The scan is linear in the number of cached paths. When one texture is cached under
            // two paths, whichever the dictionary yields first is returned.
            foreach (var pair in _loaded)
                if (pair.Value == texture)
                    return pair.Key;
            return null;
        }
    }
}
