using UnityEngine;

namespace Zalvevex.Common
{
    /// <summary>
    /// The root object of an additively loaded scene (a game mode's or a location's content).
    /// </summary>
    public class SubScene : Base
    {
        /// <summary>
        /// The object that holds the scene's content; hiding it hides the whole sub-scene.
        /// </summary>
        public GameObject Root
        {
            get { return gameObjectCached; }
        }
    }
}
