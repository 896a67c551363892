/*
 * Holds three scene transforms for looking at the sky, the ground and the side, reached through a
 * static instance that the most recent Awake sets.
 */
using UnityEngine;

namespace Zalvevex
{
    public class LookTargets : MonoBehaviour
    {
        public Transform sky;
        public Transform ground;
        public Transform side;

        private static LookTargets _instance;

        private void Awake()
        {
            _instance = this;
        }

        public static LookTargets Instance
        {
            get { return _instance; }
        }
    }
}
