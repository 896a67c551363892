// Stand-in for the Unity engine: scenes. No scene files exist; loading a named scene makes it a
// loaded scene that holds one root object named after it, with the RootComponents (objects created
// while it is active belong to it), unloading destroys its root objects.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode { Single, Additive }

    public struct Scene
    {
        internal string _name;

        public string name { get { return _name; } }
        /// <summary>
        /// This path is built from the name under Assets/Scenes here, whereas Unity gives the
        /// actual path of the scene asset, wherever it is stored.
        /// </summary>
        public string path { get { return "Assets/Scenes/" + _name + ".unity"; } }
        public bool isLoaded { get { return _name != null && SceneManager.loaded.Contains(_name); } }
        public int handle { get { return _name == null ? 0 : _name.GetHashCode(); } }
        public bool IsValid() { return _name != null; }

        public GameObject[] GetRootGameObjects()
        {
            string n = _name;
            return EngineLoop.AllGameObjects().Where(g => g.transform.parent == null && g.sceneOf.name == n).ToArray();
        }

        public static bool operator ==(Scene a, Scene b) { return a._name == b._name; }
        public static bool operator !=(Scene a, Scene b) { return a._name != b._name; }
        public override bool Equals(object o) { return o is Scene s && s == this; }
        public override int GetHashCode() { return handle; }
    }

    public static class SceneManager
    {
        public const string BootScene = "Boot";

        internal static readonly List<string> loaded = new List<string> { BootScene };
        static string _active = BootScene;

        /// <summary>The components of a loaded scene's root object, as the game's scenes hold them.</summary>
        public static Type[] RootComponents = new Type[0];

        public static Scene GetActiveScene() { return new Scene { _name = _active }; }

        public static Scene GetSceneByName(string name)
        {
            return new Scene { _name = loaded.Contains(name) ? name : null };
        }

        /// <summary>
        /// This loads at once and accepts any name here, unlike Unity, which applies LoadScene on
        /// the next frame and logs an error for a scene that is not in the build settings.
        /// </summary>
        public static void LoadScene(string sceneName, LoadSceneMode mode = LoadSceneMode.Single)
        {
            if (mode == LoadSceneMode.Single)
            {
                foreach (var other in loaded.ToArray())
                {
                    EngineLoop.DestroyScene(other);
                    loaded.Remove(other);
                }
                _active = sceneName;
            }
            if (loaded.Contains(sceneName)) return;
            loaded.Add(sceneName);
            string active = _active;
            _active = sceneName;
            new GameObject(sceneName, RootComponents);
            _active = active;
        }

        public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode = LoadSceneMode.Single)
        {
            var op = new AsyncOperation { framesLeft = 2, progress = 0.5f };
            op.completed += o => LoadScene(sceneName, mode);
            EngineLoop.Track(op);
            return op;
        }

        public static AsyncOperation UnloadSceneAsync(string sceneName)
        {
            var op = new AsyncOperation();
            op.completed += o =>
            {
                EngineLoop.DestroyScene(sceneName);
                loaded.Remove(sceneName);
            };
            EngineLoop.Track(op);
            return op;
        }

        public static AsyncOperation UnloadSceneAsync(Scene scene) { return UnloadSceneAsync(scene.name); }

        internal static void ResetScenes()
        {
            loaded.Clear();
            loaded.Add(BootScene);
            _active = BootScene;
        }
    }
}
