/*
 * Moves this object to the last sibling on start, so it draws above its siblings.
 */
using UnityEngine;

namespace Zalvevex.GUI.Core
{
    public class BringToFront : MonoBehaviour
    {
        void Start()
        {
            transform.SetAsLastSibling();
        }
    }
}
