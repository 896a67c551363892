using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace Zalvevex.Common
{
    /// <summary>
    /// Loads named scenes additively and keeps the SubScene at the root of each.
    /// </summary>
    public static class SubSceneManager
    {
        private class Runner : MonoBehaviour
        {
        }

        private static Runner _runner;
        private static Dictionary<string, SubScene> _subScenes = new Dictionary<string, SubScene>();

        /// <summary>
        /// Null until the scene has finished loading, and again once its root is destroyed.
        /// </summary>
        public static SubScene GetSubScene(string sceneName)
        {
            SubScene subScene;
            if (_subScenes.TryGetValue(sceneName, out subScene) && subScene != null)
                return subScene;
            return null;
        }

        public static bool IsSubSceneLoaded(string sceneName)
        {
            return GetSubScene(sceneName) != null;
        }

        /// <summary>
        /// The callback gets the sub-scene once its scene is loaded. odrTag names the on-demand
        /// resources the scene comes with; the scene is loaded without them.
        /// </summary>
        public static void LoadSubScene(string sceneName, Action<SubScene> loaded, string odrTag)
        {
            if (_runner == null)
            {
                var go = new GameObject("SubSceneManager");
                UnityEngine.Object.DontDestroyOnLoad(go);
                _runner = go.AddComponent<Runner>();
            }
            _runner.StartCoroutine(LoadRoutine(sceneName, loaded));
        }

        /// <summary>
        /// The sub-scene is forgotten at once and its scene unloaded, without a fader whatever
        /// useFader says.
        /// </summary>
        public static void UnloadSubScene(string sceneName, bool useFader = false)
        {
            _subScenes.Remove(sceneName);
            SceneManager.UnloadSceneAsync(sceneName);
        }

        /// <summary>
        /// Stops the loads in progress; their callbacks never run.
        /// </summary>
        public static void StopLoadRoutines()
        {
            if (_runner != null)
                _runner.StopAllCoroutines();
        }

        private static IEnumerator LoadRoutine(string sceneName, Action<SubScene> loaded)
        {
            yield return SceneManager.LoadSceneAsync(sceneName, LoadSceneMode.Additive);

            Scene scene = SceneManager.GetSceneByName(sceneName);
            SubScene subScene = null;
            foreach (var root in scene.GetRootGameObjects())
            {
                subScene = root.GetComponent<SubScene>();
                if (subScene != null)
                    break;
            }
            _subScenes[sceneName] = subScene;
            loaded(subScene);
        }
    }
}
