/*
 * Button click handler that calls PersistentStorage.Clear.
 */
using UnityEngine;

namespace Zalvevex.GUI
{
    public class ResetGameButton : MonoBehaviour
    {
        public void OnClick()
        {
            Zalvevex.Common.PersistentStorage.Clear();
        }
    }
}
