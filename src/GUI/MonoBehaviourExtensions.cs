/*
 * Adds Hide and Show to any component, which deactivate or activate its whole GameObject.
 */
using UnityEngine;

namespace Zalvevex.GUI
{
    public static class MonoBehaviourExtensions
    {
        public static void Hide(this Component obj)
        {
            obj.gameObject.SetActive(false);
        }

        public static void Show(this Component obj)
        {
            obj.gameObject.SetActive(true);
        }
    }
}
