using UnityEngine;

namespace Zalvevex.Common
{
    public static class TransformExtensions
    {
        /// <summary>
        /// Finds the transform with this name among the transform itself and all its descendants,
        /// depth first; null when there is none.
        /// </summary>
        public static Transform FindRecursive(this Transform transform, string name)
        {
            if (transform.name == name)
            {
                return transform;
            }

            foreach (Transform child in transform)
            {
                Transform result = child.FindRecursive(name);
                if (result != null)
                {
                    return result;
                }
            }
            return null;
        }
    }
}
