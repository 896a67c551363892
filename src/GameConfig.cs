using UnityEngine;

namespace Zalvevex
{
    /// <summary>
    /// The game's settings in one asset, loaded from Resources under the name GameConfig on first
    /// use.
    /// </summary>
    public class GameConfig : ScriptableObject
    {
        public InAppConfig inAppConfig;
        public ExperienceConfig experienceConfig;

        private static GameConfig _instance;
        public static GameConfig Instance
        {
            get
            {
                if (_instance == null)
                {
                    _instance = Resources.Load<GameConfig>("GameConfig");
                }
                return _instance;
            }
        }
    }
}
