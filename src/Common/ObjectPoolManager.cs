/*
 * Shares two static maps with every caller: the free, inactive instances of each prefab, and the
 * source prefab of every instance CreatePooled has made. CreatePooled pops a free instance, or
 * instantiates a new one and records its prefab. DestroyPooled pushes a known instance back onto
 * its prefab's stack and destroys any other object, so only instances made here can be reused.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Zalvevex.Common
{
    /// <summary>
    /// Reuses instances of a prefab: DestroyPooled deactivates a pooled instance and keeps it for
    /// the next CreatePooled of the same prefab; any other object is destroyed.
    /// </summary>
    public static class ObjectPoolManager
    {
        private static readonly Dictionary<GameObject, Stack<GameObject>> _free = new Dictionary<GameObject, Stack<GameObject>>();
        private static readonly Dictionary<GameObject, GameObject> _prefabOf = new Dictionary<GameObject, GameObject>();

        public static GameObject CreatePooled(GameObject prefab)
        {
            Stack<GameObject> free;
            if (_free.TryGetValue(prefab, out free))
            {
                while (free.Count > 0)
                {
                    var pooled = free.Pop();
                    // An instance destroyed elsewhere, for example by a scene unload, compares
                    // equal to null in Unity, so it is dropped and the next one is tried.
                    if (pooled == null)
                        continue;
                    // A reused instance keeps its old position, parent and component state; only
                    // its active flag is reset.
                    pooled.SetActive(true);
                    return pooled;
                }
            }
            var instance = Object.Instantiate(prefab);
            instance.SetActive(true);
            _prefabOf[instance] = prefab;
            return instance;
        }

        public static void DestroyPooled(GameObject instance)
        {
            GameObject prefab;
            if (instance == null || !_prefabOf.TryGetValue(instance, out prefab))
            {
                Object.Destroy(instance);
                return;
            }
            instance.SetActive(false);
            if (!_free.ContainsKey(prefab))
                _free[prefab] = new Stack<GameObject>();
            _free[prefab].Push(instance);
        }
    }
}
