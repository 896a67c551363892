using UnityEngine;

namespace Zalvevex
{
    /// <summary>
    /// Plain game log, with an optional context object.
    /// </summary>
    public static class GameLogger
    {
        public static void Log(string message)
        {
            Debug.Log(message);
        }

        public static void Log(string message, Object context)
        {
            Debug.Log(message, context);
        }
    }
}
