using UnityEngine;

namespace Zalvevex.Common
{
    /// <summary>
    /// Singleton base for the game's managers. The first instance to wake becomes Instance; reading
    /// Instance before that finds the manager in the scene, or creates one on a new object.
    /// Initialize runs once per manager, from Awake or from the first Init call.
    /// </summary>
    public class Manager<T> : Base where T : Base
    {
        private static T _instance;
        private bool _initialized;

        public static T Instance
        {
            get
            {
                if (_instance == null)
                {
                    _instance = FindObjectOfType<T>();
                    if (_instance == null)
                        _instance = new GameObject(typeof(T).Name).AddComponent<T>();
                    // Found before it woke: it is initialized now, for its first caller.
                    (_instance as Manager<T>).Init();
                }
                return _instance;
            }
        }

        public static bool HasInstance
        {
            get { return _instance != null; }
        }

        protected override void Awake()
        {
            base.Awake();
            if (_instance == null)
                _instance = this as T;
            Init();
        }

        public void Init()
        {
            if (_initialized)
                return;
            _initialized = true;
            Initialize();
        }

        protected virtual void Initialize()
        {
        }
    }
}
